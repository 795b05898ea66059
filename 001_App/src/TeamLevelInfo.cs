using System;

/// <summary>
/// Информация об уровне команды
/// </summary>
[Serializable]
public class TeamLevelInfo
{
	/// <summary>
	/// Уровень команды
	/// </summary>
	public int Level;

	/// <summary>
	/// Опыт для уровня
	/// </summary>
	public int Experience;
}
