/// <summary>
/// The lighting of a location. The member names are part of asset names (lower-cased, for example
/// "lm-day-…" lightmaps and "day_skybox"), so their spelling matters.
/// </summary>
public enum LightMode
{
	Undefined,
	room_default_light,
	Day,
	Rain,
	Night,
	Dusk,
	Dawn,
	Armageddon
}
