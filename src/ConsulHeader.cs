/*
 * A black text header with a consul icon above it. It fades in from transparent over 0.5 s as soon
 * as Load runs, and AnimateOut fades it away over 0.3 s. The Color setter passes its alpha to the
 * icon, so both fade together.
 */
using UnityEngine;

public class ConsulHeader : KText
{
    KSprite _icon;

    public override void Load()
    {
        FontPath = "Fonts/MyriadPro";
        HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
        VerticalAlignment = TextLabel.VerticalAlignment.Bottom;
        FontSize = 36;
        // Text wraps at 90% of the screen width.
        MaxWidth = Help.ScreenSize.x * 0.9f;
        base.Color = Color.black;

        // The icon must exist before AnimateIn, because the Color setter writes to _icon.
        _icon = new GameObject("ConsulIcon").AddComponent<KSprite>();
        _icon.transform.parent = gameObject.transform;
        _icon.transform.localPosition = new Vector3(0, 85, 1.8f);
        _icon.Load("Atlases/Gameplay/Gameplay", "Consul");

        base.Load();

        AnimateIn();
    }

    public override Color Color
    {
        get { return base.Color; }
        set 
        { 
            base.Color = value; 
            _icon.Color = new Color(_icon.Color.r, _icon.Color.g, _icon.Color.b, value.a);
        }
    }

    void AnimateIn()
    {
        // Starts fully transparent so the ColorTo action fades the header from 0 to black.
        Color = new Color(0, 0, 0, 0);
        RunAction(new Alpha.ActionColorTo(Color.black, 0.5f));
    }

    public void AnimateOut()
    {
        RunAction(new Alpha.ActionColorTo(new Color(0, 0, 0, 0), 0.3f));
    }
}
