namespace uxLib.InAppPurchases
{
    /// <summary>
    /// Whether a product's store data (price) has been received since it was last asked for.
    /// </summary>
    public enum uxIapProductState
    {
        OutOfDate,
        Updated
    }
}
