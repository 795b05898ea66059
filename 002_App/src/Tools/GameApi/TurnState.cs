namespace Tools.GameApi
{
    /// <summary>
    /// Whose turn it is in a PvP match; GameState stores it as an int.
    /// </summary>
    public enum TurnState
    {
        My,
        Others,
        Completed
    }
}
