/*
 * Dialog that offers to spend one consul. Show creates and loads it, then attaches the optional
 * close handler and opening sound. Load builds a sliced background, a title, wrapped body text and
 * a wide use button with a consul icon, and stacks them in a panel. It then sizes the background
 * around the panel, adds a close button near its top-right corner and finally runs the base Load.
 * The use button reports Positive and the close button reports Cancel through OnCloseHandler.
 */
using System.Collections.Generic;
using Alpha;
using UnityEngine;

public class UseConsulDialog : BaseAnimationDialog
{
    public enum Product
    {
        Money,
        Consul,
        Security
    }

    /// <summary>
    /// Subtracted from the use button's width in Load.
    /// </summary>
    private const int VERTICAL_OFFSET = 55;

    private KText _title;
    private KText _text;
    private KSlicedButton _useButton;
    
    private KSpriteButton _closeButton;
    
    /// <summary>
    /// Taken from the background, so it is valid only after Load.
    /// </summary>
    public override Vector2 Size => _back.Size;

    public static UseConsulDialog Show(DialogHandler onClose, string openSFX = null)
    {
        var dialog = new GameObject("Message").AddComponent<UseConsulDialog>();
        dialog.Load();
        if (onClose != null)
        {
            // Attached after Load, so nothing during Load reaches this handler.
            dialog.OnCloseHandler += onClose;
        }
        if (openSFX != null)
        {
            dialog.openSfx = SoundManager.Instance.GetClip(openSFX);
        }
        return dialog;
    }

    public override void Load()
    {
        // Same result the close button sends.
        DefaultCloseAnswer = DialogResult.Cancel;

        // Must exist before the Add calls below.
        _targets = new Dictionary<IActionTarget, bool>();

        _back = gameObject.AddComponent<KSlicedSprite>();
        _back.SortingOrder = 1;
        _back.Load("Atlases/Gameplay/Gameplay", "DialogBack");
        ((KSlicedSprite)_back).SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        gameObject.layer = Constants.DIALOG_LAYER;

        // On a 720-wide screen contentWidth is 648, the text wraps at 648 × 0.9 − 16 = 567.2, the
        // button is 648 − 16 − 55 − 10 = 567 wide, and the background is 664 wide.
        var contentWidth = Help.ScreenSize.x * 0.9f;
        
        _title = new GameObject("Title").AddComponent<KText>();
        _title.FontPath = "Fonts/Rodchenko";
        _title.FontSize = 42;
        _title.Color = Color.black;
        _title.Text = LangLibrary.GetText("Consul.Title");
        _title.Load();

        _text = new GameObject("Text").AddComponent<KText>();
        _text.FontPath = "Fonts/MyriadPro";
        _text.FontSize = 28;
        _text.Color = Color.black;
        _text.MaxWidth = contentWidth * 0.9f - 2 * 8;
        _text.Text = LangLibrary.GetText("Consul.UseText");
        _text.Load();

        _useButton = new GameObject("BuyButton").AddComponent<KSlicedButton>();
        _useButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _useButton.NormalSpritePath = "Rect";
        _useButton.NormalColor = Palette.ButtonsBlue;
        _useButton.TextColor = Color.black;
        _useButton.FontPath = "Fonts/MyriadPro";
        _useButton.FontSize = 42;
        _useButton.Text = "- 1";
        _useButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Positive);
        _useButton.Load();
        // Adjusted only after Load; right-aligns the label and shifts it 5 left and -2 on z.
        _useButton.Label.HorizontalAlignment = TextLabel.HorizontalAlignment.Right;
        _useButton.Label.transform.Translate(-5f, 0, -2f);
        _useButton.Size = new Vector2(contentWidth - 2 * 8f - VERTICAL_OFFSET - 10f, 110f);

        var consulIcon = new GameObject("Icon").AddComponent<KSprite>();
        consulIcon.Layer = Constants.DIALOG_LAYER;
        consulIcon.SortingOrder = 1;
        consulIcon.transform.parent = _useButton.transform;
        // The icon sits 5 units right of the button origin and half the button height below it.
        consulIcon.transform.localPosition = new Vector3(5f, _useButton.Size.y * -0.5f, -0.1f);
        consulIcon.Load("Atlases/Gameplay/Gameplay", "UseConsulButton");

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = 1;
        _panel.Layer = Constants.DIALOG_LAYER;
        _panel.transform.parent = transform;
        _panel.Offset = 40;
        _panel.transform.localPosition = new Vector3(0f, 0f, -0.1f);

        _panel.AddChild(_title);
        _targets.Add(_title, false);
        _panel.AddChild(_text);
        _targets.Add(_text, false);
        _panel.AddChild(_useButton);
        _targets.Add(_useButton, false);
        _panel.Sort();
        
        // The background height is the panel height plus 120 of margin.
        _back.Size = new Vector3(contentWidth + 2 * 8f, _panel.Size.y + 40 + 80, 0f);
        // Moved on z only after the panel has been arranged.
        _title.transform.Translate(0f, 0f, -4f);
        _text.transform.Translate(0f, 0f, -2f);

        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = _back.transform;
        // Measured from the background's top-right corner: a 664 × 600 background puts the button
        // at (332 − 56, 300 − 60) = (276, 240).
        _closeButton.transform.localPosition = new Vector3(_back.Size.x * 0.5f - 2*8 - 40, _back.Size.y * 0.5f - 20 - 40, -0.01f);
        _closeButton.gameObject.layer = Constants.DIALOG_LAYER;
        _closeButton.SortingOrder = 1;
        _closeButton.CollectionPath = "Atlases/Gameplay/Gameplay";
        _closeButton.NormalSpritePath = "CloseButton";
        _closeButton.NormalColor = Palette.MiddleGray;
        _closeButton.Load();
        _closeButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Cancel);

        // Runs last, once _back, _panel and _targets are filled.
        base.Load();
    }
}
