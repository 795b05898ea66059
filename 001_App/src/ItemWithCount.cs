/*
 * Serializable item type and count pair; the ItemInfo constructor copies only the type, leaving
 * Count at zero.
 */
using UnityEngine;

[System.Serializable]
public class ItemWithCount
{
    public string ItemType;
    public int Count;

    public ItemWithCount() { }

    public ItemWithCount(ItemInfo info)
    {
        ItemType = info.Type;
    }

	public ItemWithCount(string itemType, int count) {
		this.ItemType = itemType;
		this.Count = count;
	}
}
