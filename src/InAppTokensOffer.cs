/*
 * Shows a shop offer that sells a pack of star coins plus a bonus through a store product, and
 * credits those coins when the store answers Ok. Create stores the coin, bonus, colour and flag
 * fields before calling Load, because Load reads them to build the background, icon, caption,
 * description and price button through OfferView before handing over to base.Load. UpdateView
 * rebuilds the description from the flags and OfferTime, and OnOfferTimer calls it again so a
 * countdown keeps ticking. LockInterface and UnlockInterface switch the price button off and on,
 * filling in the store price and, for Save50 offers, the old price.
 */
using System;
using UnityEngine;
using Alpha;
using uxLib.InAppPurchases;

/// <summary>
/// Предложение магазина: пакет звёздных монет с бонусом за покупку в сторе
/// </summary>
public class InAppTokensOffer : InAppOffer
{
    public event EventHandler AcceptButtonPressed;

    private int _coins;
    private int _bonus;
    private Color _backColor;
    private InAppOfferFlags _flags;

    private KSprite _icon;
    private KText _caption;
    private KText _description;
    private KText _oldPrice;
    private KSlicedButton _button;

    /// <summary>
    /// Fields must be assigned before Load, since Load reads _coins for the caption and _backColor
    /// for the background.
    /// </summary>
    public static InAppTokensOffer Create(string title, uxIapProduct product, uxIapProduct additionalProduct, Vector2 size,
        string keyName, int coins, int bonus, Color backColor, InAppOfferFlags flags)
    {
        var offer = new GameObject(title).AddComponent<InAppTokensOffer>();
        offer.KeyName = keyName;
        offer._coins = coins;
        offer._bonus = bonus;
        offer._backColor = backColor;
        offer._flags = flags;
        offer.Load(product, additionalProduct, size, flags);

        return offer;
    }

    public string ButtonSprite
    {
        set
        {
            _button.NormalSpritePath = value;
            // Reassigns the current state so the button's State setter runs again and redraws with
            // the new sprite path.
            _button.State = _button.State;
        }
    }

    public override void Load(uxIapProduct product, uxIapProduct additionalProduct, Vector2 size, InAppOfferFlags flags)
    {
        // A zero size means the offer falls back to OfferDefaultSize; OfferView positions
        // everything from this size.
        _size = size == Vector2.zero ? OfferDefaultSize : size;

        OfferView.Back(this, _backColor);
        _icon = OfferView.Icon(this, "CoinsIcon");
        _caption = OfferView.Text(this, "Caption", Help.FormatMoney(_coins), 45, Color.white, 22);
        _description = OfferView.Text(this, "Description", string.Empty, 26, Palette.Gold, -30);
        // The button starts with the unknown-value label; UnlockInterface replaces it with the
        // store price.
        _button = OfferView.Button(this, Constants.UNKNOWN_VALUE_LABLE, (sender, args) =>
        {
            if (AcceptButtonPressed != null)
                AcceptButtonPressed(this, EventArgs.Empty);
        });

        // The old-price label exists only for Save50 offers, placed 60 units above the button and
        // in front of it.
        if ((flags & InAppOfferFlags.Save50) != 0)
        {
            _oldPrice = OfferView.Text(this, "OldPrice", string.Empty, 24, Palette.SoftGray, 0);
            _oldPrice.transform.localPosition = _button.transform.localPosition + new Vector3(0, 60, -2);
        }

        base.Load(product, additionalProduct, _size, flags);
        // The description is created empty and is filled in only here and on later UpdateView
        // calls.
        UpdateView();
    }

    protected override void OnPurchaseResponse(object sender, IapEventArgs args)
    {
        // Only a successful purchase credits coins, and it credits coins plus bonus, e.g. 1000 +
        // 200 gives 1200 star coins.
        if (args.ResultCode == IapResultCodes.Ok)
            Alpha.Player.RealPlayer.StarCoins += _coins + _bonus;

        base.OnPurchaseResponse(sender, args);
    }

    protected override void OnOfferTimer(float seconds)
    {
        UpdateView();
        base.OnOfferTimer(seconds);
    }

    protected override void UpdateView()
    {
        // Returns early when Load has not yet created the description label.
        if (_description == null)
            return;

        // Default text is the bonus line, e.g. "+200 Bonus", or empty when there is no bonus.
        string text = _bonus > 0 ? string.Format("+{0} {1}", Help.FormatMoney(_bonus), LangLibrary.GetText("Market.Bonus")) : string.Empty;

        // While a Save50 offer still has time, the countdown replaces the bonus text entirely,
        // e.g. 3725 seconds gives hours 1, minutes 2, seconds 5; hours come from TotalHours so
        // they are not wrapped at 24.
        if ((_flags & InAppOfferFlags.Save50) != 0 && OfferTime > 0)
        {
            var left = TimeSpan.FromSeconds(OfferTime);
            text = string.Format(TimeLeftFormat, (int)left.TotalHours, left.Minutes, left.Seconds);
        }
        else if ((_flags & InAppOfferFlags.Popular) != 0)
        {
            // Trim removes the leading space when there is no bonus text, leaving just the popular
            // label.
            text = (text + " " + LangLibrary.GetText("Market.Popular")).Trim();
        }

        _description.Text = text;
        // Re-placed after every text change because Place left-aligns the label using its current
        // width.
        OfferView.Place(this, _description, -30);
    }

    protected override void LockInterface()
    {
        _button.State = KButton.States.Disabled;
    }

    protected override void UnlockInterface()
    {
        // Falls back to the unknown-value label when the store gave no formatted price.
        _button.Text = string.IsNullOrEmpty(_product.FormattedPrice) ? Constants.UNKNOWN_VALUE_LABLE : _product.FormattedPrice;

        // The old price needs both the Save50 label and an additional product to read it from.
        if (_oldPrice != null && _additionalProduct != null)
            _oldPrice.Text = _additionalProduct.FormattedPrice ?? string.Empty;

        _button.State = KButton.States.Normal;
    }

    /// <summary>
    /// Монеты разлетаются от предложения к счётчику звёздных монет
    /// </summary>
    public void AnimateReward()
    {
        SoundManager.Instance.PlaySfx("Audio/SFX/ui_buy_star", false);
        // Ten coins fly from the offer's icon to the gameplay coin counter, or to
        // Help.TargetScreenMax when no gameplay scene exists, drawn one sorting order above the
        // offer.
        MoneyPuff.Show(MoneyPuff.Types.Coins, 10, _icon.transform.position,
            Gameplay.Instance != null ? Gameplay.Instance.CoinsPosition : Help.TargetScreenMax, 0, null, Layer, SortingOrder + 1);
    }
}
