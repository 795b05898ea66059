/*
 * Serializable wave setup with unit and weapon types, a list of wave values, and unit level
 * defaulting to one.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WaveInfo
{
    public string Type;
    public List<int> Waves;
    public string UnitType;
    public string WeaponType;
    public int UnitLevel = 1;
}
