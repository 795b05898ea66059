/*
 * Holds item definitions, looked up by type string. It also keeps a pool of "bonus_" items for
 * random picks. The first lookup builds both the dictionary and the bonus list in one pass. The
 * static shortcuts resolve well-known type names through the same lookup, and each logs an error
 * when the item is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemsBook : ScriptableObject
{
    public const string XpType = "xp";
    public const string DonateType = "donate";
    public const string MoneyType = "money";
    public const string LootBoxType = "loot_box";
    public const string GiftBoxType = "gift_box";
    public const string WeaponsFactoryType = "weapons_factory";
    public const string AdsBlockType = "ads_block";
	public static readonly IReadOnlyList<string> SymbolTypes = new ReadOnlyList<string>(new string[] { 
		"item_symbol_sniper", 
		"item_symbol_fighter", 
		"item_symbol_tank", 
		"item_symbol_support"});
	
    public List<ItemInfo> Items = new List<ItemInfo>();
    private Dictionary<string, ItemInfo> _ItemsByType;
    public static ItemInfo GetByType(string type)
    {
        return ItemsBook.Instance().FindByType(type);
    }

    public ItemInfo FindByType(string type)
    {
        ReorgItems();
        ItemInfo a_iteminfo;
        if (!string.IsNullOrEmpty(type) && _ItemsByType.TryGetValue(type, out a_iteminfo))
        {
            return a_iteminfo;
        }
        // A null, empty or unknown type all reach this point and log an error before returning
        // null.
        Debug.LogError("ItemsBook:GetByType (" + type + ") not found!");
        return null;
    }
	 
	// реорганизует список по словарю
    private void ReorgItems()
    {
        if (_ItemsByType == null)
        {
            _ItemsByType = new Dictionary<string, ItemInfo>();
            foreach (var item in Items)
            {
                _ItemsByType[item.Type] = item;
				// Mathf.Min keeps Substring in range for types shorter than six characters. For
				// example, "xp" is compared as "xp", while "bonus_speed" is cut to "bonus_" and
				// joins the pool.
				if (item.Type.Substring(0, Mathf.Min(item.Type.Length, 6)) == "bonus_")
				{
					BonusItems.Add(item);
				}
            }
        }
    }
	
	/// <summary>
	/// This list is filled only on the same one-time pass that builds the dictionary, so it follows
	/// the contents of Items at that moment.
	/// </summary>
	private List<ItemInfo> BonusItems = new List<ItemInfo>();
	
	public ItemInfo GetRandomBonus()
	{
        // Runs the index build first, so the bonus pool is filled even if nothing has been looked
        // up yet.
        ReorgItems();
		if (BonusItems.Count == 0) {
			return null;
		}
		// The integer Random.Range excludes its upper bound, so every index from 0 to Count−1 can
		// be picked.
		return BonusItems[Random.Range(0, BonusItems.Count)];
	}

    private static ItemsBook _Instance;
    public static ItemsBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (ItemsBook) Resources.Load("Books/ItemsBook", typeof(ItemsBook));
        }
        return _Instance;
    }
    public static ItemInfo Xp()
    {
        return GetByType(XpType);
    }

    public static ItemInfo Donate()
    {
        return GetByType(DonateType);
    }

    public static ItemInfo Money()
    {
        return GetByType(MoneyType);
    }

    public static ItemInfo LootBox()
    {
        return GetByType(LootBoxType);
    }

    public static ItemInfo GiftBox()
    {
        return GetByType(GiftBoxType);
    }

    public static ItemInfo WeaponsFactory()
    {
        return GetByType(WeaponsFactoryType);
    }

    public static ItemInfo AdsBlock()
    {
        return GetByType(AdsBlockType);
    }
}
