namespace Core
{
    /// <summary>
    /// Cover on one side of a grid cell. Stored in the cover map as its number, with -1 for none.
    /// </summary>
    public enum CoverMode
    {
        Block180,
        Full180
    }
}
