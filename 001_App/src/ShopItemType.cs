/// <summary>
/// Kinds of shop item. Sets is 3 and Donate is 4 here, but they are 4 and 5 in ShopCategory.
/// </summary>
public enum ShopItemType
{
	Weapon,
	Bonus,
	Unit,
	Sets,
	Donate,
	Location
}
