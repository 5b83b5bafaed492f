/*
 * Shop-offer form of the no-ads purchase: a fixed layout of a dark background, icon, title, bonus
 * line and price button built through OfferView. Create always passes no additional product. A
 * successful store response disables ads, passing whether a gameplay scene exists, before the base
 * response handling runs. LockInterface and UnlockInterface disable the button and then restore it
 * with the store price.
 */
using System;
using UnityEngine;
using uxLib.InAppPurchases;

/// <summary>
/// Предложение магазина: отключить рекламу (с денежным бонусом) покупкой в сторе
/// </summary>
public class NoAdsOffer : InAppOffer
{
    public event EventHandler AcceptButtonPressed;

    private KSlicedButton _button;

    public static NoAdsOffer Create(uxIapProduct product, Vector2 size, InAppOfferFlags flags)
    {
        var offer = new GameObject("No Ads").AddComponent<NoAdsOffer>();
        offer.KeyName = "noAds";
        offer.Load(product, null, size, flags);

        return offer;
    }

    public override void Load(uxIapProduct product, uxIapProduct additionalProduct, Vector2 size, InAppOfferFlags flags)
    {
        // A zero size means the offer uses OfferDefaultSize, from which OfferView lays out its
        // children.
        _size = size == Vector2.zero ? OfferDefaultSize : size;

        OfferView.Back(this, Palette.MarketDark);
        OfferView.Icon(this, "NoAdsIcon");
        OfferView.Text(this, "Caption", LangLibrary.GetText("NoAds.Title"), 36, Color.white, 22);
        OfferView.Text(this, "Description", string.Format("+{0} {1}", Help.FormatMoney(GameConst.IAP_REMOVE_ADS_BONUS), LangLibrary.GetText("Market.Bonus")), 26, Palette.Gold, -30);
        // Only the button is kept in a field, since the lock methods change only it.
        _button = OfferView.Button(this, Constants.UNKNOWN_VALUE_LABLE, (sender, args) =>
        {
            if (AcceptButtonPressed != null)
                AcceptButtonPressed(this, EventArgs.Empty);
        });

        base.Load(product, additionalProduct, _size, flags);
    }

    protected override void OnPurchaseResponse(object sender, IapEventArgs args)
    {
        if (args.ResultCode == IapResultCodes.Ok)
            AdHelper.DisableFreeVersionAds(Gameplay.Instance != null);

        base.OnPurchaseResponse(sender, args);
    }

    protected override void LockInterface()
    {
        _button.State = KButton.States.Disabled;
    }

    protected override void UnlockInterface()
    {
        // Falls back to the unknown-value label when the store gave no formatted price.
        _button.Text = string.IsNullOrEmpty(_product.FormattedPrice) ? Constants.UNKNOWN_VALUE_LABLE : _product.FormattedPrice;
        _button.State = KButton.States.Normal;
    }
}
