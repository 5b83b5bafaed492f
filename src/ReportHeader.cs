/*
 * Fee strip for the report: a full-width sliced rectangle behind a counter text. Load(int) must
 * run before Value or Size, since both read its children. Setting Value recolours the strip only
 * when the sign category changes: green for positive, red for negative, teal for zero.
 */
using System;
using UnityEngine;

public class ReportHeader : KGUI
{
    private KSlicedSprite _titleBack;
    private KCounterText _fee;
    private Alpha.Action _colorAction;

    public int Value
    {
        get { return _fee.Value; }
        set
        {
            // For example, 50 to -20 or 0 to 5 recolours; 50 to 30 and 0 to 0 do not.
            if (_fee.Value > 0 && value <= 0
                || _fee.Value < 0 && value >= 0
                || _fee.Value == 0 && value != 0)
            {
                // A running recolour is stopped so two colour actions never overlap.
                if (_colorAction != null)
                    _titleBack.StopAction(_colorAction);

                // Clears itself on completion so a finished action is not stopped later.
                _colorAction = Animations.ApplyColor(_titleBack, value > 0 ? Palette.MoneyGreen : (value < 0 ? Palette.Red : Palette.LightTeal), 0f, null, () => _colorAction = null);
            }

            _fee.ChangeValue(value);
        }
    }

    /// <summary>
    /// Padding above and below the fee text.
    /// </summary>
    private int TB_MARGIN = 30;

    public override void Load()
    {
        throw new NotSupportedException("ReportHeader: Loading without parameters not supported!");
    }

    public void Load(int value)
    {
        _titleBack = new GameObject("TitleBack").AddComponent<KSlicedSprite>();
        _titleBack.transform.parent = transform;
        _titleBack.transform.localPosition = new Vector3(0, 0, 0);
        _titleBack.Load("Atlases/Gameplay/Gameplay", "Rect");

        _fee = new GameObject("Fee").AddComponent<KCounterText>();
        _fee.transform.parent = _titleBack.transform;
        _fee.Color = Color.white;
        _fee.FontPath = "Fonts/Rodchenko";
        _fee.FontSize = 42;
        _fee.Formatter = Formatter;
        _fee.Value = value;
        _fee.Load();

        Vector3 size = _fee.Size;

        _fee.transform.localPosition = new Vector3(0, -3f, -4f);
        _titleBack.Color = value > 0 ? Palette.MoneyGreen : (value < 0 ? Palette.Red : Palette.LightTeal);
        // Full target width; height is the text height plus 30 on each side.
        _titleBack.Size = new Vector2(Help.TargetScreenSize.x, size.y + TB_MARGIN * 2);

        _isLoaded = true;
    }

    private static string Formatter(int value)
    {
        // Positive values get a "+ " prefix; zero and negatives go through FormatMoney unchanged.
        return value > 0 ? "+ " + Help.FormatMoney(value) : Help.FormatMoney(value);
    }

    public void AnimateIn(float delay)
    {
        Animations.HorizontalFlipIn(this, delay, null, 1f);
    }

    public void AnimateOut(float delay)
    {
        Animations.HorizontalFlipOut(this, delay);
    }

    public override Vector2 Size
    {
        get { return _titleBack.Size; }
    }
}
