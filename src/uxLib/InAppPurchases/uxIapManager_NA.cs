/*
 * In-app purchase manager used outside Android. It reports that payments are possible and ignores
 * start and verifiers. Purchases, product requests and restores are answered with NotSupported
 * after a random delay through a coroutine, and the given products are passed back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace uxLib.InAppPurchases
{
    class uxIapManager_NA : uxIapManager
    {
        public uxIapManager_NA() { }
        
        protected override void CreateNativeInstance() { }

        protected override void DestroyNativeInstance() { }
        
        protected override void StartSdkImpl() {}
        
        protected override bool CanMakePaymentImpl { get { return true; } }

        protected override void AddVerifierImpl(uxIapVerifier verifier) { }

        protected override void PurchaseProductImpl(uxIapProduct product, IapEventHandler callback) 
        {
            ReturnResult(callback, product);
        }

        protected override void RequestProductsDataImpl(uxIapProduct[] products, string[] productIds, bool reset, IapEventHandler callback)
        {
            ReturnResult(callback, products);
        }

        protected override void RestorePurchasesImpl(IapEventHandler callback)
        {
            ReturnResult(callback, null);
        }

        /// <summary>
        /// Through params, a purchase passes a one-element array, a product request passes its
        /// array unchanged, and a restore's null gives a null Products.
        /// </summary>
        private void ReturnResult(IapEventHandler callback, params uxIapProduct[] products)
        {
            IapEventArgs args = new IapEventArgs(IapResultCodes.NotSupported);
            args.Products = products;
            // The delay is a random float between 1 and 5 seconds, so the callback always runs
            // later, never during the call.
            StartCoroutine(this.ReturnResultRoutine(UnityEngine.Random.Range(1f, 5f), callback, args));
        }

        private System.Collections.IEnumerator ReturnResultRoutine(float delay, IapEventHandler callback, IapEventArgs args)
        {
            yield return new UnityEngine.WaitForSeconds(delay);
            callback(this, args);
        }
    }
}
