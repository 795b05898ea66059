using System;

/// <summary>
/// Информация о перке
/// </summary>
[Serializable]
public class PerkInfo
{
	/// <summary>
	/// Тип перка
	/// </summary>
	public PerkType Type;

	/// <summary>
	/// Иконка перка
	/// </summary>       
	public string Icon;
	
	/// <summary>
	/// На сколько восстанавливается здоровье
	/// </summary>
	public int RecoverHitpoints = 0;

	/// <summary>
	/// Максимальная дистанция скилла
	/// </summary>
	public int MaxDistance;

	/// <summary>
	/// Доступно ли с нуля
	/// </summary>
	public bool FreeWorkLevel = false;


	/// <summary>
	/// Множитель урона для атаки ближнего боя
	/// </summary> 
	public int DamagePercents = 0;

	/// <summary>
	/// Базовый процент попадания по врагу
	/// </summary>	
	public int BaseHitRate;

	/// <summary>
	/// Уменьшение шанса попадания при повторном ударе в разделе "удар навылет"
	/// </summary> 
	public int HitRateDecrease = 0;

	/// <summary>
    /// Ключ локализованного имени перка
    /// </summary>
    public string GetNameKey()
	{
		// Type is formatted by its enum member name, so renaming a PerkType member changes the key
		// and the localization lookup. A value with no named member is formatted as its number.
		return string.Concat("skills.passive_", this.Type, "_name");
	}

	/// <summary>
	/// Ключ локализованного описания перка
	/// </summary>
	public string GetDescriptionKey()
	{
		// Must use the same prefix as GetNameKey so that a perk's name and description keys stay
		// paired.
		return string.Concat("skills.passive_", this.Type, "_description");
	}
}
