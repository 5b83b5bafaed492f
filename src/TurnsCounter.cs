/*
 * The red turns counter with an optional pair of shield sprites. LoadSecurity builds the shields
 * on the icon, animates them in with a sound and a pulse, and KillSecurity breaks them apart and
 * destroys them. IncreaseEffect pulses the counter and sends a drifting, fading copy of it off to
 * the side. The Color setter fades the text, the icon and any shields together.
 */
using UnityEngine;
using Alpha;

public class TurnsCounter : Counter
{
    GameObject _security;
    KSprite _lSecurity;
    KSprite _rSecurity;

    public override void Load()
    {
        base.Load<TurnsUpdater>(Palette.Red, "TurnsIcon");
    }

    public void LoadSecurity()
    {
        _security = new GameObject("Security");
        // The shields are children of the icon, so they move and scale with it.
        _security.transform.parent = Icon.transform;
        _security.transform.localPosition = new Vector3(0, 0, 0.1f);

        _lSecurity = new GameObject("Left").AddComponent<KSprite>();
        _lSecurity.transform.parent = _security.transform;
        _lSecurity.transform.localPosition = new Vector3(1.6f, -7, 0);
        _lSecurity.Load("Atlases/Gameplay/Gameplay", "LSecurity");

        _rSecurity = new GameObject("Right").AddComponent<KSprite>();
        _rSecurity.transform.parent = _security.transform;
        _rSecurity.transform.localPosition = new Vector3(-6, -7, 0);
        _rSecurity.Load("Atlases/Gameplay/Gameplay", "RSecurity");

        Animations.Shield(new ActionTransformTarget(_security.transform, true), 0.5f);
        IncreaseEffect();

        SoundManager.Instance.PlaySfx("Audio/SFX/ui_shield_appear");
    }

    public void KillSecurity()
    {
        // Returns early if no shields were ever loaded. Once Destroy has run, Unity's null
        // comparison treats _security as null, so later calls also return.
        if (_security == null)
        {
            return;
        }

        Animations.BreakShield(_lSecurity, false);
        // _security is destroyed only in the callback of the second shield half's break animation.
        Animations.BreakShield(_rSecurity, true, 0, delegate { Object.Destroy(_security); });

        SoundManager.Instance.PlaySfx("Audio/SFX/ui_shield_destroyed");
    }

    public void IncreaseEffect()
    {
        // Grows the scale by 0.2 over 0.5 s, then eases back to 1 over another 0.5 s.
        RunAction(new ActionSequence(
            new ActionScaleBy(0.2f, 0.5f),
            new ActionEaseExponentialOut(new ActionScaleTo(1, 0.5f))));
        // The ghost is a full TurnsCounter child at the same position. It drifts 20 units right
        // over 0.5 s and is destroyed once FadeOnCam finishes.
        var counterEffect = new GameObject("TurnsEffect").AddComponent<TurnsCounter>();
        counterEffect.transform.parent = gameObject.transform;
        counterEffect.transform.position = transform.position;
        counterEffect.Load();
        counterEffect.RunAction(new ActionPositionBy(20, 0, 0, 0.5f));
        Animations.FadeOnCam(counterEffect, () => GameObject.Destroy(counterEffect.gameObject));
    }

    public override Color Color
    {
        get
        {
            return _text.Color;
        }

        set
        {
            _text.Color = Help.SetOpacity(_text.Color, value.a);
            Icon.Color = Help.SetOpacity(Icon.Color, value.a);

            // The shield sprites exist only after LoadSecurity, so they are faded only then.
            if (_security != null)
            {
                _lSecurity.Color = Help.SetOpacity(_lSecurity.Color, value.a);
                _rSecurity.Color = Help.SetOpacity(_rSecurity.Color, value.a);
            }
        }
    }
}
