// Stand-in for the Java side of the billing plug-in, com.bravirex.billing.BillingProxy (Google Play in-app billing),
// reached through AndroidJavaClass. It sells the SKUs it is initialized with and answers unpaid: a purchase flow
// ends cancelled, unless a test's own call to ApproveNextPurchase lets the next purchase of that SKU go through.
// Answers go as UnitySendMessage sends them, to "_IngameBillingHandler" on a later frame, as base64 of the records
// the C# side reads (ints little-endian, strings as a UTF-8 byte count and bytes, -1 for null).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace com.bravirex.billing
{
    public static class BillingProxy
    {
        private const string Receiver = "_IngameBillingHandler";
        private const int ResultOk = 0;
        private const int ResultCancel = 1;

        private static readonly List<string> products = new List<string>();
        private static readonly Dictionary<string, string> owned = new Dictionary<string, string>();
        private static readonly List<string> approved = new List<string>();
        private static readonly Queue<KeyValuePair<string, string>> messages = new Queue<KeyValuePair<string, string>>();
        private static MessagePump pump;
        private static bool ready;
        private static int orders;

        // Only a test calls this: the next purchase of the SKU is paid for.
        public static void ApproveNextPurchase(string sku)
        {
            approved.Add(sku);
        }

        // A new connection to the store: it sells these SKUs ("a|b") and holds no purchases yet.
        public static void Initialize(string key, string skus)
        {
            products.Clear();
            products.AddRange(skus.Split('|'));
            owned.Clear();
            approved.Clear();
            messages.Clear();
            ready = true;
        }

        public static bool IsReady()
        {
            return ready;
        }

        // A product's details as ProductInfo's bytes; this store has no price list: every price reads 0 USD.
        public static byte[] GetProductInfo(string sku)
        {
            if (!products.Contains(sku))
            {
                return null;
            }
            return Record(w => { Write(w, sku); Write(w, null); Write(w, null); Write(w, null); Write(w, "USD"); w.Write(0); });
        }

        // Opens the purchase flow; false when it cannot (a SKU the store does not sell).
        public static bool BuyConsumable(string sku)
        {
            if (!products.Contains(sku))
            {
                Send("WriteLog", "WARNING|BillingProxy: unknown product " + sku);
                return false;
            }
            if (!approved.Remove(sku))
            {
                Send("BuyCallback", Record(w => { w.Write(ResultCancel); Write(w, null); Write(w, sku); Write(w, null); }));
                return true;
            }
            string orderId = "GPA." + (++orders).ToString("0000");
            string token = Guid.NewGuid().ToString("N");
            owned[token] = orderId + "|" + sku;
            Send("BuyCallback", Record(w => { w.Write(ResultOk); Write(w, orderId); Write(w, sku); Write(w, token); }));
            return true;
        }

        // Starts consuming an owned purchase; false when the token is not owned.
        public static bool ConsumePurchase(string token)
        {
            if (token == null || !owned.Remove(token))
            {
                return false;
            }
            Send("ConsumeCallback", Record(w => { w.Write(ResultOk); Write(w, token); }));
            return true;
        }

        // Sends the purchases owned and not yet consumed.
        public static bool LoadPurchases()
        {
            Send("LoadPurchasesCallback", Record(w =>
            {
                w.Write(owned.Count);
                foreach (KeyValuePair<string, string> purchase in owned)
                {
                    string[] order = purchase.Value.Split('|');
                    Write(w, order[0]); Write(w, order[1]); Write(w, purchase.Key); w.Write(0);
                }
            }));
            return true;
        }

        private static byte[] Record(Action<BinaryWriter> write)
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                write(writer);
            }
            return stream.ToArray();
        }

        private static void Write(BinaryWriter writer, string text)
        {
            if (text == null)
            {
                writer.Write(-1);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        private static void Send(string method, byte[] record)
        {
            Send(method, Convert.ToBase64String(record));
        }

        // UnitySendMessage: delivered on the next frame to the receiver found then.
        private static void Send(string method, string data)
        {
            messages.Enqueue(new KeyValuePair<string, string>(method, data));
            if (pump == null)
            {
                GameObject go = new GameObject("BillingProxy");
                UnityEngine.Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<MessagePump>();
            }
        }

        private class MessagePump : MonoBehaviour
        {
            private void Update()
            {
                for (int count = messages.Count; count > 0; count--)
                {
                    KeyValuePair<string, string> message = messages.Dequeue();
                    GameObject receiver = GameObject.Find(Receiver);
                    if (receiver != null)
                    {
                        receiver.SendMessage(message.Key, message.Value);
                    }
                }
            }
        }
    }
}
