/*
 * Icon button that behaves like a latch. A press only moves it from Normal to Pressed, and a
 * release plays the click sound without leaving Pressed. Once loaded, each entry into Pressed
 * plays a 0.2 s horizontal bounce, and Load applies PressedColor if the button is already Pressed.
 */
using UnityEngine;

public class KComboButton : KIconButton
{
    public override void Load()
    {
        base.Load();
        if (State == States.Pressed)
            _sprite.Color = PressedColor;
    }

    protected override void OnPress()
    {
        if (State == States.Normal)
            State = States.Pressed;
    }

    public override States State
    {
        get
        {
            return base.State;
        }

        set
        {
            base.State = value;
            if (_isLoaded && State == States.Pressed)
                Animations.XBounce(this, 0.2f);
        }
    }

    protected override void OnUnpress()
    {
        SoundManager.Instance.PlaySfx(ClickSfx != null ? ClickSfx : ClickDefaultSfx, false);
    }
}
