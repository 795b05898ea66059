/*
 * Holds the shop entries as a single asset that GetInstance loads from Resources and caches in a
 * static field. The static helpers go through that instance. The Find methods build dictionary
 * indexes from Items on their first call and reuse them afterwards; FindByItemWithCount is the
 * exception and scans the whole list on every call. ClearTypeIndex resets only the type index, so
 * later changes to Items are not seen by the other indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backends;
using Serialization;
using UnityEngine;

public class ShopBook : ScriptableObject
{
    public List<ShopItemInfo> Items = new List<ShopItemInfo>();

    private Dictionary<string, ShopItemInfo> typeIndex;

    private Dictionary<string, ShopItemInfo> itemIndex;

    private static ShopBook instance;

    private Dictionary<string, ShopItemInfo> consumableIndex;

    private Dictionary<string, ShopItemInfo> unitIndex;

    /// <summary>
    /// Returns the Type of every entry whose DebugPrice is positive, in list order.
    /// </summary>
    public static string[] GetDebugPricedTypes()
    {
        List<string> list = new List<string>();
        foreach (ShopItemInfo current in GetInstance().Items)
        {
            if (current.DebugPrice > 0f)
            {
                list.Add(current.Type);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Builds product entries for items with a positive DebugPrice, priced in USD as "$" followed
    /// by the price, so 4.99 gives "$4.99". Name and description keys come from the entry itself
    /// when HasUniqueName is set, otherwise from the ItemInfo of its first item; entries with
    /// neither are skipped. Each such entry needs at least one item, because Items[0] is read
    /// first.
    /// </summary>
    public static List<ProductInfo> GetShopOffers(Func<string, string> localize)
    {
        List<ProductInfo> list = new List<ProductInfo>();
        foreach (ShopItemInfo current in GetInstance().Items)
        {
            if (current.DebugPrice > 0f)
            {
                ItemInfo itemInfo = ItemsBook.GetByType(current.Items[0].ItemType);
                if (current.HasUniqueName || itemInfo != null)
                {
                    list.Add(new ProductInfo(current.Type, "$" + current.DebugPrice, localize(!current.HasUniqueName ? itemInfo.GetNameKey() : current.GetCaptionKey()), localize(!current.HasUniqueName ? itemInfo.GetDescriptionKey() : current.GetDescriptionKey()), "USD", current.DebugPrice));
                }
            }
        }
        return list;
    }

    /// <summary>
    /// A null or empty type returns null without loading the asset.
    /// </summary>
    public static ShopItemInfo FindItemByType(string type)
    {
        if (!string.IsNullOrEmpty(type))
        {
            return GetInstance().FindByType(type);
        }
        return null;
    }

    /// <summary>
    /// Index keyed by Type; when two entries share a Type, the later one wins.
    /// </summary>
    public ShopItemInfo FindByType(string type)
    {
        if (typeIndex == null)
        {
            typeIndex = new Dictionary<string, ShopItemInfo>();
            foreach (ShopItemInfo current in Items)
            {
                typeIndex[current.Type] = current;
            }
        }
        ShopItemInfo result;
        if (!string.IsNullOrEmpty(type) && typeIndex.TryGetValue(type, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Maps every contained item type to the entry holding it, so an item that appears in several
    /// entries resolves to the last of them. A null item returns null.
    /// </summary>
    public ShopItemInfo FindByItem(ItemInfo item)
    {
        if (itemIndex == null)
        {
            itemIndex = new Dictionary<string, ShopItemInfo>();
            foreach (ShopItemInfo current in Items)
            {
                foreach (ItemWithCount entry in current.Items)
                {
                    itemIndex[entry.ItemType] = current;
                }
            }
        }
        ShopItemInfo result;
        if (item != null && itemIndex.TryGetValue(item.Type, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Picks the entry that holds the item with the smallest count still at least minCount.
    /// Example: entries with counts 1, 5 and 10 and minCount 3. Count 1 is too small, 5 becomes
    /// best, and 10 is not smaller, so the entry with 5 is returned. item must not be null; returns
    /// null when nothing qualifies.
    /// </summary>
    public ShopItemInfo FindByItemWithCount(ItemInfo item, int minCount)
    {
        int bestCount = 0;
        ShopItemInfo result = null;
        foreach (ShopItemInfo current in Items)
        {
            foreach (ItemWithCount entry in current.Items)
            {
                if (entry.ItemType == item.Type)
                {
                    if (entry.Count >= minCount & (bestCount == 0 || bestCount > entry.Count))
                    {
                        result = current;
                        bestCount = entry.Count;
                        // Stops checking the rest of this entry once it has matched.
                        break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Loads the asset on the first call and returns the same instance on later calls.
    /// </summary>
    public static ShopBook GetInstance()
    {
        if (instance == null)
        {
            instance = (ShopBook)Resources.Load("Books/ShopBook", typeof(ShopBook));
            instance.Initialize();
        }

        return instance;
    }

    private void Initialize()
    {
    }

    /// <summary>
    /// Makes FindByType rebuild its index on its next call; the item, consumable and unit indexes
    /// are kept as they are.
    /// </summary>
    public void ClearTypeIndex()
    {
        typeIndex = null;
    }

    /// <summary>
    /// Indexes Bonus entries by their first item's type only, with later entries winning. itemType
    /// must not be null for the dictionary lookup.
    /// </summary>
    public ShopItemInfo FindConsumableByItem(string itemType)
    {
        if (consumableIndex == null)
        {
            consumableIndex = new Dictionary<string, ShopItemInfo>();
            foreach (ShopItemInfo current in GetInstance().Items)
            {
                if (current.ShopItemType == ShopItemType.Bonus && !string.IsNullOrEmpty(current.Items[0].ItemType))
                {
                    consumableIndex[current.Items[0].ItemType] = current;
                }
            }
        }
        ShopItemInfo result;
        consumableIndex.TryGetValue(itemType, out result);
        return result;
    }

    /// <summary>
    /// Works like FindConsumableByItem but over Unit entries, keyed by the first item's type and
    /// matched against unit.Type.
    /// </summary>
    public ShopItemInfo FindByUnit(UnitInfo unit)
    {
        if (unit == null)
        {
            return null;
        }
        if (unitIndex == null)
        {
            unitIndex = new Dictionary<string, ShopItemInfo>();
            foreach (ShopItemInfo current in GetInstance().Items)
            {
                if (current.ShopItemType == ShopItemType.Unit && !string.IsNullOrEmpty(current.Items[0].ItemType))
                {
                    unitIndex[current.Items[0].ItemType] = current;
                }
            }
        }
        ShopItemInfo result;
        unitIndex.TryGetValue(unit.Type, out result);
        return result;
    }
}
