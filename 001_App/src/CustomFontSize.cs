/// <summary>
/// Named font sizes, each with an explicit integer value from 16 to 48; None is 0.
/// </summary>
public enum CustomFontSize
{
	None = 0,

	Small = 16,
	Normal = 22,
	Bigger = 32,
	Big = 48,
}
