/*
 * Pairs an item type with an ItemCategory and converts implicitly to and from ItemWithCount. The
 * count travels through Category by casting, so a count of 3 becomes (ItemCategory)3 and converts
 * back to 3.
 */
using System;
using Serialization;

namespace App.Expressions
{
    public class ItemEntry
    {
        public string ItemType;
        public ItemCategory Category;

        public ItemEntry()
        {
        }

        public ItemEntry(ItemInfo itemInfo)
        {
            ItemType = itemInfo.Type;
        }

        public ItemEntry(string type, int cnt)
        {
            ItemType = type;
            Category = (ItemCategory)cnt;
        }

        public static implicit operator ItemEntry(ItemWithCount from)
        {
            return new ItemEntry(from.ItemType, from.Count);
        }
        public static implicit operator ItemWithCount(ItemEntry from)
        {
            return new ItemWithCount(from.ItemType, (int)from.Category);
        }
    }
}
