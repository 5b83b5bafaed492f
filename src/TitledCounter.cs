/*
 * A money counter with a small title 20 units above it. Load sets the fonts, alignment and
 * colours, then loads the counter and the title. The sorting order, layer and alpha settings are
 * forwarded to the title once it exists.
 */
using System;
using UnityEngine;

public class TitledCounter : KCounterText
{
    private const float V_OFFSET = 20;

    private KText _title;
    public string TitleText;
    public Color TextColor = Color.black;
    public Color TitleColor = Color.black;

    public override int SortingOrder
    {
        get { return base.SortingOrder; }

        set
        {
            base.SortingOrder = value;
            // Before Load, _title does not exist yet, so only the counter changes.
            if (_isLoaded)
                _title.SortingOrder = value;
        }
    }

    public override int Layer
    {
        get { return base.Layer; }

        set
        {
            base.Layer = value;
            if (_isLoaded)
                _title.Layer = value;
        }
    }
    

    public override void Load()
    {
        // The parameterless Load uses left alignment.
        Load(TextLabel.HorizontalAlignment.Left);
    }

    public void Load(TextLabel.HorizontalAlignment alignment)
    {
        HorizontalAlignment = alignment;
        VerticalAlignment = TextLabel.VerticalAlignment.Bottom;
        FontSize = 58;
        FontPath = "Fonts/Rodchenko";
        base.Color = TextColor;
        Formatter = Help.FormatMoney;
        // The value is reassigned so its setter runs again with the new formatter.
        Value = Value;
        
        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = transform;
        // The title hangs down from 20 above the counter's baseline, because the counter is
        // bottom-aligned and the title top-aligned.
        _title.transform.localPosition = new Vector3(0, V_OFFSET, 0);
        _title.HorizontalAlignment = alignment;
        _title.VerticalAlignment = TextLabel.VerticalAlignment.Top;
        _title.FontSize = 22;
        _title.FontPath = "Fonts/Rodchenko";
        _title.Color = TitleColor;
        _title.Text = TitleText;

        base.Load();
        _title.Load();
    }

    public override Vector2 Size
    {
        get
        {
            Vector2 counter = Label.Size;
            Vector2 title = _title.Label.Size;

            // Example: a counter of 120 × 60 and a title of 80 × 22 give 120 × 102.
            return new Vector2(Math.Max(counter.x, title.x), counter.y + title.y + V_OFFSET);
        }
    }

    public Vector3 InnerSize
    {
        get { return Label.Size; }
    }

    public float GetTitleHeight()
    {
        return _title.Label.Size.y;
    }

    public float GetTextHeight()
    {
        return Label.Size.y;
    }

    public override Color Color
    {
        get { return base.Color; }
        set
        {
            // Only the alpha of the new colour is used, so fading leaves the counter's and the
            // title's RGB unchanged.
            base.Color = new Color(base.Color.r, base.Color.g, base.Color.b, value.a);
            _title.Color = new Color(_title.Color.r, _title.Color.g, _title.Color.b, value.a);
        }
    }
}
