/*
 * A text label with an icon to its left. It must be loaded through Load<T>, which builds both
 * children and attaches T to the text object; the parameterless Load throws. The Color setter
 * changes only the alpha of both parts.
 */
using Alpha;
using UnityEngine;

public class Counter : KGUI
{
    const int OFFSET = 7;

    protected KCounterText _text;

    public KSprite Icon;

    public override void Load()
    {
        // Callers must use Load<T>.
        throw new System.NotSupportedException("Loading Counter without parameters doesn't supported!");
    }

    public void Load<T>(Color textColor, string iconName) where T : MonoBehaviour
    {
        _text = new GameObject("Text").AddComponent<KCounterText>();
        _text.transform.parent = transform;
        _text.transform.localPosition = new Vector3(0, 0, -4);
        _text.FontPath = "Fonts/Rodchenko";
        _text.HorizontalAlignment = TextLabel.HorizontalAlignment.Left;
        _text.VerticalAlignment = TextLabel.VerticalAlignment.Center;
        _text.FontSize = 40;
        _text.Color = textColor;
        _text.Load();

        Icon = new GameObject("Icon").AddComponent<KSprite>();
        Icon.transform.parent = gameObject.transform;
        Icon.Load("Atlases/Gameplay/Gameplay", iconName);
        // Puts the icon's centre half its width plus 7 units left of the text origin. A
        // 40-unit-wide icon lands at x = -27, with its right edge 7 units before the text.
        Icon.transform.localPosition = new Vector3(Icon.Size.x * -0.5f - OFFSET, 5, 0);

        // T is attached to the text object.
        _text.gameObject.AddComponent<T>();

        base.Load();
    }

    public override Color Color
    {
        get
        {
            return _text.Color;
        }
        set
        {
            _text.Color = new Color(_text.Color.r, _text.Color.g, _text.Color.b, value.a);
            Icon.Color = new Color(Icon.Color.r, Icon.Color.g, Icon.Color.b, value.a);
        }
    }
}
