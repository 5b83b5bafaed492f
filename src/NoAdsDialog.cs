/*
 * Offers to remove ads for a store price and reports the outcome through the dialog result. Load
 * builds the card, the text and a gold buy button, then asks the store for the price with the
 * button disabled until the answer comes back. Purchase disables both buttons and the back action
 * while the transaction runs. On success it disables ads, saves the player and closes with
 * Negative; on any other result it shows a cancel message and restores the controls. The
 * _purchasing flag is shared between Purchase and OnBackButtonPressed.
 */
using System;
using Alpha;
using UnityEngine;
using Action = System.Action;
using uxLib.InAppPurchases;

/// <summary>
/// После партии предлагает купить отключение рекламы.
/// Оплатив, отвечает Negative (рекламы не будет); закрытый без покупки - Cancel.
/// </summary>
public class NoAdsDialog : PanelDialog
{
    private KText _text;
    private KSlicedButton _buyButton;
    private bool _purchasing;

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
        // Closing the dialog without buying answers Cancel.
        DefaultCloseAnswer = DialogResult.Cancel;

        LoadCard(LangLibrary.GetText("NoAds.Title"), Color.white, Palette.Red);

        // The text includes the money bonus that comes with the no-ads purchase.
        _text = CreateText("Text", string.Format(LangLibrary.GetText("NoAds.Text"), Help.FormatMoney(GameConst.IAP_REMOVE_ADS_BONUS)), 30);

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

        LoadPanel(Palette.DarkRed, _text, _buyButton);

        RequestPrice();

        base.Load();
    }

    private void RequestPrice()
    {
        var product = uxAssembly.Instance.IAP_NoAds;
        // Disabled so nothing can be bought before the price is known.
        _buyButton.State = KButton.States.Disabled;

        uxIapManager.Instance.RequestProductsData(new[] { product }, (sender, args) =>
        {
            // Unity's destroyed-object check: the dialog may have been closed and destroyed before
            // the store answers.
            if (!this)
                return;

            // Falls back to the unknown-value label when the request failed or the price is empty.
            _buyButton.Text = args.IsSucceeded && !string.IsNullOrEmpty(product.FormattedPrice)
                ? product.FormattedPrice
                : Constants.UNKNOWN_VALUE_LABLE;
            // Enabled even after a failed request, so a purchase can still be tried.
            _buyButton.State = KButton.States.Normal;
        });
    }

    private void Purchase()
    {
        // Set before the store call so the back action is withheld for the whole transaction.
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
                // Negative tells the caller no ads will follow.
                OnCloseHandler(DialogResult.Negative);
                return;
            }

            // Any non-Ok result lands here and reopens the buttons for another attempt.
            _text.Text = LangLibrary.GetText("IAP.TransactionCanceled");
            _buyButton.State = KButton.States.Normal;
            _closeButton.State = KButton.States.Normal;
        });
    }

    public override Action OnBackButtonPressed
    {
        // Returns null instead of the base close action while a purchase is in progress.
        get { return _purchasing ? null : base.OnBackButtonPressed; }
    }
}
