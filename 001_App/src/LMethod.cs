/// <summary>
/// Operations that ILayoutEditor.ApplyMethod can run on a widget.
/// </summary>
public enum LMethod
{
	MakePixelPerfect,
	MakeTiledPerfect
}
