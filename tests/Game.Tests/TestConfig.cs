using System.Collections.Generic;
using System.Reflection;
using App;

namespace Game.Tests
{
    internal static class TestConfig
    {
        // Sets (or with null removes) one of GameConfig's loaded settings, for a test that points a key at itself;
        // returns the value it had.
        internal static string Set(string key, string value)
        {
            string old = GameConfig.GetRaw(key);
            Dictionary<string, string> settings = (Dictionary<string, string>)typeof(GameConfig).GetField("settings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            settings.Remove(key);
            if (value != null)
            {
                settings[key] = value;
            }
            return old;
        }
    }
}
