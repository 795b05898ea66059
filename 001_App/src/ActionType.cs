/// <summary>
/// Lists every action a unit can take, each with an explicit integer code in blocks mostly 100
/// apart. Code that stores or compares actions must use these numbers, because declaration order
/// does not set the values.
/// </summary>
public enum ActionType
{
	Shot = 100,
	GrenadeLauncher = 200,
	Cloacking = 300,

	StunningGrenade = 400,
	Pointing = 500,

	LandMine = 600,
	GasGrenade = 700,
	Flamethrower = 800,

	RemoteMineSet = 900,
	Detect = 1000,

	SupportFireOverwatch = 1200,
	FireExtinguisher = 1400,
	FourWayGrenadeSmall = 1500,
	FourWayGrenadeBig = 1550,

	WindSprint = 1600,
	LeapfrogGrenade = 1700,
	OilDrum = 1800,
	RadioactiveBarrel = 18500,
	Countershocker = 1900,
	DebugCountershocker = 1901,

	WildTeleportation = 2000,
	ReliefAid = 2100,
	WildReliefAid = 2200,

	/// <summary>
	/// The three grenades take the consecutive codes 2301, 2302 and 2303 inside the 2300 block.
	/// </summary>
	Grenade1 = 2301,
	Grenade2 = 2302,
	Grenade3 = 2303,

	Medkit = 2400,
	ThrowBackShot = 2500,
	DualWieldShot = 2600,

	RemoteMineActivate = 2700,
	StickyGrenade = 2800,

	KamikazeBombing = 2900,		
	NapalmGrenade = 3000,
}
