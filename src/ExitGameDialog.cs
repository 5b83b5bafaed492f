/*
 * Shows a confirmation for leaving the game, built entirely in code. Create adds the component to
 * a new GameObject and loads it, then attaches the optional close handler and opening sound. Load
 * stacks an icon, audio controls, the question text and a row of two buttons in a StackPanel over
 * a red sliced background. It registers each element in _targets before the base load runs. Yes
 * answers Positive, No answers Negative, and any other close answers Cancel.
 */
using UnityEngine;
using System.Collections.Generic;
using Alpha;
using SmartLocalization;

public class ExitGameDialog : BaseAnimationDialog
{
    protected const int OFFSET = 40;
    protected const int BUTTON_HEIGHT = 90;
    private const int VERTICAL_OFFSET = 55;
    /// <summary>
    /// Reports the background's size, which Load sets last from the panel height.
    /// </summary>
    public override Vector2 Size 
    {
        get { return _back.Size; }
    }

    public static ExitGameDialog Create(DialogHandler onClose, string openSFX = null)
    {
        var msg = new GameObject("ExitGameDialog").AddComponent<ExitGameDialog>();
        msg.Load();

        if (onClose != null)
        {
            msg.OnCloseHandler += onClose;
        }
		
        if (openSFX != null)
        {
            msg.openSfx = SoundManager.Instance.GetClip(openSFX);
        }

        return msg;
    }

    public override void Load()
    {
        // A close without either button is reported as Cancel, distinct from both answers.
        DefaultCloseAnswer = DialogResult.Cancel;

        // Each visible element goes in with the value false. The buttons row itself is not
        // registered, but its two buttons are.
        _targets = new Dictionary<IActionTarget, bool>();

        _back = gameObject.AddComponent<KSlicedSprite>();
        _back.SortingOrder = 1;
        _back.Color = Palette.Red;
        _back.Load(Constants.ATLAS_GAMEPLAY, Constants.BACK);

        (_back as KSlicedSprite).SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        gameObject.layer = Constants.DIALOG_LAYER;
		
        float contentWidth = Help.ScreenSize.x * Constants.BUTTON_FILL;

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = 1;
        _panel.Layer = Constants.DIALOG_LAYER;
        _panel.transform.parent = transform;
        _panel.Offset = OFFSET;
        _panel.transform.localPosition = new Vector3(0, 0, -0.1f);

        var icon = new GameObject("Icon").AddComponent<KSprite>();
		icon.Load(Constants.ATLAS_GAMEPLAY, Constants.CONSUL);
        _panel.AddChild(icon, -1);
        _targets.Add(icon, false);

        var audioPreferncies = AudioControl.Create(-1);
        audioPreferncies.Load();
        _panel.AddChild(audioPreferncies, -1);
        _targets.Add(audioPreferncies, false);

        var text = new GameObject("Text").AddComponent<KText>();
        text.FontPath = Constants.BOOK_FONT_PATH;
        text.FontSize = Constants.TEXT_FONT_SIZE;
        text.Color = Color.black;
        // BUTTON_FILL is applied a second time here. E.g. with a fill of 0.8 and a 1000-wide
        // screen, content is 800 wide and the text wraps at 624.
        text.MaxWidth = contentWidth * Constants.BUTTON_FILL - 16;
        text.Text = LangLibrary.GetText("Game.Exit");
        text.Load();
        _panel.AddChild(text, -1);
        _targets.Add(text, false);

        var buttons = new GameObject("Buttons").AddComponent<KGUI>();
        buttons.Size = new Vector2(contentWidth, BUTTON_HEIGHT);
        _panel.AddChild(buttons, -1);

        var yesButton = new GameObject("Yes").AddComponent<KSimpleButton>();
        yesButton.transform.parent = buttons.transform;
        yesButton.Layer = Constants.DIALOG_LAYER;
        yesButton.SortingOrder = 1;
        yesButton.FontPath = Constants.CAPTION_FONT_PATH;
        yesButton.FontSize = 40;
        yesButton.Text = LangLibrary.GetText("Game.YesAnswer");
        // Each button takes half of the content width minus 120, e.g. 340 for content 800 wide.
        // The No button copies that size.
        yesButton.Size = new Vector3((contentWidth - 120) * 0.5f, BUTTON_HEIGHT);
        yesButton.NormalColor = Palette.DarkRed;
        yesButton.Load();
        yesButton.OnPressed += (sender, e) => OnCloseHandler(DialogResult.Positive);
        _targets.Add(yesButton, false);

        var noButton = new GameObject("No").AddComponent<KSimpleButton>();
        noButton.transform.parent = buttons.transform;
        noButton.Layer = Constants.DIALOG_LAYER;
        noButton.SortingOrder = 1;
        noButton.Size = yesButton.Size;
        noButton.FontPath = Constants.CAPTION_FONT_PATH;
        noButton.FontSize = 40;
        noButton.Text = LangLibrary.GetText("Game.NoAnswer");
        noButton.NormalColor = Palette.LightTeal;
        noButton.TextColor = Color.black;
        noButton.Load();
        noButton.OnPressed += (sender, e) => OnCloseHandler(DialogResult.Negative);
        _targets.Add(noButton, false);

        // Centers the pair with an OFFSET gap. For 340-wide buttons, Yes sits at −190 and No at
        // +190.
        yesButton.transform.localPosition = new Vector3(-(noButton.Size.x + OFFSET) * 0.5f, 0, -0.1f);
        noButton.transform.localPosition = new Vector3((yesButton.Size.x + OFFSET) * 0.5f, 0, -0.1f);

        _panel.Sort();
        // Width adds 16 to the content width, and height adds three OFFSETs (120) to the stacked
        // panel height.
        _back.Size = new Vector3(contentWidth + 16, _panel.Size.y + OFFSET + OFFSET * 2, 0);

        base.Load();
    }
}
