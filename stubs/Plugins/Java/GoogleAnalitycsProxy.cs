// Stand-in for the Java side of the Google Analytics plug-in (com.bravirex.ga.GoogleAnalitycsProxy), reached by
// Core.AnalyticsBridge through AndroidJavaClass. Nothing leaves the machine: each hit is recorded in Sent as
// "Method(arg, arg, ...)", with the tracker it was set up with in TrackerId.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.bravirex.ga
{
    public static class GoogleAnalitycsProxy
    {
        public static readonly List<string> Sent = new List<string>();
        public static string TrackerId;

        private static void Record(string method, params object[] args)
        {
            Sent.Add(method + "(" + string.Join(", ", args.Select(a => System.Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
        }

        public static void InitTracker(string trackerId, int dispatchPeriod, float dpi, bool advertisingIdEnabled)
        {
            TrackerId = trackerId;
            Record("InitTracker", trackerId, dispatchPeriod, dpi, advertisingIdEnabled);
        }

        public static void SendPurchaseItem(string transactionId, string name, string sku, string category, double price, int quantity, string currencyCode) { Record("SendPurchaseItem", transactionId, name, sku, category, price, quantity, currencyCode); }
        public static void SendPurchaseTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping, string currencyCode) { Record("SendPurchaseTransaction", transactionId, affiliation, revenue, tax, shipping, currencyCode); }
        public static void SendException(string message, int fatal) { Record("SendException", message, fatal); }
        public static void SendEvent(string category, string action) { Record("SendEvent", category, action); }
        public static void SendEventWithLabel(string category, string action, string label) { Record("SendEventWithLabel", category, action, label); }
        public static void SendEventWithLabelAndValue(string category, string action, string label, long value) { Record("SendEventWithLabelAndValue", category, action, label, value); }
        public static void SendScreen(string screen) { Record("SendScreen", screen); }
        public static void SendInterval(string category, string name, long interval) { Record("SendInterval", category, name, interval); }
    }
}
