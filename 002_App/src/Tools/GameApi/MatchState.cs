namespace Tools.GameApi
{
    /// <summary>
    /// The state of a PvP match; GameState stores it as an int.
    /// </summary>
    public enum MatchState
    {
        Active,
        Canceled,
        Finished
    }
}
