/*
 * Steps a Side value through the cycle Left, Top, Right, Bottom, and back to Left.
 */
namespace Core
{
    public static class SideExtensions
    {
        public static Side GetNextSide(this Side side)
        {
            switch (side)
            {
                case Side.Left:
                    {
                        return Side.Top;
                    }
                case Side.Top:
                    {
                        return Side.Right;
                    }
                case Side.Right:
                    {
                        return Side.Bottom;
                    }
                // Bottom, and any value not matched above, returns Left, which closes the
                // four-step cycle.
                default:
                    {
                        return Side.Left;
                    }
            }
        }
    }
}
