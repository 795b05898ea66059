/*
 * Serializable per-level unit data: required experience plus a donate price and item.
 */
using UnityEngine;

[System.Serializable]
public class UnitLevelInfo {
	public int Level;
	public int Experience;
	public int DonatePrice;
	public string DonateItem;
}
