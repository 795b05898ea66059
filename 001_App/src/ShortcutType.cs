/// <summary>
/// Destinations a shortcut can open: a prize fight or the shop.
/// </summary>
public enum ShortcutType
{
	PrizeFight,
	Shop
}
