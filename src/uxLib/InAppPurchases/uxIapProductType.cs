/*
 * Kinds of in-app product; uxAssembly declares its coin packs Consumable and NoAds NotConsumable.
 */
namespace uxLib.InAppPurchases
{
    public enum uxIapProductType
    {
        Undefined,
        Consumable,
        NotConsumable
    }
}
