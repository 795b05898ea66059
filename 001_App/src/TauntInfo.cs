/*
 * Serializable taunt type paired with its array of message variants.
 */
using UnityEngine;

[System.Serializable]
public class TauntInfo {
	public string Type;
	public TauntVariantInfo[] Messages;
}
