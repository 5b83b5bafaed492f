/*
 * Builds and runs the end-of-turn reputation report: a title, a fee header, a table of faction
 * rows and a continue button, all created as children in the private Load. Every public entry
 * point funnels into that Load. It lays out the screen, applies the answer's reputation deltas to
 * the factions and adjusts the session fee. It then calls UpdatePanel, or leaves that call to a
 * tutorial step or an animation callback. UpdatePanel either animates each row's change and money
 * bonus in a coroutine or, with no answer, plays the war transition. Either path enables the
 * continue button. The continue button animates everything out, starts the next turn and destroys
 * this object. SaveState and LoadState keep the per-row changes under "ReputationChanges" keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReportControl : KGUI, IGameState
{
    public enum Type : byte { Audience, Passion, Cataclysm, War }

    /// <summary>
    /// Base step in seconds for the staggered entry and exit animations; most waits here are
    /// multiples of it.
    /// </summary>
    private const float DELAY = 0.1f;
    private const int CONT_BUTTON_MARGIN = 30;
    private const int BUTTON_HEIGHT = 145;
    private const int TITLE_HEIGHT = 170;
    private KText _title;
    private ReportHeader _header;
    private ReportTable _table;
    private KFullwidthButton _continueButton;
    private KSpriteButton _hintButton;

    /// <summary>
    /// The screen needs answer or table data, so it is started only through the typed overloads.
    /// </summary>
    public override void Load()
    {
        throw new NotSupportedException("Loading ReportControl without parameters doesn't supported!");
    }

    /// <summary>
    /// With isActiveConsul, negative deltas are clamped to zero before they are shown or applied.
    /// </summary>
    public void Load(Answer answer, bool isActiveConsul = false)
    {
        Load(answer, isActiveConsul, null);
    }

    /// <summary>
    /// Shows the report with no answer and no automatic update. When the continue button has
    /// flipped in, the callback caps every faction's reputation at the maximum. It then blows away
    /// every cross after the first ten in each row; a row with 13 items loses items 10 to 12. Once
    /// the last cross has started, plus one second, DelayedUpdate subtracts 1 from each faction and
    /// animates that answer.
    /// </summary>
    public void LoadCataclysm()
    {
        // Accumulates across all rows, so each removed cross starts DELAY after the previous one;
        // the final value also times DelayedUpdate.
        float delay = DELAY;
        Load(null, false, null, true, null, true, () =>
        {
            GameSession.Current.Factions.ForEach(f => { if (f.Reputation >= GameConst.REPUTATION_MAX_LEVEL) f.Reputation = GameConst.REPUTATION_MAX_LEVEL; });
            for (int i = 0; i < _table.Length; i++)
            {
                if (_table[i].Items.Count <= 10)
                    continue;

                // The for variable is shared by every closure made in the loop, so a per-iteration
                // copy keeps each callback on its own row.
                int j = i;
                for (int k = 10; k < _table[j].Items.Count; k++)
                {
                    KGUI cross = _table[j].Items[k];
                    cross.transform.parent = null;
                    Animations.BlowRight(cross, delay += DELAY, _table[j].transform.position.z - DELAY, () =>
                        {
                            _table[j].Items.Remove(cross);
                            UnityEngine.Object.Destroy(cross.gameObject);
                        });
                }
            }

            // DelayedUpdate indexes this array by faction up to Factions.Length, so six entries
            // must cover the faction count; each faction loses one point.
            StartCoroutine(DelayedUpdate(delay + 1, new Answer() { Reputation = new int[] { -1, -1, -1, -1, -1, -1 } }));
        });
    }

    public void LoadPassion(Faction passionFaction, Answer a, bool isPositive)
    {
        // A negative passion passes no faction, so no row is highlighted.
        Load(a, false, isPositive ? passionFaction : null);
    }

    public void LoadWar()
    {
        // No answer is given, so UpdatePanel takes its war branch.
        Load(null, false, null);
    }

    /// <summary>
    /// Offset from a row's icon where the money popup appears.
    /// </summary>
    static readonly Vector3 BONUS_OFFSET = new Vector3(27, 0, -4);

    /// <summary>
    /// manualUpdate suppresses the UpdatePanel call near the end. A non-null changes array holds
    /// restored per-faction values and puts the table in non-live mode. calculateFee false leaves
    /// the session fee untouched. callBack runs when the continue button finishes flipping in.
    /// </summary>
    private void Load(Answer? answer, bool isActiveConsul, Faction passionFaction, bool manualUpdate = false, int[] changes = null, bool calculateFee = true, Action callBack = null)
    {
        transform.position = new Vector3(0f, 0f, -5f);

        _continueButton = new GameObject("ContinueButton").AddComponent<KFullwidthButton>();
        _continueButton.transform.parent = transform;
        _continueButton.transform.localPosition = new Vector3(Help.ScreenCenter.x, GameConst.GUI_BOTTOM, -0.3f);
        _continueButton.Size = new Vector3(Help.TargetScreenSize.x - CONT_BUTTON_MARGIN - 200, 115);
        _continueButton.FontPath = "Fonts/MyriadPro";
        _continueButton.FontSize = 40;
        _continueButton.Text = LangLibrary.GetText("Game.Next");
        _continueButton.ClickSfx = SoundManager.Instance.GetClip("Audio/SFX/ui_stats_window_disappear");
        _continueButton.Load();
        // Stays disabled until UpdatePanelAsync or the war sequence finishes, so the player cannot
        // leave mid-animation.
        _continueButton.State = KButton.States.Disabled;
        _continueButton.IsManualFlip = true;
        _continueButton.OnPressed += OnContinueButtonPressed;

        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = transform;
        _title.FontPath = "Fonts/Rodchenko";
        _title.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
        _title.VerticalAlignment = TextLabel.VerticalAlignment.Top;
        _title.FontSize = 42;
        // Starts transparent; AnimateIn fades it to black.
        _title.Color = new Color(0f, 0f, 0f, 0f);
        _title.Text = LangLibrary.GetText("Report.Title");
        _title.Load();
        _title.transform.localPosition = new Vector3(Help.ScreenCenter.x, Help.TargetScreenMax.y - TITLE_HEIGHT + 20, -4f);

        _header = new GameObject("Header").AddComponent<ReportHeader>();
        _header.transform.parent = transform;
        // The header starts from the fee before this report's adjustments below; UpdatePanelAsync
        // then moves it row by row.
        _header.Load(GameSession.Current.Fee);
        _header.transform.localPosition = new Vector3(Help.ScreenCenter.x, Help.TargetScreenMax.y - TITLE_HEIGHT - _header.Size.y * 0.5f, -0.1f);

        _hintButton = new GameObject("HintButton").AddComponent<KSpriteButton>();
        _hintButton.transform.parent = _header.transform;
        _hintButton.transform.localPosition = new Vector3(Help.ScreenCenter.x - 99, 0, -0.1f);
        _hintButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _hintButton.NormalSpritePath = "HintIcon";
        _hintButton.NormalColor = Color.white;
        _hintButton.PressedColor = Palette.MiddleGray;
        _hintButton.OnPressed += (sender, e) => { ReputationTutorial.Create(_header.gameObject, new Vector3(_hintButton.transform.localPosition.x + 3, _hintButton.transform.localPosition.y - 30, 0)); };
        _hintButton.Load();

        // Static row height shared by every FactionReport. It is the space left between the bottom
        // GUI band plus half the button plus 20 and the title plus header, split evenly among the
        // factions. It must be set before the table is created and positioned.
        FactionReport.Height = (int)((Help.TargetScreenSize.y - GameConst.GUI_BOTTOM - (_continueButton.Size.y * 0.5f + 20) - TITLE_HEIGHT - _header.Size.y) / GameSession.Current.Factions.Length);

        // This writes into the answer's array itself, so every later use in this method sees the
        // clamped values. An answer must be present whenever isActiveConsul is true.
        if (isActiveConsul)
            for (int i = 0; i < GameSession.Current.Factions.Length; i++)
                if (answer.Value.Reputation[i] < 0)
                    answer.Value.Reputation[i] = 0;

        // Live unless saved changes were passed; a live table shows the answer's deltas, or zeros
        // when there is no answer.
        bool live = changes == null;

        _table = new GameObject("Table").AddComponent<ReportTable>();
        _table.transform.parent = transform;
        _table.transform.localPosition = new Vector3(Help.ScreenCenter.x, Help.TargetScreenMax.y - TITLE_HEIGHT - _header.Size.y - FactionReport.Height * 0.5f, -0.1f);
        // Answer arrays are indexed by faction, while rows follow display order; Create maps each
        // row back through Factions.ORDER.
        _table.Create(passionFaction, live && answer.HasValue ? answer.Value.Reputation : changes, live);

        base.Load();
        AnimateIn(callBack);

        Gameplay.Instance.RootControl = this;
        GameSession.Current.State = GameSession.States.Report;
        SoundManager.Instance.PlaySfx("Audio/SFX/ui_stats_window_appear");

        if (answer.HasValue)
        {
            // Both checks below compare the reputation before this delta, so the addition comes
            // last.
            for (int i = 0; i < GameSession.Current.Factions.Length; i++)
            {
                Faction f = GameSession.Current.Factions[i];
                // Only the part of a positive delta that goes past the maximum becomes gold for
                // that faction and counts toward the achievement.
                if (answer.Value.Reputation[i] > 0
                    && f.Reputation + answer.Value.Reputation[i] > GameConst.REPUTATION_MAX_LEVEL)
                {
                    // With max M, reputation M-2 and delta +5, value is 5 - 2 = 3; at or above M
                    // already, the whole delta counts.
                    int value = answer.Value.Reputation[i];
                    if (f.Reputation < GameConst.REPUTATION_MAX_LEVEL)
                        value -= GameConst.REPUTATION_MAX_LEVEL - f.Reputation;
                    Alpha.Player.RealPlayer.SetGoldCount(f, Alpha.Player.RealPlayer.GetGoldCount(f) + value);
                    AchievementProgress.IncreaseBy("Conqueror", value);
                }

                // A warning is added only when an unjailed faction crosses from above the warning
                // level to at or below it this turn. Staying below it adds none.
                if (f.Reputation > GameConst.REPUTATION_WARNING_LEVEL && f.Jailed <= 0
                    && f.Reputation + answer.Value.Reputation[i] <= GameConst.REPUTATION_WARNING_LEVEL)
                {
                    f.Warnings++;
                    Alpha.Player.RealPlayer.WarningsCount++;
                    AchievementProgress.IncreaseBy("XXX", 1);
                }

                f.Reputation += answer.Value.Reputation[i];
            }

            Help.SaveMark(answer.Value.Mark);
        }

        // Unless manualUpdate is set, the update starts now. If the report tutorial is pending, it
        // starts only when that step is dismissed, and the flag is then cleared.
        if (!manualUpdate)
            if (Alpha.Player.RealPlayer.IsReportTutorial)
            {
                TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Report"), LangLibrary.GetTutorial("dictator_tutorial_08"), () =>
                {
                    UpdatePanel(answer);
                    Alpha.Player.RealPlayer.IsReportTutorial = false;
                });
            }
            else
                UpdatePanel(answer);

        // Adds war spendings while a war is active. For each faction above the maximum it adds
        // GOLD_CROSS_BONUS per point over. Otherwise a jailed faction costs JAIL_SPENDINGS, so an
        // over-maximum jailed faction costs nothing.
        if (calculateFee)
        {
            if (GameSession.Current.Disasters.War.IsActive)
                GameSession.Current.Fee += GameSession.Current.Disasters.War.Spendings;
            for (int i = 0; i < GameSession.Current.Factions.Length; i++)
                if (GameSession.Current.Factions[i].Reputation > GameConst.REPUTATION_MAX_LEVEL)
                    GameSession.Current.Fee += GameConst.GOLD_CROSS_BONUS * (GameSession.Current.Factions[i].Reputation - GameConst.REPUTATION_MAX_LEVEL);
                else if (GameSession.Current.Factions[i].Jailed > 0)
                    GameSession.Current.Fee -= GameConst.JAIL_SPENDINGS;
        }

        AdHelper.ShowStagedInterstitial();
    }

    /// <summary>
    /// Adds each delta straight to the factions without the gold or warning handling in Load, then
    /// animates the same answer. The answer must have a value.
    /// </summary>
    private IEnumerator DelayedUpdate(float delay, Answer? a)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < GameSession.Current.Factions.Length; i++)
            GameSession.Current.Factions[i].Reputation += a.Value.Reputation[i];
        UpdatePanel(a);
    }

    /// <summary>
    /// Locks input, then either animates the answer or treats the missing answer as the start of a
    /// war, possibly behind the war tutorial.
    /// </summary>
    private void UpdatePanel(Answer? a)
    {
        IsLocked = true;
        if (a.HasValue)
            StartCoroutine(UpdatePanelAsync(a.Value));
        else
        {
            if (Alpha.Player.RealPlayer.WarTutorial)
            {
                TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.War"), LangLibrary.GetTutorial("dictator_tutorial_23"), () =>
                {
                    StartCoroutine(UpdateWarAsync());
                    Alpha.Player.RealPlayer.WarTutorial = false;
                });
            }
            else
                StartCoroutine(UpdateWarAsync());
        }
    }

    private IEnumerator UpdatePanelAsync(Answer a)
    {
        // Rows flip in at DELAY*(i+2) and the button at DELAY*(count+2), so Length+3 steps waits
        // until one step after the button begins.
        yield return new WaitForSeconds(DELAY * (GameSession.Current.Factions.Length + 3));

        // OnContinueButtonPressed turns touch off; within this class, only this line turns it back
        // on.
        Alpha.SceneController.Instance.TouchEnabled = true;

        bool gold = false,
            red = false;

        int maxRep = 0,
            topFaction = 0;

        // Walks rows in display order and reads each delta through Factions.ORDER; only non-zero
        // deltas animate and pause 0.3 s. gold and red record whether any changed row ended above
        // the maximum or at or below the warning level. maxRep and topFaction keep the highest
        // result and its row. The comparison is strict and maxRep starts at 0, so ties keep the
        // first row and non-positive values are never recorded.
        for (int i = 0; i < _table.Length; i++)
        {
            int delta = a.Reputation[Factions.ORDER[i]];
            if (delta != 0)
            {
                int value = _table[i].UpdateValue(delta, true);
                gold |= value > GameConst.REPUTATION_MAX_LEVEL;
                red |= value <= GameConst.REPUTATION_WARNING_LEVEL;
                if (value > maxRep)
                {
                    maxRep = value;
                    topFaction = i;
                }

                yield return new WaitForSeconds(.3f);
            }
        }

        // Second pass, one popup per row, each added to the header. The military row during a war
        // shows war spendings. Otherwise a row above the maximum shows its gold bonus, and a
        // jailed row shows the negative jail cost.
        for (int i = 0; i < _table.Length; i++)
            if (GameSession.Current.Disasters.War.IsActive
                && GameSession.Current.Factions.Ordered(i) == GameSession.Current.Factions.Military)
            {
                _header.Value += GameSession.Current.Disasters.War.Spendings;
                Help.ShowMoneyBonus(GameSession.Current.Disasters.War.Spendings, _table[i].transform, _table[i].Icon.transform.position + BONUS_OFFSET, TextLabel.VerticalAlignment.Top, TextLabel.HorizontalAlignment.Left);
                yield return new WaitForSeconds(.3f);
            }
            else if (GameSession.Current.Factions.Ordered(i).Reputation > GameConst.REPUTATION_MAX_LEVEL)
            {
                int value = GameConst.GOLD_CROSS_BONUS * (GameSession.Current.Factions.Ordered(i).Reputation - GameConst.REPUTATION_MAX_LEVEL);
                _header.Value += value;
                Help.ShowMoneyBonus(value, _table[i].transform, _table[i].Icon.transform.position + BONUS_OFFSET, TextLabel.VerticalAlignment.Top, TextLabel.HorizontalAlignment.Left);

                yield return new WaitForSeconds(.3f);
            }
            else if (GameSession.Current.Factions.Ordered(i).Jailed > 0)
            {
                _header.Value -= GameConst.JAIL_SPENDINGS;
                Help.ShowMoneyBonus(-GameConst.JAIL_SPENDINGS, _table[i].transform, _table[i].Icon.transform.position + BONUS_OFFSET, TextLabel.VerticalAlignment.Top, TextLabel.HorizontalAlignment.Left);

                yield return new WaitForSeconds(.3f);
            }

        // Enabled only after both passes; CheckOverflow below may disable it again.
        _continueButton.State = KButton.States.Normal;

        if (Alpha.Player.RealPlayer.IsGoldCrossTutorial && gold)
        {
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.GoldCross"), LangLibrary.GetTutorial("dictator_tutorial_12"), () =>
            {
                Alpha.Player.RealPlayer.IsGoldCrossTutorial = false;
            });
        }
        if (Alpha.Player.RealPlayer.IsWarningTutorial && red)
        {
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Warning"), LangLibrary.GetTutorial("dictator_tutorial_13"), () =>
            {
                Alpha.Player.RealPlayer.IsWarningTutorial = false;
            });
        }
        // When the overflow tutorial is shown, the overflow check waits until that step is
        // dismissed.
        if (Alpha.Player.RealPlayer.IsOverflowTutorial && maxRep > GameConst.OVERFLOW_WARNING_ZONE)
        {
            TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Overflow"), LangLibrary.GetTutorial("dictator_tutorial_18"), () =>
            {
                Alpha.Player.RealPlayer.IsOverflowTutorial = false;
                CheckOverflow(maxRep, topFaction);
            });
        }
        else
            CheckOverflow(maxRep, topFaction);

        // Cleared even if CheckOverflow has started a revolution.
        IsLocked = false;
    }

    /// <summary>
    /// Marks the war active, waits for the entry animation and replaces row 3 with a WarReport. The
    /// old row grows and flips out. On completion the military is reset: clearing a jail term or an
    /// active disorder selects the bad war reputation, otherwise the normal one. The new row then
    /// flips in at 1.2 scale, and after 1.5 s it bounces back to 1, unlocks input and enables
    /// continue.
    /// </summary>
    private IEnumerator UpdateWarAsync()
    {
        GameSession.Current.Disasters.War.IsActive = true;

        yield return new WaitForSeconds(DELAY * (GameSession.Current.Factions.Length + 3));

        // Row 3 is taken to be the military row.
        FactionReport military = _table[3];
        military.SetInput(false);

        // Saved before the old row is destroyed so the replacement takes the same place, 0.1
        // nearer the camera.
        Vector3 position = military.transform.localPosition;
        military.RunAction(new Alpha.ActionEaseBackOut(new Alpha.ActionScaleTo(1.2f, 0.5f), 1.70158f));
        Animations.HorizontalFlipOut(military, 0.5f, () =>
            {
                UnityEngine.Object.Destroy(military.gameObject);

                bool isJailed = false;
                if (GameSession.Current.Factions.Military.Jailed > 0)
                {
                    GameSession.Current.Factions.Military.Jailed = 0;
                    isJailed = true;
                }
                if (GameSession.Current.Factions.Military.ActiveDisorder != null)
                {
                    GameSession.Current.Factions.Military.ActiveDisorder = null;
                    isJailed = true;
                }
                GameSession.Current.Factions.Military.Reputation = isJailed ? GameConst.WAR_BAD_REPUTATION : GameConst.WAR_NORMAL_REPUTATION;

                military = new GameObject("WarMilitary").AddComponent<WarReport>();
                military.transform.parent = _table.transform;
                military.transform.localPosition = position;
                military.transform.Translate(0, 0, -0.1f);
                military.Load(GameSession.Current.Factions.Military, Palette.Millitary, 0, true);
                _table[3] = military;

                float delay = .5f;
                foreach (var icon in military.Items)
                    Animations.DropDown(icon, delay += DELAY, () => SoundManager.Instance.PlaySfx("Audio/SFX/ui_x_appear"));

                Animations.HorizontalFlipIn(military, 0f, () => military.RunAction(new Alpha.ActionSequence(
                        new Alpha.ActionDelay(1.5f),
                        new Alpha.ActionEaseBounceOut(new Alpha.ActionScaleTo(1f, 0.5f)),
                        new Alpha.ActionCallFunc(t =>
                            {
                                IsLocked = false;
                                _continueButton.State = KButton.States.Normal;
                            }))),
                        1.2f);
            });
    }

    /// <summary>
    /// Does nothing below REPUTATION_MAX_TWICE; faction is a table row index. Otherwise continue is
    /// disabled for good, and the row blows up before the revolution dialog opens.
    /// </summary>
    private void CheckOverflow(int maxRep, int faction)
    {
        if (maxRep < GameConst.REPUTATION_MAX_TWICE)
            return;

        _continueButton.State = KButton.States.Disabled;
        _table[faction].SetInput(false);
        _table[faction].BlowItUp(() => Alpha.SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(true, RevolutionReason.TooPowerfullFaction)));
    }

    private void OnContinueButtonPressed(object sender, EventArgs e)
    {
        Alpha.SceneController.Instance.TouchEnabled = false;
        // CloseAsync runs only after the exit animation completes.
        AnimateOut(() => StartCoroutine(CloseAsync()));
    }

    private IEnumerator CloseAsync()
    {
        // Waits one frame after the exit animation.
        yield return null;

        Gameplay.Instance.CentralButton.Show(true);
        Gameplay.Instance.StartNextTurn();

        QuestManager.Instance.CheckQuest();

        // Cleared only if no other control has taken the root in the meantime.
        if (Gameplay.Instance.RootControl == this)
            Gameplay.Instance.RootControl = null;

        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// The title fades over 0.6 s, the header starts at DELAY, rows at DELAY*(i+2) and the button
    /// last; callBack fires when the button finishes.
    /// </summary>
    private void AnimateIn(Action callBack)
    {
        _title.RunAction(new Alpha.ActionColorTo(Color.black, .6f));
        _header.AnimateIn(DELAY);
        _table.AnimateIn(DELAY);
        Animations.HorizontalFlipIn(_continueButton, DELAY * (_table.Count + 2), callBack, 1f);
    }

    /// <summary>
    /// Runs in reverse: button, rows bottom-up, the header after all rows, and the title fade last
    /// at DELAY*(count+1), whose completion fires callback.
    /// </summary>
    private void AnimateOut(Action callback)
    {
        Animations.HorizontalFlipOut(_continueButton);
        _table.AnimateOut(DELAY);
        _header.AnimateOut(DELAY * _table.Count);
        Animations.ApplyColor(_title, new Color(0f, 0f, 0f, 0f), DELAY * (_table.Count + 1), null, callback);
    }

    /// <summary>
    /// Unlike the continue button, this neither starts the next turn nor destroys the object; that
    /// is left to callBack.
    /// </summary>
    public override void Close(Action callBack)
    {
        AnimateOut(callBack);
    }

    /// <summary>
    /// Always writes six entries keyed by row, whatever Factions.Length is.
    /// </summary>
    public void SaveState(GameSession session)
    {
        for (int i = 0; i < 6; i++)
            session.AddValue("ReputationChanges" + i, _table[i].Changes);
    }

    public void LoadState(GameSession session)
    {
        // Restores the saved rows without updating them or touching the fee, so continue is
        // enabled immediately.
        Load(null, false, null, true, LoadChanges(session), false);
        _continueButton.State = KButton.States.Normal;
    }

    public void LoadOverflow(int faction, GameSession session)
    {
        // After the restored screen animates in, the overflow check is forced at
        // REPUTATION_MAX_TWICE, so that row blows up.
        Load(null, false, null, true, LoadChanges(session), false, () => CheckOverflow(GameConst.REPUTATION_MAX_TWICE, faction));
    }

    private int[] LoadChanges(GameSession session)
    {
        // Null makes Load build a live table; with no answer either, every row shows 0.
        if (!session.StateValues.ContainsKey("ReputationChanges0"))
            return null;

        int[] changes = new int[6];
        for (int i = 0; i < 6; i++)
            changes[Factions.ORDER[i]] = (int)session.StateValues["ReputationChanges" + i].Value;

        return changes;
    }
}
