/// <summary>
/// Sex options, numbered implicitly 0 to 2 in declaration order.
/// </summary>
public enum SexType
{
	Male,
	Female,
	Other
}
