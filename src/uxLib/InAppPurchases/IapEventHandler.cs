/*
 * Callback type through which in-app purchase calls return their IapEventArgs.
 */
namespace uxLib.InAppPurchases
{
    public delegate void IapEventHandler(object sender, IapEventArgs args);
}
