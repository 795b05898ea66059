/*
 * Holds mission bonus definitions, plus a separate list of random bonus entries that is not read
 * in this class. FindByType builds a type-keyed dictionary on its first call, and ResetIndex
 * discards that dictionary so the next lookup rebuilds it from the current Items.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionBonusBook : ScriptableObject
{
    public List<MissionBonusInfo> Items = new List<MissionBonusInfo>();
    public List<RandomBonusInfo> RandomBonuses = new List<RandomBonusInfo>();
    public static MissionBonusInfo GetByType(string a_type)
    {
        return Instance().FindByType(a_type);
    }
    public MissionBonusInfo FindByType(string a_type)
    {
        if (_ItemsByType == null)
        {
            _ItemsByType = new Dictionary<string, MissionBonusInfo>();
            foreach (var item in Items)
            {
                // Items with a null or empty type are left out of the index and can never be
                // found.
                if (!string.IsNullOrEmpty(item.Type))
                {
                    // If two items share a type, the later one in the list wins.
                    _ItemsByType[item.Type] = item;
                }
            }
        }
        MissionBonusInfo mission_bonus_info;
        // The empty check also means a null or empty query returns null rather than being looked
        // up.
        if (!string.IsNullOrEmpty(a_type) && _ItemsByType.TryGetValue(a_type, out mission_bonus_info))
        {
            return mission_bonus_info;
        }
        return null;
    }

    private Dictionary<string, MissionBonusInfo> _ItemsByType;
    private static MissionBonusBook _Instance;
    public static MissionBonusBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (MissionBonusBook) Resources.Load("Books/MissionBonusBook", typeof(MissionBonusBook));
        }
        return _Instance;
    }

    public void ResetIndex()
    {
        _ItemsByType = null;
    }
}
