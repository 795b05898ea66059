/*
 * Fake billing store that keeps a product table in memory and reports every purchase as
 * successful. The constructor builds one ProductInfo per SKU with currency "USD" and price 0.
 * GetProduct looks SKUs up in that table, and BuySku hands the constructor's callback a success
 * result with a fresh GUID token. The forwarded callbacks, Connect and ConsumeSku do nothing, and
 * IsSupported and IsReady are always true.
 */
using System;
using System.Collections.Generic;
using Core;
using App;

namespace Backends
{
    internal class InMemoryBillingStore : IBillingStore
    {
        private readonly Action<BillingResult> onPurchaseDone;
        private readonly Dictionary<string, ProductInfo> products;
        
        public InMemoryBillingStore(IEnumerable<string> skus, Action<BillingResult> onPurchaseDone)
        {
            this.onPurchaseDone = onPurchaseDone;
            products = new Dictionary<string, ProductInfo>();
            // Dictionary.Add throws on a repeated key, so the SKU list must not contain
            // duplicates.
            foreach(string sku in skus)
            {
                products.Add(sku, new ProductInfo(sku, null, null, null, "USD", 0));
            }
        }
        
        public ProductInfo GetProduct(string sku)
        {
            ProductInfo product = null;
            if(this.IsSupported)
                products.TryGetValue(sku, out product);
            return product;
        }

        public bool IsSupported
        {
            get { return true; }
        }

        public void OnBought(string data)
        {
        }

        public void OnConsumed(string data)
        {
        }

        public void OnPurchasesLoaded(string data)
        {
        }

        /// <summary>
        /// The result is delivered from the OnComplete callback of a tween rather than inside this
        /// call.
        /// </summary>
        public void BuySku(string sku)
        {
            Tween.Prepare(new EmptyGeometryBase(), 1, 0, 1).OnComplete(
                delegate()
                {
                    onPurchaseDone(new BillingResult(sku, Guid.NewGuid().ToString(), true, BillingResult.ErrorCode.Ok));
                });
        }
        
        public bool IsReady
        {
            get { return true; }
        }

		public void Connect()
	    {
	    }
		
		public void ConsumeSku(string purchaseToken)
	    {
	    }
    }

    internal class TestBillingStore : InMemoryBillingStore
    {
        public TestBillingStore(IEnumerable<string> skus, Action<BillingResult> onPurchaseDone)
            : base(skus, onPurchaseDone)
        {
        }
    }
}
