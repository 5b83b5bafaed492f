/*
 * Abstract base of purchase verifiers: a bridge whose subclasses supply the native create and
 * destroy hooks.
 */
namespace uxLib.InAppPurchases
{
    public abstract class uxIapVerifier : uxUnityBridge
    {
        abstract protected internal void CreateNativeInstance();

        abstract protected internal void DestroyNativeInstance();
    }
}
