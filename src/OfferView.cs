/*
 * Builds the shared widgets of shop offers as children of the offer, positioned relative to the
 * offer's centre from offer.Size, so the size must be set before any of these is called. The icon
 * sits 90 units from the left edge, labels start 190 units from the left edge, and the button is
 * centred 140 units in from the right edge. Texts pick their font by size, and Place can be called
 * again after a text change to keep a label left-aligned.
 */
using System;
using UnityEngine;

/// <summary>
/// Общая разметка предложений магазина: фон, иконка слева, подписи посередине, кнопка принятия справа
/// </summary>
internal static class OfferView
{
    private const float ICON_X = 90;
    private const float TEXT_X = 190;

    public static KSlicedSprite Back(GameOffer offer, Color color)
    {
        var back = new GameObject("Back").AddComponent<KSlicedSprite>();
        back.transform.parent = offer.transform;
        back.transform.localPosition = Vector3.zero;
        back.Load(GameOffer.OfferAtlas, "Rect");
        back.Color = color;
        // The background spans the whole offer, centred on its origin.
        back.Size = offer.Size;
        return back;
    }

    public static KSprite Icon(GameOffer offer, string sprite)
    {
        var icon = new GameObject("Icon").AddComponent<KSprite>();
        icon.transform.parent = offer.transform;
        icon.Load(GameOffer.OfferAtlas, sprite);
        // For an offer 600 wide the icon centre is at -300 + 90 = -210.
        icon.transform.localPosition = new Vector3(offer.Size.x * -0.5f + ICON_X, 0, -0.1f);
        return icon;
    }

    public static KText Text(GameOffer offer, string name, string text, int fontSize, Color color, float y)
    {
        var label = new GameObject(name).AddComponent<KText>();
        label.transform.parent = offer.transform;
        // Sizes above 32 use the caption font, smaller ones the body font.
        label.FontPath = fontSize > 32 ? "Fonts/Rodchenko" : "Fonts/MyriadPro";
        label.FontSize = fontSize;
        label.Color = color;
        label.Text = text;
        label.Load();
        Place(offer, label, y);
        return label;
    }

    /// <summary>
    /// Подпись выравнивается по левому краю колонки текста
    /// </summary>
    public static void Place(GameOffer offer, KText label, float y)
    {
        // Shifting by half the label's width keeps its left edge fixed: offer width 600 and label
        // width 200 give x = -300 + 190 + 100 = -10, so the left edge is at -110.
        label.transform.localPosition = new Vector3(offer.Size.x * -0.5f + TEXT_X + label.Size.x * 0.5f, y, -2);
    }

    public static KSlicedButton Button(GameOffer offer, string text, EventHandler onPressed)
    {
        var button = new GameObject("AcceptButton").AddComponent<KSlicedButton>();
        button.transform.parent = offer.transform;
        button.CollectionPath = GameOffer.OfferAtlas;
        button.NormalSpritePath = "Rect";
        button.NormalColor = Palette.MoneyGreen;
        button.FontPath = "Fonts/MyriadPro";
        button.FontSize = 30;
        button.TextColor = Color.black;
        button.Text = text;
        button.Load();
        // Size is set after Load; for an offer 600 wide the button centre is at 160, so its
        // 220-wide body ends 30 units short of the right edge.
        button.Size = new Vector2(220, 90);
        button.transform.localPosition = new Vector3(offer.Size.x * 0.5f - 140, 0, -0.1f);
        button.OnPressed += onPressed;
        return button;
    }
}
