using System.Collections.Generic;
using Alpha;
using UnityEngine;

/// <summary>
/// A dialog card: sliced back with a title, the items stacked under it and a close button
/// at the top right that answers Cancel.
/// </summary>
public abstract class PanelDialog : BaseAnimationDialog
{
    /// <summary>
    /// Used twice: once as the panel's Offset, and once again added to the back's height.
    /// </summary>
    private const int OFFSET = 40;

    private KText _title;

    protected KSpriteButton _closeButton;

    public override Vector2 Size => _back.Size;

    // the width the content may take
    private static float ContentWidth => Help.ScreenSize.x * 0.9f;

    /// <summary>Builds the back and the title.</summary>
    protected void LoadCard(string title, Color titleColor, Color backColor)
    {
        // This is created anew here and filled by LoadPanel, so LoadCard has to run first.
        _targets = new Dictionary<IActionTarget, bool>();

        _back = gameObject.AddComponent<KSlicedSprite>();
        _back.SortingOrder = 1;
        _back.Color = backColor;
        _back.Load(Constants.ATLAS_GAMEPLAY, Constants.BACK);
        ((KSlicedSprite)_back).SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        gameObject.layer = Constants.DIALOG_LAYER;

        _title = new GameObject("Title").AddComponent<KText>();
        _title.FontPath = Constants.CAPTION_FONT_PATH;
        _title.FontSize = 42;
        _title.Color = titleColor;
        _title.Text = title;
        _title.Load();
    }

    /// <summary>A black text of the content, in the book font, as wide as the content may take.</summary>
    protected KText CreateText(string name, string text, int fontSize)
    {
        var label = new GameObject(name).AddComponent<KText>();
        label.FontPath = Constants.BOOK_FONT_PATH;
        label.FontSize = fontSize;
        label.Color = Color.black;
        // Text is 16 narrower than the content width, while the back is 16 wider. On a 1000-wide
        // screen, text wraps at 884 and the back is 916 wide.
        label.MaxWidth = ContentWidth - 16;
        label.Text = text;
        label.Load();
        return label;
    }

    /// <summary>Stacks the title and the items in the "Panel", sizes the back and adds the close button.</summary>
    protected void LoadPanel(Color closeColor, params KGUI[] items)
    {
        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = 1;
        _panel.Layer = Constants.DIALOG_LAYER;
        _panel.transform.parent = transform;
        _panel.Offset = OFFSET;
        _panel.transform.localPosition = new Vector3(0f, 0f, -0.1f);

        _panel.AddChild(_title);
        // Dictionary.Add throws if the title or any item is passed in twice.
        _targets.Add(_title, false);
        foreach (var item in items)
        {
            _panel.AddChild(item);
            _targets.Add(item, false);
        }
        _panel.Sort();

        // This must follow Sort, so that the panel's height is final. A panel 400 high gives a
        // back 520 high.
        _back.Size = new Vector3(ContentWidth + 16f, _panel.Size.y + OFFSET + 80, 0f);
        _title.transform.Translate(0f, 0f, -4f);
        // This throws IndexOutOfRangeException when no item is given. It sets the title and the
        // first item to lower z values than the back.
        items[0].transform.Translate(0f, 0f, -2f);

        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = _back.transform;
        // The button is placed from the back's half size, so it must follow the sizing above. A
        // 916 by 520 back puts it at (402, 200).
        _closeButton.transform.localPosition = new Vector3(_back.Size.x * 0.5f - 56, _back.Size.y * 0.5f - 60, -0.01f);
        _closeButton.gameObject.layer = Constants.DIALOG_LAYER;
        _closeButton.SortingOrder = 1;
        _closeButton.CollectionPath = Constants.ATLAS_GAMEPLAY;
        _closeButton.NormalSpritePath = Constants.CLOSE_BUTTON;
        _closeButton.NormalColor = closeColor;
        _closeButton.Load();
        _closeButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Cancel);
    }
}
