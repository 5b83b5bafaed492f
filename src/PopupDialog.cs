/*
 * Builds a popup from a background and a StackPanel holding a header (icon plus title), the
 * caller's content and, except in AutoClose mode, a button row. Show creates the dialog, Load lays
 * it out, and the background is sized only after the panel has been sorted. Ask gives Yes and No,
 * answering Positive and Negative; OkOnly gives a single Ok that answers Positive; Share gives a
 * share button with no close handler attached here; AutoClose has no buttons and answers Positive
 * on a tap or four seconds after opening. Each panel row is also registered in _targets.
 */
using System.Collections.Generic;
using Alpha;
using TouchScript.Gestures;
using UnityEngine;

/// <summary>
/// Всплывающее сообщение: иконка, заголовок, содержимое и кнопки по режиму. За ним стоят все диалоги Dialogs.*
/// </summary>
public class PopupDialog : BaseAnimationDialog
{
    public enum MessageMode
    {
        Ask,
        Share,
        OkOnly,
        AutoClose
    }

    public enum HeaderStyle
    {
        Left,
        Center
    }

    private const int OFFSET = 30;
    private const float AUTO_CLOSE_DELAY = 4f;

    public KSprite TitleIcon;
    public KText Title;
    public KGUI Content;
    public KSimpleButton YesButton;
    public KSimpleButton NoButton;
    public SocialButton ShareButton;

    public KSprite Back
    {
        get { return _back; }
    }

    public float Width
    {
        get { return _back.Size.x; }
        set { _back.Size = new Vector2(value, _back.Size.y); }
    }

    public float Height
    {
        get { return _back.Size.y; }
    }

    public override Vector2 Size
    {
        get { return _back.Size; }
    }

    /// <summary>
    /// Кнопка "Да" только настраивается: её загружает вызывающий (или Start), после своих настроек.
    /// </summary>
    public static PopupDialog Show(MessageMode mode, KGUI content, string title, string icon, Color iconColor, Color titleColor,
        float iconOffset, HeaderStyle style, Color backColor, float contentOffset = 0, DialogHandler callBack = null, string sfxPath = null)
    {
        var dialog = new GameObject("PopupDialog").AddComponent<PopupDialog>();
        dialog.Load(mode, content, title, icon, iconColor, titleColor, iconOffset, style, backColor, contentOffset);

        if (callBack != null)
            dialog.OnCloseHandler += callBack;

        if (sfxPath != null)
            dialog.openSfx = SoundManager.Instance.GetClip(sfxPath);

        return dialog;
    }

    private void Load(MessageMode mode, KGUI content, string title, string icon, Color iconColor, Color titleColor,
        float iconOffset, HeaderStyle style, Color backColor, float contentOffset)
    {
        // A fresh dictionary per dialog; every row added to the panel below is entered here with
        // false.
        _targets = new Dictionary<IActionTarget, bool>();
        gameObject.layer = Constants.DIALOG_LAYER;

        _back = new GameObject("Back").AddComponent<KSlicedSprite>();
        _back.transform.parent = transform;
        _back.transform.localPosition = Vector3.zero;
        _back.Layer = Constants.DIALOG_LAYER;
        _back.SortingOrder = 1;
        _back.Load(Constants.ATLAS_GAMEPLAY, Constants.BACK);
        ((KSlicedSprite)_back).SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        _back.Color = backColor;

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = 1;
        _panel.Layer = Constants.DIALOG_LAYER;
        _panel.Offset = OFFSET;
        _panel.transform.parent = transform;
        _panel.transform.localPosition = new Vector3(0, 0, -0.1f);

        // Header: icon and title, side by side or one above the other
        TitleIcon = new GameObject("TitleIcon").AddComponent<KSprite>();
        TitleIcon.Layer = Constants.DIALOG_LAYER;
        TitleIcon.SortingOrder = 1;
        TitleIcon.Load(Constants.ATLAS_GAMEPLAY, icon);
        TitleIcon.Color = iconColor;

        Title = new GameObject("Title").AddComponent<KText>();
        Title.Layer = Constants.DIALOG_LAYER;
        Title.SortingOrder = 1;
        Title.FontPath = Constants.CAPTION_FONT_PATH;
        Title.FontSize = 42;
        Title.Color = titleColor;
        Title.Text = title;
        Title.Load();

        var header = new GameObject("Header").AddComponent<KGUI>();
        TitleIcon.transform.parent = header.transform;
        Title.transform.parent = header.transform;

        if (style == HeaderStyle.Left)
        {
            // Icon left, title right, 30 apart: icon 100 and title 300 wide give a 430-wide
            // header, icon centre at (100 - 430) / 2 = -165 and title centre at (430 - 300) / 2 =
            // 65, so both touch the header's edges.
            header.Size = new Vector2(TitleIcon.Size.x + OFFSET + Title.Size.x, Mathf.Max(TitleIcon.Size.y, Title.Size.y));
            TitleIcon.transform.localPosition = new Vector3((TitleIcon.Size.x - header.Size.x) * 0.5f, iconOffset, -0.1f);
            Title.transform.localPosition = new Vector3((header.Size.x - Title.Size.x) * 0.5f, 0, -2);
        }
        else
        {
            // Icon above title with a 15-unit gap; iconOffset shifts only the icon in either
            // style.
            header.Size = new Vector2(Mathf.Max(TitleIcon.Size.x, Title.Size.x), TitleIcon.Size.y + Title.Size.y + OFFSET * 0.5f);
            TitleIcon.transform.localPosition = new Vector3(0, (header.Size.y - TitleIcon.Size.y) * 0.5f + iconOffset, -0.1f);
            Title.transform.localPosition = new Vector3(0, (Title.Size.y - header.Size.y) * 0.5f, -2);
        }

        _panel.AddChild(header);
        _targets.Add(header, false);

        Content = content;
        _panel.AddChild(Content);
        _targets.Add(Content, false);

        // The dialog is at least 90% of the screen width, wider only when header or content plus
        // side margins need more.
        float width = Mathf.Max(Help.ScreenSize.x * 0.9f, Mathf.Max(header.Size.x, Content.Size.x) + LEFT_RIGHT_MARGIN * 2);

        if (mode != MessageMode.AutoClose)
        {
            var buttons = new GameObject("Buttons").AddComponent<KGUI>();
            // The row is the default button height; Share mode overrides it with the social button
            // height.
            buttons.Size = new Vector2(width - LEFT_RIGHT_MARGIN * 2, KSimpleButton.DEFAULT_SIZE.y);
            buttons.Layer = Constants.DIALOG_LAYER;

            if (mode == MessageMode.Share)
            {
                ShareButton = new GameObject("ShareButton").AddComponent<SocialButton>();
                ShareButton.transform.parent = buttons.transform;
                ShareButton.Layer = Constants.DIALOG_LAYER;
                ShareButton.SortingOrder = 1;
                ShareButton.FontPath = Constants.CAPTION_FONT_PATH;
                ShareButton.FontSize = 40;
                // Only the first word of the localized share text is used as the label.
                ShareButton.Text = LangLibrary.GetText("Result.Share").Split(' ')[0];
                ShareButton.Load();
                ShareButton.Size = new Vector3(350, SocialButton.SIZE);
                ShareButton.transform.localPosition = new Vector3(0, 0, -0.1f);
                buttons.Size = new Vector2(buttons.Size.x, SocialButton.SIZE);
            }
            else
            {
                // The Yes button is configured but not loaded here, unlike No; Ask uses the
                // localized yes text, other modes a literal Ok.
                YesButton = CreateButton("Yes", buttons.transform, mode == MessageMode.Ask ? LangLibrary.GetText("Game.YesAnswer") : "Ok", Palette.DarkRed);
                YesButton.OnPressed += (sender, e) => OnCloseHandler(DialogResult.Positive);
                YesButton.transform.localPosition = new Vector3(0, 0, -0.1f);

                if (mode == MessageMode.Ask)
                {
                    NoButton = CreateButton("No", buttons.transform, LangLibrary.GetText("Game.NoAnswer"), Palette.LightTeal);
                    NoButton.TextColor = Color.black;
                    NoButton.Load();
                    NoButton.OnPressed += (sender, e) => OnCloseHandler(DialogResult.Negative);

                    // Both buttons are shifted by half of 235 + 30, i.e. ±132.5, leaving a 30-unit
                    // gap between them.
                    YesButton.transform.localPosition = new Vector3(-(KSimpleButton.DEFAULT_SIZE.x + OFFSET) * 0.5f, 0, -0.1f);
                    NoButton.transform.localPosition = new Vector3((KSimpleButton.DEFAULT_SIZE.x + OFFSET) * 0.5f, 0, -0.1f);
                }
            }

            _panel.AddChild(buttons);
            _targets.Add(buttons, false);
        }

        // The content offset is applied after Sort, so it shifts the content from its sorted
        // position.
        _panel.Sort();
        Content.transform.Translate(0, contentOffset, -1);

        // Background height is the sorted panel plus top and bottom margin and OFFSET on each
        // side.
        _back.Size = new Vector2(width, _panel.Size.y + (TOP_BOTTOM_MARGIN + OFFSET) * 2);

        if (mode == MessageMode.AutoClose)
        {
            // closes by itself a while after it opens, or at a tap
            gameObject.AddComponent<BoxCollider2D>().size = Help.TargetScreenSize;
            var tap = gameObject.AddComponent<TapGesture>();
            tap.StateChanged += (sender, e) =>
            {
                // Taps during the opening animation are ignored.
                if (tap.State == Gesture.GestureState.Ended && !isOpening)
                    AutoClose();
            };
            // The four-second delay starts only once the dialog has finished opening.
            OnOpened += () => RunAction(new ActionSequence(
                new ActionDelay(AUTO_CLOSE_DELAY),
                new ActionCallFunc(arg => AutoClose())));
        }

        base.Load();
    }

    /// <summary>
    /// Size is assigned before Load, which KSimpleButton only stores until Load builds the mesh and
    /// collider at that size.
    /// </summary>
    static KSimpleButton CreateButton(string name, Transform parent, string text, Color color)
    {
        var button = new GameObject(name).AddComponent<KSimpleButton>();
        button.transform.parent = parent;
        button.Layer = Constants.DIALOG_LAYER;
        button.SortingOrder = 1;
        button.FontPath = Constants.CAPTION_FONT_PATH;
        button.FontSize = 40;
        button.Text = text;
        button.Size = KSimpleButton.DEFAULT_SIZE;
        button.NormalColor = color;
        return button;
    }

    void AutoClose()
    {
        // Both the tap and the timer can call this; isClosing stops a second close.
        if (!isClosing)
            OnCloseHandler(DialogResult.Positive);
    }
}
