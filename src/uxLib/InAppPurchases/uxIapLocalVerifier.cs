/*
 * Receipt verifier with no native instance; its create and destroy hooks do nothing.
 */
namespace uxLib.InAppPurchases
{
    public class uxIapLocalVerifier :uxIapVerifier
    {
        public uxIapLocalVerifier() { }

        protected override internal void CreateNativeInstance() { }

        protected override internal void DestroyNativeInstance() { }
    }
}
