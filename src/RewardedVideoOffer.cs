/*
 * Store offer that grants GameConst.VUNGLE_BONUS in money for watching a rewarded video to the
 * end. Its watch button only raises AcceptButtonPressed. Accept plays the video, adds the money
 * only when the video finished, and reports Accepted or Rejected either way.
 */
using System;
using UnityEngine;
using Alpha;

/// <summary>
/// Предложение магазина: деньги за просмотр рекламного ролика до конца
/// </summary>
public class RewardedVideoOffer : GameOffer
{
    public event EventHandler AcceptButtonPressed;

    public override int Layer
    {
        get { return gameObject.layer; }
        set { RuntimeTools.SetLayer(gameObject, value); }
    }

    public static RewardedVideoOffer Create(Vector2 size)
    {
        var offer = new GameObject("Rewarded Video").AddComponent<RewardedVideoOffer>();
        offer.KeyName = "rewardedVideo";
        // A zero size selects the default offer size.
        offer.Size = size == Vector2.zero ? OfferDefaultSize : size;
        offer.Load();

        return offer;
    }

    public override void Load()
    {
        OfferView.Back(this, Palette.MarketLigth);
        OfferView.Icon(this, "AdsIcon").Color = Palette.VungleGreen;
        OfferView.Text(this, "Caption", "+" + Help.FormatMoney(GameConst.VUNGLE_BONUS), 45, Color.white, 22);
        OfferView.Text(this, "Description", LangLibrary.GetText("Market.Video"), 26, Palette.Gold, -30);
        OfferView.Button(this, LangLibrary.GetText("Market.Watch"), (sender, args) =>
        {
            if (AcceptButtonPressed != null)
                AcceptButtonPressed(this, EventArgs.Empty);
        });

        base.Load();
    }

    public override void Accept()
    {
        // The result comes from the video callback, which may run later than this method returns.
        OnBeforeAccepting();

        AdHelper.ShowRewaredVideo(finished =>
        {
            if (finished)
                GameSession.Current.Money += GameConst.VUNGLE_BONUS;

            OnOfferResult(finished ? GameOfferResultCode.Accepted : GameOfferResultCode.Rejected);
        });
    }
}
