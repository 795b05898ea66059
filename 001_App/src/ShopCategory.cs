/// <summary>
/// Shop browsing categories. Unlike ShopItemType, this enum has Featured at 3, so Sets and Donate
/// have different numbers here.
/// </summary>
public enum ShopCategory
{
	Weapon,
	Bonus,
	Unit,
	Featured,
	Sets,
	Donate
}
