/*
 * Serializable record of one action's tuning numbers, keyed by an ActionType, plus the
 * localization keys built from that type.
 */
using UnityEngine;

[System.Serializable]
public class ActionInfo
{
	public ActionType Type;
    public int ActionPoints;

    public string Icon;
    public int TotalCount;
    public int TurnMaxCount;
    public int Damage;
    public int SecondDamage;
    public int FarDamage;
    public int MaxDistance;
    public int RecoverHitpoints;
    public int ReanimationActionPoints;
    public int ReanimationNewHitpoints;
    public float ReanimationRadius;
    public int JumpRadius;
    public int ExplosionsCount;
    public int ShotsMultiplier;
    public float DamageMultiplier;

    public int EffectTurnsToEnd;
    public int EffectTurnDamage;
    public int EffectAPPercents;
    public int EffectAdditionDistance;
    public int SlowDownFactor;
    public float EffectDamageRatio;
    public float DamageRadius;

    public string EffectIcon;

    public bool ShowStats;
    public bool FreeWorkLevel;

    /// <summary>
    /// Type is an enum, so concatenation inserts its member name: a member named X yields
    /// "skills.skill_X_name", and renaming an enum member changes all three keys for it.
    /// </summary>
    public string GetNameKey() { return "skills.skill_" + Type + "_name"; }
    public string GetDescriptionKey() { return "skills.skill_" + Type + "_description"; }
    public string GetLongDescriptionKey() { return "skills.skill_" + Type + "_longDescription"; }
}
