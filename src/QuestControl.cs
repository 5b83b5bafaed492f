/*
 * A persistent quest overlay, created lazily through Instance or Load and kept across scene loads.
 * Build creates a button and a hidden panel; the button toggles the panel. Each frame Update polls
 * QuestManager.QuestCompleted, moves a finished quest into _completed, clears it from the manager,
 * saves and shows the panel with the reward. While the panel is visible its time line is refreshed
 * every frame, and it hides itself after six seconds; hiding clears _completed, so CurrentStatus
 * falls back to InFlight or Waiting depending on the manager's current quest.
 */
using System;
using Alpha;
using UnityEngine;

/// <summary>
/// Кнопка и панель заданий поверх сцен (над QuestManager): текущее задание, прогресс, оставшееся время и награда.
/// Выполненное задание показывается с наградой и снимается; новое приходит по таймеру QuestManager.
/// </summary>
public class QuestControl : MonoBehaviour
{
    public enum Status
    {
        InFlight,
        Completed,
        Waiting
    }

    /// <summary>
    /// Seconds the panel stays open after each Show before hiding itself.
    /// </summary>
    private const float CONTENT_TIME = 6f;

    private static QuestControl _instance;

    private KSpriteButton _button;
    private KSlicedSprite _panel;
    private KText _title;
    private KText _description;
    private KText _progress;
    private KText _time;
    private KText _reward;
    private KSprite _rewardIcon;

    private bool _contentVisible;
    private float _contentTime;
    /// <summary>
    /// Holds a finished quest only while its panel is shown; non-null means Completed status.
    /// </summary>
    private Quest _completed;

    public static QuestControl Instance
    {
        get
        {
            // Unity's null check also treats a destroyed instance as missing, so it is rebuilt.
            if (!_instance)
                Load();

            return _instance;
        }
    }

    public static void Load()
    {
        // A second call does nothing, so only one overlay exists.
        if (_instance)
            return;

        var go = new GameObject("QuestControl");
        // The overlay survives scene loads, so it is built once per run.
        DontDestroyOnLoad(go);
        _instance = go.AddComponent<QuestControl>();
        _instance.Build();
    }

    public Status CurrentStatus
    {
        get
        {
            if (_completed != null)
                return Status.Completed;

            return QuestManager.Instance.CurrentQuest == null ? Status.Waiting : Status.InFlight;
        }
    }

    public bool ContentVisible
    {
        get { return _contentVisible; }
    }

    public bool ButtonVisible
    {
        get { return _button.gameObject.activeSelf; }
    }

    private void Build()
    {
        transform.position = new Vector3(0, 0, -5);

        _button = new GameObject("QuestButton").AddComponent<KSpriteButton>();
        _button.transform.parent = transform;
        _button.transform.localPosition = new Vector3(Help.TargetScreenZero.x + 80, Help.ScreenSize.y - 230, 0);
        _button.CollectionPath = "Atlases/Gameplay/Gameplay";
        _button.NormalSpritePath = "QuestButton";
        _button.NormalColor = Color.white;
        _button.Load();
        _button.OnPressed += (sender, args) =>
        {
            // The button toggles the panel, animated both ways.
            if (_contentVisible)
                HideContent(true);
            else
                Show(true);
        };

        _panel = new GameObject("QuestPanel").AddComponent<KSlicedSprite>();
        _panel.transform.parent = transform;
        _panel.transform.localPosition = new Vector3(Help.ScreenCenter.x, Help.ScreenSize.y - 440, -1);
        _panel.Load("Atlases/Gameplay/Gameplay", "DialogBack");
        _panel.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        _panel.Color = Palette.Gold;
        _panel.Size = new Vector2(Help.ScreenSize.x * 0.9f, 300);

        _title = CreateText("Title", "Fonts/Rodchenko", 36, 105);
        _description = CreateText("Description", "Fonts/MyriadPro", 28, 45);
        // Long descriptions wrap 40 units inside the panel width.
        _description.MaxWidth = _panel.Size.x - 40;
        _progress = CreateText("Progress", "Fonts/Rodchenko", 36, -15);
        _reward = CreateText("Reward", "Fonts/MyriadPro", 28, -65);
        _time = CreateText("Time", "Fonts/MyriadPro", 24, -110);

        _rewardIcon = new GameObject("RewardIcon").AddComponent<KSprite>();
        _rewardIcon.transform.parent = _panel.transform;
        _rewardIcon.Load("Atlases/Gameplay/Gameplay", "CoinsIcon");
        _rewardIcon.SetInnerScale(0.6f, 0.6f);

        // The panel stays hidden until Show.
        _panel.gameObject.SetActive(false);
    }

    private KText CreateText(string name, string font, int size, float y)
    {
        var text = new GameObject(name).AddComponent<KText>();
        text.transform.parent = _panel.transform;
        text.transform.localPosition = new Vector3(0, y, -1);
        text.FontPath = font;
        text.FontSize = size;
        text.Color = Color.black;
        text.Text = string.Empty;
        text.Load();
        return text;
    }

    private void Update()
    {
        var manager = QuestManager.Instance;

        // награду уже начислил QuestManager.CompleteQuest: показываем её и снимаем задание, чтобы не наградить дважды
        if (manager.QuestCompleted)
        {
            // The flag is cleared first so this block runs once per completion.
            manager.QuestCompleted = false;
            _completed = manager.CurrentQuest;
            manager.CurrentQuest = null;
            // Saves the cleared current quest.
            manager.SaveProgress();

            Show(true);
            SoundManager.Instance.PlaySfx("Audio/SFX/ui_buy_star", false);

            if (Gameplay.Instance != null)
                MoneyPuff.Show(MoneyPuff.Types.Coins, Math.Min(_completed.Reward, 10), _rewardIcon.transform.position, Gameplay.Instance.CoinsPosition);
        }

        // The countdown and auto-hide run only while the panel is visible.
        if (!_contentVisible)
            return;

        UpdateTime();

        // Counts down the CONTENT_TIME set by Show, then hides the panel.
        _contentTime -= Time.deltaTime;
        if (_contentTime <= 0)
            HideContent(true);
    }

    /// <summary>
    /// Открыть панель с текущим заданием
    /// </summary>
    public void Show(bool animate)
    {
        // Opening the panel clears the new-quest notice and the quest tutorial flag.
        QuestManager.Instance.NewQuestCreated = false;
        Player.RealPlayer.IsQuestTutorial = false;

        _contentVisible = true;
        // Every Show restarts the six-second timer, even if the panel was already open.
        _contentTime = CONTENT_TIME;
        // Stops any running flip so an unfinished hide animation cannot end over the new show.
        _panel.StopAllActions();
        _panel.gameObject.SetActive(true);
        UpdateContent();

        if (animate)
            Animations.VerticalFlipIn(_panel, 0f);
        else
            _panel.Scale = Vector3.one;
    }

    private void HideContent(bool animate)
    {
        // Hiding twice does nothing, so the flip-out is not restarted.
        if (!_contentVisible)
            return;

        _contentVisible = false;
        // Dropping the completed quest here lets the next Show display the manager's current
        // quest.
        _completed = null;
        _panel.StopAllActions();

        // The animated hide deactivates the panel only when the flip-out finishes.
        if (animate)
            Animations.VerticalFlipOut(_panel, 0f, null, () => _panel.gameObject.SetActive(false));
        else
            _panel.gameObject.SetActive(false);
    }

    private void UpdateContent()
    {
        // A just-completed quest takes priority over the manager's current one.
        Quest quest = _completed ?? QuestManager.Instance.CurrentQuest;
        bool hasQuest = quest != null;

        _title.Text = LangLibrary.GetText(_completed != null ? "Quest.Completed" : "Quest.Title");
        _description.Text = hasQuest ? string.Format(LangLibrary.GetText(quest.Key), quest.TargetValue) : string.Empty;

        if (CurrentStatus == Status.InFlight)
        {
            var manager = QuestManager.Instance;
            // Progress is clamped to 0..target: start 100, current 350, target 200 gives 250,
            // shown as 200 / 200.
            int progress = Mathf.Clamp(manager.CurrentValue - manager.StartingValue, 0, quest.TargetValue);
            _progress.Text = string.Format("{0} / {1}", Help.FormatMoney(progress), Help.FormatMoney(quest.TargetValue));
        }
        else
        {
            _progress.Text = string.Empty;
        }

        _reward.Text = hasQuest ? string.Format("{0}: +{1}", LangLibrary.GetText("Quest.Reward"), quest.Reward) : string.Empty;
        _rewardIcon.gameObject.SetActive(hasQuest);
        // The icon sits 30 units right of the reward text's centre plus half its width, on the
        // same line.
        _rewardIcon.transform.localPosition = new Vector3(_reward.Size.x * 0.5f + 30, _reward.transform.localPosition.y, -1);

        UpdateTime();
    }

    private void UpdateTime()
    {
        TimeSpan left = QuestManager.Instance.TimeLeft;
        // A negative remaining time is shown as zero.
        if (left.TotalSeconds < 0)
            left = TimeSpan.Zero;

        // In flight it shows time left; completed or waiting it shows time until the next quest.
        string label = LangLibrary.GetText(CurrentStatus == Status.InFlight ? "Market.TimeLeft" : "Quest.Next");
        // Hours come from TotalHours and are not wrapped, e.g. 93725 seconds gives 26:02:05.
        _time.Text = string.Format("{0}: {1}:{2:00}:{3:00}", label, (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    public void UpdateLocalization()
    {
        // Hidden content is refilled on the next Show, so only visible text is updated.
        if (_contentVisible)
            UpdateContent();
    }

    public void ShowButton(bool animate)
    {
        // The button stays hidden during the consul tutorial.
        if (Player.RealPlayer.IsConsulTutorial)
            return;

        _button.StopAllActions();
        _button.gameObject.SetActive(true);

        if (animate)
            Animations.MMBubble(_button, 0f);
        else
            _button.Scale = Vector3.one;

        if (Player.RealPlayer.IsQuestTutorial)
        {
            // The flag is cleared before the step is added, so the quest tutorial is queued only
            // once.
            Player.RealPlayer.IsQuestTutorial = false;
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Quests"), LangLibrary.GetTutorial(Audio.TutorialQuests));
        }
    }

    public void FadeInButton()
    {
        // Same tutorial rule as ShowButton, but the button fades in without the tutorial step.
        if (Player.RealPlayer.IsConsulTutorial)
            return;

        _button.StopAllActions();
        _button.gameObject.SetActive(true);
        Animations.FadeIn(_button, 0f, 1f);
    }

    public void HideButton(bool animate)
    {
        // Hiding the button also hides the panel.
        HideContent(animate);
        _button.StopAllActions();

        if (animate)
        {
            // Scales the button to zero over 0.3 seconds with a back-in ease, then deactivates it.
            _button.RunAction(new ActionSequence(
                new ActionEaseBackIn(new ActionScaleTo(0f, 0.3f, Axes.All), 1.70158f),
                new ActionCallFunc(arg => _button.gameObject.SetActive(false))));
        }
        else
        {
            _button.gameObject.SetActive(false);
        }
    }

    public void HideButtonImmediately()
    {
        HideButton(false);
    }
}
