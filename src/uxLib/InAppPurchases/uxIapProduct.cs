/*
 * In-app product with a fixed id and type, plus a mutable price text, numeric price and freshness
 * state. Reset clears the price data and marks the product OutOfDate.
 */
namespace uxLib.InAppPurchases
{
    public class uxIapProduct
    {
        public readonly string Id;
        public readonly uxIapProductType ProductType;
        public string FormattedPrice;
        public float Price;
        public uxIapProductState State;

        public uxIapProduct(string id, uxIapProductType productType)
        {
            this.Id = id;
            this.ProductType = productType;
        }

        public void Reset()
        {
            FormattedPrice = null;
            Price = 0;
            State = uxIapProductState.OutOfDate;
        }

        public override string ToString()
        {
            return string.Format("uxIapProduct: Id = {0} ({3}), FormattedPrice = {1}, Price = {2}", Id, FormattedPrice, Price, ProductType.ToString());
        }
    }
}
