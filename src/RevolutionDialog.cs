/*
 * Shows the end-of-game revolution message. A red sliced background sits on this object, with a
 * StackPanel of icon, black title strip, description and a "why" button, plus a smoke sprite and
 * an instantiated RevolutionAnimation prefab. AnimateIn flips the background in and then the
 * _targets one by one, and after that starts a timer that closes the dialog after SECONDS_ALIVE. A
 * tap or the timer runs AnimateOut: it hides the effects, waits one second, flips everything out
 * in reverse, and in the last callback ends the game. The "why" button instead stops the timer and
 * hands the close over to a RevolutionWhyDialog.
 */
using Alpha;
using static Alpha.Player;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using Action = System.Action;


public class RevolutionDialog : Dialog
{
    public const Int32 OFFSET = 25;
    /// <summary>
    /// The background size; the title strip width and the description's wrap width are both derived
    /// from it.
    /// </summary>
    public readonly Vector3 SIZE = new Vector3(425, 380, 0);


    /// <summary>
    /// The flags and the reason are stored before Load(), which ends by calling base.Load(). The
    /// callback is attached to OnClosed.
    /// </summary>
    public static RevolutionDialog Show(
        Boolean playSfx,
        RevolutionReason reason,
        Action callBack = null)
    {
        var dlg = new GameObject("RevolutionMessage").AddComponent<RevolutionDialog>();
        dlg._playSfx = playSfx;
        dlg._reason = reason;
        dlg.OnClosed += callBack;
        dlg.Load();

        return dlg;
    }


    public override void Load()
    {
        _targets = new Dictionary<IActionTarget, bool>();

        // Unlike the panel and the effects, the background is a component on the dialog's own
        // object, so it is the dialog's visual root.
        _back = gameObject.AddComponent<KSlicedSprite>();
        _back.SortingOrder = 1;
        gameObject.layer = Constants.DIALOG_LAYER;
        _back.Color = Color.red;
        _back.Load("Atlases/Gameplay/Gameplay", "Rect");
        _back.Size = SIZE;

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.transform.parent = transform;
        _panel.transform.localPosition = new Vector3(0, 50, -1);
        _panel.Offset = OFFSET;
        _panel.SortingOrder = 1;
        _panel.gameObject.layer = Constants.DIALOG_LAYER;

        _icon = new GameObject("Icon").AddComponent<KSprite>();
        _icon.Color = Color.red;
        _icon.Load("Atlases/Revolution/Revolution", "Icon");

        _panel.AddChild(_icon);
        _targets.Add(_icon, true);

        _smoke = new GameObject("Smoke").AddComponent<KSprite>();
        _smoke.transform.parent = _back.transform;
        _smoke.SortingOrder = 1;
        _smoke.Layer = Constants.DIALOG_LAYER;
        _smoke.Color = Color.red;
        _smoke.Load("Atlases/Revolution/Revolution", "Smoke");

        _targets.Add(_smoke, false);

        _titleBack = new GameObject("TitleBack").AddComponent<KMesh>();
        _titleBack.Load(new Vector3(SIZE.x - 20, 110, 0), Color.black);

        _panel.AddChild(_titleBack);
        _targets.Add(_titleBack, false);

        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = _titleBack.transform;
        _title.transform.localPosition = new Vector3(0, 0, -0.01f);
        _title.SortingOrder = 1;
        _title.gameObject.layer = Constants.DIALOG_LAYER;
        _title.FontPath = "Fonts/Rodchenko";
        _title.FontSize = 40;
        _title.Color = Color.white;
        _title.Text = LangLibrary.GetText("Action.Revolution");
        _title.MaxWidth = 350;
        _title.Load();

        _text = new GameObject("Text").AddComponent<KText>();
        _text.FontPath = "Fonts/MyriadPro";
        _text.FontSize = 30;
        _text.Color = Color.white;
        _text.Text = LangLibrary.GetText("Revolution.Description");
        _text.MaxWidth = SIZE.x * 0.85f;
        _text.Load();

        _panel.AddChild(_text);
        _targets.Add(_text, false);

        _whyButton = new GameObject("WhyButton").AddComponent<KSpriteButton>();
        _whyButton.CollectionPath = "Atlases/Revolution/Revolution";
        _whyButton.NormalSpritePath = "WhyButton";
        _whyButton.NormalColor = Color.white;
        _whyButton.Load();
        _whyButton.OnPressed += LoadReasonsMessage;

        _panel.AddChild(_whyButton);
        _targets.Add(_whyButton, true);

        // Sort runs first. The smoke line below then copies the icon's world position as it stands
        // after Sort, with z set 0.01 greater.
        _panel.Sort();

        // All

        _smoke.transform.position = _icon.transform.position - new Vector3(0, 0, -0.01f);

        // Animation
        _effects = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/RevolutionEffects")).GetComponent<RevolutionAnimation>();
        _effects.transform.parent = transform;
        _effects.transform.localPosition = new Vector3(0, 0, -0.5f);

        // Closing
        var col = gameObject.AddComponent<BoxCollider2D>();
        col.size = Help.TargetScreenSize;

        // Any tap that reaches the Ended state closes the dialog with Cancel, unless a close is
        // already under way.
        var tap = gameObject.AddComponent<TapGesture>();
        tap.StateChanged += (e, args) =>
        {
            if (args.State == Gesture.GestureState.Ended && !isClosing)
            {
                OnCloseHandler(DialogResult.Cancel);
            }
        };

        // Stats
        if (!GameSession.Current.Defeated)
        {
            // Defeated acts as a once-per-session guard, so the achievement progress and the
            // Revolutions counter increase only the first time this dialog loads in a session.
            GameSession.Current.Defeated = true;

            AchievementProgress.IncreaseBy("Anarchy", 1);
            RealPlayer.Revolutions++;
        }

        FacebookHelper.RequestScores();

        base.Load();
    }
    private void LoadReasonsMessage(System.Object sender, EventArgs e)
    {
        if (isClosing) return;

        // Stops the auto-close timer and sets isClosing, so neither the timer nor a tap closes
        // this dialog. The RevolutionWhyDialog's callback closes it with Cancel.
        StopCoroutine(_closingCoroutine);
        isClosing = true;

        var why = new GameObject("Why").AddComponent<RevolutionWhyDialog>();
        why.Load(_reason, () =>
        {
            OnCloseHandler(DialogResult.Cancel);
        });
    }


    #region Animation

    public override void AnimateIn()
    {
        // Entries flagged true start with zero x scale and are flipped in vertically. The others
        // start with zero y scale and are flipped in horizontally.
        foreach (var target in _targets)
        {
            // Default size to horizontal flip
            if (target.Value) target.Key.Scale = new Vector3(0, 1, 1);
            else target.Key.Scale = new Vector3(1, 0, 1);
        }
        if (_playSfx) SoundManager.Instance.PlaySfx(SoundManager.Instance.GetClip("Audio/SFX/event_revolt"), true);

        // Once the background has flipped in, the entries follow by index, each 0.1 s after the
        // previous one. With the five entries added in Load, the delays run 0, 0.1, 0.2, 0.3 and
        // 0.4 s. Only the last index gets a completion callback, and that callback calls
        // base.AnimateIn.
        Animations.VerticalFlipIn(_back, null, () =>
        {
            var delay = 0f;
            var delta = 0.1f;

            for (var i = 0; i < _targets.Count; i++)
            {
                if (_targets.ElementAt(i).Value)
                {
                    if (i == _targets.Count - 1)
                    {
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay, () =>
                        {
                            base.AnimateIn();
                        });
                    }
                    else
                    {
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay);
                    }
                }
                else
                {
                    if (i == _targets.Count - 1)
                    {
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay, () =>
                        {
                            base.AnimateIn();
                        });
                    }
                    else
                    {
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay);
                    }
                }
                delay += delta;
            }

            // The handle is kept so LoadReasonsMessage can stop this timer.
            _closingCoroutine = AutoCloseAsync();
            StartCoroutine(_closingCoroutine);
        });
    }
    public override void AnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        // Every close goes through CloseAsync, which hides the effects and waits before the
        // flip-out starts.
        StartCoroutine(CloseAsync());
    }

    private void InnerAnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        SceneController.Instance.TouchEnabled = false;
        if (closeSfx == null) closeSfx = SoundManager.Instance.GetClip("Audio/SFX/window_close");

        var delta = 0.1f;
        // The delays count down, so the entry at index 0 leaves last. With five entries the delays
        // are 0.5, 0.4, 0.3, 0.2 and 0.1 s.
        var delay = _targets.Count * delta;

        foreach (var target in _targets)
        {
            if (target.Value)
            {
                Animations.VerticalFlipOut(target.Key, delay);
            }
            else
            {
                Animations.HorizontalFlipOut(target.Key, delay);
            }

            delay -= delta;
        }
        // Resets the delay, because the loop counted it down to zero; the background then leaves
        // together with the last entry.
        delay = _targets.Count * delta;

        // The callback first calls Help.EndGame(false) and then base.AnimateOut with the requested
        // behaviour.
        Animations.VerticalFlipOut(_back, delay, closeSfx, () =>
        {
            Help.EndGame(false);

            base.AnimateOut(afterClose);
        });
    }

    #endregion
    #region Animation clips

    private void HideEffects()
    {
        // The guard means RevolutionAnimation.Hide runs at most once, even if a close starts
        // twice.
        if (_isEffectClosing) return;

        _isEffectClosing = true;
        _effects.Hide();
    }

    #endregion
    #region Closing

    private IEnumerator CloseAsync()
    {
        HideEffects();
        // The wait gives the effects time to start their outro before the panel flips out.
        yield return new WaitForSeconds(1f);

        InnerAnimateOut();
    }
    private IEnumerator AutoCloseAsync()
    {
        // SECONDS_ALIVE is read when the wait starts, so any change made after AnimateIn has no
        // effect on this wait.
        yield return new WaitForSeconds(SECONDS_ALIVE);
        OnCloseHandler(DialogResult.Cancel);
    }

    #endregion

    #region Fields

    public Single SECONDS_ALIVE = 4f;

    private KSlicedSprite _back;
    private StackPanel _panel;
    private KSprite _icon;
    private KSprite _smoke;
    private KMesh _titleBack;
    private KText _title;
    private KText _text;
    private KSpriteButton _whyButton;

    private RevolutionReason _reason;
    private RevolutionAnimation _effects;

    private Boolean _playSfx;
    private Boolean _isEffectClosing;
    private IEnumerator _closingCoroutine;
    private Dictionary<IActionTarget, Boolean> _targets;

    #endregion
}
