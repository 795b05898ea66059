public enum MissionType
{
	/// <summary>
	/// Kinds of mission, numbered implicitly from 0, so reordering the members changes their
	/// values.
	/// </summary>
	KillThemAll,
	Checkpoints,
	KingOfTheCastle,
	ChaserLimit,
	BombChain,
	Waves,
	Tutorial
}
