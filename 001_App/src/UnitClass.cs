/// <summary>
/// Unit roles. Undefined is last at 4, while the default value 0 is Fighter.
/// </summary>
public enum UnitClass
{
	Fighter,
	Tank,
	Sniper,
	Support,
	Undefined
}
