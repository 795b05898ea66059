/*
 * Singleton ScriptableObject that finds layout entries by Type. On the first lookup after creation
 * or after ClearCache, each entry with a Type receives its text asset, loaded from Resources under
 * "Lala/" plus the Type, through SetContent. SetContent also drops the entry's stored parse
 * result, so clearing the cache makes every entry start again from fresh text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Expressions;

public class LayoutBook :
    ScriptableObject
{
    public List<LayoutInfo> Infos = new List<LayoutInfo>();
    private static LayoutBook instance;
    private Dictionary<string, LayoutInfo> cache;

    public static LayoutBook GetInstance()
    {
        if (instance == null)
        {
            instance = (LayoutBook)Resources.Load("Books/LayoutBook", typeof(LayoutBook));
        }
        return instance;
    }

    public LayoutInfo GetInfo(string type)
    {
        if (cache == null)
        {
            cache = new Dictionary<string, LayoutInfo>();
            foreach (var layout in Infos)
            {
                if (layout.Type != null)
                {
                    layout.SetContent(((TextAsset)Resources.Load("Lala/" + layout.Type)).text);
                    cache[layout.Type] = layout;
                }
            }
        }
        LayoutInfo info;
        // Unknown types leave info null.
        cache.TryGetValue(type, out info);
        return info;
    }

    public void ClearCache()
    {
        cache = null;
    }
}
