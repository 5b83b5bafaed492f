using System.Collections.Generic;
using Alpha;
using UnityEngine;

/// <summary>
/// Покупка консулов, денег или охраны за звёздные монеты. Оплатив, отвечает Positive; купленное выдаёт вызывающий.
/// </summary>
public class PurchaseDialog : BaseAnimationDialog
{
    public enum Product
    {
        Consul,
        Money,
        Security
    }

    private const int OFFSET = 40;

    private KSpriteButton _closeButton;

    public override Vector2 Size => _back.Size;

    public static PurchaseDialog Show(Product product, DialogHandler callback, int multiplier = 1)
    {
        var dialog = new GameObject("PurchaseDialog").AddComponent<PurchaseDialog>();
        dialog.Load(product, multiplier);

        if (callback != null)
            dialog.OnCloseHandler += callback;

        return dialog;
    }

    private void Load(Product product, int multiplier)
    {
        DefaultCloseAnswer = DialogResult.Cancel;

        string icon;
        int count, cost;

        switch (product)
        {
            case Product.Consul:
                icon = "UseConsulButton";
                count = GameConst.CONSULS_IN_PACK;
                cost = GameConst.STARS_FOR_CONSUL;
                break;
            case Product.Money:
                icon = "MoneyIcon";
                count = GameConst.MONEY_FOR_STARS * multiplier;
                cost = GameConst.STARS_FOR_MONEY * multiplier;
                break;
            default:
                icon = "SecurityIcon";
                count = 1;
                cost = GameConst.STARS_FOR_SECURITY;
                break;
        }

        _targets = new Dictionary<IActionTarget, bool>();

        _back = gameObject.AddComponent<KSlicedSprite>();
        _back.SortingOrder = 1;
        _back.Load(Constants.ATLAS_GAMEPLAY, Constants.BACK);
        ((KSlicedSprite)_back).SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        gameObject.layer = Constants.DIALOG_LAYER;

        var contentWidth = Help.ScreenSize.x * 0.9f;

        var title = new GameObject("Title").AddComponent<KText>();
        title.FontPath = Constants.CAPTION_FONT_PATH;
        title.FontSize = 42;
        title.Color = Color.black;
        title.Text = LangLibrary.GetText("Market.Title");
        title.Load();

        var text = new GameObject("Text").AddComponent<KText>();
        text.FontPath = Constants.BOOK_FONT_PATH;
        text.FontSize = 28;
        text.Color = Color.black;
        text.MaxWidth = contentWidth * 0.9f - 16;
        text.Text = LangLibrary.GetText("Purchase." + product);
        text.Load();

        var item = new GameObject("Item").AddComponent<PurchaseItem>();
        item.Load(icon, count, Palette.MoneyGreen);

        var buyButton = new GameObject("BuyButton").AddComponent<DialogButton>();
        buyButton.Load(LangLibrary.GetText("Purchase.Buy"), DialogButton.Resource.Stars, cost);
        buyButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Positive);

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = 1;
        _panel.Layer = Constants.DIALOG_LAYER;
        _panel.transform.parent = transform;
        _panel.Offset = OFFSET;
        _panel.transform.localPosition = new Vector3(0f, 0f, -0.1f);

        _panel.AddChild(title);
        _targets.Add(title, false);
        _panel.AddChild(text);
        _targets.Add(text, false);
        _panel.AddChild(item);
        _targets.Add(item, false);
        _panel.AddChild(buyButton);
        _targets.Add(buyButton, false);
        _panel.Sort();

        _back.Size = new Vector3(contentWidth + 16f, _panel.Size.y + OFFSET + 80, 0f);
        title.transform.Translate(0f, 0f, -4f);
        text.transform.Translate(0f, 0f, -2f);

        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = _back.transform;
        _closeButton.transform.localPosition = new Vector3(_back.Size.x * 0.5f - 56, _back.Size.y * 0.5f - 60, -0.01f);
        _closeButton.gameObject.layer = Constants.DIALOG_LAYER;
        _closeButton.SortingOrder = 1;
        _closeButton.CollectionPath = Constants.ATLAS_GAMEPLAY;
        _closeButton.NormalSpritePath = Constants.CLOSE_BUTTON;
        _closeButton.NormalColor = Palette.MiddleGray;
        _closeButton.Load();
        _closeButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Cancel);

        base.Load();
    }
}
