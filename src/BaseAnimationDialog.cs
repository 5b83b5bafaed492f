/*
 * Opens and closes a dialog with flip animations. On open it plays a sound and collapses each
 * target along one axis. It flips the background in, and once that finishes it flips the targets
 * in one by one, 0.1 s apart. On close it flips the targets out in reverse stagger, then the
 * background, and passes control to the base Dialog methods. Both methods walk _targets, so
 * subclasses fill it and _back before either runs.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Alpha;

public class BaseAnimationDialog : Dialog
{
    #region [Protected members]

    protected KSprite _back;
    protected StackPanel _panel;
    /// <summary>
    /// The value picks the flip axis per target. True means the target starts with x scale 0 and
    /// uses the vertical flip; false means y scale 0 and the horizontal flip.
    /// </summary>
    protected Dictionary<IActionTarget, bool> _targets;

    #endregion

    #region [Dialog methods]

    public override void AnimateIn()
    {
        // Clip is loaded on first open only and reused afterwards.
        if (openSfx == null) openSfx = SoundManager.Instance.GetClip("Audio/SFX/window_open");
        SoundManager.Instance.PlaySfx(openSfx, true);

        foreach (var item in _targets)
        {
            if (item.Value)
                item.Key.Scale = new Vector3(0, 1, 1);
            else
                item.Key.Scale = new Vector3(1, 0, 1);
        }

        // The target flips run inside the background's completion callback, so they begin only
        // after the background has appeared.
        Animations.VerticalFlipIn(_back, null, () =>
        {
            float delay = 0.0f;
            float iterativeDelay = 0.1f;

            for (int i = 0; i < _targets.Count; i++)
            {
                if (_targets.ElementAt(i).Value)
                {
                    // Only the last target's flip calls base.AnimateIn. With 3 targets the delays
                    // are 0, 0.1 and 0.2, so the base runs after the last one lands. With no
                    // targets the base call is never made.
                    if (i == _targets.Count - 1)
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay, () => { base.AnimateIn(); }, 1);
                    else
                        Animations.VerticalFlipIn(_targets.ElementAt(i).Key, delay, null, 1);
                }
                else
                {
                    if (i == _targets.Count - 1)
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay, () => { base.AnimateIn(); }, 1);
                    else
                        Animations.HorizontalFlipIn(_targets.ElementAt(i).Key, delay, null, 1);
                }
                delay += iterativeDelay;
            }
        }, 1);
    }

    public override void AnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        // Input is turned off before any close animation starts.
        SceneController.Instance.TouchEnabled = false;

        if (closeSfx == null) closeSfx = SoundManager.Instance.GetClip("Audio/SFX/window_close");

        float iterativeDelay = 0.1f;
        // Delays count down from Count * 0.1. With 3 targets they are 0.3, 0.2 and 0.1 in
        // dictionary order, so the last target leaves first. The background reuses 0.3.
        float delay = _targets.Count * iterativeDelay;

        foreach (var item in _targets)
        {
            if (item.Value)
                Animations.VerticalFlipOut(item.Key, delay, null, null);
            else
                Animations.HorizontalFlipOut(item.Key, delay, null);

            delay -= iterativeDelay;
        }
        delay = _targets.Count * iterativeDelay;

        Animations.VerticalFlipOut(_back, delay, closeSfx, () => { base.AnimateOut(afterClose); });
    }

    #endregion
}
