/// <summary>
/// Anchor points: None, or one of nine positions on a three-by-three grid of corners, edges and
/// centre.
/// </summary>
public enum LayoutPivot
{
	None,
	TopLeft,
	Top,
	TopRight,
	Left,
	Center,
	Right,
	BottomLeft,
	Bottom,
	BottomRight
}
