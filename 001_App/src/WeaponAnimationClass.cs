/// <summary>
/// Animation sets grouped by weapon kind, from firearms to melee weapons, numbered 0 to 9 in
/// declaration order.
/// </summary>
public enum WeaponAnimationClass
{
	Pistol,
	Uzi,
	ShotGun,
	Assault,
	Sniper,
	MashineGun,
	BaseballBat,
	Katana,
	Gun,
	Knife
}
