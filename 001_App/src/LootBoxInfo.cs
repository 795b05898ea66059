/*
 * Holds a loot box's type, money bounds and expire-turn list as serializable data.
 */
using System.Collections.Generic;

[System.Serializable]
public class LootBoxInfo
{
    public string Type;
    public int MinMoney;
    public int MaxMoney;
    public List<int> ExpireTurns;
}
