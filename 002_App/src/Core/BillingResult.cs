/*
 * Outcome of a purchase attempt: the SKU, the purchase token, a success flag, an error code, and
 * whether the result came from a purchase list (isRetry).
 */
namespace Core
{
    public class BillingResult
    {
        public string Sku;
        public string Token;
        public bool isRetry;
        public bool isSuccess;
        public ErrorCode error;

        /// <summary>
        /// This constructor leaves isRetry at false.
        /// </summary>
        public BillingResult(string sku, string purchaseToken, bool validated, ErrorCode errorCode)
        {
            this.Sku = sku;
            this.Token = purchaseToken;
            this.isSuccess = validated;
            this.error = errorCode;
        }

        public BillingResult(string sku, string purchaseToken, bool validated, bool fromPurchaseList, ErrorCode errorCode)
        {
            this.Sku = sku;
            this.Token = purchaseToken;
            this.isSuccess = validated;
            this.isRetry = fromPurchaseList;
            this.error = errorCode;
        }

        /// <summary>
        /// In the shown code, Ok marks the fake store's successes and Other marks purchases that
        /// IngameBilling rejects.
        /// </summary>
        public enum ErrorCode
        {
            Ok,
            Api,
            Cancel,
            Network,
            Other
        }
    }
}
