/*
 * Forwards analytics calls to a static Java proxy class through Unity's JNI wrapper. Each public
 * Track method runs a one-time tracker setup on first use. It then calls a private Send method,
 * which passes its arguments to the proxy's static method of the same name. The proxy class is
 * looked up lazily once and cached. If that lookup failed, every Send does nothing.
 */
using UnityEngine;
namespace Core {
	/**
	 * Класс отвечающий за работу с сервисом google analytics
	 */
	internal static class AnalyticsBridge {
		
		/// <summary>
		/// The Track methods set this after the first Initialize attempt, whether or not that
		/// attempt threw, so a failed setup is not retried.
		/// </summary>
		private static bool initialized = false;
		/// <summary>
		/// Set before the class lookup, so a failed lookup is not retried and proxyClass stays
		/// null.
		/// </summary>
		private static bool proxyLoaded = false;
		private static AndroidJavaClass proxyClass;

		/**
		 * Logs a crash with GoogleAnalytics
		 * @param message The exception to log
		 * @param fatal if true this is a fatal exception, 
		 * causing the app to end
		 */
		public static void ReportException(string message, bool fatal) {
			if (string.IsNullOrEmpty(message)) {
				return;
			}
			// Messages longer than 100 characters are cut to 97 characters plus "...", exactly 100
			// in all. For example, a 150-character message loses its last 53 characters before the
			// dots are added.
			if (message.Length > 100) {
				message = message.Substring(0, 97) + "...";
			}
			// The fatal flag travels to Java as an integer: 1 for fatal, 0 otherwise.
			SendException(message, !fatal ? 0 : 1);
		}

		public static void TrackPurchaseItem(string transactionId, string name, string sku, string category, double price, int quantity, string currencyCode) {
			if (!initialized) {
				Initialize();
				initialized = true;
			}
			SendPurchaseItem(transactionId, name, sku, category, price, quantity, currencyCode);
		}

		public static void TrackPurchaseTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping, string currencyCode) {
			if (!initialized) {
				Initialize();
				initialized = true;
			}
			SendPurchaseTransaction(transactionId, affiliation, revenue, tax, shipping, currencyCode);
		}

		public static void TrackEventWithLabelAndValue(string category, string action, string label, long value) {
			if (!initialized) {
				Initialize();
				initialized = true;
			}
			SendEventWithLabelAndValue(category, action, label, value);
		}

		public static void TrackEventWithLabel(string category, string action, string label) {
			if (!initialized) {
				Initialize();
				initialized = true;
			}
			SendEventWithLabel(category, action, label);
		}

		public static void TrackEvent(string category, string action) {
			if (!initialized) {
				Initialize();
				initialized = true;
			}
			SendEvent(category, action);
		}

		public static void TrackScreen(string screen) {
			if (!initialized) {
				Initialize();
				initialized = true;
			}
			// Unlike the purchase and event methods, this one logs a failure of the proxy call
			// instead of letting it reach the caller.
			try {
				SendScreen(screen);
			} catch (System.Exception exception) {
				Debug.LogException(exception);
			}
		}

		public static void TrackInterval(string category, string name, long interval) {
			if (!initialized) {
				Initialize();
				initialized = true;
			}
			try {
				SendInterval(category, name, interval);
			} catch (System.Exception exception) {
				Debug.LogException(exception);
			}
		}

		private static void Initialize() {
			if (initialized) {
				return;
			}
			try {
				// The result is discarded. The call only makes the locator resolve and cache
				// whether the games service class exists before the tracker is set up.
				GamesServiceLocator.IsAvailable();
				// The tracker id comes from the config for the platform's resolved suffix. Any
				// exception from the config or the proxy is logged, and setup is abandoned.
				InitTracker(global::App.GameConfig.GetGoogleAnalyticsTrackerId(PlatformTarget.DefaultInstance.ResolvedSuffix), global::App.GameConfig.GoogleAnalyticsDispatchPeriod(), Screen.dpi, global::App.GameConfig.IsAdvertisingIdEnabled(PlatformTarget.DefaultInstance));
			} catch (System.Exception exception) {
				Debug.LogException(exception);
			}
		}

		private static void InitTracker(string trackerId, int dispatchPeriod, float dpi, bool advertisingIdEnabled) {
			// Proxy() returns null when the Java class could not be created, which makes this and
			// every other Send method a no-op.
			if (Proxy() != null) {
				Proxy().CallStatic("InitTracker", new object[] {
					trackerId,
					dispatchPeriod,
					dpi,
					advertisingIdEnabled
				});
			}
		}

		private static void SendPurchaseItem(string transactionId, string name, string sku, string category, double price, int quantity, string currencyCode) {
			if (Proxy() != null) {
				Proxy().CallStatic("SendPurchaseItem", new object[] {
					transactionId,
					name,
					sku,
					category,
					price,
					quantity,
					currencyCode
				});
			}
		}

		private static void SendPurchaseTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping, string currencyCode) {
			if (Proxy() != null) {
				Proxy().CallStatic("SendPurchaseTransaction", new object[] {
					transactionId,
					affiliation,
					revenue,
					tax,
					shipping,
					currencyCode
				});
			}
		}

		private static void SendException(string message, int fatal) {
			if (Proxy() != null) {
				Proxy().CallStatic("SendException", new object[] {
					message,
					fatal
				});
			}
		}

		private static void SendEvent(string category, string action) {
			if (Proxy() != null) {
				Proxy().CallStatic("SendEvent", new object[] {
					category,
					action
				});
			}
		}

		private static void SendEventWithLabel(string category, string action, string label) {
			if (Proxy() != null) {
				Proxy().CallStatic("SendEventWithLabel", new object[] {
					category,
					action,
					label
				});
			}
		}

		private static void SendEventWithLabelAndValue(string category, string action, string label, long value) {
			if (Proxy() != null) {
				Proxy().CallStatic("SendEventWithLabelAndValue", new object[] {
					category,
					action,
					label,
					value
				});
			}
		}

		private static void SendScreen(string screen) {
			if (Proxy() != null) {
				Proxy().CallStatic("SendScreen", new object[] { screen });
			}
		}

		private static void SendInterval(string category, string name, long interval) {
			if (Proxy() != null) {
				Proxy().CallStatic("SendInterval", new object[] {
					category,
					name,
					interval
				});
			}
		}

		/// <summary>
		/// Creates the AndroidJavaClass on the first call only. Later calls return the cached
		/// reference, or null if creation threw.
		/// </summary>
		static AndroidJavaClass Proxy() {
			if (!proxyLoaded) {
				proxyLoaded = true;
				try {
					proxyClass = new AndroidJavaClass(
						"com.bravirex.ga.GoogleAnalitycsProxy");
				} catch (System.Exception exception) {
					Debug.LogException(exception);
				}
			}
			return proxyClass;
		}
	}
}
