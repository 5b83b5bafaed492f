using System;
using UnityEngine;

namespace uxLib.InAppPurchases
{
    public abstract class uxIapManager : uxUnityBridgeBehaviourSingleton<uxIapManager>
    {
	    const string bridgeName = "uxIapManager";

        public static uxIapManager Instance
        {
            get
			{
				return Application.platform == RuntimePlatform.Android ? uxUnityBridgeBehaviourSingleton<uxIapManager>.GetInstance<uxIapManager_GP>(bridgeName) : uxUnityBridgeBehaviourSingleton<uxIapManager>.GetInstance<uxIapManager_NA>(bridgeName);
			}
        }

        private bool _started;

        abstract protected void StartSdkImpl();
        abstract protected bool CanMakePaymentImpl { get; }
        abstract protected void AddVerifierImpl(uxIapVerifier verifier);
        abstract protected void PurchaseProductImpl(uxIapProduct product, IapEventHandler callback);
        abstract protected void RestorePurchasesImpl(IapEventHandler callback);
        abstract protected void RequestProductsDataImpl(uxIapProduct[] products, string[] productIds, bool reset, IapEventHandler callback);

        #region Static helper functions

        /// <summary>
        /// Marks every product OutOfDate before the request; with reset it also clears price data.
        /// </summary>
        static protected string[] GetProductIdsArray(uxIapProduct[] products, bool reset = false)
        {
            string[] ids = new string[products.Length];
            for (int i = 0; i < products.Length; ++i)
            {
                ids[i] = products[i].Id;

                products[i].State = uxIapProductState.OutOfDate;
                if(reset)
                {
                    products[i].Reset();
                }
            }
            return ids;
        }

        static protected uxIapProduct[] GetProductsArray(params string[] productIds)
        {
            uxIapProduct[] products = new uxIapProduct[productIds.Length];
            for (int i = 0; i < productIds.Length; ++i)
            {
                // Products built from bare ids have Undefined type and cannot be passed to
                // PurchaseProduct.
                products[i] = new uxIapProduct(productIds[i], uxIapProductType.Undefined);
            }
            return products;
        }

        #endregion

        #region Public API

        public bool IsStarted { get { return _started; } }

        /// <summary>
        /// Returns true when the started state equals value. For example, CheckStarted(false) after
        /// start throws, or returns false when throwError is false.
        /// </summary>
        protected bool CheckStarted(bool value, bool throwError = true)
        {
            if(value == _started) return true;
            if(throwError) throw new InvalidOperationException(_started ? "It is not permitted to call this method after SDK has been started" : "It is not permitted to call this method before SDK has been started");
            return false;
        }

        public uxIapManager StartSdk()
        {
            // Repeat calls are ignored.
            if (_started) { return this; }

            // check if in-app purchases are enabled in console
            var settings = uxAssembly.Instance.InAppPurchases;
            // With settings missing or disabled, the native SDK is not started.
            if (settings == null || !settings.Enabled)
            {
                Debug.Log("uxIapManager is disabled");
            }
            else
            {
                StartSdkImpl();
            }

            // Set even when disabled, so later calls pass CheckStarted and are served by the Impl
            // methods.
            _started = true;

            return this;
        }

        /// <summary>
        /// Can this device make payments?
        /// </summary>
        public bool CanMakePayment { get { return CheckStarted(true, false) && CanMakePaymentImpl; } }

        /// <summary>
        /// Add receipts verifier. Use separate <see cref="uxIapLocalVerifier"/> or <see cref="uxIapStoreVerifier"/> objects to add them both.
        /// </summary>
        /// <param name="verifier">Verification strategy</param>
        public void AddVerifier(uxIapVerifier verifier)
        {
            // Verifiers can only be added before start.
            CheckStarted(false);
            if (verifier != null) { AddVerifierImpl(verifier); }
        }

        /// <summary>
        /// Request purchased items from all available device accounts.
        /// </summary>
        /// <param name="callback">The function to be called after all the purchased items have been received from the store</param>
        public void RestorePurchases(IapEventHandler callback)
        {
            CheckStarted(true);
            RestorePurchasesImpl(callback);
        }

        /// <summary>
        /// Request a purchase for the given product or subscription.
        /// </summary>
        /// <param name="product">Product to purchase</param>
        /// <param name="callback">Callback for purchase result.</param>
        public void PurchaseProduct(uxIapProduct product, IapEventHandler callback)
        {
            CheckStarted(true);

            // Checks run in this order; the first failure throws before anything reaches the
            // store.
            if (product == null) { throw new NullReferenceException("uxIapManager.PurchaseProduct: product cannot be null"); }
            if (callback == null) { throw new NullReferenceException("uxIapManager.PurchaseProduct: callback cannot be null"); }
            if (product.ProductType == uxIapProductType.Undefined) { throw new InvalidOperationException("uxIapManager.PurchaseProduct: product type is not specified"); }
            // If payment is not possible, the callback runs synchronously with CannotMakePayment.
            if (!CanMakePaymentImpl)
            {
                callback(this, new IapEventArgs(IapResultCodes.CannotMakePayment));
                return;
            }
            PurchaseProductImpl(product, callback);
        }

        /// <summary>
        /// Shortcut function to <see cref="PurchaseProduct(uxIapProduct, IapEventHandler)"/>
        /// </summary>
        /// <param name="productId">Product Id</param>
        /// <param name="callback">Callback for purchase result.</param>
        public void PurchaseConsumable(string productId, IapEventHandler callback)
        {
            PurchaseProduct(new uxIapProduct(productId, uxIapProductType.Consumable), callback);
        }

        /// <summary>
        /// Shortcut function to <see cref="PurchaseProduct(uxIapProduct, IapEventHandler)"/>
        /// </summary>
        /// <param name="productId">Product Id</param>
        /// <param name="callback">Callback for purchase result.</param>
        public void PurchaseNotConsumable(string productId, IapEventHandler callback)
        {
            PurchaseProduct(new uxIapProduct(productId, uxIapProductType.NotConsumable), callback);
        }

        /// <summary>
        /// Request the price, title, and description of the given products or subscriptions.
        /// You should call <see cref="RequestProductsData( string[], IapEventHandler )"/> only after this SDK has been started (<see cref="StartSdk()"/>).
        /// </summary>
        /// <param name="products">Array of <see cref="uxIapProduct"/> you want to request data</param>
        /// <param name="reset">Remove old price info if true</param>
        /// <param name="callback">Callback for request result.</param>
        public void RequestProductsData(uxIapProduct[] products, bool reset, IapEventHandler callback)
        {
            CheckStarted(true);
            // Product states are reset to OutOfDate here. Whether price data is cleared depends on
            // reset, which is handled by the Impl.
            RequestProductsDataImpl(products, GetProductIdsArray(products), reset, callback);
        }

        /// <summary>
        /// <see cref="RequestProductsData( uxIapProduct[], bool, IapEventHandler )"/>
        /// </summary>
        public void RequestProductsData(uxIapProduct[] products, IapEventHandler callback)
        {
            // Defaults reset to true.
            RequestProductsData(products, true, callback);
        }
        
        /// <summary>
        /// <see cref="RequestProductsData( uxIapProduct[], bool, IapEventHandler )"/>
        /// </summary>
        public void RequestProductsData(string[] productIds, bool reset, IapEventHandler callback)
        {
            CheckStarted(true);
            RequestProductsDataImpl(GetProductsArray(productIds), productIds, reset, callback);
        }

        /// <summary>
        /// <see cref="RequestProductsData( uxIapProduct[], bool, IapEventHandler )"/>
        /// </summary>
        public void RequestProductsData(string[] productIds, IapEventHandler callback)
        {
            CheckStarted(true);
            RequestProductsDataImpl(GetProductsArray(productIds), productIds, true, callback);
        }
        #endregion
    }
}
