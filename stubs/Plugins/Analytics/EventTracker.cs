// Stand-in for the event-tracking SDK behind EventTracker (Flurry-style sessions, events and timed events).
// Nothing leaves the machine: each call is recorded in EventTracker.Sent.
using System.Collections.Generic;
using System.Linq;

public static class EventTracker
{
    public static readonly List<string> Sent = new List<string>();

    private static string Describe(string eventName, Dictionary<string, string> parameters)
    {
        return eventName + (parameters == null ? string.Empty : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
    }

    public static void Init() { Sent.Add("session start"); }
    public static void PauseEvent() { Sent.Add("session pause"); }
    public static void LogPageview() { Sent.Add("pageview"); }
    public static void LogEvent(string eventName) { Sent.Add("event " + eventName); }
    public static void LogEvent(string eventName, Dictionary<string, string> parameters) { Sent.Add("event " + Describe(eventName, parameters)); }
    public static void StartEvent(string eventName) { Sent.Add("start " + eventName); }
    public static void StartEvent(string eventName, Dictionary<string, string> parameters) { Sent.Add("start " + Describe(eventName, parameters)); }
    public static void StopEvent(string eventName, Dictionary<string, string> parameters) { Sent.Add("stop " + Describe(eventName, parameters)); }
}
