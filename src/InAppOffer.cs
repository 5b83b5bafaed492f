/*
 * Store offer backed by an in-app product: it fetches product data such as the price through
 * uxIapManager, and buys the product when accepted. Between BeginRequestProducts and
 * EndRequestProducts, RequestProductsData only queues the offer in a shared static batch.
 * EndRequestProducts then sends one request covering each distinct product and additional product,
 * and the response is split per offer. On failure, HasProductInfo is cleared and the price reads
 * N/A. Purchase pauses and locks the offer through OnBeforeAccepting and turns the store's answer
 * into Accepted or Rejected.
 */
using System.Collections.Generic;
using UnityEngine;
using Alpha;
using uxLib.InAppPurchases;

/// <summary>
/// Отображение элемента магазина c информацией о покупаемом товаре при помощи uxiAP
/// </summary>
public class InAppOffer : GameOffer
{
    public event System.EventHandler<IapEventArgs> ProductsDataResponse;

    protected uxIapProduct _product;
    protected uxIapProduct _additionalProduct;

    private bool _hasProductInfo;
    public bool HasProductInfo { get { return _hasProductInfo; } }

    private bool _purchasingInProgress;
    public bool PurchasingInProgress { get { return _purchasingInProgress; } }

    public override int Layer
    {
        get
        {
            return gameObject.layer;
        }
        set
        {
            RuntimeTools.SetLayer(gameObject, value);
        }
    }

    public InAppOffer()
    {
    }

    public static InAppOffer Create(uxIapProduct product, uxIapProduct additionalProduct = null, InAppOfferFlags flags = InAppOfferFlags.Autoload)
    {
        InAppOffer obj = new GameObject("InAppOffer").AddComponent<InAppOffer>();
        obj.Load(product, additionalProduct, Vector2.zero, flags);

        return obj;
    }

    public uxIapProduct Product { get { return _product; }}
    public uxIapProduct AdditionalProduct { get { return _additionalProduct; }}

    /// <summary>
    /// The parameterless Load is refused; offers must be loaded with a product through the overload
    /// below.
    /// </summary>
    public override void Load()
    {
        throw new System.NotSupportedException();
    }

    public virtual void Load(uxIapProduct product, uxIapProduct additionalProduct, Vector2 size, InAppOfferFlags flags)
    {
        // A zero size means the default banner size.
        if (size == Vector2.zero)
            size = OfferDefaultSize;
        _size = size;
        _product = product;
        _additionalProduct = additionalProduct;

        // Without Autoload the caller has to call RequestProductsData before the price is known.
        if ((flags & InAppOfferFlags.Autoload) != 0)
            RequestProductsData();

        _isLoaded = true;
    }

    /// <summary>
    /// Non-null only while a batch is open; RequestProductsData checks it to choose between
    /// queueing and sending at once.
    /// </summary>
    private static List<InAppOffer> _batch = null;

    /// <summary>
    /// for GameOffer-s internal use only
    /// </summary>
    /// <param name="offers"></param>
    public static void RequestProductsData(InAppOffer[] offers)
    {
        if (IsAllForFree)
        {
            for (int i = 0; i < offers.Length; i++)
                offers[i].SetProductAsFree();

            return;
        }

        List<uxIapProduct> list = new List<uxIapProduct>(offers.Length);
        for (int i = 0; i < offers.Length; i++)
        {
            InAppOffer offer = offers[i];

            // Each offer stays locked until its response; products shared by several offers are
            // requested once.
            offer.LockInterface();
            if (offer.Product != null && !list.Contains(offer.Product))
                list.Add(offer.Product);
            if (offer.AdditionalProduct != null && !list.Contains(offer.AdditionalProduct))
                list.Add(offer.AdditionalProduct);
        }

        uxIapManager.Instance.RequestProductsData
        (
            list.ToArray(),
            delegate(object sender, IapEventArgs args)
            {
                for (int i = 0; i < offers.Length; i++)
                {
                    bool available = false;
                    if (args.IsSucceeded)
                    {
                        // The request as a whole can succeed while one product fails, so each
                        // offer counts as available only if its own main product reached Updated;
                        // the additional product is requested but not checked here.
                        available = offers[i].Product.State == uxIapProductState.Updated;
                    }

                    IapEventArgs offerArgs = new IapEventArgs((available ? IapResultCodes.Ok : IapResultCodes.Failed));
                    offerArgs.Products = new uxIapProduct[1] { offers[i].Product };

                    offers[i].OnProductsDataResponse(offerArgs);
                }
            }
        );
    }

    /// <summary>
    /// Starts collecting of individual requests for products data, collected data are send in batch way when EndRequestProducts is called
    /// </summary>
    public static void BeginRequestProducts()
    {
        if (_batch == null)
            _batch = new List<InAppOffer>();
    }

    /// <summary>
    /// Resumes usual requesting mode. Or does nothing if BeginRequestProducts wasn't called.
    /// </summary>
    public static void EndRequestProducts()
    {
        if (_batch == null)
            return;

        // The batch is copied and closed before sending, so RequestProductsData calls made after
        // this point request at once.
        var offers = _batch.ToArray();
        _batch.Clear();
        _batch = null;

        RequestProductsData(offers);
    }

    /// <summary>
    /// Requests products data from IAP service
    /// </summary>
    public void RequestProductsData()
    {
        if (_batch != null)
        {
            _batch.Add(this);
        }
        else
        {
            RequestProductsData(new InAppOffer[1] { this });
        }
    }

    private void SetProductAsFree()
    {
        _hasProductInfo = true;
        _product.FormattedPrice = "Free";

        IapEventArgs args = new IapEventArgs(IapResultCodes.Ok);
        args.Products = new uxIapProduct[1] { _product };
        OnProductsDataResponse(args);
    }

    /// <summary>
    /// Unlocks the interface whatever the outcome, then notifies listeners.
    /// </summary>
    protected virtual void OnProductsDataResponse(IapEventArgs args)
    {
        if (!args.IsSucceeded)
        {
            _hasProductInfo = false;
            _product.FormattedPrice = "N/A";
        }
        else
        {
            _hasProductInfo = true;
        }

        UnlockInterface();

        if (ProductsDataResponse != null)
            ProductsDataResponse(this, args);
    }

    public override void Accept()
    {
        Purchase();
    }

    public void Purchase()
    {
        // With IsAllForFree the store is skipped and the purchase is reported as successful at
        // once.
        if (IsAllForFree)
        {
            OnPurchaseResponse(this, new IapEventArgs(IapResultCodes.Ok));
            return;
        }

        _purchasingInProgress = true;

        OnBeforeAccepting();
        uxIapManager.Instance.PurchaseProduct(_product, OnPurchaseResponse);
    }

    protected virtual void OnPurchaseResponse(object sender, IapEventArgs args)
    {
        _purchasingInProgress = false;
        // Only IapResultCodes.Ok counts as Accepted; every other code becomes Rejected, and only a
        // success saves the player's data.
        OnOfferResult(args.ResultCode == IapResultCodes.Ok ? GameOfferResultCode.Accepted : GameOfferResultCode.Rejected);
        if (args.ResultCode == IapResultCodes.Ok)
            Alpha.Player.RealPlayer.SaveToFile();
    }
}
