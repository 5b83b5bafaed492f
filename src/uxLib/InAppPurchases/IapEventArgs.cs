/*
 * Result of an in-app purchase operation: a result code, an optional message and the products
 * involved, with a linear lookup by id.
 */
using System;

namespace uxLib.InAppPurchases
{
    public class IapEventArgs : EventArgs
    {
        public readonly IapResultCodes ResultCode;
        public readonly string ResultMessage;
        public uxIapProduct[] Products;

        public IapEventArgs(IapResultCodes result, string message = null)
        {
            ResultCode = result;
            ResultMessage = message;
        }

        /// <summary>
        /// ItemAlreadyOwned counts as success, just like Ok.
        /// </summary>
        public bool IsSucceeded { get { return ResultCode == IapResultCodes.Ok || ResultCode == IapResultCodes.ItemAlreadyOwned; } }

        /// <summary>
        /// Find product in <see cref="Products"/> array by id.
        /// Return null if product not found.
        /// </summary>
        /// <param name="id">Product id</param>
        public uxIapProduct FindProduct(string id)
        {
            // A null Products array gives the same null result as a product that is not found.
            if (Products == null) return null;

            for (int i = 0; i < Products.Length; ++i)
            {
                if (Products[i].Id == id)
                {
                    return Products[i];
                }
            }

            return null;
        }

        public override string ToString()
        {
            return string.Format("IapEventArgs: ResultCode = {0}, Message = {1}", this.ResultCode.ToString(), this.ResultMessage);
        }
    }
}
