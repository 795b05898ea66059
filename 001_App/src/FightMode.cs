/// <summary>
/// Ways a fight can be run: player against AI, player against player, AI against AI, or
/// multiplayer, plus debug and repeated variants.
/// </summary>
public enum FightMode
{
	PlayerVsAi = 0,
	PlayerVsAiDebug = 1,
	PlayerVsPlayer = 2,
	AiVsAi = 3,
	AiVsAiManyTimes = 4,
	Multiplayer = 5
}
