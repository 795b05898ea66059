/*
 * Static front end for in-app billing. Init creates one AndroidBillingService and a persistent
 * callback component, and LoadSkus then keeps checking IsSupported and connects once it is true.
 * BuySku2 allows only one pending purchase at a time and remembers its SKU and callback. The
 * service receives OnPurchaseDone, which passes each result to the global callback and also to the
 * pending purchase's callback when the SKU matches. BillingCallbacks forwards string data from the
 * callback component to the service.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App;
using Backends;


namespace Core
{
    public static class IngameBilling
    {
        static Action<BillingResult> onPurchaseDone_global;

        static IBillingStore instance;
        static string purchasingSku;
        static Action<BillingResult> onPurchaseDone;

        public static void Init(string[] skus, List<ProductInfo> managedSkus, Action<BillingResult> onPurchaseDone, Action<string/*Sku*/, bool/*Success*/> onSkuPurchaseFinished, List<string> productIdsToConsume)
        {
            // Only a call made while no service exists does anything; later calls are ignored,
            // callbacks included.
            if (instance == null)
            {
                IngameBilling.onPurchaseDone_global = onPurchaseDone;

                IngameBilling.onPurchaseDone = null;
                purchasingSku = null;

                Tools.Billing.BillingCallbackComponent.Create(new BillingCallbacks());

                instance = new AndroidBillingService(skus, OnPurchaseDone);

                LoadSkus();
            }
        }
            
        /// <summary>
        /// Calls itself again from a tween's OnComplete until IsSupported is true, with no limit on
        /// the number of retries.
        /// </summary>
        static void LoadSkus()
        {
            if (IsSupported() == false)
            {
                Tween.Prepare(new EmptyGeometryBase(), 0.5f, 0f, 1f).OnComplete(LoadSkus);
            }
            else
            {
                Connect();
            }
        }

        static void Connect()
        {
            if (instance != null)
            {
                instance.Connect();
            }
        }

        public static bool IsReady
        {
            get { return (instance != null && instance.IsReady); }
        }

        public static void ClearPending()
        {
            purchasingSku = null;
        }

        static void OnPurchaseDone(BillingResult result)
        {
            Action<BillingResult> _onPurchaseDone = null;

            // Only a result for the pending SKU uses up the per-call callback; a result for any
            // other SKU goes to the global callback alone.
            if (onPurchaseDone != null && purchasingSku == result.Sku)
            {
                // The pending state is cleared before any callback runs, so a callback may start
                // the next purchase.
                _onPurchaseDone = onPurchaseDone;
                onPurchaseDone = null;
                purchasingSku = null;
            }

            if (onPurchaseDone_global != null)
            {
                onPurchaseDone_global(result);
            }

            if (_onPurchaseDone != null)
            {
                _onPurchaseDone(result);
            }
        }
            
        public static bool IsSupported()
        {
            return (instance != null && instance.IsSupported);
        }
            
        public static ProductInfo GetProduct(string sku)
        {
            return (instance == null) ? null : instance.GetProduct(sku);
        }

        /// <summary>
        /// Fails with ErrorCode.Other and a random token when there is no service or another
        /// purchase is pending, and delivers that failure from a tween's OnComplete rather than
        /// within this call. A rejected call leaves the pending callback in place.
        /// </summary>
        public static void BuySku2(string sku, Action<BillingResult> onPurchaseDone)
        {
            DebugLog.LogDebug("IngameBilling:BuySku(" + sku + ")");

            if (instance == null || purchasingSku != null)
            {
                // onPurchaseDone here is the parameter, which hides the static field of the same
                // name, so only this caller receives the failure.
                Tween.Prepare(new EmptyGeometryBase(), 0.1f, 0f, 1f).OnComplete(delegate() {
                    if (onPurchaseDone != null)
                    {
                        onPurchaseDone(new BillingResult(sku, Guid.NewGuid().ToString(), false, BillingResult.ErrorCode.Other));
                    }
                });
            }
            else
            {
                IngameBilling.onPurchaseDone = onPurchaseDone;
                purchasingSku = sku;

                instance.BuySku(sku);
            }
        }

        public static void ConsumeSku(string purchaseToken)
        {
            if (instance != null)
            {
                instance.ConsumeSku(purchaseToken);
            }
        }

        public class BillingCallbacks
        {
            internal BillingCallbacks()
            {
            }

            public void ForwardBuy(string data)
            {
                IngameBilling.instance.OnBought(data);
            }

            public void ForwardConsume(string data)
            {
                IngameBilling.instance.OnConsumed(data);
            }

            public void ForwardLoad(string data)
            {
                IngameBilling.instance.OnPurchasesLoaded(data);
            }

            /// <summary>
            /// Expects "MODE|message": "WARNING|low stock" logs "low stock" as a warning. The whole
            /// string is logged at debug level when there is no '|', when '|' is at index 0, or
            /// when the mode is unknown. Null or empty input is ignored.
            /// </summary>
            public void HandleLog(string data)
            {
                if (!String.IsNullOrEmpty(data))
                {
                    int indexOfSeparator = data.IndexOf('|');
                    if (indexOfSeparator > 0)
                    {
                        string mode = data.Substring(0, indexOfSeparator);
                        string message = data.Substring(indexOfSeparator + 1);

                        if (mode == "DEBUG")
                        {
                            DebugLog.LogDebug(message);
                        }
                        else if (mode == "WARNING")
                        {
                            DebugLog.LogWarning(message);
                        }
                        else if (mode == "ERROR")
                        {
                            DebugLog.LogError(message);
                        }
                        else
                        {
                            DebugLog.LogDebug(data);
                        }
                    }
                    else
                    {
                        DebugLog.LogDebug(data);
                    }
                }
            }
        }
    }
}
