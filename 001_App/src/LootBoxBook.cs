/*
 * Holds loot box definitions and looks them up by type. The first lookup builds a type-keyed
 * dictionary and reuses it from then on. GetTypes returns the distinct keys of that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootBoxBook : ScriptableObject
{
    public List<LootBoxInfo> Items = new List<LootBoxInfo>();
    private Dictionary<string, LootBoxInfo> _ItemsByType;
    public static LootBoxInfo GetByType(string type)
    {
        return LootBoxBook.Instance().FindByType(type);
    }

    public LootBoxInfo FindByType(string type)
    {
        ReorgItems();
        LootBoxInfo a_lootboxinfo;
        if (!string.IsNullOrEmpty(type) && _ItemsByType.TryGetValue(type, out a_lootboxinfo))
        {
            return a_lootboxinfo;
        }
        // Null, empty and unknown types all return null without logging.
        return null;
    }

    private void ReorgItems()
    {
        if (_ItemsByType == null)
        {
            _ItemsByType = new Dictionary<string, LootBoxInfo>();
            foreach (var item in Items)
            {
                // If two entries share a type, the later one replaces the earlier.
                _ItemsByType[item.Type] = item;
            }
        }
    }

    public List<string> GetTypes()
    {
        ReorgItems();
        // A copy of the keys is returned, so callers can change it without affecting the index.
        return new List<string>(_ItemsByType.Keys);
    }

    private static LootBoxBook _Instance;
    public static LootBoxBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (LootBoxBook) Resources.Load("Books/LootBoxBook", typeof(LootBoxBook));
        }
        return _Instance;
    }
}
