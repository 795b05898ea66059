/*
 * Tunable values stored in a ScriptableObject asset and read by string key. ParameterInfo holds
 * one entry with a value of each kind; the getters here read the values directly and not the Has
 * flags. ParametersBook loads once from Resources and indexes entries by Type on first lookup. Its
 * static getters return the caller's default when the key is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ParameterInfo
{
    public string Type;
    public bool Bool;
    public bool HasCurve;
    public bool HasBool;
    public bool HasFloat;
    public bool HasInt;
    public int Int;
    public AnimationCurve Curve;
    public float Float;
}

public class ParametersBook :
    ScriptableObject
{
    public List<ParameterInfo> Infos;
    private static ParametersBook instance;
    private Dictionary<string, ParameterInfo> cache;

    public ParametersBook()
    {
        // Gives a newly created asset an empty list.
        Infos = new List<ParameterInfo>();
    }

    public static ParametersBook GetInstance()
    {
        if (instance == null)
        {
            instance = (ParametersBook)Resources.Load("Books/ParametersBook", typeof(ParametersBook));
        }
        return instance;
    }

    public ParameterInfo GetInfo(string key)
    {
        if (cache == null)
        {
            // create cache
            cache = new Dictionary<string, ParameterInfo>();
            foreach (var parameter in Infos)
            {
                if (parameter.Type != null)
                {
                    // Entries without a Type are skipped, and with duplicate keys the last entry
                    // wins.
                    cache[parameter.Type] = parameter;
                }
            }
        }
        ParameterInfo info;
        cache.TryGetValue(key, out info);
        return info;
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        var info = GetInstance().GetInfo(key);
        return ((info == null) ? defaultValue : info.Int);
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        var info = GetInstance().GetInfo(key);
        return ((info == null) ? defaultValue : info.Float);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        var info = GetInstance().GetInfo(key);
        return ((info == null) ? defaultValue : info.Bool);
    }

    public static AnimationCurve GetCurve(string key)
    {
        return GetInstance().GetInfo(key).Curve;
    }

    public void ClearCache()
    {
        // The next GetInfo call rebuilds the index from Infos.
        cache = null;
    }
}
