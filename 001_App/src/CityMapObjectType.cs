/// <summary>
/// Kinds of object on the city map, with explicit values; the value 2 is unassigned.
/// </summary>
public enum CityMapObjectType
{
	None = 0,
	Location = 1,
	Shop = 3,
	Bank = 4,
}
