/*
 * Holds location definitions, looks them up by type and tags each location with the city it
 * belongs to. BuildIndex fills the type dictionary, then walks every city's location chains
 * through GetByType and records that city on each location reached. The light helpers resolve a
 * location's lightmap and fall back to fixed defaults when it is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationsBook : ScriptableObject
{
    public List<GameLocationInfo> Items = new List<GameLocationInfo>();
    public static GameLocationInfo GetByType(string type)
    {
        return type != null ? Instance().FindByType(type) : null;
    }

    private Dictionary<string, GameLocationInfo> _ItemsByType;
    public void ResetIndex()
    {
        // Setting the index to null makes the next lookup rebuild the dictionary and run the city
        // tagging again.
        _ItemsByType = null;
    }
	
	public static string LoaderLocation = "loader";
	public static string MainLocation = "main";
	 
    public GameLocationInfo FindByType(string type)
    {
        BuildIndex();
        GameLocationInfo a_locationinfo;
        if (!string.IsNullOrEmpty(type) && _ItemsByType.TryGetValue(type, out a_locationinfo))
        {
            return a_locationinfo;
        }
        return null;
    }

    public static string TutorialLocation = "location_tutorial";
    public void BuildIndex()
    {
        if (_ItemsByType == null)
        {
            _ItemsByType = new Dictionary<string, GameLocationInfo>();
            foreach (var item in Items)
            {
                _ItemsByType[item.Type] = item;
            }

			// When this object is the loaded instance, the nested GetByType calls reenter
			// BuildIndex and return at once, because the dictionary is already assigned.
			foreach (var city in CityBook.Instance().Items)
            {
                GameLocationInfo loc = GetByType(city.StartLocation);
				// This follows the NextLocation chain from the city's start location. For each
				// step it also follows that location's NextLevelLocation chain, and it stops each
				// chain when a type no longer resolves.
				while(loc != null) {
					// If two cities reach the same location, the city processed later in CityBook
					// order is the one kept.
					loc.SetCity(city);
					GameLocationInfo next_level_loc = GetByType(loc.NextLevelLocation);
					while(next_level_loc != null) {
						next_level_loc.SetCity(city);
						next_level_loc = GetByType(next_level_loc.NextLevelLocation);
					}
					loc = GetByType(loc.NextLocation);
				}
            }

            foreach (var item in Items)
            {
                // The tutorial location is allowed to have no city. Any other location left
                // untagged is reported.
                if (item.GetCity() == null && item.Type != TutorialLocation) {
                    Debug.LogError("Missing city for location: " + item.Type);
                }
            }
        }
    }

    private static LocationsBook _Instance;
    public static LocationsBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (LocationsBook) Resources.Load("Books/LocationsBook", typeof(LocationsBook));
        }
        return _Instance;
    }

    public static float GetLightScale(string location, LightMode lightMode)
    {
        LightmapInfo lightmap = GetLightmap(location, lightMode);
		// Without a lightmap the unit light scale defaults to 1.
		return lightmap == null ? 1f : lightmap.UnitLightScale;
    }

    public static Vector3 GetLightDirection(string location, LightMode lightMode)
    {
        LightmapInfo lightmap = GetLightmap(location, lightMode);
        // The default direction (0,1,1) normalizes to about (0, 0.707, 0.707).
        Vector3 direction = lightmap == null ? new Vector3(0, 1, 1) : lightmap.LightSourceDirection;
		return direction.normalized;
    }

    public static BloomSettings GetBloom(string location, LightMode lightMode)
    {
        LightmapInfo lightmap = GetLightmap(location, lightMode);
        // Returns fresh default bloom settings when either the lightmap or its bloom entry is
        // missing.
        return lightmap == null || lightmap.Bloom == null ? new BloomSettings() : lightmap.Bloom;
    }
    
    private static LightmapInfo GetLightmap(string location, LightMode lightMode)
    {
        GameLocationInfo location_info = GetByType(location);
        return location_info == null ? null : location_info.GetLightmapInfo(lightMode);
    }
}
