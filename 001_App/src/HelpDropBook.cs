/*
 * Holds help-drop definitions and looks them up by type. The type-keyed dictionary is cleared and
 * rebuilt from Items on every FindByType and GetTypes call, so edits to the list show up at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelpDropBook : ScriptableObject
{
    private Dictionary<string, HelpDropInfo> _ItemsByType = new Dictionary<string, HelpDropInfo>();

    public List<HelpDropInfo> Items = new List<HelpDropInfo>();
    private static HelpDropBook _Instance;
    public static HelpDropInfo GetByType(string type)
    {
        return Instance().FindByType(type);
    }

    public HelpDropInfo FindByType(string type)
    {
        ReorgItems();
        HelpDropInfo a_helpdrop_info;
        if (!string.IsNullOrEmpty(type) && _ItemsByType.TryGetValue(type, out a_helpdrop_info))
        {
            return a_helpdrop_info;
        }
        return null;
    }

    private void ReorgItems()
    {
        _ItemsByType.Clear();
        foreach(var item in Items)
        {
            // If two items share a type, the later one overwrites the earlier.
            _ItemsByType[item.Type] = item;
        }
    }

    public List<string> GetTypes()
    {
        ReorgItems();
        // Returns a new list, so duplicate types appear only once and the caller can change it
        // without touching the index.
        return new List<string>(_ItemsByType.Keys);
    }

    public static HelpDropBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (HelpDropBook) Resources.Load("Books/HelpDropBook", typeof(HelpDropBook));
        }
        return _Instance;
    }
}
