/*
 * Four sides, numbered 0 to 3: left, top, right, bottom.
 */
namespace Core
{
    public enum Side
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
