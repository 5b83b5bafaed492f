using System;
using System.Collections.Generic;
using Alpha;
using UnityEngine;
using Action = System.Action;
using uxLib.InAppPurchases;

/// <summary>
/// После партии предлагает купить отключение рекламы.
/// Оплатив, отвечает Negative (рекламы не будет); закрытый без покупки - Cancel.
/// </summary>
public class NoAdsDialog : BaseAnimationDialog
{
    private const int OFFSET = 40;

    private KText _text;
    private KSlicedButton _buyButton;
    private KSpriteButton _closeButton;
    private bool _purchasing;

    public override Vector2 Size => _back.Size;

    public static NoAdsDialog Create(DialogHandler onClose)
    {
        var dialog = new GameObject("NoAdsDialog").AddComponent<NoAdsDialog>();
        dialog.Load();

        if (onClose != null)
            dialog.OnCloseHandler += onClose;

        return dialog;
    }

    public override void Load()
    {
        DefaultCloseAnswer = DialogResult.Cancel;

        _targets = new Dictionary<IActionTarget, bool>();

        _back = gameObject.AddComponent<KSlicedSprite>();
        _back.SortingOrder = 1;
        _back.Color = Palette.Red;
        _back.Load(Constants.ATLAS_GAMEPLAY, Constants.BACK);
        ((KSlicedSprite)_back).SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        gameObject.layer = Constants.DIALOG_LAYER;

        var contentWidth = Help.ScreenSize.x * 0.9f;

        var title = new GameObject("Title").AddComponent<KText>();
        title.FontPath = Constants.CAPTION_FONT_PATH;
        title.FontSize = 42;
        title.Color = Color.white;
        title.Text = LangLibrary.GetText("NoAds.Title");
        title.Load();

        _text = new GameObject("Text").AddComponent<KText>();
        _text.FontPath = Constants.BOOK_FONT_PATH;
        _text.FontSize = 30;
        _text.Color = Color.black;
        _text.MaxWidth = contentWidth * 0.9f - 16;
        _text.Text = string.Format(LangLibrary.GetText("NoAds.Text"), Help.FormatMoney(GameConst.IAP_REMOVE_ADS_BONUS));
        _text.Load();

        _buyButton = new GameObject("BuyButton").AddComponent<KSlicedButton>();
        _buyButton.CollectionPath = Constants.ATLAS_GAMEPLAY;
        _buyButton.NormalSpritePath = Constants.RECT;
        _buyButton.NormalColor = Palette.Gold;
        _buyButton.TextColor = Color.black;
        _buyButton.FontPath = Constants.CAPTION_FONT_PATH;
        _buyButton.FontSize = 36;
        _buyButton.Text = Constants.UNKNOWN_VALUE_LABLE;
        _buyButton.OnPressed += (sender, args) => Purchase();
        _buyButton.Load();
        _buyButton.Size = DialogButton.SIZE;

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.SortingOrder = 1;
        _panel.Layer = Constants.DIALOG_LAYER;
        _panel.transform.parent = transform;
        _panel.Offset = OFFSET;
        _panel.transform.localPosition = new Vector3(0f, 0f, -0.1f);

        _panel.AddChild(title);
        _targets.Add(title, false);
        _panel.AddChild(_text);
        _targets.Add(_text, false);
        _panel.AddChild(_buyButton);
        _targets.Add(_buyButton, false);
        _panel.Sort();

        _back.Size = new Vector3(contentWidth + 16f, _panel.Size.y + OFFSET + 80, 0f);
        title.transform.Translate(0f, 0f, -4f);
        _text.transform.Translate(0f, 0f, -2f);

        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = _back.transform;
        _closeButton.transform.localPosition = new Vector3(_back.Size.x * 0.5f - 56, _back.Size.y * 0.5f - 60, -0.01f);
        _closeButton.gameObject.layer = Constants.DIALOG_LAYER;
        _closeButton.SortingOrder = 1;
        _closeButton.CollectionPath = Constants.ATLAS_GAMEPLAY;
        _closeButton.NormalSpritePath = Constants.CLOSE_BUTTON;
        _closeButton.NormalColor = Palette.DarkRed;
        _closeButton.Load();
        _closeButton.OnPressed += (sender, args) => OnCloseHandler(DialogResult.Cancel);

        RequestPrice();

        base.Load();
    }

    private void RequestPrice()
    {
        var product = uxAssembly.Instance.IAP_NoAds;
        _buyButton.State = KButton.States.Disabled;

        uxIapManager.Instance.RequestProductsData(new[] { product }, (sender, args) =>
        {
            if (!this)
                return;

            _buyButton.Text = args.IsSucceeded && !string.IsNullOrEmpty(product.FormattedPrice)
                ? product.FormattedPrice
                : Constants.UNKNOWN_VALUE_LABLE;
            _buyButton.State = KButton.States.Normal;
        });
    }

    private void Purchase()
    {
        _purchasing = true;
        _buyButton.State = KButton.States.Disabled;
        _closeButton.State = KButton.States.Disabled;
        _text.Text = LangLibrary.GetText("IAP.PleaseWait");

        uxIapManager.Instance.PurchaseProduct(uxAssembly.Instance.IAP_NoAds, (sender, args) =>
        {
            _purchasing = false;

            if (args.ResultCode == IapResultCodes.Ok)
            {
                AdHelper.DisableFreeVersionAds(false);
                Alpha.Player.RealPlayer.SaveToFile();
                OnCloseHandler(DialogResult.Negative);
                return;
            }

            _text.Text = LangLibrary.GetText("IAP.TransactionCanceled");
            _buyButton.State = KButton.States.Normal;
            _closeButton.State = KButton.States.Normal;
        });
    }

    public override Action OnBackButtonPressed
    {
        get { return _purchasing ? null : base.OnBackButtonPressed; }
    }
}
