using System;

/// <summary>
/// Информация о линии экипировки
/// </summary>
[Serializable]
public class UnitWeaponLineInfo
{
	/// <summary>
	/// Является ли экипировка "по умолчанию"? Например, стартовый набор
	/// </summary>
	public bool ByDefault;

	/// <summary>
	/// Набор оружия, входящий в экипировку
	/// </summary>
	public string Weapon;
}
