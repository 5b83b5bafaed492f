/*
 * Builds an in-game store dialog that stacks coin-bundle, no-ads and rewarded-video offers in a
 * vertical panel under a header, and reacts to their purchase results. Load creates the offers
 * between InAppOffer.BeginRequestProducts and EndRequestProducts, so their product-data lookups go
 * out together. Pressing an offer's accept button either re-requests its product data or runs
 * AcceptOffer. AcceptOffer hides the rows, shows a waiting control and calls Accept. The offer's
 * result then reaches OnOfferResult, which closes the waiting control or shows an alert, and
 * brings the rows back. AddOffer and RemoveOffer keep the _offers list and the panel's children in
 * step.
 */
using System.Collections.Generic;
using UnityEngine;
using Alpha;
using uxLib.Assemblies;

/// <summary>
/// Игровой диалог магазина
/// </summary>
public class BlackMarketDialog : Dialog
{
    /// <summary>
    /// Vertical container holding the header first and then the offers; ShowOffers and HideOffers
    /// animate all of its children, the header included.
    /// </summary>
    private StackPanel _panel;

    private KSpriteButton _closeButton;

    /// <summary>
    /// Created fresh by AcceptOffer for each accept attempt, and set back to null at the end of
    /// OnOfferResult once it has been told to close or alert.
    /// </summary>
    private WaitingControl _waiting;

    /// <summary>
    /// Offers in display order, without the header; RemoveOffer checks membership here before
    /// touching the panel.
    /// </summary>
    private List<GameOffer> _offers = new List<GameOffer>();

    public BlackMarketDialog()
    {
    }

    /// <summary>
    /// Unity components are added to a GameObject rather than constructed, so the dialog is made
    /// here and Load runs at once to build its contents.
    /// </summary>
    public static BlackMarketDialog Create()
    {
        BlackMarketDialog obj = new GameObject("BlackMarketDialog").AddComponent<BlackMarketDialog>();
        obj.Load();

        return obj;
    }

    public override void Load()
    {
        base.Load();

        //sound
        openSfx = SoundManager.Instance.GetClip("Audio/SFX/click_shop");

        //controls
        _size.x = Help.ScreenSize.x * 0.9f;
        // Must be set before any offer is created, because every factory below passes it as the
        // row size: full dialog width, 155 high.
        _itemSize = new Vector2(_size.x, 155);

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.Layer = Constants.DIALOG_LAYER;
        _panel.transform.parent = transform;
        _panel.transform.localPosition = Vector3.zero;
        _panel.Offset = 0;

        KSlicedSprite header = new GameObject("Header").AddComponent<KSlicedSprite>();
        header.transform.parent = transform;
        header.Layer = Constants.DIALOG_LAYER;
        header.Load(GameOffer.OfferAtlas, "Rect");
        header.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
        header.Color = Palette.MarketDark;
        header.Size = new Vector2(_size.x, 80.0f);
        // The header goes into the panel before any offer, which is why AddOffer places each offer
        // one panel slot past its list position.
        _panel.AddChild(header, -1);

        KText caption = new GameObject("Caption").AddComponent<KText>();
        caption.transform.parent = header.transform;
        caption.transform.localPosition = new Vector3(0, 0, -4);
        caption.Layer = Constants.DIALOG_LAYER;
        caption.FontPath = "Fonts/Rodchenko";
        caption.FontSize = 30;
        caption.Text = LangLibrary.GetText("Market.Title");
        caption.Load();

        _closeButton = new GameObject("CloseButton").AddComponent<KSpriteButton>();
        _closeButton.transform.parent = header.transform;
        _closeButton.gameObject.layer = Constants.DIALOG_LAYER;
        _closeButton.CollectionPath = GameOffer.OfferAtlas;
        _closeButton.NormalSpritePath = "CloseButton";
        _closeButton.NormalColor = Palette.Gray;
        _closeButton.Load();
        // Size is read after Load so the sprite's size is known; the button sits toward the
        // header's right end with a 25-unit inset, e.g. width 900 and button 60 give x = (900 -
        // 60) * 0.5 - 25 = 395.
        _closeButton.transform.localPosition = new Vector3((_size.x - _closeButton.Size.x) * 0.5f - 25.0f, 0, -0.1f);
        _closeButton.OnPressed += delegate
        {
            // Pressing close passes DefaultCloseAnswer to the base close handler.
            OnCloseHandler(DefaultCloseAnswer);
        };

        //  attach offers
        InAppOffer.BeginRequestProducts();

        // 1 - 100
        AddOffer(CreateCoinsBundleOffer(1));

        // 2 - 250
        AddOffer(CreateCoinsBundleOffer(2));

        //    3 - 700
        AddOffer(CreateCoinsBundleOffer(3));

        //    4 - 3500
        AddOffer(CreateCoinsBundleOffer(4));

        //  0 - no ads
        if (!Alpha.Player.RealPlayer.IsNoAdsPurchased)
            AddOffer(CreateNoAdsOffer());
        else
            AddOffer(CreateCoinsBundleOffer(5));

        // Added only when a Gameplay instance exists and allows it; its factory makes no
        // product-data request, so it takes no part in the batch.
        if (Gameplay.Instance != null && Gameplay.Instance.IsAbleToShowVungle)
            AddOffer(CreateRewardedVideoOffer());

        // Sends one product-data request for every coin-bundle and no-ads offer whose
        // RequestProductsData was queued since BeginRequestProducts above.
        InAppOffer.EndRequestProducts();

        // Sorted once the list is complete, as after every later add or remove in this dialog.
        _panel.Sort();
    }

    /// <summary>
    /// Row size given to every offer; assigned in Load before any offer is built.
    /// </summary>
    public Vector2 _itemSize;

    /// <summary>
    /// Maps bundle number 1 to 5 to its in-app product, key name and two amounts (bundle 2 gets 250
    /// and 50), with the caller's colour and flags; any other number throws OverflowException, so
    /// callers must stay in that range.
    /// </summary>
    private InAppTokensOffer CoinsBundleOffersFab(int bundleNumber, Color backColor, InAppOfferFlags flags)
    {
        InAppTokensOffer offer = null;
        switch (bundleNumber)
        {
            case 1:     // 100
                offer = InAppTokensOffer.Create(
                    "Coins Bundle 1",
                    uxAssembly.Instance.IAP_StarCoins1,
                    null,
                    _itemSize,
                    "tokensBundle1",
                    100,
                    0,
                    backColor,
                    flags);
                break;

            case 2:     // 250
                offer = InAppTokensOffer.Create(
                    "Coins Bundle 2",
                    uxAssembly.Instance.IAP_StarCoins2,
                    null,
                    _itemSize,
                    "tokensBundle2",
                    250,
                    50,
                    backColor,
                    flags);
                break;

            case 3:     // 700
                // Only bundle 3 has a sale form: with Save50 it uses the sale product as the main
                // product and the regular product as the additional one, which InAppOffer also
                // requests data for.
                if ((flags & InAppOfferFlags.Save50) == 0)
                {
                    offer = InAppTokensOffer.Create(
                        "Coins Bundle 3",
                        uxAssembly.Instance.IAP_StarCoins3,
                        null,
                        _itemSize,
                        "tokensBundle3",
                        700,
                        200,
                        backColor,
                        flags);
                }
                else
                {
                    offer = InAppTokensOffer.Create(
                        "Coins Bundle 3",
                        uxAssembly.Instance.IAP_StarCoins3_Sale,
                        uxAssembly.Instance.IAP_StarCoins3,
                        _itemSize,
                        "tokensBundle3",
                        700,
                        200,
                        backColor,
                        flags);
                }
                break;

            case 4:     // 3500
                offer = InAppTokensOffer.Create(
                    "Coins Bundle 4",
                    uxAssembly.Instance.IAP_StarCoins4,
                    null,
                    _itemSize,
                    "tokensBundle4",
                    3500,
                    1000,
                    backColor,
                    flags);
                break;

            case 5:     // 8000
                offer = InAppTokensOffer.Create(
                    "Coins Bundle 5",
                    uxAssembly.Instance.IAP_StarCoins5,
                    null,
                    _itemSize,
                    "tokensBundle5",
                    8000,
                    3000,
                    backColor,
                    flags);
                break;

            default:
                throw new System.OverflowException();
        }

        return offer;
    }

    /// <summary>
    /// Builds a coin-bundle offer and wires it to the dialog. Odd numbers get the light background
    /// and even ones the dark, so 1, 3 and 5 are light. While GameSession reports sale time left,
    /// bundle 3 instead becomes a red, timed sale offer with its own result handler; with no sale
    /// time it is flagged Popular. Every offer gets an accept handler and a product-data request.
    /// </summary>
    private GameOffer CreateCoinsBundleOffer(int bundleNumber, InAppOfferFlags flags = 0)
    {
        InAppTokensOffer offer = null;

        Color backColor = bundleNumber % 2 == 1 ? Palette.MarketLigth : Palette.MarketDark;

        // Bundle_3?
        if (bundleNumber == 3)
        {
            // No current session counts as no sale: 0 seconds.
            var saleTime = GameSession.Current == null ? 0 : GameSession.Current.GetCoinsBundleSaleTime();

            if (saleTime > 0)
            {
                // no autoload!
                flags &= ~InAppOfferFlags.Autoload;
                // Autoload is cleared from the flags passed on, leaving the RequestProductsData
                // call at the end of this method as the request for the sale offer.
                offer = CoinsBundleOffersFab(bundleNumber, Palette.Red, flags | InAppOfferFlags.Save50);
                // Starts the offer's countdown; GameOffer.Update reports Timeout when it reaches
                // zero.
                offer.OfferTime = saleTime;
                offer.ButtonSprite = "StoreAdsButton";

                // Replaces OnOfferResult for the sale offer. On Accepted it ends the sale, puts a
                // normal Popular bundle 3 in its place and forwards the result as coming from that
                // new offer, so its reward animates. On Timeout it flips the sale row out, swaps
                // it and flips the replacement in. Any other result goes straight to
                // OnOfferResult.
                offer.OfferResult += delegate(GameOffer sender, GameOfferResultCode result)
                {
                    // accepted
                    if (result == GameOfferResultCode.Accepted)
                    {
                        // final
                        GameSession.Current.ResetCoinsBundleSaleTime();
                        sender.OfferResult -= OnOfferResult;
                        RemoveOffer(offer);

                        // normal offer
                        GameOffer offerNormal = CreateCoinsBundleOffer(bundleNumber, InAppOfferFlags.Autoload | InAppOfferFlags.Popular);
                        // List position 2 is where bundle 3 sits, after bundles 1 and 2; AddOffer
                        // turns it into panel slot 3, after the header.
                        AddOffer(offerNormal, 2);

                        // Zero vertical scale keeps the new row hidden until OnOfferResult's
                        // ShowOffers flips all rows in together.
                        offerNormal.transform.localScale = new Vector3(1, 0, 1);
                        _panel.Sort();

                        // forward callback
                        OnOfferResult(offerNormal, result);
                    }

                    else if (result == GameOfferResultCode.Timeout)
                    {
                        var action = new System.Action(() =>
                        {
                            RemoveOffer(offer);

                            // The captured offer variable is reassigned, so the flip-in below acts
                            // on the replacement, which carries OnOfferResult as its handler.
                            offer = (InAppTokensOffer)CreateCoinsBundleOffer(bundleNumber, InAppOfferFlags.Autoload | InAppOfferFlags.Popular);
                            AddOffer(offer, 2);
                            _panel.Sort();

                            // Only the replacement flips in; the other rows stay visible
                            // throughout.
                            Animations.HorizontalFlipIn(offer);
                        });

                        // The swap runs as the flip-out's callback, so the expired row animates
                        // away before it is destroyed.
                        Animations.HorizontalFlipOut(offer, callBack: action);
                    }

                    else
                    {
                        OnOfferResult(offer, result);
                    }
                };
            }
            else
                flags |= InAppOfferFlags.Popular;
        }

        // Reached with offer still null on every path except a live sale; these offers get the
        // dialog's standard result handler.
        if (offer == null)
        {
            offer = CoinsBundleOffersFab(bundleNumber, backColor, flags);
            offer.OfferResult += OnOfferResult;
        }
        // Until product data has arrived, a press re-requests it instead of buying; once
        // HasProductInfo is true the press starts AcceptOffer.
        offer.AcceptButtonPressed += delegate
        {
            if (!offer.HasProductInfo)
                offer.RequestProductsData();
            else
                AcceptOffer(offer);
        };
        // Inside Load this call is only queued into the open batch; for offers created later, such
        // as replacements, it requests at once.
        offer.RequestProductsData(); // for in-app
        return offer;
    }

    /// <summary>
    /// Add Reward Video offer to Market
    /// </summary>
    /// <returns>GameOffer</returns>
    public GameOffer CreateRewardedVideoOffer()
    {
        var offer = RewardedVideoOffer.Create(_itemSize);
        // Unlike the in-app offers, accepting is not gated on product data.
        offer.AcceptButtonPressed += delegate
        {
            AcceptOffer(offer);
        };

        // On Accepted the gameplay screen's additional button is destroyed and the row removed;
        // every result, Accepted included, is then passed to OnOfferResult.
        offer.OfferResult += delegate(GameOffer sender, GameOfferResultCode result)
        {
            if (result == GameOfferResultCode.Accepted)
            {
                Gameplay.Instance.DestroyAdditionalButton(true);

                RemoveOffer(offer);
                _panel.Sort();
            }

            OnOfferResult(offer, result);
        };

        return offer;
    }

    /// <summary>
    /// Add No Adds offer to Market
    /// </summary>
    /// <returns>GameOffer</returns>
    public GameOffer CreateNoAdsOffer(InAppOfferFlags flags = 0)
    {
        var offer = NoAdsOffer.Create(uxAssembly.Instance.IAP_NoAds, _itemSize, flags);
        // Starts with zero vertical scale, so it stays hidden until ShowOffers flips the rows in.
        offer.transform.localScale = new Vector3(1, 0, 1);

        // After a successful no-ads purchase the row gives way to coin bundle 5 at list position
        // 4, the slot the no-ads offer held after bundles 1 to 4. The result is forwarded with a
        // null sender, so no reward animation plays.
        offer.OfferResult += delegate(GameOffer sender, GameOfferResultCode result)
        {
            if (result == GameOfferResultCode.Accepted)
            {
                RemoveOffer(offer);
                GameOffer newoff = CreateCoinsBundleOffer(5, InAppOfferFlags.Autoload);
                AddOffer(newoff, 4);

                newoff.transform.localScale = new Vector3(1, 0, 1);
                _panel.Sort();
            }

            OnOfferResult(null, result);
        };

        offer.AcceptButtonPressed += delegate
        {
            if (!offer.HasProductInfo)
                offer.RequestProductsData();
            else
                AcceptOffer(offer);
        };
        offer.RequestProductsData(); // for in-app

        return offer;
    }

    /// <summary>
    /// Builds a waiting overlay centred on the dialog, as wide as the dialog and 500 high;
    /// AcceptOffer makes a new one for each attempt.
    /// </summary>
    private WaitingControl CreateWaitingControl()
    {
        WaitingControl waiting = new GameObject("splash").AddComponent<WaitingControl>();
        waiting.transform.parent = transform;
        waiting.transform.localPosition = Vector3.zero;
        waiting.Layer = Constants.DIALOG_LAYER;
        waiting.Size = new Vector2(_size.x, 500.0f);
        waiting.Load();

        return waiting;
    }

    /// <summary>
    /// Keeps _offers and the panel aligned. An out-of-range index, including the default -1,
    /// appends to both. Otherwise the offer goes to list position index and panel slot index + 1,
    /// one past because of the header; index 2 gives list 2 and panel 3.
    /// </summary>
    private void AddOffer(GameOffer offer, int index = -1)
    {
        if (index < 0 || index >= _offers.Count)
        {
            _offers.Add(offer);
            _panel.AddChild(offer);
        }
        else
        {
            _offers.Insert(index, offer);
            _panel.AddChild(offer, index + 1);
        }
    }

    /// <summary>
    /// Returns without effect for an offer not in the list, so a repeated removal cannot reach the
    /// panel or Destroy a second time.
    /// </summary>
    private void RemoveOffer(GameOffer offer)
    {
        if (!_offers.Remove(offer))
            return;

        _panel.RemoveChild(offer);

        Destroy(offer.gameObject);
    }

    /// <summary>
    /// Runs the accept sequence in order: new waiting control, all rows flipped out, waiting
    /// control shown, and only then the offer's Accept. The result arrives later through the
    /// offer's OfferResult handlers, ending in OnOfferResult.
    /// </summary>
    private void AcceptOffer(GameOffer offer)
    {
        _waiting = CreateWaitingControl();
        
        HideOffers(true, delegate
        {
            _waiting.Show(() =>
            {
                offer.Accept();
            });
        });
    }

    /// <summary>
    /// Last step of an accept. Accepted closes the waiting control, flips the rows back in and then
    /// plays the reward animation for a coin-bundle sender. Timeout changes nothing here. Any other
    /// result shows a cancelled-transaction alert whose callback restores the rows.
    /// </summary>
    private void OnOfferResult(GameOffer sender, GameOfferResultCode result)
    {

        if (result == GameOfferResultCode.Accepted)
        {
            _waiting.Close(delegate
            {
                ShowOffers(true, delegate
                {
                    if (sender is InAppTokensOffer)
                        (sender as InAppTokensOffer).AnimateReward();
                });
            });
        }
        else if (result != GameOfferResultCode.Timeout)
        {
            _waiting.Alert(LangLibrary.GetText("IAP.TransactionCanceled"), delegate
            {
                ShowOffers();
            });
        }
        // The close and alert callbacks above do not read _waiting, so it can be cleared straight
        // away.
        _waiting = null;
    }

    /// <summary>
    /// Restores every panel child to full height. Without animation it stops running actions and
    /// sets the scale at once. With animation, touch is disabled and each row flips in with a delay
    /// of 0.05 times its index, so index 4 waits 0.2. Only the last row carries the callback that
    /// re-enables touch and runs the caller's callback.
    /// </summary>
    public void ShowOffers(bool animate = true, System.Action callback = null)
    {
        // Play opening sound
        SoundManager.Instance.PlaySfx(openSfx);

        int count = _panel.ChildsCount;

        if (!animate)
        {
            for (int i = 0; i < count; i++)
            {
                _panel.GetChild(i).StopAllActions();
                _panel.GetChild(i).Scale = new Vector3(1, 1, 1);
            }

            if (callback != null)
                callback();
            return;
        }
  
        SceneController.Instance.TouchEnabled = false;
        var action = new System.Action(() =>
        {
            SceneController.Instance.TouchEnabled = true;

            if (callback != null)
                callback();
        });

        for (int i = 0; i < count; i++)
        {
            _panel.GetChild(i).StopAllActions();
            Animations.HorizontalFlipIn(_panel.GetChild(i), 0.05f * i, i == count - 1 ? action : null);
        }
    }

    /// <summary>
    /// Mirror of ShowOffers that collapses every child to zero height, starting from the last
    /// child: i sets the delay while index = count - 1 - i picks the row. With 6 children, child 5
    /// starts at once and child 0 starts at 0.25, carrying the completion callback.
    /// </summary>
    public void HideOffers(bool animate = true, System.Action callback = null)
    {
        int count = _panel.ChildsCount;

        if (!animate)
        {
            for (int i = 0; i < count; i++)
            {
                _panel.GetChild(i).StopAllActions();
                _panel.GetChild(i).Scale = new Vector3(1, 0, 1);
            }

            if (callback != null)
                callback();
            return;
        }

        SceneController.Instance.TouchEnabled = false;
        var action = new System.Action(() =>
        {
            SceneController.Instance.TouchEnabled = true;
            
            if (callback != null)
                callback();
        });

        for (int i = 0; i < count; i++)
        {
            int index = count - 1 - i;
            _panel.GetChild(index).StopAllActions();
            Animations.HorizontalFlipOut(_panel.GetChild(index), 0.05f * i, i == count - 1 ? action : null);
        }
    }

    /// <summary>
    /// The dialog's base entrance runs only after the rows have finished flipping in.
    /// </summary>
    public override void AnimateIn()
    {
        ShowOffers(true, delegate
        {
            base.AnimateIn();
        });
    }

    /// <summary>
    /// Loads the close sound on first use and plays it, then runs the base close once the rows have
    /// flipped out.
    /// </summary>
    public override void AnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        // Play sound of close action
        if (closeSfx == null)
            closeSfx = SoundManager.Instance.GetClip("Audio/SFX/window_close");
        SoundManager.Instance.PlaySfx(closeSfx);

        HideOffers(true, delegate 
        {
            base.AnimateOut(CloseBehavior.Destroy);
        });
    }
}
