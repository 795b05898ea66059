/// <summary>
/// Perks and status effects with explicit codes. Plain perks sit below 10000, and effects start at
/// 10100, mostly in steps of 100.
/// </summary>
public enum PerkType
{
	HealingAura = 100,
	Unmovable = 200,
	Detect = 250,
	MissionShootDamageBonus = 300,
	UndefiladedShooting = 400,
	PointingEffect = 10100,
	/// <summary>
	/// This member has no explicit value, so it takes 10101, one past PointingEffect.
	/// </summary>
	SupportFireEffect,
	LeapfrogGrenadeEffect = 10200,
	NapalmedEffect = 10300,
	CloackingEffect = 10400,
	GasEffect = 10450,
	StickyGrenadeEffect = 10460,
	StunnedEffect = 10500,
	RemoteMineEffect = 10600,
	ReliefAidEffect = 10700,
	WildReliefAidEffect = 10800,
	DetectedEffect = 10900,
	RadioactiveBarrelEffect = 11000,
	Counterblow = 11100,
	MeleeTargetEffect = 11200,
	MeleeAttackerEffect = 11300
}
