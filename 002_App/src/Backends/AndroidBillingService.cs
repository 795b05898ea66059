/*
 * Connects the game's billing layer to a Java billing proxy through static JNI calls, and reports
 * each purchase outcome through the single callback given at construction. A purchase starts in
 * BuySku, which records a pending request and asks the proxy to buy. OnBought matches the returned
 * purchase to that request by product id, attaches it and asks the proxy to consume it. OnConsumed
 * then matches by purchase token, removes the request and reports the result. Connect asks for
 * purchases the user already owns, and OnPurchasesLoaded sends them through the same consume path,
 * with the pending-request list linking all these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using App;
using Core;

namespace Backends
{
    
    /// <summary>
    /// Реализация для платформы Android, версии магазина Google.
    /// </summary>
    class AndroidBillingService : IBillingStore
    {
        private const string ProxyClassName = "com.bravirex.billing.BillingProxy";
        /// <summary>
        /// Status codes read from the proxy's payloads. PendingRequest.ToResult maps them to
        /// BillingResult.ErrorCode, and any other value becomes Other.
        /// </summary>
        private const int ResultOk = 0;
        private const int ResultCancel = 1;
        private const int ResultError = 2;
        
        /// <summary>
        /// Invoked once per finished request, whether it succeeded, was cancelled or failed.
        /// Restored purchases from OnPurchasesLoaded reach it too, once OnConsumed confirms them.
        /// </summary>
        private readonly Action<BillingResult> _requestCallback;
  
        /// <summary>
        /// Filled lazily by GetProduct. Only successful lookups are stored, so a failed lookup is
        /// tried again on the next call.
        /// </summary>
        private readonly Dictionary<string, ProductInfo> _productCache;
        private readonly AndroidJavaClass _proxyClass;
        
        /// <summary>
        /// Requests still waiting for a proxy reply. Each code path removes an entry before
        /// invoking the callback for it.
        /// </summary>
        private readonly System.Collections.Generic.List<PendingRequest> _pendingRequests;
        

        public AndroidBillingService(string[] productIds, Action<BillingResult> OnRequestComplete)
        {
            _requestCallback = OnRequestComplete;
            _pendingRequests = new System.Collections.Generic.List<PendingRequest>();
            
            _productCache = new Dictionary<string, ProductInfo>();

            _proxyClass = new AndroidJavaClass(ProxyClassName);
            if (_proxyClass != null){
                // Product ids are sent as one string joined with '|'; for example {"a","b"}
                // becomes "a|b".
                _proxyClass.CallStatic("Initialize", GameConfig.GooglePlayKey(),string.Join("|",productIds));
            } else {
                Debug.LogError("AndroidBilling: class " + ProxyClassName + " not loaded!");
            }
        }

        public bool IsReady
        {
            get
            {
                // Asks the proxy on every read, whereas IsSupported only checks that the class
                // object exists.
                return _proxyClass != null && _proxyClass.CallStatic<bool>("IsReady");
            }
        }

        public bool IsSupported
        {
            get
            {
                return _proxyClass != null;
            }
        }

        public void OnBought(String json)
        {
            var data = new PurchaseRecord(json);
            // Takes the first pending request with this product id, so when one product is bought
            // twice the older request receives this result.
            var request = _pendingRequests.FirstOrDefault(d => d.productId == data.productId);

            if (request != null)
            {
                // On success the request stays pending with the purchase attached, and it finishes
                // in OnConsumed once the proxy reports the token consumed. If ConsumePurchase
                // returns false, the request finishes here as an Api error.
                if (data.responseCode == ResultOk)
                {
                    DebugLog.LogDebug("Product " + data.productId + " bought, orderid = " + data.orderId);
                    
                    request.purchase = data;
                    var consumed = _proxyClass.CallStatic<bool>("ConsumePurchase", data.purchaseToken);

                    if (!consumed)
                    {
                        _pendingRequests.Remove(request);
                        _requestCallback(request.ToResult(false, ResultError));
                    }
                }
                else
                {
                    _pendingRequests.Remove(request);
                    // A non-OK code goes straight to the callback; for example, 1 yields Cancel
                    // with a null order id, because purchase is still unset.
                    _requestCallback(request.ToResult(false, data.responseCode));
                }
            }
            else
            {
                // No pending request has this product id, so the result is only logged and no
                // callback fires.
                DebugLog.LogError("AndroidBilling:OnBuyCompleted(): Buy failed, but can't get callback");
            }
        }



        public void OnConsumed(string json)
        {
            var data = new ConsumeResponseRecord(json);
            // Matches by purchase token, so it finds only requests whose purchase was set by
            // OnBought or OnPurchasesLoaded.
            var request = _pendingRequests.FirstOrDefault(d => d.purchase != null && d.purchase.purchaseToken == data.token);

            if (request != null)
            {
                Debug.Log("OnConsumeCallback: request found OK");
                _pendingRequests.Remove(request);
                // Success requires response code 0. The order id comes from the purchase stored
                // earlier.
                _requestCallback(request.ToResult(data.responseCode == ResultOk, data.responseCode));
            }
            else
            {
                DebugLog.LogError("AndroidBilling:OnConsumeComplete(): Can't get callback for token " + data.token);
            }
        }

        public void OnPurchasesLoaded(string json)
        {
            Debug.Log("Purchases loaded!");
            var data = new PurchaseListRecord(json);
            if (data.Purchases.Count > 0) {
                foreach (var entry in data.Purchases) {
                    // Each restored purchase gets its own pending request that already carries the
                    // purchase, so OnConsumed can find it by token and report it like a new buy.
                    var request = new PendingRequest(entry.productId, entry);
                    _pendingRequests.Add(request);
                    DebugLog.LogDebug(
                        "Product " + entry.productId + " bought, orderid = " + entry.orderId + ", try consume and add to user");
                    
                    var consumed = _proxyClass.CallStatic<bool>("ConsumePurchase", entry.purchaseToken);
                    if (!consumed) {
                        _pendingRequests.Remove(request);
                        // A restored purchase that can't be consumed is dropped from the list and
                        // never reaches the callback.
                        DebugLog.LogError("Can't consume restored product " + entry.productId);
                    }
                }
            }
        }

        public void Connect()
        {
            if (_proxyClass != null) {
                // The owned purchases arrive later in OnPurchasesLoaded; the bool returned here is
                // ignored.
                _proxyClass.CallStatic<bool>("LoadPurchases");
            }
        }

        public void BuySku(string productId)
        {
            if (_proxyClass != null)
            {
                // The request is added before the proxy call, so a reply can be matched to it. If
                // BuyConsumable returns false, the request is removed and reported as an Api
                // error.
                var request = new PendingRequest(productId);
                _pendingRequests.Add(request);

                var busy = _proxyClass.CallStatic<bool>("BuyConsumable", productId);
                if (!busy)
                {
                    _pendingRequests.Remove(request);
                    _requestCallback(new BillingResult(productId, null, false, BillingResult.ErrorCode.Api));
                }
            }
            else
            {
                // Without a proxy class the failure is reported synchronously as Other.
                _requestCallback(new BillingResult(productId, null, false, BillingResult.ErrorCode.Other));
            }
        }
        
        public void ConsumeSku(string productId)
        {
        }


        public ProductInfo GetProduct(string productId)
        {
            // Returns cached info, or asks the proxy for a serialized byte array and builds
            // ProductInfo from it. Returns null when the proxy class is missing or when the call
            // returns nothing or throws.
            if (_proxyClass != null)
            {
                if(!_productCache.ContainsKey(productId)){
                    try {
                        var data = CallStaticArray<byte[]>("GetProductInfo", new object[ ] {productId}, null);

                        if (data != null) {
                            _productCache.Add(productId, new ProductInfo(data));
                        }
                    } catch (Exception) {
                    }
                }
                ProductInfo product;
                _productCache.TryGetValue(productId, out product);
                return product;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Вызывает статический метод Java-прокси биллинга.
        /// Организует обработку ошибки при вызове.
        /// </summary>
        /// <param name="methodName">Имя метода для вызова</param>
        /// <param name="args">Параметры метода</param>
        /// <param name="fallback">Значение по умолчанию, которое вернется в случае возникновения ошибки при вызове метода</param>
        /// <typeparam name="T">Возвращаемый тип для метода methodName</typeparam>
        private T CallStaticArray<T>(string methodName, object[] args, T fallback)
        {
            // A null wrapper or a zero raw pointer yields fallback. Otherwise the Java array is
            // converted to T through JNI.
            var ret = _proxyClass.CallStatic<AndroidJavaObject>(methodName, args);
            if (ret != null && ret.GetRawObject() != IntPtr.Zero)
            {
                return AndroidJNIHelper.ConvertFromJNIArray<T>(ret.GetRawObject());
            }
            return fallback;
        }
        /// <summary>
        /// Decodes the purchase-list payload: an Int32 count, then for each entry the order id,
        /// product id and token strings followed by one unused Int32. Every entry gets responseCode
        /// 0, the ResultOk value.
        /// </summary>
        private class PurchaseListRecord : SerializerBase
        {
            public readonly List<PurchaseRecord> Purchases = new List<PurchaseRecord>();

            public PurchaseListRecord(string data)
            {
                LoadFromBase64(data);
            }

            #region Serialization

            protected override void WriteData()
            {
                // Mirrors the layout that ReadData expects, writing 0 for the trailing field.
                WriteInt32(Purchases.Count);
                foreach (var entry in Purchases) {
                    WriteString(entry.orderId);
                    WriteString(entry.productId);
                    WriteString(entry.purchaseToken);
                    WriteInt32(0);
                }
            }

            protected override void ReadData()
            {
                Purchases.Clear();

                var count = ReadInt32();
                for (var i = 0; i < count; ++i)
                {
                    var entry = new PurchaseRecord();
                    entry.orderId = ReadString();
                    entry.productId = ReadString();
                    entry.purchaseToken = ReadString();
                    entry.responseCode = 0;
                    ReadInt32(); // 0
                    Purchases.Add(entry);
                }
            }

            #endregion

        }



        /// <summary>
        /// One purchase payload, read in this order: an Int32 response code, then the order id,
        /// product id and token strings. WriteData writes nothing.
        /// </summary>
        private class PurchaseRecord : SerializerBase
        {

            public string orderId;
            
            public string productId;
            
            public string purchaseToken;
        
            public int responseCode;

            public PurchaseRecord()
            {

            }
            
            public PurchaseRecord(string data)
            {
                LoadFromBase64(data);
            }

            #region Serialization

            protected override void WriteData()
            {

            }

            protected override void ReadData()
            {
                responseCode = ReadInt32();
                orderId = ReadString();
                productId = ReadString();
                purchaseToken = ReadString();
            }

            #endregion

        }

        /// <summary>
        /// Consume reply payload: an Int32 response code followed by the purchase token string.
        /// </summary>
        private class ConsumeResponseRecord : SerializerBase
        {

            public string token;
         
            public int responseCode;
            
            public ConsumeResponseRecord(string data)
            {
                LoadFromBase64(data);
            }

            #region Serialization

            protected override void WriteData()
            {

            }

            protected override void ReadData()
            {
                responseCode = ReadInt32();
                token = ReadString();
            }

            #endregion
        }

        /// <summary>
        /// Ties a product id to its purchase record. Purchase is null until OnBought succeeds,
        /// unless the request was built from a restored purchase.
        /// </summary>
        private class PendingRequest
        {
            public readonly string productId;
            public PurchaseRecord purchase;


            public PendingRequest(string productId)
            {
                this.productId = productId;
                purchase = null;
            }
        
            public PendingRequest(string productId, PurchaseRecord data)
            {
                this.productId = productId;
                purchase = data;
            }

            public BillingResult ToResult(bool ok, int status)
            {
                // Only statuses 0, 1 and 2 change the reason; for example, status 2 gives Api and
                // status 7 stays Other.
                var reason = BillingResult.ErrorCode.Other;

                switch (status)
                {
                    case ResultError:
                        reason = BillingResult.ErrorCode.Api;
                        break;
                    case ResultOk:
                        reason = BillingResult.ErrorCode.Ok;
                        break;
                    case ResultCancel:
                        reason = BillingResult.ErrorCode.Cancel;
                        break;
                }
                // The order id is null while no purchase is attached.
                return new BillingResult(productId, purchase == null ? null : purchase.orderId, ok, reason);
            }
        }
    }
}
