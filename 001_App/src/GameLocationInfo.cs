/*
 * Serializable location record whose levels form a chain through the PrevLevelLocation and
 * NextLevelLocation names, resolved by LocationsBook.GetByType. FindRootLocation walks back to the
 * first level and GetLevelLocation walks forward from there, so both depend on the book holding
 * every linked type. Lightmap data is looked up per LightMode and created on demand.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameLocationInfo
{
	public string Type;
	public string SpriteName = "";
	public int X;
	public int Y;

    public CityInfo GetCity() { return _City; }
    public void SetCity(CityInfo value) { _City = value; }
    private CityInfo _City;

	[EnumSource(typeof(LightMode))]
	public LightMode Mode;
	public List<LightmapInfo> LightmapInfos = new List<LightmapInfo>();

    [HideInInspector]
    public string NextLocation;

    [BookSource(typeof(ItemsBook))]
    public string EnterItemType;
    public int EnterItemCount;

    [HideInInspector]
    public List<string> Setups;
    [HideInInspector]
    public List<int> SetupsSubsets;

    [HideInInspector]
    public List<LootRule> LootRules;

    public int KillsToNextLevel;
    public string NextLevelLocation;
    public string PrevLevelLocation;

    public string GetNameKey() { return "locations." + Type + "_name"; }

    public string GetAtlasName()
    {
        return GetCity() == null ? null : GetCity().AtlasName;
    }

    public bool IsRootLocation()
    {
        return this == FindRootLocation();
    }

    /// <summary>
    /// Follows PrevLevelLocation until the book returns null, so a location with no predecessor is
    /// its own root.
    /// </summary>
    public GameLocationInfo FindRootLocation()
    {
        var result = this; 
        GameLocationInfo newResult;
        do
        {
            newResult = LocationsBook.GetByType(result.PrevLevelLocation);
            if (newResult != null)
            {
                result = newResult;
            }
        } while (newResult != null);

        return result;
    }

    /// <summary>
    /// Level is 1-based: level 1 or anything below returns the root, level 3 follows
    /// NextLevelLocation twice, and a missing link yields null.
    /// </summary>
    public GameLocationInfo GetLevelLocation(int level)
    {
        var result = FindRootLocation();

        while(level > 1 && result != null)
        {
            result = LocationsBook.GetByType(result.NextLevelLocation);
            level--;
        }        

        return result;
    }

    /// <summary>
    /// A missing mode is not an error: a new LightmapInfo with that mode is appended to
    /// LightmapInfos and returned, so this call can mutate the list.
    /// </summary>
    public LightmapInfo GetLightmapInfo(LightMode mode)
    {
        for (int index = 0; index < LightmapInfos.Count; ++index)
        {
            if (LightmapInfos[index].Mode == mode)
            {
                return LightmapInfos[index];
            }
        }

        var result = new LightmapInfo();
        result.Mode = mode;
        LightmapInfos.Add(result);

        return result;
    }

    public override string ToString()
    {
        return "[GameLocationInfo: Type=" + Type + "]";
    }
}
