using System;
using System.Collections.Generic;

/// <summary>
/// Информация о юните
/// </summary>
[Serializable]
public class UnitInfo
{
    /// <summary>
    /// Тип юнита
    /// </summary>
    public string Type;
    
    /// <summary>
    /// Город юнита
    /// </summary>
    public string City;

    /// <summary>
    /// Сословие юнита
    /// </summary>
    public UnitClass Class;

    /// <summary>
    /// Пол юнита
    /// </summary>
    public SexType Sex;

    /// <summary>
    /// Отладочный юнит
    /// </summary>
    public bool IsDebug;

    /// <summary>
    /// Базовое хп юнита
    /// </summary>
    public int BaseHitpoints;

    /// <summary>
    /// Базовое количество очков действия юнита
    /// </summary>
    public int BaseActionPoints;

	/// <summary>
	/// Стоимость передвижения на 1 клетку
	/// </summary>        
	public int StepAP;

	/// <summary>
	/// Путь до префаба
	/// </summary>        
	public string PrefabPath;

	/// <summary>
	/// Имя портрета юнита
	/// </summary>        
	public string Portrait;    

	/// <summary>
	/// Оружие юнита
	/// </summary>        
	public string Weapon;

    /// <summary>
    /// Набор действий юнита
    /// </summary>
    public List<ActionType> Actions = new List<ActionType>();
    /// <summary>
    /// Набор пассивных перков юнита
    /// </summary>
    public List<PerkType> Perks = new List<PerkType>();

    public List<UnitWeaponLineInfo> WeaponLines = new List<UnitWeaponLineInfo>();

    public int TeamXp = 25;

	/// <summary>
	/// Ключ локализованного имени юнита
    /// </summary>
	public string GetNameKey()
	{
		return "units." + this.Type + "_name";
	}
	/// <summary>
	/// Ключ локализованного никнейма юнита
	/// </summary>
	public string GetNicknameKey()
	{
		return "units." + this.Type + "_nickname";
	}

    /// <summary>
    /// Ключ локализованного имени специальности юнита
    /// </summary>
	public string GetSpecialityKey()
    {
        // ToLowerInvariant keeps the key the same under every culture. Lowering by the current
        // culture could turn an "I" into a different letter and miss the key.
        return "speciality_" + this.Class.ToString().ToLowerInvariant();
    }

    private bool m_hasFreeActionsAndPerks;
	private bool m_freeActionsAndPerksChecked = false;

    /// <summary>
    /// Доступны ли все действия и перки юнита с нуля
    /// </summary>
	public bool IsFreeWorkLevel()
    {
		// The result is worked out once and cached. Later changes to Actions, Perks or the
		// SkillBook data are not seen by this instance.
		if (!m_freeActionsAndPerksChecked)
        {
            // Set before the scan, so the scan runs at most once even if it ends early.
            m_freeActionsAndPerksChecked = true;

            // Starts true: empty Actions and Perks lists count as free.
            m_hasFreeActionsAndPerks = true;

            if (m_hasFreeActionsAndPerks)
            {
                foreach (ActionType actionType in Actions)
                {
					ActionInfo info = SkillBook.GetInstance().FindActionByType(actionType);
					// An action the SkillBook cannot find is skipped, so unknown entries count as
					// free.
					if (info != null && info.FreeWorkLevel == false)
                    {
                        m_hasFreeActionsAndPerks = false;
                        break;
                    }
                }
            }
            // Perks are scanned only if every action passed. The first non-free entry decides the
            // result.
            if (m_hasFreeActionsAndPerks)
            {
                foreach (PerkType perkType in Perks)
                {
					PerkInfo info = SkillBook.GetInstance().FindPerk(perkType);
					// As with actions, a perk missing from the SkillBook does not make the unit
					// non-free.
					if (info != null && info.FreeWorkLevel == false)
                    {
                        m_hasFreeActionsAndPerks = false;
                        break;
                    }
                }
            }
        }
        return m_hasFreeActionsAndPerks;
    }
}
