/*
 * Shared static helpers for the gameplay scene. They cache screen geometry measured from the tk2d
 * camera, format money, and drive the end-of-game, war, popular-passion and cataclysm flows. In
 * those flows, each Show method opens a dialog through SceneController's pool and records the new
 * GameSession state; on answer, a ReportControl is built under Gameplay. Most methods reach
 * Gameplay.Instance, SceneController.Instance, Player.RealPlayer and GameSession.Current directly,
 * so they assume a loaded gameplay scene and an active session.
 */
using uxLib.Assemblies;
using uxLib.GameCenter;
using UnityEngine;
using Alpha;
using System;
using System.Globalization;
using tk2dRuntime;
using Action = System.Action;

public static class Help {
  private static System.Random _random;
  private static tk2dCamera _camera;
  /// <summary>
  /// These initialisers run once, in textual order, the first time Help is touched, and they read
  /// Camera, so SceneController's tk2d camera must already exist. Later ones read properties backed
  /// by earlier fields, so moving a line above its dependencies would feed zero vectors into the
  /// sums.
  /// </summary>
  private static Vector3 _screenSize = new Vector3(Camera.nativeResolutionWidth, Camera.nativeResolutionHeight);
  private static Vector3 _screenCenter = new Vector3(Camera.nativeResolutionWidth / 2, Camera.nativeResolutionHeight / 2);
  private static Vector3 _targetScreenMax = new Vector3(Camera.ScreenExtents.xMax, Camera.ScreenExtents.yMax);
  private static Vector3 _targetScreenZero = new Vector3(Camera.ScreenExtents.x, Camera.ScreenExtents.y);
  private static Vector3 _targetScreenSize = TargetScreenMax - TargetScreenZero;
  private static Vector3 _targetScreenCenter = ScreenCenter + new Vector3(TargetScreenZero.x, 0);
  /// <summary>
  /// Half the gap between target extents and native resolution: a native width of 640 with a target
  /// width of 720 gives an x offset of (720 - 640) * 0.5 = 40. These values are never refreshed
  /// after type initialisation.
  /// </summary>
  private static Vector3 _screenZeroPoint = (TargetScreenSize - ScreenSize) * 0.5f;
  private static Vector3 _targetScreenScale = new Vector3(TargetScreenSize.x /ScreenSize.x, TargetScreenSize.y / ScreenSize.y, 0);
  public static readonly Vector2 TouchAreaMinSize = new Vector3(90,90);
  private static Texture2D _tex;
  /// <summary>
  /// Groups digits in threes with a dot, so 1500000 formats as 1.500.000 under N0; the field is
  /// public and mutable, so any change affects every FormatMoney call.
  /// </summary>
  public static NumberFormatInfo MoneyFormat = new NumberFormatInfo() {NumberGroupSizes = new int[]{3}, NumberGroupSeparator = "."};

  public static System.Random Random {
    get {
      if (_random == null) { 
        _random = new System.Random();
      }
      return _random;
    }
  }

  private static Nullable<Vector2> _crossSize;

  public static tk2dCamera Camera {
    get {
      // Unity's object boolean treats a destroyed camera as false, so a camera lost with its scene
      // is fetched again.
      if (!_camera) {
        _camera = SceneController.Instance.tk2dCamera;
      }

      return _camera;
    }
  }

  public static Vector3 ScreenSize {
    get {
      return _screenSize;
    }
  }

  public static Vector3 ScreenCenter {
    get {
      return _screenCenter;
    }
  }

  public static Vector3 TargetScreenMax {
    get {
      return _targetScreenMax;
    }
  }

  public static Vector3 TargetScreenZero {
    get {
      return _targetScreenZero;
    }
  }

  public static Vector3 TargetScreenSize {
    get {
      return _targetScreenSize;
    }
  }

  public static Vector3 TargetScreenCenter {
    get {
      return _targetScreenCenter;
    }
  }

  public static Vector3 ScreenZeroPoint {
    get {
      return _screenZeroPoint;
    }
  }

  public static Vector3 TargetScreenScale {
    get {
      return _targetScreenScale;
    }
  }

  public static Texture2D GetTexture () {
    if (_tex == null) {
      _tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
      Color color = new Color(1f, 1f, 1f, 1f);
      _tex.SetPixel(0, 0, color);
      _tex.SetPixel(0, 1, color);
      _tex.SetPixel(1, 0, color);
      _tex.SetPixel(1, 1, color);
      _tex.Apply(false);
    }

    return _tex;
  }

  public static string FormatMoney (int money) {
    // From ten million upward the value is integer-divided by a million and suffixed KK,
    // truncating: 12,345,678 becomes 12KK. Negative values never take this branch.
    if (money >= 10000000) {
      return (money/1000000).ToString("N0", MoneyFormat) + "KK";
    }
    return money.ToString("N0", MoneyFormat);
  }

  /// <summary>
  /// Color and Vector3 are structs passed by value, so these extensions change a copy and callers
  /// must use the returned value.
  /// </summary>
  public static Color SetOpacity (this Color c, float a) {
    c.a = a;
    return c;
  }

  public static Vector3 Translate (this Vector3 vector, float dx, float dy, float dz) {
    vector.x += dx;
    vector.y += dy;
    vector.z += dz;
    return vector;
  }

  //Game countrols
  public static void EndGame (bool manual = false) {
    // When a root control exists, the result screen waits for its close callback; otherwise it
    // opens at once.
    Gameplay.Instance.HideGui();
    BackButtonHelper.Instance.Free(Gameplay.Instance);
    Gameplay.Instance.HideStatue();
    if (Gameplay.Instance.RootControl != null) {
      Gameplay.Instance.RootControl.Close(delegate {
        ShowResult(manual);
      });
    } else {
      ShowResult(manual);
    }
  }

  private static void ShowResult (bool manual) {
    Gameplay.Instance.StopCataclysmEffect(2f);
    Gameplay.Instance.StopWarEffect();
    if (Player.RealPlayer.LongestRule < GameSession.Current.Turns) {
      Player.RealPlayer.LongestRule = GameSession.Current.Turns;
    }
    new GameObject("ResultControl") { transform = { parent = Gameplay.Instance.transform } }.AddComponent<ResultControl>().Load();
  }

  public static void ShowWarVictoryDialog () {
    // The answer is ignored: any result hides the central button and opens a report with fixed
    // reputation deltas. The session state is set as soon as the dialog is handed to the pool, not
    // after the answer.
    SceneController.Instance.DialogsPool.ShowDialog(Dialogs.WarVictoryDialog(delegate (DialogResult res) {
      Gameplay.Instance.CentralButton.Hide();
      ReportControl report = new GameObject("Report").AddComponent<ReportControl>();
      report.transform.parent = Gameplay.Instance.transform;
      report.Load(new Answer() {
        Reputation = new int [] {1, 0, 1, 1, 1, 1}
      }, true);
    }));
    GameSession.Current.State = GameSession.States.WarVictory;
  }

  public static void ShowPassionDialog (Faction faction, int who = -1) {
    if (who < 0) {
      // A negative who picks one of five variants, 0 to 4; the index is also stored in the session
      // under Who.
      who = Random.Next(5);
    }
    SceneController.Instance.DialogsPool.ShowDialog(Dialogs.PopularPassionDialog(faction, delegate (DialogResult res) {
      if (res == DialogResult.Positive) {
        SoundManager.Instance.PlaySfx(Audio.AcceptPassionSfx, true);
        OpenPassionResult(faction, true);
        Player.RealPlayer.PopularPassionsAccepted++;
        AchievementProgress.IncreaseBy("TrueLeader", 1);
      } else {
        SoundManager.Instance.PlaySfx(Audio.DeclinePassionSfx, true);
        OpenPassionResult(faction, false);
        Player.RealPlayer.PopularPassionsDeclined++;
      }
    } , who));
    GameSession.Current.State = GameSession.States.Passion;
    GameSession.Current.AddValue("Faction", faction.Id);
    GameSession.Current.AddValue("Who", who);
  }

  public static void ShowWarDialog () {
    SceneController.Instance.DialogsPool.ShowDialog(Dialogs.StartWarDialog(delegate (DialogResult res) {
      Gameplay.Instance.StartWar();
    }));
    GameSession.Current.State = GameSession.States.War;
  }

  public static void ShowCataclysmDialog (bool? isPlague = null) {
    // The cataclysm is marked active before any dialog opens, and a null isPlague becomes a coin
    // flip. Only the plague path sets Parameter to 1; both dialogs share CataclysmHandler.
    Disaster cat = GameSession.Current.Disasters.Cataclysm;
    cat.IsActive = true;
    if (isPlague == null) {
      isPlague = Random.NextDouble() > 0.5;
    }
    if (isPlague.Value) {
      SceneController.Instance.DialogsPool.ShowDialog(Dialogs.PlagueDialog(CataclysmHandler));   
      cat.Parameter = 1;
    } else {
      SceneController.Instance.DialogsPool.ShowDialog(Dialogs.CataclysmDialog(CataclysmHandler));
    }
    Gameplay.Instance.StartCataclysmEffect(isPlague.Value);
    GameSession.Current.State = GameSession.States.Cataclysm;
    GameSession.Current.AddValue("IsPlague", isPlague.HasValue ? (SerializableValue)isPlague.Value : null);
  }

  private static void CataclysmHandler (DialogResult res) {
    Gameplay.Instance.CentralButton.Hide();
    ReportControl report = new GameObject("Report").AddComponent<ReportControl>();
    report.transform.parent = Gameplay.Instance.transform;
    report.LoadCataclysm();
  }

  private static void OpenPassionResult (Faction faction, bool isPositive) {
    Answer passionAnswer = GetPassionAnswer(isPositive);
    ReportControl report = new GameObject("Report").AddComponent<ReportControl>();
    report.transform.parent = Gameplay.Instance.transform;
    report.LoadPassion(faction, passionAnswer, isPositive);
    Gameplay.Instance.CentralButton.Hide();
  }

  public static void ResetGame (bool startNew = true) {
    if (GameSession.Current != null) {
      // Posts the ending session's turns to the leaderboard first. A new session gets the banked
      // MoneyBonus, which is then zeroed so it pays out once. Session achievements reset even
      // without a current session.
      uxGameCenter.Instance.Leaderboards.SetScore(uxAssembly.Instance.LeaderboardID_Turns, GameSession.Current.Turns);
      uxGameCenter.Instance.Synchronize(null);

      if (startNew) {
        GameSession.Current = new GameSession();
        GameSession.Current.Fee = GameConst.DEFAULT_FEE;
        GameSession.Current.Money += Player.RealPlayer.MoneyBonus;
        Player.RealPlayer.MoneyBonus = 0;
      }
    }

    AchievementProgress.ResetSessionAchievements();
  }

  public static void SaveMark (string mark) {
    // Keeps at most three marks; once full, a coin flip decides replacement. The new mark is
    // appended before index 0 to 2 is removed, so an old mark goes and the new one ends last: [A,
    // B, C] with index 1 becomes [A, C, D].
    if (mark == null || mark == string.Empty) {
      return;
    }

    if (GameSession.Current.Marks.Count < 3) {
      GameSession.Current.Marks.Add(mark);
      Debug.Log($"Saving new mark: \"{LangLibrary.GetText(mark)}\" | Total: {GameSession.Current.Marks.Count}");
      return;
    }

    if (Random.NextDouble() > 0.5) {
      int randomMark = Random.Next(3);
      GameSession.Current.Marks.Add(mark);
      Debug.Log($"Saving new mark \"{LangLibrary.GetText(mark)}\" instead \"{LangLibrary.GetText(GameSession.Current.Marks[randomMark])}\"");
      GameSession.Current.Marks.RemoveAt(randomMark);
      return;
    }

    Debug.Log($"Skiping mark: {LangLibrary.GetText(mark)}");
  }

  public static Vector2 ReportCrossSize {
    get {
      // Measured once with a throwaway X sprite whose size is read before it is destroyed; the
      // nullable stays null until that first read.
      if (_crossSize == null) {
        KSprite cr = new GameObject("X").AddComponent<KSprite>();
        cr.Load("Atlases/Gameplay/Gameplay", "X");
        _crossSize = cr.Size;
        UnityEngine.Object.Destroy(cr.gameObject);
      }
      return _crossSize.Value;
    }
  }

  public static ShurikenMesh GenerateMist (Color color, Action callBack) {
    ShurikenMesh mist = new GameObject("Fog").AddComponent<ShurikenMesh>();
    mist.transform.parent = Gameplay.Instance.transform;
    // Starts 200 units larger than the target area at depth -9, then shrinks toward the target
    // size minus (100, 250) over 1.5 seconds before invoking the optional callback; the returned
    // fog is meant for DispelMist.
    mist.ScreenWidth = TargetScreenSize.x + TargetScreenZero.x;
    mist.ScreenHeight = TargetScreenSize.y;
    mist.Build(new Vector3(ScreenCenter.x, ScreenCenter.y, -9), TargetScreenSize + new Vector3(200, 200), color, 100);
    mist.GetComponent<MeshRenderer>().sortingOrder = 3;
    mist.RunAction(new ActionSequence(new ShurikenMesh.ActionMoveTo(new Vector3(ScreenCenter.x, ScreenCenter.y, -9), TargetScreenSize - new Vector3(100, 250, 0), 1.5f, 250, 0.5f), 
      new ActionCallFunc(delegate {
        if (callBack != null) {
          callBack();
        }
      })));
    return mist;
  }

  public static void DispelMist (ShurikenMesh fog, float speed = 1f) {
    // Grows over 1.5 / speed seconds (speed 2 gives 0.75 s), then destroys the fog's GameObject,
    // so the reference is dead afterwards.
    fog.RunAction(new ActionSequence(new ShurikenMesh.ActionMoveTo(new Vector3(ScreenCenter.x, ScreenCenter.y, -9), ScreenSize + new Vector3(200, 200), 1.5f / speed), 
      new ActionCallFunc(delegate {
        UnityEngine.Object.Destroy(fog.gameObject);
      })));
  }

  //money bonus animation and sound
  public static KText ShowMoneyBonus (int value, Transform parent, Vector3 position, TextLabel.VerticalAlignment vert = TextLabel.VerticalAlignment.Top, TextLabel.HorizontalAlignment hor = TextLabel.HorizontalAlignment.Left) {
    KText bonus = new GameObject("Bonus").AddComponent<KText>();
    bonus.VerticalAlignment = vert;
    bonus.HorizontalAlignment = hor;
    bonus.FontPath = "Fonts/Rodchenko";
    bonus.FontSize = 58;
    bonus.Text = Help.FormatMoney(value);
    bonus.transform.parent = parent;
    bonus.transform.position = position;
    // Positive values get a plus sign and gold, while zero and negatives show red with no sign.
    // FlyAway's first callback books gains into TotalMoneyIncome and plays the bonus sound; its
    // second callback destroys the label.
    if (value > 0) {
      bonus.Text = "+" + bonus.Text;
      bonus.Color = Palette.GoldBright;
    } else {
      bonus.Color = Palette.HighlightRed;
    }
    bonus.transform.localScale = new Vector3(0, 0, 0);
    bonus.RunAction(new ActionEaseExponentialIn(new ActionScaleTo(1f, 0.3f)));

    Animations.FlyAway(bonus, 1f, delegate {
      if (value > 0) {
        Player.RealPlayer.TotalMoneyIncome += value;
      }
      SoundManager.Instance.PlaySfx(Audio.MoneyBonusSfx);
    }, delegate {
      UnityEngine.Object.Destroy(bonus.gameObject);
    });
    return bonus;
  }

  public static Answer GetPassionAnswer (bool isPositive) {
    if (isPositive) {
      // Six uniform deltas, all +1 or all -1, in the same six-slot shape as the war-victory
      // answer.
      return new Answer() { Reputation = new int [] {1, 1, 1, 1, 1, 1} };
    }
    return new Answer() { Reputation = new int [] {-1, -1, -1, -1, -1, -1} };
  }

  public static void GetFullVersion () {
    // Builds the store URL from the paid app identifier and hands it to the platform to open.
    string url = uxAssembly.Instance.GetApplicationHttpUrl(uxAssembly.Instance.PaidAppID);
    Debug.Log($"Request from url: {url}");
    Application.OpenURL(url);
  }
}
