using System;

/// <summary>
/// Варианты реакции юнитов на изменения хп юнита
/// </summary>
[Serializable]
public class TauntVariantInfo
{
    /// <summary>
    /// Текст по таргету
    /// </summary>
	public string Text;

	/// <summary>
	/// Звук по таргету
	/// </summary>
	public string Sound;

	/// <summary>
	/// Тип юнита, к которому применяем generic событие
	/// </summary>
	public string UnitType;

	/// <summary>
	/// Смайлик по таргету
	/// </summary>
	public string SmileSpriteName;
}
