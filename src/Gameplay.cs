/*
 * Awake builds the playing screen's counters and bottom line, and Start, once any scene slide
 * ends, rebuilds whatever screen the saved GameSession.Current stood on from its State and
 * StateValues. StartNextTurn pays the fee, advances the turn and counts each faction's jail term
 * and disorder down, then marks events as due. The next StartAudience with checkEvents runs
 * StartDueEvent, which shows at most one event after a short delay, or else falls back to the
 * faction choice. The war and cataclysm effects, the statue, the single additional button and the
 * current track live in fields, so each is started once and can be stopped cleanly. UpdateMusic
 * picks the track from the session's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alpha;
using UnityEngine;
using Action = System.Action;

// The controller of the "Gameplay" scene (its "SceneRoot"): the playing screen's counters and buttons,
// the screen standing on it (RootControl), the turns and the events of the session, and their effects.
public class Gameplay : KGUI, IBackCatcher
{
	#region fields

	/// <summary>
	/// Offset of the money counter from the left edge of the target screen; the coins counter keeps
	/// COINS_WIDTH from the right edge.
	/// </summary>
	private const int COUNTERS_MARGIN = 90;
	private const int COINS_WIDTH = 130;
	private const int ADDITIONAL_BUTTON_MARGIN = 110;
	/// <summary>
	/// Tutorial pointers are placed this far below the money and turns icons, and one unit nearer
	/// on z.
	/// </summary>
	private const int HAND_OFFSET = 110;
	/// <summary>
	/// The statue screen opens on every turn divisible by this, for example turns 5 and 10.
	/// </summary>
	private const int STATUE_PERIOD = 5;
	/// <summary>
	/// Each pending attempt that has not yet happened strikes with this chance, one roll per
	/// faction per check.
	/// </summary>
	private const float ATTEMPT_CHANCE = 0.25f;
	/// <summary>
	/// Seconds that ShowEventAsync waits before an event is shown.
	/// </summary>
	private const float EVENT_DELAY = 0.4f;
	private const float STATUE_BUILD_DELAY = 1f;
	/// <summary>
	/// The rain places one droplet every 0.3 s and never holds more than DROPLETS (8) of them.
	/// </summary>
	private const float RAIN_PERIOD = 0.3f;
	private const int DROPLETS = 8;

	private static Gameplay _instance;

	private Counter _money;
	private Counter _coins;
	private TurnsCounter _turns;
	private GameObject _bottom;
	private CentralButton _centralButton;

	private KButton _additionalButton;
	private bool _isVungleButton;
	/// <summary>
	/// Starts at minus the delay, so at turn 0 the gap is 0 - (-delay) = delay, and the video can
	/// be offered from the first turn.
	/// </summary>
	private int _vungleTurn = -GameConst.VUNGLE_TURNS_DELAY;

	private Statue _statue;
	private FallingBombsEffect _bombs;
	private ShurikenMesh _mist;
	private Clouds _clouds;
	private List<Droplet> _droplets;
	private Coroutine _rain;

	private ExitGameDialog _exitDialog;
	/// <summary>
	/// The last track asked for, so that PlayMusic does not restart a track that is already
	/// playing.
	/// </summary>
	private string _music;
	private Target _hand;

	#endregion

	#region properties

	public static Gameplay Instance
	{
		get { return _instance; }
	}

	// The screen standing on the playing screen (audience, question, report, brokers board, result...).
	public IGameState RootControl { get; set; }

	public CentralButton CentralButton
	{
		get { return _centralButton; }
	}

	public Vector3 MoneyPositon
	{
		get { return _money.Icon.transform.position; }
	}

	public Vector3 CoinsPosition
	{
		get { return _coins.Icon.transform.position; }
	}

	public bool IsAbleToShowVungle
	{
		get
		{
			// A video is offered only if no-ads was not bought, a rewarded video is ready, and
			// enough turns have passed since the last one. With a delay of D and a video watched
			// at turn 7, the next offer comes from turn 7 + D.
			return !Player.RealPlayer.IsNoAdsPurchased && AdHelper.HasRewardedVideo
				&& GameSession.Current.Turns - _vungleTurn >= GameConst.VUNGLE_TURNS_DELAY;
		}
	}

	// The red-zone revolution: the people's hand rising (a Splash target).
	private Target Hand
	{
		get
		{
			// Built on first use; its name is read from LangLibrary at that moment.
			if (_hand == null)
				_hand = new Target()
				{
					Id = (int)Faction.Ids.Hand,
					Name = LangLibrary.GetText("Action.Revolution"),
					KeyName = "Hand",
					SfxPath = Audio.RevolutionSfx
				};
			return _hand;
		}
	}

	#endregion

	#region events

	protected void Awake()
	{
		// Instance points at this object until OnDestroy clears it.
		_instance = this;

		// All three counters share this line, GUI_TOP below the top of the target screen.
		float top = Help.TargetScreenMax.y - GameConst.GUI_TOP;

		_money = new GameObject("Money").AddComponent<Counter>();
		_money.transform.parent = transform;
		_money.Load<MoneyUpdater>(Palette.AlmostBlack, "MoneyIcon");
		_money.transform.localPosition = new Vector3(Help.TargetScreenZero.x + COUNTERS_MARGIN, top, GameConst.GUI_DEPTH);

		_turns = new GameObject("Turns").AddComponent<TurnsCounter>();
		_turns.transform.parent = transform;
		_turns.Load();
		_turns.transform.localPosition = new Vector3(Help.ScreenCenter.x, top, GameConst.GUI_DEPTH);

		_coins = new GameObject("Coins").AddComponent<Counter>();
		_coins.transform.parent = transform;
		_coins.Load<CoinsUpdater>(Palette.AlmostBlack, "CoinsIcon");
		_coins.transform.localPosition = new Vector3(Help.TargetScreenMax.x - COINS_WIDTH, top, GameConst.GUI_DEPTH);

		// the central button turns around the middle of the bottom line, its statue button beside it
		_bottom = new GameObject("Bottom");
		_bottom.transform.parent = transform;
		_bottom.transform.localPosition = new Vector3(Help.ScreenCenter.x, GameConst.GUI_BOTTOM, GameConst.GUI_DEPTH);

		_centralButton = new GameObject("CentralButton").AddComponent<CentralButton>();
		_centralButton.transform.parent = _bottom.transform;
		_centralButton.transform.localPosition = Vector3.zero;
		_centralButton.Load();
		// Stays hidden until ShowSession, StartFirstTurn or StartNextTurn shows it with a type.
		_centralButton.gameObject.SetActive(false);

		// Registers for the back button; OnDestroy frees the registration.
		BackButtonHelper.Instance.Add(this);
	}

	protected override void Start()
	{
		base.Start();

		// the session's screen comes once the scene has slid in
		if (SceneTranslatorManager.Instance.TransitionInProgress)
			SceneTranslatorManager.Instance.AddCallback(ShowSession);
		else
			ShowSession();
	}

	protected override void OnDestroy()
	{
		BackButtonHelper.Instance.Free(this);
		// The slot is cleared only while it still points here, so a newer Gameplay that has
		// already taken it keeps it.
		if (_instance == this)
			_instance = null;

		base.OnDestroy();
	}

	#endregion

	#region session

	private void ShowSession()
	{
		GameSession session = GameSession.Current;

		// Effects kept in the session are restored before its screen: the security icon, the bombs
		// and the mist.
		if (session.SecurityBought)
			_turns.LoadSecurity();
		if (session.Disasters.War.IsActive)
			StartWarEffect();
		// A Parameter of 1 restores the plague form, which has mist but no clouds or rain.
		if (session.Disasters.Cataclysm.IsActive)
			StartCataclysmEffect(session.Disasters.Cataclysm.Parameter == 1);
		UpdateMusic();

		QuestControl.Instance.ShowButton(true);

		switch (session.State)
		{
			case GameSession.States.Audience:
				// A saved question means the player was inside a faction's audience, so the
				// question is reopened. Events that are still due start the turn over. Otherwise
				// the faction choice reopens with the brokers-board button.
				if (session.StateValues.ContainsKey(QuestionControl.QUESTION_KEY))
				{
					CreateScreen<QuestionControl>("Question").LoadState(session);
				}
				else if (session.NeedToCheckEvents)
				{
					StartFirstTurn();
				}
				else
				{
					_centralButton.Show(CentralButton.Types.BrokersBoard);
					CreateAudience().LoadState(session);
				}
				break;
			case GameSession.States.BrokersBoard:
				_centralButton.Show(CentralButton.Types.Audience);
				CreateScreen<BrokersBoard>("BrokersBoard").LoadState(session);
				break;
			case GameSession.States.Report:
				CreateScreen<ReportControl>("Report").LoadState(session);
				break;
			case GameSession.States.Result:
				CreateScreen<ResultControl>("ResultControl").LoadState(session);
				break;
			case GameSession.States.War:
				Help.ShowWarDialog();
				break;
			case GameSession.States.WarVictory:
				Help.ShowWarVictoryDialog();
				break;
			case GameSession.States.Passion:
				// The faction index and "Who" come from StateValues; both keys must be present, or
				// the dictionary indexer throws.
				Help.ShowPassionDialog(session.Factions[(int)session.StateValues["Faction"].Value], (int)session.StateValues["Who"].Value);
				break;
			case GameSession.States.Cataclysm:
				SerializableValue isPlague;
				// IsPlague may be missing, and in that case null is passed to the dialog.
				session.StateValues.TryGetValue("IsPlague", out isPlague);
				Help.ShowCataclysmDialog(isPlague == null ? (bool?)null : (bool)isPlague.Value);
				break;
			default:
				// MainMenu, the state of a new session, lands here.
				StartFirstTurn();
				break;
		}
	}

	private void StartFirstTurn()
	{
		// The quest is refreshed only on the very first turn, not when a later turn is resumed.
		if (GameSession.Current.Turns == 0)
			QuestManager.Instance.RefreshQuest();

		_centralButton.Show(CentralButton.Types.Audience);

		// Only the callback of the last step clears IsMainTutorial.
		if (Player.RealPlayer.IsMainTutorial)
		{
			TutorialControl tutor = TutorialControl.Instance;
			tutor.AddStep(LangLibrary.GetText("Tutorial.Welcome"), LangLibrary.GetTutorial(Audio.TutorialWelcome));
			tutor.AddStep(LangLibrary.GetText("Tutorial.About"), LangLibrary.GetTutorial(Audio.TutorialAbout));
			tutor.AddStep(LangLibrary.GetText("Tutorial.Money"), LangLibrary.GetTutorial(Audio.TutorialMoney), null,
				MoneyPositon + new Vector3(0, -HAND_OFFSET, -1), true);
			tutor.AddStep(LangLibrary.GetText("Tutorial.Turns"), LangLibrary.GetTutorial(Audio.TutorialTurns), null,
				_turns.Icon.transform.position + new Vector3(0, -HAND_OFFSET, -1), true);
			tutor.AddStep(LangLibrary.GetText("Tutorial.Factions"), LangLibrary.GetTutorial(Audio.TutorialFactions));
			tutor.AddStep(LangLibrary.GetText("Tutorial.Audience"), LangLibrary.GetTutorial(Audio.TutorialAudience),
				delegate { Player.RealPlayer.IsMainTutorial = false; });
		}
	}

	#endregion

	#region turn

	// The audience of the turn: first the events the session is due, else the factions to choose from
	// (or straight the audience of the given faction).
	public void StartAudience(Faction faction, bool checkEvents)
	{
		if (checkEvents)
		{
			// The flag is cleared before the check, so a save made after this point reopens the
			// audience in ShowSession instead of starting the turn again.
			GameSession.Current.NeedToCheckEvents = false;
			// If an event is shown, it takes the turn and no audience is created.
			if (StartDueEvent())
				return;
		}

		if (faction != null)
		{
			// When a faction is given, its splash opens at once, with no faction choice and no
			// video button.
			ShowSplash(faction, null);
			return;
		}

		CreateAudience().Load();

		// The video button is added only when no additional button (security or video) is already
		// shown.
		if (_additionalButton == null && IsAbleToShowVungle)
			ShowVungleButton();

		if (Player.RealPlayer.IsPlotTutorial)
		{
			// The plot tutorial plays once: the first time the audience opens while some faction
			// has an active plot.
			for (int i = 0; i < GameSession.Current.Factions.Length; i++)
			{
				Disorder disorder = GameSession.Current.Factions[i].ActiveDisorder;
				if (disorder != null && disorder.Type == Disorder.Types.Plot)
				{
					Player.RealPlayer.IsPlotTutorial = false;
					TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Plot"), LangLibrary.GetTutorial(Audio.TutorialPlot));
					break;
				}
			}
		}
	}

	public void ShowSplash(Target target, KSprite icon)
	{
		Splash splash = CreateScreen<Splash>("Splash");
		splash.transform.localPosition = new Vector3(Help.ScreenCenter.x, Help.ScreenCenter.y, GameConst.GUI_DEPTH);
		splash.Create(target, icon);
	}

	public void StartNextTurn()
	{
		GameSession session = GameSession.Current;
		Player player = Player.RealPlayer;

		// the fee of the turn is paid
		session.Money += session.Fee;
		if (session.Fee < 0)
		{
			session.MoneySpend -= session.Fee;
			player.TotalMoneySpend -= session.Fee;
			AchievementProgress.IncreaseBy("BudgetMaster", -session.Fee);
		}
		session.Fee = GameConst.DEFAULT_FEE;

		session.Turns++;
		player.TotalTurns++;
		AchievementProgress.IncreaseBy("Monarch", 1);
		AchievementProgress.IncreaseBy("Peace", 1);

		// CountDown runs once for each faction.
		session.Factions.ForEach(CountDown);

		Disasters disasters = session.Disasters;
		// The safe zone of each inactive disaster drops by one per turn and stops at 0;
		// RollDisaster waits until it reaches 0.
		for (int i = 0; i < disasters.Length; i++)
			if (!disasters[i].IsActive && disasters[i].SafeZone > 0)
				disasters[i].SafeZone--;

		Disaster cataclysm = disasters.Cataclysm;
		// TurnsLeft counts down only while the cataclysm is active. At 0 the cataclysm ends and
		// its effect clears at speed 1.
		if (cataclysm.IsActive && --cataclysm.TurnsLeft <= 0)
		{
			disasters.CompleteEvent(Disaster.Types.Cataclysm);
			StopCataclysmEffect(1f);
			AchievementProgress.IncreaseBy("Armageddon", 1);
		}

		_turns.IncreaseEffect();
		QuestManager.Instance.Update();

		// the new turn waits for its audience on the bare playing screen, with its events due
		session.NeedToCheckEvents = true;
		// Setting State also clears StateValues, which drops the screen values of the last turn.
		session.State = GameSession.States.Audience;

		ShowAudienceButton();
		SceneController.Instance.TouchEnabled = true;

		// ShowStatue plays its own track; on other turns UpdateMusic picks the track.
		if (session.Turns % STATUE_PERIOD == 0)
			ShowStatue(true, true);
		else
			UpdateMusic();
	}

	// A faction's jail term and disorder count down; a faction in the red zone starts to plot.
	private void CountDown(Faction faction)
	{
		Player player = Player.RealPlayer;

		// Passion grows by one on each turn above the maximum level and resets to 0 otherwise, so
		// only consecutive adored turns count.
		if (faction.Reputation > GameConst.REPUTATION_MAX_LEVEL)
		{
			faction.PopularPassion++;
			player.SetWasGold(faction);
		}
		else
		{
			faction.PopularPassion = 0;
		}
		// At or below the warning level, the faction is recorded as having been red.
		if (faction.Reputation <= GameConst.REPUTATION_WARNING_LEVEL)
			player.SetWasRed(faction);

		// A value of -1 means free. Example: 2 becomes 1; the next turn 1 becomes 0, which frees
		// the faction with a revenge Attempt and skips the rest of the count; the turn after that
		// takes 0 to -1.
		if (faction.Jailed > -1 && --faction.Jailed == 0)
		{
			// set free, the faction seeks revenge
			faction.ActiveDisorder = new Disorder(Disorder.Types.Attempt);
			return;
		}

		Disorder disorder = faction.ActiveDisorder;
		if (disorder == null)
		{
			// Only a free faction in the red zone starts a plot.
			if (faction.Jailed < 0 && faction.Reputation <= GameConst.REPUTATION_WARNING_LEVEL)
			{
				faction.ActiveDisorder = new Disorder(Disorder.Types.Plot);
				player.TotalPlotsCount++;
				AchievementProgress.IncreaseBy("Plots", 1);
			}
		}
		else if (disorder.Type == Disorder.Types.Attempt)
		{
			// An attempt that has happened is cleared on the next turn. One that never struck
			// counts down, and when it expires it counts as avoided.
			if (disorder.DisorderHappend)
			{
				faction.ActiveDisorder = null;
			}
			else if (--disorder.TurnsLeft <= 0)
			{
				faction.ActiveDisorder = null;
				AvoidAttempt();
				if (player.EndAttemptTutorial)
				{
					player.EndAttemptTutorial = false;
					TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.AttemptEnd"), LangLibrary.GetTutorial(Audio.TutorialAttemptEnd));
				}
			}
		}
		else if (faction.Reputation >= GameConst.REPUTATION_SAFE_ZONE)
		{
			// Any other disorder is lifted once reputation reaches the safe zone.
			faction.ActiveDisorder = null;
			player.PlotsRemoved++;
			AchievementProgress.IncreaseBy("Castro", 1);
		}
		else if (disorder.DisorderHappend)
		{
			// A disorder that has happened gives way to a new disorder of its Aftermath type, if
			// it has one.
			faction.ActiveDisorder = disorder.Aftermath.HasValue ? new Disorder(disorder.Aftermath.Value) : null;
		}
		else if (disorder.TurnsLeft > 0)
		{
			// Otherwise it counts down to 0, and StartDueEvent then takes it.
			disorder.TurnsLeft--;
		}
	}

	#endregion

	#region events of the session

	private bool StartDueEvent()
	{
		// The checks below run in order of priority: revolution, attempt, plot, end of war,
		// passion, then a new war or cataclysm. The first one found is shown, and the method
		// returns true.
		GameSession session = GameSession.Current;
		Factions factions = session.Factions;

		// a revolution whose time has come
		for (int i = 0; i < factions.Length; i++)
		{
			Disorder disorder = factions[i].ActiveDisorder;
			if (disorder != null && disorder.Type == Disorder.Types.Revolution && disorder.TurnsLeft <= 0)
			{
				ShowEvent(delegate { ShowSplash(Hand, null); });
				return true;
			}
		}

		// an assassination attempt
		for (int i = 0; i < factions.Length; i++)
		{
			Disorder disorder = factions[i].ActiveDisorder;
			if (disorder != null && disorder.Type == Disorder.Types.Attempt && !disorder.DisorderHappend
				&& Help.Random.NextDouble() < ATTEMPT_CHANCE)
			{
				// It is marked as happened before it is shown, so it is not rolled again, and
				// CountDown clears it on the next turn.
				disorder.DisorderHappend = true;
				ShowEvent(delegate { ShowSplash(disorder, null); });
				return true;
			}
		}

		// a plot whose time has come: the faction is received at once
		for (int i = 0; i < factions.Length; i++)
		{
			Faction faction = factions[i];
			Disorder disorder = faction.ActiveDisorder;
			if (disorder != null && disorder.Type == Disorder.Types.Plot && disorder.TurnsLeft <= 0 && !disorder.DisorderHappend)
			{
				// checkEvents is false, so opening the plotting faction's audience does not check
				// events again.
				ShowEvent(delegate { StartAudience(faction, false); });
				return true;
			}
		}

		// the end of the war: the army's weapons are all up, or all down
		Disaster war = session.Disasters.War;
		// The end of the war is checked only after its first turn: military reputation at the
		// maximum wins it, and 0 or less loses it.
		if (war.IsActive && war.FirstTurn < session.Turns)
		{
			if (factions.Military.Reputation >= GameConst.REPUTATION_MAX_LEVEL)
			{
				ShowEvent(WinWar);
				return true;
			}
			if (factions.Military.Reputation <= 0)
			{
				ShowEvent(LoseWar);
				return true;
			}
		}

		// a faction adored long enough: the popular passion
		for (int i = 0; i < factions.Length; i++)
		{
			Faction faction = factions.Ordered(i);
			if (faction.PopularPassion >= GameConst.TURNS_TO_POPULAR_PASSION)
			{
				// Passion drops by the rollback and not to 0; further adored turns in CountDown
				// raise it again.
				faction.PopularPassion -= GameConst.POPULAR_PASSION_ROLLBACK;
				Player.RealPlayer.PopularPassions++;
				ShowEvent(delegate { Help.ShowPassionDialog(faction); });
				return true;
			}
		}

		// a war or a cataclysm (or plague), one at a time
		Disaster cataclysm = session.Disasters.Cataclysm;
		// A new disaster starts only when none is active, and war is rolled first. The one that
		// starts raises the other's safe zone to at least EVENTS_SAFE_ZONE.
		if (!war.IsActive && !cataclysm.IsActive)
		{
			if (RollDisaster(war))
			{
				cataclysm.SafeZone = Mathf.Max(cataclysm.SafeZone, GameConst.EVENTS_SAFE_ZONE);
				ShowEvent(Help.ShowWarDialog);
				return true;
			}
			if (RollDisaster(cataclysm))
			{
				war.SafeZone = Mathf.Max(war.SafeZone, GameConst.EVENTS_SAFE_ZONE);
				ShowEvent(delegate { Help.ShowCataclysmDialog(); });
				return true;
			}
		}

		return false;
	}

	private static bool RollDisaster(Disaster disaster)
	{
		// No roll happens before AvailableFromTurn or while the safe zone lasts.
		if (GameSession.Current.Turns < disaster.AvailableFromTurn || disaster.SafeZone > 0)
			return false;

		if (Help.Random.NextDouble() < disaster.ChanceToRoll)
			return true;

		// A failed roll raises the chance. For example, 0.1 with an increase of 0.05 becomes 0.15,
		// then 0.2.
		disaster.ChanceToRoll += disaster.ChanceIncreasing;
		return false;
	}

	private void ShowEvent(Action show)
	{
		// The delay runs as a coroutine of this object, so an event is not shown if the object is
		// destroyed or deactivated first.
		StartCoroutine(ShowEventAsync(show));
	}

	private IEnumerator ShowEventAsync(Action show)
	{
		// the central button first ends the turn it took on being pressed
		yield return new WaitForSeconds(EVENT_DELAY);

		_centralButton.Hide();
		show();
	}

	private void WinWar()
	{
		GameSession.Current.Disasters.CompleteEvent(Disaster.Types.War);
		StopWarEffect();
		Player.RealPlayer.WarsVictored++;
		AchievementProgress.IncreaseBy("Victory", 1);
		Help.ShowWarVictoryDialog();
	}

	private void LoseWar()
	{
		GameSession.Current.Disasters.CompleteEvent(Disaster.Types.War);
		StopWarEffect();
		Player.RealPlayer.WarsDefeated++;
		SceneController.Instance.DialogsPool.ShowDialog(Dialogs.WarDefeatDialog(delegate(DialogResult res)
		{
			_centralButton.Hide();
			// After the defeat dialog, the report is shown with -1 reputation for each of six
			// factions.
			CreateScreen<ReportControl>("Report").Load(new Answer() { Reputation = new int[] { -1, -1, -1, -1, -1, -1 } });
		}));
	}

	private void AvoidAttempt()
	{
		Player.RealPlayer.AttempAvoided++;
		AchievementProgress.IncreaseBy("Untouchable", 1);
	}

	#endregion

	#region security and additional button

	public void ShowSecurityButton()
	{
		// An existing security button stays in place, but a video button is replaced.
		if (_additionalButton != null && !_isVungleButton)
			return;

		DestroyAdditionalButton(false);

		KSpriteButton button = new GameObject("SecurityButton").AddComponent<KSpriteButton>();
		button.CollectionPath = "Atlases/Gameplay/Gameplay";
		button.NormalSpritePath = "SecurityButton";
		button.NormalColor = Color.white;
		AddAdditionalButton(button, false);
		button.OnPressed += delegate
		{
			SceneController.Instance.DialogsPool.ShowDialog(Dialogs.BuySecurityDialog(delegate(DialogResult res)
			{
				// Only a positive answer hires security.
				if (res == DialogResult.Positive)
					HireSecurity();
			}));
		};

		// Played as unique, so a sound that is still playing is not started again.
		SoundManager.Instance.PlaySfx(Audio.SecurityButtonAppears, true);
	}

	private void ShowVungleButton()
	{
		DialogButton button = new GameObject("VideoButton").AddComponent<DialogButton>();
		// The video button is loaded here; AddAdditionalButton loads only buttons that are not
		// videos.
		button.Load("+" + Help.FormatMoney(GameConst.VUNGLE_BONUS), DialogButton.Resource.RewardedVideo);
		AddAdditionalButton(button, true);
		button.OnPressed += delegate
		{
			GameSession.Current.Money += GameConst.VUNGLE_BONUS;
			// Passing true records the turn, so the next video offer waits out the delay.
			DestroyAdditionalButton(true);
		};
	}

	private void AddAdditionalButton(KButton button, bool isVungle)
	{
		button.transform.parent = _bottom.transform;
		// The bottom line's origin is the screen centre, so this places the button
		// ADDITIONAL_BUTTON_MARGIN right of the target screen's left edge.
		button.transform.localPosition = new Vector3(Help.TargetScreenZero.x - Help.ScreenCenter.x + ADDITIONAL_BUTTON_MARGIN, 0, 0);
		if (!isVungle)
			button.Load();
		Animations.VerticalFlipIn(button, 0.3f, null, 1);

		_additionalButton = button;
		_isVungleButton = isVungle;
	}

	// vungle: the rewarded video was watched (or can no more be offered): only the video button goes, and the
	// next video waits its turns; else the screen showing the button closes: whichever button it is goes.
	public void DestroyAdditionalButton(bool vungle)
	{
		// The turn is recorded even when no video button is left to remove.
		if (vungle)
			_vungleTurn = GameSession.Current.Turns;

		// A removal meant for the video leaves a security button in place.
		if (_additionalButton == null || (vungle && !_isVungleButton))
			return;

		KButton button = _additionalButton;
		// The field is cleared before the flip-out, so a new button can be added while the old one
		// leaves. Disabling it stops presses during the animation.
		_additionalButton = null;
		button.State = KButton.States.Disabled;
		button.StopAllActions();
		Animations.VerticalFlipOut(button, 0f, null, delegate { Destroy(button.gameObject); });
	}

	private void HireSecurity()
	{
		// SecurityBought is saved in the session, and ShowSession reloads the security icon from
		// it.
		GameSession.Current.SecurityBought = true;
		Player.RealPlayer.SecurityHired++;
		_turns.LoadSecurity();
		DestroyAdditionalButton(false);
	}

	// The security gave its life against an attempt.
	public void KillSecurity()
	{
		_turns.KillSecurity();
		GameSession.Current.SecurityBought = false;
		Player.RealPlayer.SecurityKilled++;
		AchievementProgress.IncreaseBy("StoneWall", 1);
		// Losing the security also counts as an avoided attempt.
		AvoidAttempt();
	}

	#endregion

	#region war and cataclysm

	public void StartWar()
	{
		_centralButton.Hide();
		StartWarEffect();
		CreateScreen<ReportControl>("Report").LoadWar();
	}

	private void StartWarEffect()
	{
		// Does nothing while bombs already fall, so a restored session cannot start a second
		// emitter.
		if (_bombs != null)
			return;

		_bombs = new GameObject("Bombs").AddComponent<FallingBombsEffect>();
		_bombs.transform.parent = transform;
		// The emitter sits at the top of the screen, half the screen's height to the right of
		// centre.
		_bombs.transform.localPosition = new Vector3(Help.ScreenCenter.x + Help.TargetScreenSize.y * 0.5f, Help.TargetScreenMax.y, 5f);
		_bombs.Color = Palette.Darkness.SetOpacity(0.2f);
		_bombs.EmissionEnabled = true;

		PlayMusic(Audio.WarBgm);
	}

	public void StopWarEffect()
	{
		if (_bombs == null)
			return;

		_bombs.EmissionEnabled = false;
		// Emission stops at once and the object is destroyed 1 s later, letting the falling bombs
		// finish. The field is cleared now, so StartWarEffect can build a new emitter.
		_bombs.RunAction(new ActionSequence(new ActionDelay(1f), new ActionDestroy(_bombs.gameObject)));
		_bombs = null;

		UpdateMusic();
	}

	public void StartCataclysmEffect(bool isPlague)
	{
		if (_mist != null)
			return;

		// The mist colour depends on the kind; plague gets only the mist, and rain adds clouds and
		// droplets.
		_mist = Help.GenerateMist(isPlague ? Palette.PlagueFog : Palette.Fog, null);

		if (!isPlague)
		{
			GameObject clouds = new GameObject("Clouds");
			clouds.transform.parent = transform;
			_clouds = clouds.AddComponent<Clouds>();
			_clouds.Left = CreateCloud(clouds, "Left");
			_clouds.Right = CreateCloud(clouds, "Right");
			_clouds.StartEffect();

			_droplets = new List<Droplet>();
			_rain = StartCoroutine(Rain());
			SoundManager.Instance.PlaySfx(Audio.RainSfx, true);
		}

		PlayMusic(Audio.CataclysmBgm);
	}

	// speed: how fast the mist goes (Help.DispelMist)
	public void StopCataclysmEffect(float speed)
	{
		// Each part is stopped on its own, since the plague form has only the mist. Clearing the
		// fields lets the effect start again.
		if (_mist != null)
		{
			Help.DispelMist(_mist, speed);
			_mist = null;
		}

		if (_clouds != null)
		{
			_clouds.Destroy();
			_clouds = null;
		}

		if (_rain != null)
		{
			StopCoroutine(_rain);
			_rain = null;
		}

		if (_droplets != null)
		{
			for (int i = 0; i < _droplets.Count; i++)
				Destroy(_droplets[i].gameObject);
			_droplets = null;
		}

		UpdateMusic();
	}

	private static ParticleSystem CreateCloud(GameObject clouds, string name)
	{
		ParticleSystem cloud = new GameObject(name).AddComponent<ParticleSystem>();
		cloud.transform.parent = clouds.transform;
		return cloud;
	}

	private IEnumerator Rain()
	{
		while (true)
		{
			yield return new WaitForSeconds(RAIN_PERIOD);

			// A droplet that is inactive or dead is reused. A new one is made only while there are
			// fewer than 8; otherwise this tick is skipped.
			Droplet droplet = _droplets.Find(d => !d.IsActive || d.IsDead);
			if (droplet == null)
			{
				if (_droplets.Count >= DROPLETS)
					continue;

				droplet = CreateDroplet();
				_droplets.Add(droplet);
			}

			// The droplet is placed at a random spot across the width and height of the target
			// screen, at z -8.
			droplet.transform.localPosition = new Vector3(
				Help.TargetScreenZero.x + (float)Help.Random.NextDouble() * Help.TargetScreenSize.x,
				(float)Help.Random.NextDouble() * Help.TargetScreenSize.y, -8f);
			droplet.IsActive = true;
		}
	}

	private Droplet CreateDroplet()
	{
		GameObject droplet = new GameObject("Droplet");
		droplet.transform.parent = transform;
		droplet.AddComponent<SpriteRenderer>();

		GameObject quad = new GameObject("Quad");
		quad.transform.parent = droplet.transform;
		quad.AddComponent<MeshRenderer>();

		return droplet.AddComponent<Droplet>();
	}

	#endregion

	#region statue

	// build: the statue grows a level before the eyes; tutorial: the first time, the advisor tells about it.
	public void ShowStatue(bool build, bool tutorial)
	{
		// Only one statue is shown at a time.
		if (_statue != null)
			return;

		_statue = CreateScreen<Statue>("Statue");
		_statue.Load();
		PlayMusic(Audio.StatuePrayersBgm);

		// the audience button leaves the statue
		ShowAudienceButton();

		// The level grows after one second, and only if HideStatue has not removed the statue by
		// then.
		if (build)
			StartCoroutine(BuildStatue());

		if (tutorial && Player.RealPlayer.StatueTutorial)
		{
			Player.RealPlayer.StatueTutorial = false;
			TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Statue"), LangLibrary.GetTutorial(Audio.TutorialStatue));
			TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.StatueBuild"), LangLibrary.GetTutorial(Audio.TutorialStatueBuild));
		}
	}

	private IEnumerator BuildStatue()
	{
		yield return new WaitForSeconds(STATUE_BUILD_DELAY);

		if (_statue != null)
			_statue.UpdateLevel(true);
	}

	public void HideStatue()
	{
		if (_statue == null)
			return;

		Destroy(_statue.gameObject);
		_statue = null;
		// Without the cached track, UpdateMusic would leave the statue's prayers playing; with it,
		// the music switches back.
		UpdateMusic();
	}

	#endregion

	#region gui

	// The game is over: the counters and buttons leave the screen.
	public void HideGui()
	{
		_centralButton.Hide();
		DestroyAdditionalButton(false);
		QuestControl.Instance.HideButton(true);

		// The counters fade to zero opacity over 0.5 s.
		_money.RunAction(new ActionOpacityTo(0f, 0.5f));
		_turns.RunAction(new ActionOpacityTo(0f, 0.5f));
		_coins.RunAction(new ActionOpacityTo(0f, 0.5f));
	}

	// The bottom line moved (the ads banner is gone).
	public void FixGUI()
	{
		// This repeats the position set in Awake.
		_bottom.transform.localPosition = new Vector3(Help.ScreenCenter.x, GameConst.GUI_BOTTOM, GameConst.GUI_DEPTH);

		AudienceFactions audience = RootControl as AudienceFactions;
		if (audience != null)
			audience.FixHintPosition();
	}

	private void ShowAudienceButton()
	{
		// Shows the button only when it is hidden; its type is set to Audience either way.
		if (!_centralButton.gameObject.activeSelf)
			_centralButton.Show(true);
		_centralButton.SetType(CentralButton.Types.Audience);
	}

	private T CreateScreen<T>(string name) where T : Component
	{
		// Each screen is made a child of this object, so it is destroyed with the Gameplay scene.
		T screen = new GameObject(name).AddComponent<T>();
		screen.transform.parent = transform;
		return screen;
	}

	private AudienceFactions CreateAudience()
	{
		AudienceFactions audience = CreateScreen<AudienceFactions>("Audience");
		audience.transform.localPosition = new Vector3(Help.ScreenCenter.x, Help.ScreenCenter.y, GameConst.GUI_DEPTH);
		return audience;
	}

	private void UpdateMusic()
	{
		GameSession session = GameSession.Current;
		string music = Audio.MainBackBgm;

		// War comes first, then cataclysm; otherwise any faction at or below the warning level
		// picks the warning track.
		if (session.Disasters.War.IsActive)
		{
			music = Audio.WarBgm;
		}
		else if (session.Disasters.Cataclysm.IsActive)
		{
			music = Audio.CataclysmBgm;
		}
		else
		{
			for (int i = 0; i < session.Factions.Length; i++)
				if (session.Factions[i].Reputation <= GameConst.REPUTATION_WARNING_LEVEL)
					music = Audio.ReputationWarningBgm;
		}

		PlayMusic(music);
	}

	private void PlayMusic(string music)
	{
		// The same track is not restarted.
		if (_music == music)
			return;

		_music = music;
		SoundManager.Instance.PlayMusic(music);
	}

	#endregion

	#region IBackCatcher

	public System.Action OnBackButtonPressed
	{
		get
		{
			return delegate
			{
				// Only one exit dialog is open at a time; it clears the field when it closes, and
				// a positive answer ends the game.
				if (_exitDialog != null)
					return;

				_exitDialog = ExitGameDialog.Create(delegate(DialogResult res)
				{
					_exitDialog = null;
					if (res == DialogResult.Positive)
						Help.EndGame(true);
				});
				SceneController.Instance.DialogsPool.ShowDialog(_exitDialog);
			};
		}
	}

	#endregion
}
