/*
 * Builds and drives a 200-unit square faction tile: Load picks the background and shadow colors
 * from war, reputation and cataclysm state, then adds the name label, the icon, a jail overlay and
 * disorder badges, and can return early while the faction is jailed. LoadCounter and
 * CreateStatusIcon add the corner badges. ShowReputation and HideReputation flip the tile between
 * its normal face and a row of reputation marks, saving and restoring state and color between the
 * two calls. The Color override copies the alpha onto the label, shadow and badge so fades reach
 * the whole tile.
 */
using System;
using Alpha;
using UnityEngine;

public class FactionButton : KIconButton
{
    public const int SIZE = 200;
    public const float ICON_SCALE = 0.85f;
    private const string TIMER = "Timer";
    private const float REP_ICON_OFFSET = 15f;

    private KSprite _shadow;
    private KSprite _triangle;
    private KText _disorder;
    private KSprite _overlayIcon;
    /// <summary>
    /// False while the jail overlay is still dropping in, so OnInactivePress does not shake it
    /// mid-animation; set back to true when the drop finishes.
    /// </summary>
    private bool _overlayReady;
    public KSprite Status;
    public Faction Faction;
    private GameObject _repRoot;
    /// <summary>
    /// Guards ShowReputation and HideReputation so repeated calls in the same direction do nothing.
    /// </summary>
    private bool _repMode;
    /// <summary>
    /// State and color saved when the reputation face is shown, and restored by HideReputation.
    /// </summary>
    private KButton.States _oldState;
    private Color _oldColor;

    public FactionButton()
    {
    }

    public override void Load()
    {
        // A faction is required, so the parameterless base load is refused.
        throw new NotSupportedException("Loading FractionButton without parameters doesn't supported!");
    }

    public void Load(Faction faction, bool inactive = false)
    {
        Faction = faction;
        Size = new Vector3(SIZE, SIZE);
        CollectionPath = "Atlases/Gameplay/Gameplay";
        if (!inactive)
        {
            IconName = Faction.KeyName;
            _shadow = new GameObject("Shadow").AddComponent<KSprite>();
            _shadow.transform.parent = transform;
            _shadow.transform.localPosition = new Vector3(100, -100, -0.02f);
            _shadow.Load("Atlases/Gameplay/Gameplay", "FactionShadow");
            // Per-faction stretch of the shared shadow sprite; ids outside 0 to 5 keep the default
            // scale.
            if (faction.Id == 0)
                _shadow.SetInnerScale(1.19f, 1.06f);
            else if (faction.Id == 1)
                _shadow.SetInnerScale(1.07f, 1.06f);
            else if (faction.Id == 2)
                _shadow.SetInnerScale(1.15f, 1.06f);
            else if (faction.Id == 3)
                _shadow.SetInnerScale(1.07f, 1);
            else if (faction.Id == 4)
                _shadow.SetInnerScale(1.04f, 1.06f);
            else if (faction.Id == 5)
                _shadow.SetInnerScale(1.13f, 0.97f);
        }
        else
        {
            // Inactive tiles show the timer icon, have no shadow, and cannot be pressed.
            State = States.Disabled;
            IconName = TIMER;
            if (Player.RealPlayer.IsSecondAudienceTutorial)
            {
                // Tutorial flags are one-shot: each is cleared before its step is queued, so the
                // step appears once.
                Player.RealPlayer.IsSecondAudienceTutorial = false;
                TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.SecondAudience"),
                    LangLibrary.GetTutorial("dictator_tutorial_09"), null);
            }
        }
        bool highlighted = false;
        // The background color is chosen in priority order: the military faction during war, then
        // reputation above the maximum (gold), then at or below the warning level (red), then
        // cataclysm parameter 1 (plague green), otherwise teal.
        if (GameSession.Current.Disasters.War.IsActive && Faction == GameSession.Current.Factions.Military)
        {
            NormalColor = Palette.Millitary;
            if (_shadow != null)
                _shadow.Color = Palette.WarShadow;
            CreateStatusIcon("WarIcon");
            RectMesh rectMesh = new GameObject("Camouflage").AddComponent<RectMesh>();
            rectMesh.transform.parent = transform;
            rectMesh.transform.localPosition = new Vector3(0, 0, -0.05f);
            rectMesh.Build(
                Instantiate(Resources.Load<Material>("Materials/Camouflage")) as Material,
                new Vector3(SIZE, SIZE));
            // The war icon drops in only on the turn the war began.
            if (GameSession.Current.Disasters.War.FirstTurn == GameSession.Current.Turns)
                Animations.DropDown(Status, 1f);
        }
        else if (Faction.Reputation > GameConst.REPUTATION_MAX_LEVEL)
        {
            // A highlighted tile keeps its gold or red even when inactive, because the gray tint
            // below is skipped.
            highlighted = true;
            NormalColor = Palette.Gold;
            if (_shadow != null)
                _shadow.Color = Palette.GoldShadow;
        }
        else if (Faction.Reputation <= GameConst.REPUTATION_WARNING_LEVEL)
        {
            highlighted = true;
            NormalColor = Palette.Red;
            if (_shadow != null)
                _shadow.Color = Palette.RedShadow;
        }
        else if (GameSession.Current.Disasters.Cataclysm.Parameter == 1)
        {
            NormalColor = Palette.PlagueGreen;
            if (_shadow != null)
                _shadow.Color = Palette.PlagueShadow;
        }
        else
        {
            NormalColor = Palette.LightTeal;
            if (_shadow != null)
                _shadow.Color = Palette.TealShadow;
        }
        // NormalColor must be set before the base load, so it is assigned first.
        base.Load();
        if (inactive && !highlighted)
            base.Color = Palette.MiddleGray;
        Label = new GameObject("Label").AddComponent<KText>();
        Label.transform.parent = transform;
        // Label sits 80 units below center (200 × -0.4).
        Label.transform.localPosition = new Vector3(0, Size.y * -0.4f, -2f);
        Label.FontPath = "Fonts/MyriadPro";
        Label.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
        Label.VerticalAlignment = TextLabel.VerticalAlignment.Center;
        Label.FontSize = 25;
        Label.Text = Faction.Name;
        Label.Color = Color.black;
        Label.Load();
        if (!inactive)
        {
            Icon.transform.localScale = new Vector3(ICON_SCALE, ICON_SCALE, ICON_SCALE);
            // The icon is shifted up by half the label height so the two do not overlap.
            Icon.transform.Translate(0f, Label.Size.y * 0.5f, 0f);
        }
        else
            Icon.transform.localPosition = new Vector3(100, -100, Icon.transform.localPosition.z);
        // Jailed of -1 means no jail overlay; 0 fades the overlay out and destroys it; any
        // positive value disables the button and shows that value as a red counter.
        if (Faction.Jailed > -1)
        {
            _overlayReady = true;
            _overlayIcon = new GameObject("Jail").AddComponent<KSprite>();
            _overlayIcon.transform.parent = transform;
            _overlayIcon.transform.localPosition = new Vector3(0, 0, -2.5f);
            _overlayIcon.Load("Atlases/Gameplay/Gameplay", "Jail");
            if (Player.RealPlayer.IsJailTutorial)
            {
                Player.RealPlayer.IsJailTutorial = false;
                TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Jail"),
                    LangLibrary.GetTutorial("dictator_tutorial_16"), null);
            }
            // Once destroyed, _overlayIcon compares equal to null in Unity, so OnInactivePress
            // ignores it afterwards.
            if (Faction.Jailed == 0)
                Animations.FadeOut(_overlayIcon, 1f, 2f, () => Destroy(_overlayIcon.gameObject));
            else
            {
                State = States.Disabled;
                InactiveClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_faction_jail_click");
                // At a value of 3 the overlay first drops in, and the sound and counter wait until
                // the drop finishes; readiness is restored by the second callback.
                if (Faction.Jailed == 3)
                {
                    _overlayReady = false;
                    Animations.DropDown(_overlayIcon, 1f, () =>
                    {
                        SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_in_jail", false);
                        LoadCounter(faction.Jailed, Palette.Red);
                    }, () => _overlayReady = true);
                }
                else
                    LoadCounter(faction.Jailed, Palette.Red);
                // A jailed tile stops here, so no disorder badge or pulse is drawn over the jail
                // counter.
                return;
            }
        }
        if (Faction.ActiveDisorder != null)
        {
            switch (Faction.ActiveDisorder.Type)
            {
                case Disorder.Types.Plot:
                    // Plot and Revolution both show the remaining turns on a dark red counter.
                    LoadCounter(Faction.ActiveDisorder.TurnsLeft, Palette.DarkRed);
                    break;
                case Disorder.Types.Revolution:
                    LoadCounter(Faction.ActiveDisorder.TurnsLeft, Palette.DarkRed);
                    // The revolution pulse sits just behind the tile and loops forever: each cycle
                    // resets it to scale 1 and full alpha, then grows it to 1.1 while fading it to
                    // 0 over 0.8 s.
                    KSlicedSprite eff = new GameObject("Pulse").AddComponent<KSlicedSprite>();
                    eff.transform.parent = transform;
                    eff.transform.localPosition = new Vector3(0, 0, 0.01f);
                    eff.Color = Palette.Red;
                    eff.Load("Atlases/Gameplay/Gameplay", "Rect");
                    eff.Size = Size;
                    eff.RunAction(new ActionRepeatForever(new ActionSequence(
                        new ActionCallFunc(delegate
                        {
                            eff.Scale = new Vector3(1f, 1f, 1f);
                            eff.Color = new Color(eff.Color.r, eff.Color.g, eff.Color.b, 1f);
                        }),
                        new ActionUnion(
                            new ActionScaleTo(1.1f, 0.8f, Axes.All),
                            new ActionOpacityTo(0f, 0.8f)))));
                    break;
                case Disorder.Types.Attempt:
                    CreateStatusIcon("AttemptIcon");
                    // Jailed can only be -1 or 0 here; the drop, threat sound and tutorials run
                    // only at 0, and at -1 the attempt icon is shown still.
                    if (Faction.Jailed == 0)
                    {
                        Animations.DropDown(Status, 1f);
                        SoundManager.Instance.PlaySfx("Audio/SFX/ui_faction_threat", true);
                        if (Player.RealPlayer.AttemptTutorial)
                        {
                            Player.RealPlayer.AttemptTutorial = false;
                            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Attempt"),
                                LangLibrary.GetTutorial("dictator_tutorial_19"), null);
                            // The security tutorial is chained to the attempt tutorial and needs
                            // at least 1,000,000 money; if that check fails, its flag stays set.
                            if (Player.RealPlayer.BuySecurityTutorial && GameSession.Current.Money >= 1000000)
                            {
                                Player.RealPlayer.BuySecurityTutorial = false;
                                TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.BuySecurity"),
                                    LangLibrary.GetTutorial("dictator_tutorial_21"), null);
                            }
                        }
                    }
                    break;
            }
        }
    }

    private void CreateStatusIcon(string name)
    {
        // Each call creates a new Status sprite in the top-left corner and reassigns the field.
        Status = new GameObject("Status").AddComponent<KSprite>();
        Status.transform.parent = transform;
        Status.transform.localPosition = new Vector3(-80, 80, -3.5f);
        Status.Load("Atlases/Gameplay/Gameplay", name);
    }

    protected override void OnInactivePress()
    {
        // No shake without an overlay, or while its drop-in animation is still running.
        if (_overlayIcon == null || !_overlayReady)
            return;
        // Stopping actions and resetting rotation first keeps repeated clicks from stacking shakes
        // or leaving the sprite tilted.
        _overlayIcon.StopAllActions();
        _overlayIcon.transform.rotation = Quaternion.identity;
        Animations.Shake(_overlayIcon);
    }

    public void LoadCounter(int count, Color color)
    {
        // The triangle sits on the top-right corner (half of Size, so 100, 100), and the count
        // text is its child, so the two move together.
        _triangle = new GameObject("Triangle").AddComponent<KSprite>();
        _triangle.transform.parent = transform;
        _triangle.transform.localPosition = new Vector3(Size.x * 0.5f, Size.y * 0.5f, -3f);
        _triangle.Load("Atlases/Gameplay/Gameplay", "Triangle");
        _triangle.Color = color;
        _disorder = new GameObject("Disorder").AddComponent<KText>();
        _disorder.transform.parent = _triangle.transform;
        _disorder.transform.localPosition = new Vector3(-3.5f, -13f, -4f);
        _disorder.FontPath = "Fonts/Rodchenko";
        _disorder.HorizontalAlignment = TextLabel.HorizontalAlignment.Right;
        _disorder.VerticalAlignment = TextLabel.VerticalAlignment.Bottom;
        _disorder.FontSize = 40;
        _disorder.Text = count.ToString();
        _disorder.Color = Color.white;
        _disorder.Load();
    }

    public void ShowReputation()
    {
        if (_repMode)
            return;
        _repMode = true;
        // Stopping running actions cancels a flip in progress from HideReputation before this one
        // starts.
        StopAllActions();
        // A hidden label means the reputation face is already up, for example after an interrupted
        // hide, so only the scale is eased back to 1 instead of flipping again.
        if (!Label.gameObject.activeSelf)
            RunAction(new ActionEaseExponentialOut(new ActionScaleTo(1f, 0.4f, Axes.All)));
        else
        {
            // The random delay of 0 to 0.3 s staggers the flips when several tiles switch at once.
            Animations.VerticalFlip(this, UnityEngine.Random.Range(0f, 0.3f),
                delegate
                {
                    // For the last audience faction the timer is replaced by the faction icon,
                    // centered above the label area and raised by the offset.
                    if (GameSession.Current.LastAudienceFaction == Faction)
                    {
                        Icon.SpriteName = Faction.KeyName;
                        Icon.transform.localPosition = new Vector3(0f, Label.Size.y * 0.5f + REP_ICON_OFFSET, Icon.transform.localPosition.z);
                    }
                    else
                    {
                        Icon.transform.Translate(0f, REP_ICON_OFFSET, 0f);
                        _shadow.gameObject.SetActive(false);
                    }
                    Icon.transform.localScale = new Vector3(.65f, .65f, .65f);
                    Label.gameObject.SetActive(false);
                    _oldState = State;
                    _oldColor = Color;
                    // Disabled while the marks are shown, so the tile cannot be pressed;
                    // HideReputation restores _oldState.
                    State = States.Disabled;
                    // Marks are built once and reused later by toggling active, so they reflect
                    // the reputation at the first show.
                    if (_repRoot == null)
                    {
                        _repRoot = new GameObject("RepRoot");
                        _repRoot.transform.parent = transform;
                        _repRoot.transform.localScale = new Vector3(.8f, .8f, .8f);
                        bool isWar = Faction.Id == GameSession.Current.Factions.Military.Id &&
                        GameSession.Current.Disasters.War.IsActive;
                        // In war, ten weapon slots are drawn: slots below Reputation are
                        // near-black and the rest white, so reputation 4 gives 4 dark and 6 white.
                        int markCount = isWar ? 10 : Faction.Reputation;
                        int spacing = 3;
                        KSprite x = null;
                        for (int index = 0; index < markCount; ++index)
                        {
                            x = new GameObject("x").AddComponent<KSprite>();
                            x.transform.parent = _repRoot.transform;
                            x.transform.localScale = new Vector3(1f, 1f, 1f);
                            if (isWar)
                            {
                                x.Load("Atlases/Gameplay/Gameplay", "WarWeapon");
                                x.Color = index >= Faction.Reputation ? Color.white : Palette.AlmostBlack;
                                x.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
                                spacing = -6;
                            }
                            else
                            {
                                x.Load("Atlases/Gameplay/Gameplay", "X");
                                x.Color = Palette.AlmostBlack;
                            }
                            float offsetY = 0.0f;
                            // Above 10 marks the row splits in two: indices 0 to 9 move up and 10
                            // onward move down by half a mark height plus 2. With reputation 13,
                            // the top row has 10 marks and the bottom row has 3 in columns 0 to 2.
                            if (Faction.Reputation > 10)
                                offsetY = (x.Size.y / 2f + 2f) * (index >= 10 ? -1 : 1);
                            int column = index >= 10 ? index - 10 : index;
                            x.transform.localPosition = new Vector3(column * (x.Size.x * x.transform.localScale.x + spacing), offsetY);
                        }
                        // Shifting left by 4.5 steps centers the ten columns at 0 to 9; the 0.8
                        // matches the root scale.
                        if (x != null)
                            _repRoot.transform.localPosition = new Vector3((x.Size.x * x.transform.localScale.x + spacing) * -4.5f * 0.8f, -60f, -0.1f);
                    }
                    else
                        _repRoot.gameObject.SetActive(true);
                });
        }
    }

    public void HideReputation()
    {
        if (!_repMode)
            return;
        _repMode = false;
        // Cancels a show flip still in progress before the reverse one starts.
        StopAllActions();
        // A visible label means the normal face is already up, so only the scale is eased back to
        // 1.
        if (Label.gameObject.activeSelf)
            RunAction(new ActionEaseExponentialOut(new ActionScaleTo(1f, 0.4f, Axes.All)));
        else
        {
            Animations.VerticalFlip(this, UnityEngine.Random.Range(0f, 0.3f), delegate
            {
                if (GameSession.Current.LastAudienceFaction == Faction)
                {
                    // Puts back the timer icon at its corner, as set up by an inactive Load.
                    Icon.SpriteName = TIMER;
                    Icon.transform.localScale = new Vector3(1f, 1f, 1f);
                    Icon.transform.localPosition = new Vector3(100, -100, Icon.transform.localPosition.z);
                }
                else
                {
                    Icon.transform.localScale = new Vector3(ICON_SCALE, ICON_SCALE, ICON_SCALE);
                    Icon.transform.Translate(0f, -REP_ICON_OFFSET, 0f);
                    _shadow.gameObject.SetActive(true);
                }
                Label.gameObject.SetActive(true);
                // Restores what ShowReputation saved, so the tile regains the pressability and
                // color it had before.
                State = _oldState;
                Color = _oldColor;
                _repRoot.gameObject.SetActive(false);
            });
        }
    }

    public override Color Color
    {
        get { return _sprite.Color; }
        set
        {
            // Only the main sprite takes the full color; the label, triangle, counter and shadow
            // keep their own RGB and take just the alpha.
            _sprite.Color = value;
            Label.Color = new Color(Label.Color.r, Label.Color.g, Label.Color.b, value.a);
            if (_triangle != null)
            {
                _triangle.Color = new Color(_triangle.Color.r, _triangle.Color.g, _triangle.Color.b, value.a);
            }
            if (_disorder != null)
            {
                _disorder.Color = new Color(_disorder.Color.r, _disorder.Color.g, _disorder.Color.b, value.a);
            }
            if (_shadow != null)
            {
                _shadow.Color = new Color(_shadow.Color.r, _shadow.Color.g, _shadow.Color.b, value.a);
            }
        }
    }
}
