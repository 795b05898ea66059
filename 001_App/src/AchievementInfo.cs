/*
 * Serializable achievement record whose Type string also forms its localization keys; for example,
 * a Type of "x" gives the key "achievements.x_name".
 */
using UnityEngine;
using Core;

[System.Serializable]
public class AchievementInfo
{
	public string Type;
    [Atlas("Achievements")] public string IconUnlocked;
    [Atlas("Achievements")] public string IconLocked;
    [Atlas("Achievements")] public string IconPopup;
    public int TargetCount;
    public int Order;
    public bool IsSecret = false;
    public string GooglePlayId;
    public int DonateReward = 0;
    public bool ForceNotIncrementalSync = false;

    /// <summary>
    /// Both keys share the prefix and differ only in suffix, so renaming Type changes both lookups.
    /// </summary>
    public string GetNameKey() { return "achievements." + Type + "_name"; }
    public string GetDescriptionKey() { return "achievements." + Type + "_description"; }
}
