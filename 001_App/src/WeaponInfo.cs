using System;

/// <summary>
/// Информация об оружии
/// </summary>
[Serializable]
public class WeaponInfo
{
	/// <summary>
	/// точность, пренебрегаемая при расчёте
	/// </summary>
	public const float Epsilon = 0.001f;

	/// <summary>
	/// Тип оружия
	/// </summary>
	public string Type;

	/// <summary>
	/// AP для атаки
	/// </summary>
	public int ActionPoints = 1;

	/// <summary>
	/// Количество выстрелов
	/// </summary>
	public int Shots = 1;

	/// <summary>
	/// Класс оружия для стрельбы
	/// </summary>
	public WeaponAnimationClass AnimationClass;

	/// <summary>
	/// Префаб для оружия
	/// </summary>
	public string Prefab;

	/// <summary>
	/// Тип следующего оружия
	/// </summary>
	public string NextWeapon;

	/// <summary>
	/// Дальность в клетках, при которой наносится макс. урон
	/// </summary>
	public float OptimalDistance = 2f;

	/// <summary>
	/// Мин.урон
	/// </summary>
	public int OptimalDistanceDamageMin = 1;

	/// <summary>
	/// Макс.урон
	/// </summary>
	public int OptimalDistanceDamageMax = 1;

	/// <summary>
	/// точность первого выстрела
	/// </summary>
	public int OptimalDistance_HitRateFirst = 100;

	/// <summary>
	/// точность дополнительных выстрелов
	/// </summary>
	public int OptimalDistance_HitRateNext = 100;

	/// <summary>
	/// вероятность задеть дружественного юнита, при промахе
	/// </summary>
	public int OptimalDistance_FriendlyFireRateMiss = 0;

	/// <summary>
	/// вероятность задеть дружественного юнита, при попадании
	/// </summary>
	public int OptimalDistance_FriendlyFireRateHit = 0;

	/// <summary>
	/// множитель урона при задевании юнита, при промахе
	/// </summary>
	public int OptimalDistance_FriendlyFireDmgMultMiss = 100;

	/// <summary>
	/// множитель урона при задевании юнита, при попадании
	/// </summary>
	public int OptimalDistance_FriendlyFireDmgMultHit = 100;

	/// <summary>
	/// Дальность в клетках, при которой наносится мин. урон от выстрела
	/// </summary>
	public float CloseDistance = 1f;

	/// <summary>
	/// Мин.урон
	/// </summary>
	public int CloseDistanceDamageMin = 1;

	/// <summary>
	/// Макс.урон
	/// </summary>
	public int CloseDistanceDamageMax = 1;

	/// <summary>
	/// точность первого выстрела
	/// </summary>
	public int CloseDistance_HitRateFirst = 100;

	/// <summary>
	/// точность дополнительных выстрелов
	/// </summary>
	public int CloseDistance_HitRateNext = 100;

	/// <summary>
	/// вероятность задеть дружественного юнита, при промахе
	/// </summary>
	public int CloseDistance_FriendlyFireRateMiss = 0;

	/// <summary>
	/// вероятность задеть дружественного юнита, при попадании
	/// </summary>
	public int CloseDistance_FriendlyFireRateHit = 0;

	/// <summary>
	/// множитель урона при задевании юнита, при промахе
	/// </summary>
	public int CloseDistance_FriendlyFireDmgMultMiss = 100;

	/// <summary>
	/// множитель урона при задевании юнита, при попадании
	/// </summary>
	public int CloseDistance_FriendlyFireDmgMultHit = 100;

	/// <summary>
	/// Дальность в клетках, при которой наносится минимальный урон
	/// </summary>
	public float FarDistance = 3f;

	/// <summary>
	/// Мин.урон
	/// </summary>
	public int FarDistanceDamageMin = 1;

	/// <summary>
	/// Макс.урон
	/// </summary>
	public int FarDistanceDamageMax = 1;

	/// <summary>
	/// точность первого выстрела
	/// </summary>
	public int FarDistance_HitRateFirst = 100;

	/// <summary>
	/// точность дополнительных выстрелов
	/// </summary>
	public int FarDistance_HitRateNext = 100;

	/// <summary>
	/// вероятность задеть дружественного юнита, при промахе
	/// </summary>
	public int FarDistance_FriendlyFireRateMiss = 0;

	/// <summary>
	/// вероятность задеть дружественного юнита, при попадании
	/// </summary>
	public int FarDistance_FriendlyFireRateHit = 0;

	/// <summary>
	/// множитель урона при задевании юнита, при промахе
	/// </summary>
	public int FarDistance_FriendlyFireDmgMultMiss = 100;

	/// <summary>
	/// множитель урона при задевании юнита, при попадании
	/// </summary>
	public int FarDistance_FriendlyFireDmgMultHit = 100;

	public int Effect_melee_target_damage_multiplier = 50;
	public int Effect_melee_attacker_hitrate_sub_percent = 20;
	public bool HasKnockdown;

	public float GetMeleeDamageMultiplier()
	{
		// The field is a percent added on top of full damage. The default 50 gives 1.5, 0 gives
		// 1.0 and 100 gives 2.0. Negative values reduce damage.
		return (1f + this.Effect_melee_target_damage_multiplier * 0.01f);
	}

	public int UnitLevel = 1;
	public int WeaponLevel = 1;

	/// <summary>
	/// Использовать ли собственный уровень оружия вместо уровня юнита
	/// </summary>
	public bool IsDifferentWeaponLevel = false;

	public int TeamXp = 10;

	/// <summary>
	/// Ключ локализованного имени оружия
	/// </summary>
	public string GetNameKey()
	{
		return "weapons." + this.Type + "_name";
	}

	/// <summary>
	/// Префаб оружия
	/// </summary>
	public string GetPrefab()
	{
		return this.Prefab;
	}

	/// <summary>
	/// уровень оружия
	/// </summary>
	public int GetEffectiveLevel()
	{
		// When IsDifferentWeaponLevel is false, WeaponLevel is ignored and the weapon takes
		// UnitLevel.
		return this.IsDifferentWeaponLevel ? this.WeaponLevel : this.UnitLevel;
	}

	/// <summary>
	/// Следующее оружие в цепочке
	/// </summary>
    private WeaponInfo m_chainedWeapon;

	/// <summary>
	/// Предыдущее оружие в цепочке
	/// </summary>
	private WeaponInfo m_previousWeapon;

	/// <summary>
	/// Предыдущее оружие в цепочке
	/// </summary>
	public WeaponInfo GetPreviousWeapon()
	{
		return this.m_previousWeapon;
	}

	/// <summary>
	/// Предыдущее оружие в цепочке
	/// </summary>
	public void SetPreviousWeapon(WeaponInfo value)
	{
		// Sets only this side of the link. The caller must also set the chained weapon on value,
		// or walks forward and backward will disagree.
		this.m_previousWeapon = value;
	}

    /// <summary>
    /// Следующее оружие в цепочке
    /// </summary>	
	public WeaponInfo GetChainedWeapon()
	{
		return this.m_chainedWeapon;
	}

    /// <summary>
    /// Следующее оружие в цепочке
    /// </summary>		
	public void SetChainedWeapon(WeaponInfo value)
	{
		// Sets only this side of the link. value's previous weapon is not updated here.
		this.m_chainedWeapon = value;
	}

    /// <summary>
    /// Получить первое оружие в цепочке
    /// </summary>
	public WeaponInfo FindRootWeapon()
	{
		// Returns this when there is no previous weapon. The previous links must not form a cycle,
		// or the loop never ends.
		WeaponInfo weaponInfo = this;
        // проход по связанным спискам
		while (weaponInfo.GetPreviousWeapon() != null)
        {
			weaponInfo = weaponInfo.GetPreviousWeapon();
		}
		return weaponInfo;
	}

	/// <summary>
	/// Может ли оружие осуществлять выстрелы подряд?
	/// </summary>
	public bool IsAutomatic()
	{
		// Only these three classes count as automatic. Every other class, including the melee
		// ones, returns false.
		switch (this.AnimationClass)
        {
			case WeaponAnimationClass.Uzi:
			case WeaponAnimationClass.Assault:
			case WeaponAnimationClass.MashineGun:
				return true;
		}
		
        return false;
	}
		           

	/// <summary>
	/// Средний урон на оптимальной дистанции
	/// </summary>
	public int GetOptimalDamageAverage()
	{
		// The sum is taken in int and truncated after halving: Min 3 and Max 6 give 4.5, which
		// becomes 4. A negative result truncates toward zero, so -1.5 becomes -1.
		return (int)((this.OptimalDistanceDamageMax + this.OptimalDistanceDamageMin) * 0.5f);
	}

	/// <summary>
	/// Средний урон на дальней дистанции
	/// </summary>
	public int GetFarDamageAverage()
	{
		// Same rounding as GetOptimalDamageAverage: Min 1 and Max 2 give 1.
		return (int)((this.FarDistanceDamageMax + this.FarDistanceDamageMin) * 0.5f);
	}

	/// <summary>
	/// Средний урон на ближней дистанции
	/// </summary>
	public int GetCloseDamageAverage()
	{
		// Same rounding as GetOptimalDamageAverage. Equal Min and Max return that value unchanged.
		return (int)((this.CloseDistanceDamageMax + this.CloseDistanceDamageMin) * 0.5f);
	}

	/// <summary>
	/// Является ли оружием ближнего боя
	/// </summary>
	public bool IsMelee()
	{
		// None of these classes is listed in IsAutomatic, so a weapon is never both melee and
		// automatic.
		return this.AnimationClass == WeaponAnimationClass.BaseballBat || this.AnimationClass == WeaponAnimationClass.Katana || this.AnimationClass == WeaponAnimationClass.Knife;
	}

    public override string ToString()
    {
        // UnitLevel is printed here even when GetEffectiveLevel would use WeaponLevel.
        return "(Weapon Type=" + Type + " AnimationClass=" + AnimationClass + " UnitLevel=" + UnitLevel + ")";
    }
}
