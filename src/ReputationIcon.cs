/*
 * A square faction icon: the faction sprite at 45% scale over a 90-unit backing, with a signed
 * number in the corner. The backing colour reflects the faction's reputation after the given
 * change: gold above the maximum, red at or below the warning level, teal otherwise. The Color
 * override carries alpha to the backing and text, so fading the icon fades every part.
 */
using System;
using UnityEngine;

public class ReputationIcon : KSprite
{
    public const int SIZE = 90;

    private KSlicedSprite _back;
    private KText _text;

    public override void Load()
    {
        throw new NotSupportedException("Loading ReputationIcon without parameters doesn't supported!");
    }

    public void Load(Faction faction, int reputation, bool isShade)
    {
        // Negative changes show as 0 and do not lower the colour check below.
        reputation = reputation > 0 ? reputation : 0;
        transform.Translate(0, 0, -0.1f);

        base.Load("Atlases/Gameplay/Gameplay", faction.KeyName);
        SetInnerScale(0.45f, 0.45f);

        _back = new GameObject("Back").AddComponent<KSlicedSprite>();
        _back.transform.parent = transform;
        _back.transform.localPosition = new Vector3(0, 0, 0.1f);
        _back.Load("Atlases/Gameplay/Gameplay", "Rect");
        _back.Size = new Vector3(SIZE, SIZE, 0);
        // Current reputation plus change decides the colour: over the maximum gives gold, at or
        // below the warning level gives red.
        _back.Color = faction.Reputation + reputation > GameConst.REPUTATION_MAX_LEVEL
                        ? Palette.Gold
                        : (faction.Reputation + reputation <= GameConst.REPUTATION_WARNING_LEVEL ? Palette.Red : Palette.Teal);
        // Alternate icons are lightened by 0.05 on each channel.
        if (isShade)
            _back.Color = new Color(_back.Color.r + 0.05f, _back.Color.g + 0.05f, _back.Color.b + 0.05f, _back.Color.a);

        _text = new GameObject("Text").AddComponent<KText>();
        _text.transform.parent = transform;
        // Half of SIZE each way puts the text's top-right anchor at the backing's bottom-right
        // corner.
        _text.transform.localPosition = new Vector3(45f, -45f, -2f);
        _text.FontPath = "Fonts/Rodchenko";
        _text.HorizontalAlignment = TextLabel.HorizontalAlignment.Right;
        _text.VerticalAlignment = TextLabel.VerticalAlignment.Top;
        _text.FontSize = 40;
        // The "+0" format prints 3 as "+3".
        _text.Text = reputation == 0 ? "0" : reputation.ToString("+0");
    }

    /// <summary>
    /// Layout uses the 90-unit backing, not the scaled sprite.
    /// </summary>
    public override Vector2 Size
    {
        get { return _back.Size; }
    }

    public override Color Color
    {
        get { return base.Color; }
        set
        {
            base.Color = value;

            // The children may still be null until Load(Faction, int, bool) creates them.
            if (_back != null)
                _back.Color = new Color(_back.Color.r, _back.Color.g, _back.Color.b, value.a);

            if (_text != null)
                _text.Color = new Color(_text.Color.r, _text.Color.g, _text.Color.b, value.a);
        }
    }
}
