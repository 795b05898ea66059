/*
 * Persistent component that receives billing events as strings and hands each one to the matching
 * BillingCallbacks method.
 */
using UnityEngine;

namespace Tools.Billing
{
	internal class BillingCallbackComponent : MonoBehaviour 
	{
        Core.IngameBilling.BillingCallbacks billingCallbacks;

        public static BillingCallbackComponent Create(Core.IngameBilling.BillingCallbacks callbacks)
        {
            // The object has a fixed name and survives scene loads, so it can be found by that
            // name for the whole session.
            GameObject go = new GameObject("_IngameBillingHandler");
            DontDestroyOnLoad(go);

            BillingCallbackComponent component = go.AddComponent<BillingCallbackComponent>();
            component.billingCallbacks = callbacks;

            return component;
        }

        public void BuyCallback(string data)
        {
            this.billingCallbacks.ForwardBuy(data);
        }

        public void ConsumeCallback(string data)
        {
            this.billingCallbacks.ForwardConsume(data);
        }

        public void LoadPurchasesCallback(string data)
        {
            this.billingCallbacks.ForwardLoad(data);
        }

        public void WriteLog(string data)
        {
            this.billingCallbacks.HandleLog(data);
        }
    }    
}
