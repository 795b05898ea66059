/*
 * Serializable item record; its Type builds localization keys such as "items.<Type>_name".
 */
using UnityEngine;
using Core;

[System.Serializable]
public class ItemInfo
{
	public string Type;
	[Atlas("Items")] public string Icon;
	
	public string GetNameKey() { return "items." + Type + "_name"; }
	public string GetDescriptionKey() { return "items." + Type + "_description"; }
}
