// Stand-in for the analytics client SDK that AnalyticsService sends design events to when AllowInfinario is
// set. Nothing leaves the machine: each event is recorded in Sent.
using System.Collections.Generic;
using System.Linq;

public class GameAnalyticsClient
{
    public static readonly List<string> Sent = new List<string>();

    private readonly string clientId;
    private string userId;

    public GameAnalyticsClient(string clientId)
    {
        this.clientId = clientId;
    }

    private void Record(string text)
    {
        Sent.Add(clientId + "/" + userId + ": " + text);
    }

    private static string Describe(Dictionary<string, string> properties)
    {
        return "{" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }

    public void SetCustomUserId(string customUserId) { userId = customUserId; }
    public void SendDesignEvent(string eventName) { Record(eventName); }
    public void SendDesignEventWithDictionary(string eventName, Dictionary<string, string> properties) { Record(eventName + " " + Describe(properties)); }
    public void SendDesignEventWithDictionary(Dictionary<string, string> properties) { Record(Describe(properties)); }
}
