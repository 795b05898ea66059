using System;

/// <summary>
/// Информация о классе оружия
/// </summary>
[Serializable]
public class WeaponAnimationClassInfo
{
	/// <summary>
	/// Класс оружия
	/// </summary>
	public WeaponAnimationClass Class;
}
