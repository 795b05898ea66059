using UnityEngine;

/// <summary>
/// Информация об иконках способностей - выстрел-атака-и прочее
/// </summary>
[System.Serializable]
public class ShortcutPlace
{
	/// <summary>
	/// Позиция иконки способности
	/// </summary>
	public Vector2 Position;

	/// <summary>
	/// Тип способности
	/// </summary>
	public ShortcutType Type;
}
