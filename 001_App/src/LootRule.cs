using System;
using App;

/// <summary>
/// Правило расчта лута
/// </summary>
[Serializable]
public class LootRule
{
    /// <summary>
    /// Пустой конструктор - для сериализации
    /// </summary>
    public LootRule() {}

    /// <summary>
    /// Скопировать правило, задаю другой тип юнита
    /// </summary>
    public LootRule(LootRule rule, string unitType)
    {
        // Every field is copied by hand, so a field added to the class must be added here too, or
        // copies keep its default. Only UnitType differs from the source rule. A null rule throws
        // NullReferenceException.
        ItemType = rule.ItemType;
        LightMode = rule.LightMode;
        Chance = rule.Chance;
        MinCount = rule.MinCount;
        MaxCount = rule.MaxCount;
        Multiplier = rule.Multiplier;
        UnitType = unitType;        
    }

    /// <summary>
    /// Тип юнита, к которому применжается данное правило
    /// </summary>
    public string UnitType;
    
    /// <summary>
    /// Тип предмета, который может выпасть
    /// </summary>
    public string ItemType = "";

    /// <summary>
    /// Тип света, при котором выпадает предмет
    /// </summary>
    public LightMode LightMode;
    
    /// <summary>
    /// Шанс выпадения предмета
    /// </summary>
    public int Chance = 0;
    
    /// <summary>
    /// Минимальное кол-во выпадающих предметов
    /// </summary>
    public int MinCount = 1;

    /// <summary>
    /// Максимальное кол-во выпадающих предметов
    /// </summary> 
    public int MaxCount = 1;
    
    /// <summary>
    /// Множитель кол-ва выпадающих предметов
    /// </summary>
    public int Multiplier = 1;

    /// <summary>
    /// Кол-во выпавших предметов
    /// </summary>
    public int RollCount()
    {
        int count = RandomSource.NextIntInRange(MinCount, MaxCount + 1);
        // The result is always a multiple of Multiplier. Example: a roll of 2 with Multiplier 3
        // gives 6, and a Multiplier of 0 always gives 0.
        return count * Multiplier;
    }
}
