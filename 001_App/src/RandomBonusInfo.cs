/*
 * Serializable weighted random bonus entry; Weight defaults to one when left unset.
 */
using UnityEngine;

[System.Serializable]
public class RandomBonusInfo {
	public string BonusType;
	public int Weight = 1;
}
