/*
 * Google Play purchase manager built on a native Java helper singleton. Product, purchase and
 * restore calls return a native request id, which is stored with the callback and, where relevant,
 * the products and reset flag. JSON replies reach the On* handlers, which match requestId, remove
 * the pending entry, map the result code, fill in product data and invoke the callback. OnStarted
 * sets the flag that the base class checks before any purchase.
 */
using System;
using System.Collections.Generic;
using NiceJson;
using UnityEngine;

namespace uxLib.InAppPurchases
{
    class uxIapManager_GP : uxIapManager
    {
        /// <summary>
        /// Reply keys: requestId links a reply to its pending request, and data holds product
        /// entries or purchased ids.
        /// </summary>
        private const string JSON_KEY_REQUEST_ID = "requestId";
        private const string JSON_KEY_RESULT_CODE = "resultCode";
        private const string JSON_KEY_RESULT_MESSAGE = "resultMessage";
        private const string JSON_KEY_DATA = "data";
        private const string JSON_KEY_PRODUCT_ID = "productId";
        private const string JSON_KEY_PRICE = "price";

        /// <summary>
        /// Native result codes; GetResultCode maps them, and any code it does not list, such as 5
        /// or -1001, becomes UnknownException.
        /// </summary>
        public const int IAP_OK = 0;
        public const int IAP_USER_CANCELED = 1;
        public const int IAP_BILLING_UNAVAILABLE = 3;
        public const int IAP_ITEM_UNAVAILABLE = 4;
        public const int IAP_DEVELOPER_ERROR = 5;
        public const int IAP_ERROR = 6;
        public const int IAP_ITEM_ALREADY_OWNED = 7;
        public const int IAP_ITEM_NOT_OWNED = 8;
        public const int IAP_UNKNOWN_EXCEPTION = -1000;
        public const int IAP_REMOTE_EXCEPTION = -1001;
        public const int IAP_INVALID_OPERATION_EXCEPTION = -1002;
        public const int IAP_OBJECT_DISPOSED_EXCEPTION = -1003;
        public const int IAP_BAD_RESPONSE_EXCEPTION = -1004;
        public const int IAP_NOT_SUPPORTED_EXCEPTION = -1005;
        public const int IAP_BUSY = -1100;
        public const int IAP_VERIFICATION_FAILED = -1101;

        private Dictionary<int, Request> _requests = new Dictionary<int, Request>();
        private bool _canMakePayment;

        public uxIapManager_GP() { }

        protected override void CreateNativeInstance()
        {
            using (var jc = new AndroidJavaClass("com.uxlib.iap.googleplay.IapHelper"))
            {
                _bridge.Ptr = jc.CallStatic<AndroidJavaObject>("getInstance");
            }
        }

        protected override void DestroyNativeInstance()
        {
            _bridge.Ptr = null;
        }

        private IapResultCodes GetResultCode(int nativeCode)
        {
            switch (nativeCode)
            {
                case IAP_OK: return IapResultCodes.Ok;
                // Both busy and item-not-owned are reported simply as Failed.
                case IAP_BUSY: return IapResultCodes.Failed;
                case IAP_ITEM_NOT_OWNED: return IapResultCodes.Failed;
                case 1: return IapResultCodes.Cancelled;
                case IAP_VERIFICATION_FAILED: return IapResultCodes.VerificationFailed;
                case IAP_BILLING_UNAVAILABLE: return IapResultCodes.ServiceUnavailabe;
                case IAP_ITEM_UNAVAILABLE: return IapResultCodes.ItemUnavailable;
                case IAP_ITEM_ALREADY_OWNED: return IapResultCodes.ItemAlreadyOwned;
                case IAP_NOT_SUPPORTED_EXCEPTION: return IapResultCodes.NotSupported;
                case IAP_INVALID_OPERATION_EXCEPTION: return IapResultCodes.InvalidOperationException;
                default: return IapResultCodes.UnknownException;
            }
        }

        private IapEventArgs CreateEventArgs(JsonNode json)
        {
            // A missing resultCode defaults to -1, which maps to UnknownException.
            IapResultCodes result = GetResultCode(json.GetInt(JSON_KEY_RESULT_CODE, -1));
            return new IapEventArgs(result, json.GetString(JSON_KEY_RESULT_MESSAGE, null));
        }

        private bool ParseResponse(string msg, out JsonNode json, out Request req)
        {
            // Returns true only when a pending request matches and has a callback. A matched
            // request without a callback is still removed, so its reply is dropped.
            req = null;
            json = null;
            req = null;

            if (string.IsNullOrEmpty(msg))
            {
                return false;
            }

            json = JsonNode.ParseJsonString(msg);

            int reqId = json.GetInt(JSON_KEY_REQUEST_ID, -1);

            if (reqId >= 0 && _requests.TryGetValue(reqId, out req))
            {
                _requests.Remove(reqId);
                if (req.callback != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Dictionary.Add throws if the native side returns an id that is still pending.
        /// </summary>
        private Request AddRequest(int reqId, IapEventHandler callback)
        {
            Request req = new Request();
            req.RequestId = reqId;
            req.callback = callback;
            
            _requests.Add(req.RequestId, req);
            
            return req;
        }

        protected override void StartSdkImpl()
        {
            _bridge.Ptr.Call("start");
        }
        
        protected override void AddVerifierImpl(uxIapVerifier verifier) { }

        protected override bool CanMakePaymentImpl { get { return _canMakePayment; } }

        protected override void RequestProductsDataImpl(uxIapProduct[] products, string[] productIds, bool reset, IapEventHandler callback)
        {
            // The cast passes the id array as a single Java argument rather than as the params
            // list.
            int reqId = _bridge.Ptr.Call<int>("requestProductsDetails", (object)productIds);
            var req = AddRequest(reqId, callback);
            // The products and reset flag are kept so the reply handler can update these same
            // objects.
            req.Products = products;
            req.Reset = reset;
        }

        protected override void PurchaseProductImpl(uxIapProduct product, IapEventHandler callback)
        {
            int reqId = -1;

            switch (product.ProductType)
            {
                case uxIapProductType.Consumable:
                    reqId = _bridge.Ptr.Call<int>("purchaseConsumable", product.Id, null);
                    break;
                case uxIapProductType.NotConsumable:
                    reqId = _bridge.Ptr.Call<int>("purchaseNonConsumable", product.Id, null);
                    break;
                // The base class already rejects Undefined, so any other type is answered
                // synchronously with BadRequestException and no request is registered.
                default:
                    if (callback != null)
                    {
                        callback(this, new IapEventArgs(IapResultCodes.BadRequestException, string.Format("Product type {0} is not supported", product.ProductType)));
                    }
                    return;
            }

            // The product is wrapped in an array so that the purchase reply can return it in
            // args.Products.
            AddRequest(reqId, callback).Products = new uxIapProduct[] { product };
        }

        protected override void RestorePurchasesImpl(IapEventHandler callback)
        {
            int reqId = _bridge.Ptr.Call<int>("requestPurchasedItems");
            AddRequest(reqId, callback);
        }

        private void OnStarted(string msg)
        {
            // msg carries the native start result as text; payments are enabled when it parses to
            // IAP_OK (0).
            int result = -1;
            int.TryParse(msg, out result);
            _canMakePayment = result == IAP_OK;
        }

        private void OnProductsDetailsResponse(string msg)
        {
            JsonNode json;
            Request req;

            if (!ParseResponse(msg, out json, out req))
            {
                return;
            }

            IapEventArgs args = CreateEventArgs(json);
            args.Products = req.Products;

            // The reset requested by the caller is applied here, when the reply arrives, so older
            // prices stay visible while the request is pending.
            if (req.Reset)
            {
                for (int i = 0; i < req.Products.Length; ++i)
                {
                    req.Products[i].Reset();
                }
            }

            // Example: a request for "a" and "b" whose data lists only "a" marks "a" Updated with
            // its price text; "b" keeps the state it had at request time.
            if (args.IsSucceeded)
            {
                var data = json.GetArray(JSON_KEY_DATA);

                if (data != null)
                {
                    for (int i = 0; i < data.Count; ++i)
                    {
                        // json is reused for each data entry; the top-level reply is not needed
                        // after this point.
                        json = data[i];
                        string productId = (string)json[JSON_KEY_PRODUCT_ID];
                        uxIapProduct product = args.FindProduct(productId);

                        if (product == null)
                        {
                            continue;
                        }

                        product.FormattedPrice = (string)json[JSON_KEY_PRICE];
                        product.State = uxIapProductState.Updated;
                    }
                }
            }

            // ParseResponse guarantees a callback, and it runs on both success and failure.
            req.callback(this, args);
        }

        private void OnPurchasingResponse(string msg)
        {
            JsonNode json;
            Request req;

            if (!ParseResponse(msg, out json, out req))
            {
                return;
            }

            IapEventArgs args = CreateEventArgs(json);
            args.Products = req.Products;

            req.callback(this, args);
        }

        private void OnPurchasedItemsResponse(string msg)
        {
            JsonNode json;
            Request req;

            if (!ParseResponse(msg, out json, out req))
            {
                return;
            }

            IapEventArgs args = CreateEventArgs(json);

            // Restored items arrive as an array of product id strings, and each becomes a
            // NotConsumable product; on failure or when data is missing, Products stays null.
            if(args.IsSucceeded)
            {
                var data = json.GetArray(JSON_KEY_DATA);
                if (data != null)
                {
                    List<uxIapProduct> products = new List<uxIapProduct>(data.Count);
                    for (int i = 0; i < data.Count; ++i)
                    {
                        products.Add(new uxIapProduct((string)data[i], uxIapProductType.NotConsumable));
                    }
                    args.Products = products.ToArray();
                }
            }
            
            req.callback(this, args);
        }

        class Request
        {
            public int RequestId;
            public bool Reset;
			public uxIapProduct[] Products;
			public IapEventHandler callback;
        }
    }
}
