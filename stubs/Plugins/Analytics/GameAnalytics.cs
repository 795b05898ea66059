// Stand-in for the GameAnalytics Unity SDK (the old 0.x API: GA.API, GA_Settings, GA_SystemTracker, GA_Gui,
// GA_SpecialEvents, GA_Error). Nothing leaves the machine: each event is recorded in GA.Sent.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
    public static readonly List<string> Sent = new List<string>();

    public static GA_Settings SettingsGA
    {
        get { return (GA_Settings)Resources.Load("GameAnalytics/GA_Settings", typeof(GA_Settings)); }
    }

    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName) { Sent.Add("design " + eventName); }
            public static void NewEvent(string eventName, float value) { Sent.Add("design " + eventName + " = " + value); }
        }

        public static class Business
        {
            public static void NewEvent(string eventName, string currency, int amount) { Sent.Add("business " + eventName + " " + amount + " " + currency); }
        }

        public static class Error
        {
            public static void NewEvent(GA_Error.SeverityType severity, string message) { Sent.Add("error " + severity + " " + message); }
        }
    }
}

public class GA_Error
{
    public enum SeverityType { critical, error, warning, info, debug }
}

public class GA_Settings : ScriptableObject
{
    public string Build;
    public string GameKey;
    public string SecretKey;
    public string CustomArea;

    public void SetCustomArea(string customArea)
    {
        CustomArea = customArea;
    }
}

public class GA_SystemTracker : MonoBehaviour
{
    public static GA_SystemTracker GA_SYSTEMTRACKER;

    public bool UseForSubsequentLevels;
    public bool IncludeSystemSpecs;
    public bool IncludeSceneChange;
    public bool SubmitErrors;
    public int MaxErrorCount;
    public bool SubmitErrorStackTrace;
    public bool SubmitErrorSystemInfo;
    public bool SubmitFpsAverage;
    public bool SubmitFpsCritical;
    public int FpsCriticalThreshold;
    public int FpsCirticalSubmitInterval;
    public bool GuiEnabled;
    public bool GuiAllowScreenshot;
    public bool ErrorFoldOut;

    /// <summary>
    /// Awake only records this instance in GA_SYSTEMTRACKER, and no field here is read, so nothing
    /// is tracked or submitted, unlike the SDK's tracker, which acts on these settings.
    /// </summary>
    private void Awake()
    {
        GA_SYSTEMTRACKER = this;
    }
}

/// <summary>
/// An empty component in this stub: it draws and sends nothing.
/// </summary>
public class GA_Gui : MonoBehaviour
{
}

/// <summary>
/// An empty component in this stub: it sends no special events.
/// </summary>
public class GA_SpecialEvents : MonoBehaviour
{
}
