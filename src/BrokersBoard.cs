/*
 * Runs the broker screen, where money builds up each second at the current level's rate until it
 * reaches that level's capacity. The stored amount and the time of the last collection live on the
 * real player, so GetIncome can rebuild the total from the clock at any time. Update refreshes the
 * amount once a second and shows how full the broker is as a stack of up to 40 packs, with a MAX
 * badge when full. Tapping the art pays a small sum and sometimes a gift, Collect pays out the
 * total, and Upgrade raises the level through a dialog. SaveState and LoadState keep a collected
 * sum that is still in flight.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

public class BrokersBoard : KGUI, IGameState
{
    /// <summary>
    /// One row of broker settings: the amount earned each second, the most that can build up, and
    /// the upgrade value passed to the dialog.
    /// </summary>
    public struct Level
    {
        public int Income;
        public int Capacity;
        public int Upgrade;
    }

    private static readonly Level[] Levels = new Level[]
    {
        new Level {Income = 25, Capacity = 500000, Upgrade = 2000000},
        new Level {Income = 35, Capacity = 700000, Upgrade = 3000000},
        new Level {Income = 50, Capacity = 800000, Upgrade = 4000000},
        new Level {Income = 60, Capacity = 900000, Upgrade = 5000000},
        new Level {Income = 70, Capacity = 1000000, Upgrade = 6000000},
        new Level {Income = 80, Capacity = 1300000, Upgrade = 7000000},
        new Level {Income = 100, Capacity = 1500000, Upgrade = 9000000},
        new Level {Income = 125, Capacity = 1700000, Upgrade = 10000000},
        new Level {Income = 150, Capacity = 1900000, Upgrade = 11000000},
        new Level {Income = 200, Capacity = 2000000, Upgrade = 15000000},
    };

    /// <summary>
    /// Number of packs shown for the current fill, scaled to 40 at full capacity and never below 1.
    /// For example, 250000 of a 500000 capacity gives 20 packs.
    /// </summary>
    private int _packs
    {
        get
        {
            var result = (40 * _income) / _levelData.Capacity;
            return result < 1 ? 1 : result;
        }
    }

    private Level _levelData;
    /// <summary>
    /// Read once when the component is created; after that OnUpgrade keeps this field and the
    /// player's saved level in step.
    /// </summary>
    private int _level = Alpha.Player.RealPlayer.BrokerLevel;

    private KText _title;

    private KSprite _circle;

    private KText _levelLabel;

    private KText _stats;

    private KSprite _art;

    private KSlicedButton _collectButton;

    private KSprite _collectSprite;

    private KSprite _moneyIcon;

    private KIconButton _upgradeButton;

    private KSlicedSprite _pileBack;

    private System.Collections.Generic.List<KSprite> _moneyPile;
    private KSprite[] _fallingBanknotes;

    /// <summary>
    /// Amount waiting to be collected, as last worked out by GetIncome.
    /// </summary>
    private int _income;
    private int _taps;
    /// <summary>
    /// Number of art taps still needed before a gift appears; picked again at random after each
    /// gift.
    /// </summary>
    private int _tapTarget;

    /// <summary>
    /// Past the end of the table, the last row is extended with each extra level. Level 12 adds 3
    /// steps: income 200 + 150 = 350, capacity 2000000 + 600000 = 2600000, and upgrade 15000000 +
    /// 15000000 = 30000000.
    /// </summary>
    public static Level GetLevel(int level)
    {
        Level result;
        if (level < Levels.Length)
        {
            result = Levels[level];
        }
        else
        {
            result = Levels[Levels.Length - 1];
            result.Income += 50 * (level - Levels.Length + 1);
            result.Capacity += 200000 * (level - Levels.Length + 1);
            result.Upgrade += 5000000 * (level - Levels.Length + 1);
        }

        return result;
    }

    /// <summary>
    /// True once the time needed to fill from the stored amount has passed since the last
    /// collection. With capacity 500000, nothing stored and 25 per second, that is 20000 seconds.
    /// </summary>
    public static bool IsFull
    {
        get
        {
            var level = GetLevel(Alpha.Player.RealPlayer.BrokerLevel);
            // Both operands are ints, so the division is done in whole seconds before the result
            // becomes a float.
            float time = (level.Capacity - Alpha.Player.RealPlayer.BrokerIncome) / level.Income;
            return Alpha.Player.RealPlayer.BrokerLastUse.AddSeconds(time) <= Alpha.Player.RealPlayer.SafeUtcNow;
        }
    }

    public override void Load()
    {
        _levelData = GetLevel(_level);
        _income = GetIncome();

        _tapTarget = Help.Random.Next(GameConst.MIN_CLICK_VALUE, GameConst.MAX_CLICK_VALUE);

        GameSession.Current.State = GameSession.States.BrokersBoard;
        // Registers this screen as the root control; AnimateOut clears it only if it still points
        // here.
        Gameplay.Instance.RootControl = this;

        transform.position = Help.Translate(Help.ScreenCenter, 0f, 0f, -1f);

        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = transform;
        _title.transform.localPosition = new Vector3(0f, 400f, -2f);
        _title.FontPath = "Fonts/MyriadPro";
        _title.FontSize = 34;
        _title.Text = LangLibrary.GetText("Broker.Title");
        _title.Color = Palette.AlmostBlack;
        _title.Load();

        _circle = new GameObject("LevelBack").AddComponent<KSprite>();
        _circle.transform.parent = transform;
        _circle.transform.localPosition = new Vector3(-235f, 300f, 0f);
        _circle.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        _circle.Color = Palette.Red;
        _circle.Load("Atlases/Gameplay/Gameplay", "Round");

        _levelLabel = new GameObject("Level").AddComponent<KText>();
        _levelLabel.transform.parent = _circle.transform;
        _levelLabel.transform.localPosition = new Vector3(0f, -4f, -1f);
        _levelLabel.FontPath = "Fonts/Rodchenko";
        _levelLabel.FontSize = 40;
        _levelLabel.Text = (_level + 1).ToString();
        _levelLabel.Color = Color.white;
        _levelLabel.Load();

        _stats = new GameObject("Stats").AddComponent<KText>();
        _stats.transform.parent = transform;
        _stats.transform.localPosition = new Vector3(-159f, 304f, -2f);
        _stats.FontPath = "Fonts/MyriadPro";
        _stats.FontSize = 34;
        _stats.Text = string.Format(LangLibrary.GetText("Broker.Stats"), _levelData.Income, Help.FormatMoney(_levelData.Capacity));
        _stats.Color = Palette.AlmostBlack;
        _stats.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
        _stats.Load();

        _art = new GameObject("Art").AddComponent<KSprite>();
        _art.transform.parent = transform;
        _art.transform.localPosition = new Vector3(50f, 30f, 0f);
        _art.Load("Atlases/Gameplay/Gameplay", "BrokerArt");
        _art.gameObject.AddComponent<BoxCollider2D>();
        var tap = _art.gameObject.AddComponent<TapGesture>();
        tap.StateChanged += (sender, e) =>
        {
            if (tap.State != Gesture.GestureState.Ended)
            {
                return;
            }

            SoundManager.Instance.PlaySfx("Audio/SFX/click_shop", false);

            // Stops any squash animation still running and resets the scale, so quick repeated
            // taps always start from normal size.
            _art.StopAllActions();
            _art.transform.localScale = new Vector3(1f, 1f, 1f);
            _art.RunAction
                (
                    new Alpha.ActionSequence
                    (
                        new Alpha.ActionEaseExponentialOut
                            (
                                new Alpha.ActionScaleTo(new Vector3(1.05f, 0.95f), 0.2f)
                            ),
                        new Alpha.ActionEaseExponentialIn
                            (
                                new Alpha.ActionScaleTo(new Vector3(0.95f, 1.05f), 0.2f)
                            ),
                        new Alpha.ActionEaseElasticOut
                            (
                                new Alpha.ActionScaleTo(new Vector3(1f, 1f), 0.2f), (float)Math.PI / 4f
                            )
                    )
                );

            // Money is added only when the puff reaches the counter, through this callback.
            var addMoney = new Action(() =>
                {
                    GameSession.Current.Money += _levelData.Income;
                    Alpha.Player.RealPlayer.TotalMoneyIncome += _levelData.Income;
                });

            MoneyPuff.Show
                (
                    MoneyPuff.Types.Money,
                    Help.Random.Next(3, 6),
                    Alpha.SceneController.Instance.camera.ScreenToWorldPoint
                    (
                        tap.ScreenPosition
                    ),
                    Gameplay.Instance.MoneyPositon,
                    0f,
                    addMoney
                );

            _taps++;
            if (_taps < _tapTarget)
            {
                return;
            }

            _taps = 0;
            _tapTarget = Help.Random.Next(GameConst.MIN_CLICK_VALUE, GameConst.MAX_CLICK_VALUE);

            new GameObject("Gift").AddComponent<BrokerPresent>(); 
        };

        _upgradeButton = new GameObject("UpgradeButton").AddComponent<KIconButton>();
        _upgradeButton.transform.parent = transform;
        _upgradeButton.transform.localPosition = new Vector3(-235f, -250f, 0f);
        _upgradeButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _upgradeButton.IconName = "BrokerUpdateIcon";
        _upgradeButton.NormalColor = Palette.ButtonsBlue;
        _upgradeButton.Size = new Vector2(83f, 83f);
        _upgradeButton.Load();
        _upgradeButton.OnPressed += OnUpgrade;

        _collectButton = new GameObject("CollectButton").AddComponent<KSlicedButton>();
        _collectButton.transform.parent = transform;
        _collectButton.transform.localPosition = new Vector3(-20f, -250f, 0f);
        _collectButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _collectButton.NormalSpritePath = "Rect";
        _collectButton.Text = Help.FormatMoney(_income);
        _collectButton.NormalColor = Palette.MoneyGreen;
        _collectButton.FontPath = "Fonts/Rodchenko";
        _collectButton.FontSize = 45;
        _collectButton.TextColor = Palette.AlmostBlack;
        _collectButton.Load();
        _collectButton.Size = new Vector2(320f, 83f);
        _collectButton.OnPressed += OnCollect;

        _moneyIcon = new GameObject("MoneyIcon").AddComponent<KSprite>();
        _moneyIcon.transform.parent = _collectButton.transform;
        _moneyIcon.Load("Atlases/Gameplay/Gameplay", "MoneyIcon");

        SetCollectPositions();

        _collectSprite = new GameObject("CollectBack").AddComponent<KSprite>();
        _collectSprite.transform.parent = _collectButton.transform;
        _collectSprite.Load("Atlases/Gameplay/Gameplay", "BrokerGetButton");
        // Puts the "collect" sprite just right of the 320-wide button, whose half width is 160.
        _collectSprite.transform.localPosition = new Vector3(160f + _collectSprite.Size.x * 0.5f, 9f, -0.1f);
        var collider = _collectButton.GetComponent<BoxCollider2D>();
        // Widens the button's hit area by the sprite's width and moves its centre right by half
        // that width, so tapping the side sprite also counts as Collect.
        collider.size += new Vector2(_collectSprite.Size.x, 0f);
        collider.offset += new Vector2(_collectSprite.Size.x * 0.5f, 0f);

        var caption = new GameObject("Collect").AddComponent<KText>();
        caption.transform.parent = _collectSprite.transform;
        caption.transform.localPosition = new Vector3(0f, -9f, -1f);
        caption.FontPath = "Fonts/Rodchenko";
        caption.FontSize = 26;
        caption.Text = LangLibrary.GetText("Broker.Collect");
        caption.Color = new Color(0.247f, 0.651f, 0.059f);
        caption.Load();

        _pileBack = new GameObject("BarBack").AddComponent<KSlicedSprite>();
        _pileBack.transform.parent = transform;
        _pileBack.transform.localPosition = new Vector3(-235f, -157f, 0f);
        _pileBack.Load("Atlases/Gameplay/Gameplay", "BrokerBarBack");
        _pileBack.Anchor = tk2dBaseSprite.Anchor.LowerCenter;
        _pileBack.SetBorder(0.5f, 0.1f, 0.5f, 0.9f);
        _pileBack.Size = new Vector2(68f, 335f);

        _moneyPile = new System.Collections.Generic.List<KSprite>();
        var packs = _packs;
        if (packs == 0)
        {
            packs = 1;
        }
        for (var i = 0; i < packs; i++)
        {
            AddPack();
        }

        // A full broker gives exactly 40 packs, so the MAX badge is shown at once.
        if (packs == 40)
        {
            LoadMax();
        }

        // Six banknotes spaced 70 units apart above the top pack; Update loops them downward as a
        // falling effect, and they stay hidden while MAX is shown.
        _fallingBanknotes = new KSprite[6];
        for (var i = 0; i < _fallingBanknotes.Length; i++)
        {
            var bn = new GameObject("bn" + i).AddComponent<KSprite>();
            bn.transform.parent = _pileBack.transform;
            var position = _moneyPile[_moneyPile.Count - 1].transform.localPosition;
            position.y += 70 * (i + 1);
            position.z = -0.41f;
            bn.transform.localPosition = position;
            bn.Load("Atlases/Gameplay/Gameplay", "BrokerMoney");
            _fallingBanknotes[i] = bn;

            if (_max != null)
            {
                bn.gameObject.SetActive(false);
            }
        }

        Gameplay.Instance.CentralButton.SetType(CentralButton.Types.Audience);

        // base.Load runs only after every child exists, before the entrance animation starts.
        base.Load();

        AnimateIn();
    }

    /// <summary>
    /// Adds seconds elapsed times the income rate to the stored amount, then clamps the result to
    /// between 0 and capacity. For example, 1000 stored plus 60 seconds at 25 gives 2500. The
    /// multiplication is done in long so it cannot overflow, and a clock that reads earlier than
    /// the last collection gives a negative time, which is clamped to 0.
    /// </summary>
    private int GetIncome()
    {
        var time = (int)(Alpha.Player.RealPlayer.SafeUtcNow - Alpha.Player.RealPlayer.BrokerLastUse).TotalSeconds;
        var result = Alpha.Player.RealPlayer.BrokerIncome + (long)time*_levelData.Income;
        if (result > _levelData.Capacity)
        {
            result = _levelData.Capacity;
        }

        if (result < 0)
        {
            result = 0;
        }

        return (int)result;
    }

    private void AddPack()
    {
        var i = _moneyPile.Count;
        var pack = new GameObject("pack" + i).AddComponent<KSprite>();
        pack.transform.parent = _pileBack.transform;
        // Each pack sits 8 units above the previous one with a small random x jitter and tilt, and
        // each gets a slightly lower z than the one below to keep a fixed depth order.
        pack.transform.localPosition = new Vector3(Help.Random.Next(-2, 2), 8*i - 2, -0.01f * (i+1));
        pack.transform.localRotation = Quaternion.Euler(0f, 0f, Help.Random.Next(-2, 2));
        pack.Load("Atlases/Gameplay/Gameplay", "BrokerBarMoney");
        _moneyPile.Add(pack);
    }

    /// <summary>
    /// Keeps the money icon and amount centred as a pair: the icon goes left of the label by half
    /// the label's width, and the label shifts right by half the icon's width.
    /// </summary>
    private void SetCollectPositions()
    {
        _moneyIcon.transform.localPosition = new Vector3(-_collectButton.Label.Size.x*0.5f - 5f, 0f, -0.01f);
        _collectButton.Label.transform.localPosition = new Vector3(_moneyIcon.Size.x*0.5f + 5f, -3f, -1f);
    }

    private void Update()
    {
        for (var i = 0; i < _fallingBanknotes.Length; i++)
        {
            _fallingBanknotes[i].transform.Translate(0f, -70f*Time.deltaTime, 0f);
            if (_fallingBanknotes[i].transform.localPosition.y < _moneyPile[_moneyPile.Count - 1].transform.localPosition.y + 3f)
            {
                // Once a note drops to the top of the pile, it jumps up by 6 × 70 = 420, the full
                // span of the group, so the spacing between notes is kept.
                _fallingBanknotes[i].transform.Translate(0f, _fallingBanknotes.Length * 70, 0f);
            }
            var y = _fallingBanknotes[i].transform.localPosition.y;
            // Notes fade in as they fall: fully clear at y ≥ 345, fully solid at y ≤ 315, and half
            // visible at y 330.
            var opacity = y >= 345f ? 0f : (y <= 315f ? 1f : 1f - (y - 315f) / 30f);
            _fallingBanknotes[i].Color = new Color(1f, 1f, 1f, opacity);
        }

        _tick += Time.deltaTime;
        if (_collectStroke != null)
        {
            var c = _collectStroke.Color;
            // Within each one-second cycle, the stroke fades in over 0.8 seconds and then out over
            // the last 0.2 seconds.
            c.a = _tick > 1f ? 0f : (_tick <= 0.8f ? _tick / 0.8f : 1f - (_tick - 0.8f) / 0.2f);
            _collectStroke.Color = c;
        }

        if (_tick < 1f)
        {
            return;
        }

        // Removes whole seconds only, so a long frame causes one refresh rather than several.
        while (_tick > 1f)
        {
            _tick -= 1f;
        }

        _income = GetIncome();
        _collectButton.Text = Help.FormatMoney(_income);
        _collectButton.Label.Label.Update();
        SetCollectPositions();

        var packs = _packs;
        // Packs are only ever added here; removal happens in OnCollect and OnUpgrade.
        while (_moneyPile.Count < packs)
        {
            AddPack();
        }

        if (_max == null && packs == 40)
        {
            LoadMax();
            for (var i = 0; i < _fallingBanknotes.Length; i++)
            {
                _fallingBanknotes[i].gameObject.SetActive(false);
            }
        }
    }

    private float _tick = 0f;

    /// <summary>
    /// Pays out everything at once and resets the player's stored amount and clock. The sum is kept
    /// in _moneyForSave until the puff's callback credits it, so a save made while the puff is
    /// still flying does not lose it.
    /// </summary>
    private void OnCollect(object sender, EventArgs e)
    {
        if (_income == 0)
        {
            return;
        }

        _moneyForSave = _income;
        _income = 0;
        Alpha.Player.RealPlayer.BrokerLastUse = Alpha.Player.RealPlayer.SafeUtcNow;
        Alpha.Player.RealPlayer.BrokerIncome = 0;

        _collectButton.Text = "0";
        _collectButton.Label.Label.Update();
        SetCollectPositions();

        var addMoney = new Action(() =>
        {
            GameSession.Current.Money += _moneyForSave;
            Alpha.Player.RealPlayer.TotalMoneyIncome += _moneyForSave;
            _moneyForSave = 0;
        });
        MoneyPuff.Show
            (
                MoneyPuff.Types.Money,
                3,
                Help.Translate(_moneyPile[_moneyPile.Count-1].transform.position, 0, 0, -7),
                Gameplay.Instance.MoneyPositon,
                0f,
                addMoney
            );

        SoundManager.Instance.PlaySfx("Audio/SFX/ui_buy", false);

        var showPuff = true;
        // Removes every pack except the bottom one. Every second pack sends out its own puff, with
        // a delay of 0.01 seconds per pack still in the pile.
        while (_moneyPile.Count > 1)
        {
            if (showPuff)
            {
                MoneyPuff.Show
                    (
                        MoneyPuff.Types.Money,
                        3,
                        Help.Translate(_moneyPile[1].transform.position, 0, 0, -7),
                        Gameplay.Instance.MoneyPositon,
                        _moneyPile.Count * 0.01f
                    );
            }

            showPuff = !showPuff;

            Destroy(_moneyPile[1].gameObject);
            _moneyPile.RemoveAt(1);
        }

        TryDestroyMax();
    }

    /// <summary>
    /// On a positive result, the income earned so far is worked out at the old rate first and then
    /// stored with a fresh timestamp. Money built up before the upgrade therefore keeps its value
    /// under the new rate and capacity.
    /// </summary>
    private void OnUpgrade(object sender, EventArgs e)
    {
        Alpha.SceneController.Instance.DialogsPool.ShowDialog
        (
            BrokersBoardDialog.Show(_levelData, GetLevel(_level + 1), (res) =>
            {
                if (res != DialogResult.Positive)
                {
                    return;
                }

                var currentIncome = GetIncome();

                _level++;
                _levelData = GetLevel(_level);
                _levelLabel.Text = (_level + 1).ToString();
                _stats.Text = string.Format(LangLibrary.GetText("Broker.Stats"), _levelData.Income, Help.FormatMoney(_levelData.Capacity));
                Alpha.Player.RealPlayer.BrokerLevel = _level;
                Alpha.Player.RealPlayer.BrokerIncome = currentIncome;
                Alpha.Player.RealPlayer.BrokerLastUse = Alpha.Player.RealPlayer.SafeUtcNow;

                // A larger capacity means the same money fills fewer packs, so extra packs are
                // removed from the top and the MAX badge is taken away.
                var packs = _packs;
                if (packs < _moneyPile.Count)
                {
                    TryDestroyMax();

                    while (packs < _moneyPile.Count)
                    {
                        Destroy(_moneyPile[_moneyPile.Count-1].gameObject);
                        _moneyPile.RemoveAt(_moneyPile.Count - 1);
                    }
                }
            })
        );
    }

    private KSprite _max;
    private KSlicedSprite _collectStroke;
    private int _moneyForSave;

    /// <summary>
    /// Places the MAX badge on the top pack and adds a yellow stroke around the collect button and
    /// side sprite, 20 units larger than they are; Update makes the stroke pulse.
    /// </summary>
    private void LoadMax()
    {
        _max = new GameObject("MaxBack").AddComponent<KSprite>();
        _max.transform.parent = _pileBack.transform;
        _max.transform.localPosition = _moneyPile[_moneyPile.Count - 1].transform.localPosition + new Vector3(0f, 0f, -0.1f);
        _max.Load("Atlases/Gameplay/Gameplay", "BrokerMax");
        var label = new GameObject("Max").AddComponent<KText>();
        label.transform.parent = _max.transform;
        label.transform.localPosition = new Vector3(0f, 42f, -1f);
        label.FontPath = "Fonts/Rodchenko";
        label.FontSize = 30;
        label.Color = Color.white;
        label.Text = "MAX";
        label.Load();

        _collectStroke = new GameObject("CollectStroke").AddComponent<KSlicedSprite>();
        _collectStroke.transform.parent = _collectButton.transform;
        _collectStroke.transform.localPosition = new Vector3(_collectSprite.Size.x*0.5f, 0f, 0.01f);
        _collectStroke.Color = Palette.FreeYellow;
        _collectStroke.Load("Atlases/Gameplay/Gameplay", "Rect");
        _collectStroke.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        _collectStroke.Size = new Vector2(_collectButton.Size.x + _collectSprite.Size.x + 20f, _collectButton.Size.y + 20f);

        Animations.HorizontalFlipIn(_max);
    }

    /// <summary>
    /// The stroke is destroyed at once, but _max is set to null only when its flip-out ends. Until
    /// then, Update will not create a new badge.
    /// </summary>
    private void TryDestroyMax()
    {
        if (_max == null)
        {
            return;
        }

        for (var i = 0; i < _fallingBanknotes.Length; i++)
        {
            _fallingBanknotes[i].gameObject.SetActive(true);
        }

        Destroy(_collectStroke.gameObject);

        var action = new Action(() =>
        {
            Destroy(_max.gameObject);
            _max = null;
        });

        Animations.HorizontalFlipOut(_max, 0f, action);
    }

    /// <summary>
    /// Only a collected amount still in flight is saved; the broker's own earnings are rebuilt from
    /// the player's data.
    /// </summary>
    public void SaveState(GameSession session)
    {
        session.AddValue("BrokerMoney", _moneyForSave);
    }

    /// <summary>
    /// Adds the pending amount to the session before Load rebuilds the screen.
    /// </summary>
    public void LoadState(GameSession session)
    {
        var money = (int)session.StateValues["BrokerMoney"].Value;
        session.Money += money;
        Alpha.Player.RealPlayer.TotalMoneyIncome += money;

        Load();
    }

    /// <summary>
    /// Input stays locked until the last staggered flip-in ends; that callback turns touch back on.
    /// </summary>
    private void AnimateIn()
    {
        IsLocked = true;
        _art.Color = Palette.WhiteTransparent;
        _art.RunAction(new Alpha.ActionColorTo(Color.white, 0.5f));
        Animations.HorizontalFlipIn(_title);
        Animations.HorizontalFlipIn(_circle, 0.3f);
        Animations.HorizontalFlipIn(_stats, 0.5f);
        Animations.VerticalFlipIn(_pileBack, 0.5f);
        Animations.HorizontalFlipIn(_collectButton, 0.7f);
        Animations.HorizontalFlipIn
            (
               _upgradeButton,
               0.9f,
               () =>
               {
                   Alpha.SceneController.Instance.TouchEnabled = true;
                   IsLocked = false;
               }
            );
        if (Alpha.Player.RealPlayer.BrokersBoardTutorial)
        {
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.BrokersBoard"), LangLibrary.GetTutorial("dictator_tutorial_27"), () =>
            {
                Alpha.Player.RealPlayer.BrokersBoardTutorial = false;
            });
        }
        SoundManager.Instance.PlaySfx("Audio/SFX/ui_money_increase");
    }

    private void AnimateOut(Action callBack = null)
    {
        IsLocked = true;
        Animations.HorizontalFlipOut(_upgradeButton);
        Animations.HorizontalFlipOut(_collectButton, 0.2f);
        Animations.VerticalFlipOut(_pileBack, 0.4f);
        Animations.HorizontalFlipOut(_stats, 0.4f);
        Animations.HorizontalFlipOut(_circle, 0.6f);
        _art.RunAction
            (
                new Alpha.ActionSequence
                    (
                        new Alpha.ActionDelay(0.6f),
                        new Alpha.ActionColorTo(Palette.WhiteTransparent, 0.5f)
                    )
            );
        // The title flips out last, so its callback runs the caller's callback, releases the root
        // control and destroys the screen.
        Animations.HorizontalFlipOut
            (
                _title,
                0.8f,
                () =>
                {
                    if (callBack != null)
                    {
                        callBack.Invoke();
                    }

                    if (Gameplay.Instance.RootControl == this)
                    {
                        Gameplay.Instance.RootControl = null;
                    }

                    Destroy(gameObject);
                }
            );
    }

    public override void Close(Action callBack)
    {
        AnimateOut(callBack);
    }
}
