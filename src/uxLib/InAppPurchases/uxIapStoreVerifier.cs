namespace uxLib.InAppPurchases
{
    /// <summary>
    /// Store-side verifier variant with no native instance; its create and destroy hooks do
    /// nothing.
    /// </summary>
    public class uxIapStoreVerifier : uxIapVerifier
    {
        public uxIapStoreVerifier() { }

        protected override internal void CreateNativeInstance() { }

        protected override internal void DestroyNativeInstance() { }
    }
}
