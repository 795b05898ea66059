/// <summary>
/// Three named values, Left, Right and Up, stored as 0, 1 and 2.
/// </summary>
public enum FloatingLabelCurveMode
{
    Left = 0,
    Right = 1,
    Up = 2
}
