/*
 * Builds a purchase row out of three children: a coloured "+" text, an icon sprite from the
 * gameplay atlas and a black text with the formatted count. They are laid out left to right across
 * the control's own width. Only the three-argument Load creates the children; the Layer and
 * SortingOrder setters and the Size getter all read them, so they work only after that call. The
 * width is the sum of the three child widths plus two MARGIN gaps.
 */
using System;
using UnityEngine;


public class PurchaseItem : KGUI
{
    private const Int32 MARGIN = 10;


    public PurchaseItem() {}

    /// <summary>
    /// Always throws, because the row cannot be built without an icon, a count and a colour; use
    /// the three-argument overload.
    /// </summary>
    public override void Load()
    {
        throw new NotSupportedException("PurchaseItem: You can't load this control with empty Load()!");
    }
    public void Load(String icon, Int32 count, Color plusColor)
    {
        // Plus
        _plus = new GameObject("Plus").AddComponent<KText>();
        _plus.transform.parent = transform;
        _plus.FontPath = "Fonts/Rodchenko";
        _plus.FontSize = 42;
        _plus.Color = plusColor;
        _plus.Text = "+";
        _plus.Load();

        // Icon
        _icon = new GameObject("Icon").AddComponent<KSprite>();
        _icon.transform.parent = transform;
        _icon.Load("Atlases/Gameplay/Gameplay", icon);

        // Count
        _count = new GameObject("Count").AddComponent<KText>();
        _count.transform.parent = transform;
        _count.FontPath = "Fonts/Rodchenko";
        _count.FontSize = 42;
        _count.Color = Color.black;
        _count.Text = Help.FormatMoney(count);
        _count.Load();

        base.Load();
        
        // Positions come from Size, so they are read only after base.Load(). For example, with
        // plus 30, icon 60 and count 80 wide, Size.x = 30+60+80+20 = 190 and halfW = 95. The plus
        // lands at -80, the icon at -95+30+30+10 = -25 and the count at 95-40 = 55. That leaves a
        // 10-unit gap after the plus and another between the icon's right edge at 5 and the
        // count's left edge at 15.
        Single halfW = Size.x * 0.5f;

        _plus.transform.localPosition = new Vector3(
            -halfW + _plus.Size.x * 0.5f,
            -3,
            -4
        );
        _icon.transform.localPosition = new Vector3(
            -halfW + _plus.Size.x + _icon.Size.x * 0.5f + MARGIN,
            0,
            0
        );
        _count.transform.localPosition = new Vector3(
            halfW - _count.Size.x * 0.5f,
            -3,
            -4
        );
    }
    

    /// <summary>
    /// The setter writes straight to the three children, so it must run only after the
    /// three-argument Load has created them. SortingOrder below has the same rule.
    /// </summary>
    public override Int32 Layer
    {
        get
        {
            return base.Layer;
        }
        set
        {
            base.Layer = value;

            _plus.Layer = value;
            _icon.Layer = value;
            _count.Layer = value;
        }
    }
    public override Int32 SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }
        set
        {
            base.SortingOrder = value;

            _plus.SortingOrder = value;
            _icon.SortingOrder = value;
            _count.SortingOrder = value;
        }
    }
    public override Vector2 Size
    {
        get
        {
            // Returns zero while _isLoaded is false. Otherwise the width uses the same sum as the
            // layout in Load, and the height is the taller of the icon and the count.
            if (!_isLoaded) return Vector2.zero;

            return new Vector2(
                _plus.Size.x + _icon.Size.x + _count.Size.x + MARGIN * 2,
                Mathf.Max(_icon.Size.y, _count.Size.y)
            );
        }
        set
        {
            throw new NotSupportedException("PurchaseItem: You can't change the size of this object!");
        }
    }


    private KText _plus;
    private KSprite _icon;
    private KText _count;
}
