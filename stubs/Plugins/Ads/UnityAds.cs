// Stand-in for the Unity Ads SDK (1.x) under the game's Advertisement facade: the mediator Engine, UnityAds
// and ShowResult. No ad network is reached: an initialized engine is ready to show in any zone, and a shown ad
// stays on screen until the viewer's side (a test) ends it with Engine.Instance.EndShow(result). The facade
// and its ShowOptions are the game's own (Assembly-CSharp), so Show reads the options' result callback by name.
using System;
using System.Reflection;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public static class UnityAds
    {
        // Advertisement.DebugLevel bits: ERROR 1, WARNING 2, INFO 4, DEBUG 8.
        internal static int logLevel = 1 | 2 | 4;

        public static void setLogLevel(Enum level)
        {
            logLevel = Convert.ToInt32(level);
        }
    }

    public class Engine
    {
        public static Engine Instance { get; private set; } = new Engine();

        private Action<ShowResult> showing;

        public bool isInitialized { get; private set; }
        public bool showSubOffer { get; set; }

        // The viewer's side (not SDK API): a fresh engine, as after the app restarts.
        public static void Reset()
        {
            Instance = new Engine();
        }

        public void Initialize(string appId, bool testMode)
        {
            isInitialized = true;
            if ((UnityAds.logLevel & 4) != 0)
            {
                Debug.Log("UnityAds: initialized game " + appId + (testMode ? " in test mode" : ""));
            }
        }

        public bool isReady(string zoneId)
        {
            return isInitialized && showing == null;
        }

        public bool isShowing()
        {
            return showing != null;
        }

        public void Show(string zoneId, object options)
        {
            MethodInfo getCallback = options == null ? null : options.GetType().GetMethod("GetResultCallback");
            Action<ShowResult> callback = getCallback == null ? null : (Action<ShowResult>)getCallback.Invoke(options, null);
            if (!isReady(zoneId))
            {
                if ((UnityAds.logLevel & 1) != 0)
                {
                    Debug.LogError("UnityAds: cannot show zone " + zoneId + ": " + (isInitialized ? "an ad is showing" : "not initialized"));
                }
                if (callback != null)
                {
                    callback(ShowResult.Failed);
                }
                return;
            }
            showing = callback ?? (result => { });
        }

        // The viewer's side (not SDK API): the ad on screen ends, finished, skipped or failed.
        public void EndShow(ShowResult result)
        {
            Action<ShowResult> callback = showing;
            showing = null;
            callback(result);
        }
    }
}
