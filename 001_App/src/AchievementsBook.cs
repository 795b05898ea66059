/*
 * Holds the achievement definitions, sorted once when first loaded, and looks them up by type
 * string. Instance loads the asset and sorts it. FindByType builds a type-keyed dictionary on its
 * first call and reuses it after that, so later changes to Items are not indexed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsBook : ScriptableObject
{
    public List<AchievementInfo> Items = new List<AchievementInfo>();
    private Dictionary<string, AchievementInfo> _ItemsByType;
    public AchievementInfo FindByType(string type)
    {
        if (_ItemsByType == null)
        {
            _ItemsByType = new Dictionary<string, AchievementInfo>();
            foreach (var item in Items)
            {
                // Plain assignment means that if two items share a type, the later one in the list
                // wins.
                _ItemsByType[item.Type] = item;
            }
        }
        AchievementInfo a_achievement_info;
        if (!string.IsNullOrEmpty(type) && _ItemsByType.TryGetValue(type, out a_achievement_info))
        {
            return a_achievement_info;
        }
        return null;
    }

    public static AchievementInfo GetByType(string a_type)
    {
        // Null or empty types return null here without loading the asset.
        return !string.IsNullOrEmpty(a_type) ? Instance().FindByType(a_type) : null;
    }

    public void SortItems()
    {
        Items.Sort(delegate(AchievementInfo left, AchievementInfo right)
        {
            // Items are ordered by Order first, then by Type. For example, (2,"b"), (1,"c"),
            // (1,"a") becomes (1,"a"), (1,"c"), (2,"b").
            return left.Order != right.Order ? left.Order.CompareTo(right.Order) : left.Type.CompareTo(right.Type);
        });
    }

    private static AchievementsBook _Instance;
    public static AchievementsBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (AchievementsBook) Resources.Load("Books/AchievementsBook", typeof(AchievementsBook));
            _Instance.SortItems();
        }
        return _Instance;
    }
}
