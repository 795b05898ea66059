/// <summary>
/// Ways a layout can handle content larger than its bounds: do nothing, shrink or clamp the
/// content, or resize.
/// </summary>
public enum LayoutOverflow
{
	None,
	ShrinkContent,
	ClampContent,
	ResizeFreely,
	ResizeHeight
}
