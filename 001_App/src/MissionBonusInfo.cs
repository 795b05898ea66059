/*
 * Serializable mission bonus settings: hitpoint bonus, damage and loot-xp multipliers, count cap,
 * and an ItemsBook-bound item type.
 */
using UnityEngine;


[System.Serializable]
public class MissionBonusInfo {
	public string Type;
	public string Class;
	[BookSource(typeof(ItemsBook))]
	public string ItemType;
	public int MaxCount;
	public int PlusHitpoints;
	public float MultiplyDamage;
	public float MultiplyLootXp;
	public bool AllwaysShow;
}
