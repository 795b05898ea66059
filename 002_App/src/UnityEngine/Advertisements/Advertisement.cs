using System;

namespace UnityEngine.Advertisements {
    /// <summary>
    /// Contains all classes and forwards all calls to the mediator class which is singleton.
    /// </summary>
    public static class Advertisement {
		/// <summary>
		/// Every value except NONE is a single bit, so levels combine with |.
		/// </summary>
		public enum DebugLevel {
			NONE = 0,
			ERROR = 1,
			WARNING = 2,
			INFO = 4,
			DEBUG = 8
		}

	    /// <summary>
	    /// Debug builds add DEBUG to the warning, error and info levels.
	    /// </summary>
	    private static DebugLevel _debugLevel = Debug.isDebugBuild ? 
			DebugLevel.WARNING | DebugLevel.ERROR | DebugLevel.INFO | DebugLevel.DEBUG :
			DebugLevel.WARNING | DebugLevel.ERROR | DebugLevel.INFO;

		public static DebugLevel GetDebugLevel()
		{
			return _debugLevel;
		}

		public static void SetDebugLevel(DebugLevel value)
		{
			// The level is stored locally and also forwarded to UnityAds.
			_debugLevel = value;
			UnityAds.setLogLevel (_debugLevel);
		}

        /// <summary>
        /// True only in the editor and on iOS and Android players. IsSupported instead reports
        /// whether the engine has finished initializing.
        /// </summary>
        public static bool IsSupportedPlatform()
        {
			return Application.isEditor ||
			       Application.platform == RuntimePlatform.IPhonePlayer ||
			       Application.platform == RuntimePlatform.Android;
        }

		public static bool IsSupported()
		{
			return Engine.Instance.isInitialized;
		}

		/// <summary>
		/// Set game ID that you received from Editor and enable or disable test ads.
		/// </summary>
		/// <param name="appId">Game id.</param>
		/// <param name="testMode">Enable or disable test ads.</param>
		public static void Initialize(string appId, bool testMode = false) {
			Engine.Instance.Initialize(appId, testMode);
		}

		/// <summary>
		/// Optionally define which ad zone to show and register a delegate for receiving callbacks about shows.
		/// Callback is invoked only when user finishes an ad.
		/// </summary>
		/// <param name="zoneId">Zone id from Editor.</param>
		/// <param name="options">ShowOptions instance that contains delegate.</param>
		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Engine.Instance.Show(zoneId, options);
		}

		public static bool IsDebugMode()
		{
			return Engine.Instance.showSubOffer;
		}

		public static void SetDebugMode(bool value)
		{
			Engine.Instance.showSubOffer = value;
		}

		/// <summary>
		///	Check whether the ads for default zone are ready to be shown.
		/// </summary>
		/// <returns>Boolean value representing ads for the default zone are ready.</returns>
		public static bool isReady(string zoneId = null) {
			return Engine.Instance.isReady(zoneId);
		}
		
		/// <summary>
		/// Check whether ad is currently showing.
		/// </summary>
		/// <returns>Boolean value representing whether ad is currently showing.</returns>
		public static bool IsShowing() {
			return Engine.Instance.isShowing();
		}

	    private static bool _gdprForbidden;

	    public static bool IsInitialized()
	    {
		    // Returns the flag last passed to SetInitialized, which is false until then.
		    return _gdprForbidden;
	    }

	    public static void SetInitialized(bool value)
	    {
		    _gdprForbidden = value;
	    }
	}
}
