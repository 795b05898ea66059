/*
 * Loads the AI tuning values from one of two resource assets and keeps a capped in-memory debug
 * log. CurrentValues picks the debug asset in the editor and the release asset elsewhere, and
 * caches the result in a static field. Log checks that cached flag before recording anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIBook : ScriptableObject
{
    public AIBookValues Values = new AIBookValues();
    private static AIBookValues _Aggregated;
    public static AIBook LoadRelease()
    {
        return (AIBook) Resources.Load("Books/AIBook", typeof(AIBook));
    }

    public static AIBook LoadDebug()
    {
        return (AIBook) Resources.Load("Books/AIBookDebug", typeof(AIBook));
    }

    public static AIBookValues CurrentValues()
    {
        // The first call decides which asset is used, and that choice holds for the rest of the
        // session.
        return _Aggregated ?? (_Aggregated = !Platform.IsEditor() ? LoadRelease().Values : LoadDebug().Values);
    }

	// Editor debug helper
    private static readonly List<string> _EditorDebugList = new List<string>();
    public static string logText = "";
    public static void Log(string a_string)
    {
        if (CurrentValues().EditorDebugLog)
        {
            // Once the list holds more than 200 entries, the ten oldest are dropped before the new
            // one is added. For example, at 201 entries a call trims to 191 and then adds one,
            // giving 192, so the list never grows past 201.
            if (_EditorDebugList.Count > 200)
            {
                _EditorDebugList.RemoveRange(0, 10);
            }
            _EditorDebugList.Add(a_string);
            // The whole text is rebuilt with newline separators on every call, so logText always
            // matches the list.
            logText = string.Join("\n", _EditorDebugList.ToArray());
        }
    }

    public static void ClearLog()
    {
        _EditorDebugList.Clear();
        logText = "";
    }
}
