/*
 * Holds the city definitions and turns each city's NextCity name into a doubly linked chain with
 * ranks. GetByType resolves names through a lazily built dictionary. LinkCities uses that lookup
 * to set forward (primary) and backward (secondary) links, then numbers each chain from its tail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CityBook : ScriptableObject
{
    public List<CityInfo> Items = new List<CityInfo>();
    private static CityBook _Instance;
    public static CityBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (CityBook) Resources.Load("Books/CityBook", typeof(CityBook));
        }
        return _Instance;
    }

    public CityInfo StartCity()
    {
        foreach (CityInfo city in Items)
        {
            if (city.IsStartCity)
            {
                return city;
            }
        }

        // If no city is flagged as the start city, the first listed city is used. With an empty
        // list this index access throws.
        return Items[0];
    }

    private Dictionary<string, CityInfo> _ItemsByType;
    public CityInfo GetByType(string type)
    {
        if (type == null)
        {
            return null;
        }
        if (_ItemsByType == null)
        {
            _ItemsByType = new Dictionary<string, CityInfo>();
            foreach (var item in Items)
            {
                _ItemsByType[item.Type] = item;
            }
        }
        CityInfo a_city_info;
        _ItemsByType.TryGetValue(type, out a_city_info);
        return a_city_info;
    }

    public void LinkCities()
    {
        // All links are cleared first so that a repeated call starts from scratch and does not mix
        // in old links.
        foreach (var city in Items)
        {
            city.SetPrimaryLink(null);
            city.SetSecondaryLink(null);
        }

        foreach (var city in Items)
        {
            CityInfo next;
            for (CityInfo prev = city; prev != null; prev = next)
            {
                // Stops at a city that already has a successor, so a chain already walked is not
                // walked again and no city is linked twice.
                if (prev.GetPrimaryLink() != null)
                {
                    break;
                }
                next = GetByType(prev.NextCity);
                if (next == null)
                {
                    break;
                }
                prev.SetPrimaryLink(next);
                next.SetSecondaryLink(prev);
            }
        }

        foreach(var city in Items)
        {
            // Only cities without a successor start a ranking walk, so each chain is ranked once,
            // from its end.
            if (city.GetPrimaryLink() != null) continue;

            int level = 0;
            for (CityInfo c = city; c != null; c = c.GetSecondaryLink())
            {
                // Ranks count back from the tail. For A→B→C, C gets 0, B gets 1 and A gets 2.
                c.SetRank(level++);
            }
        }
    }
}
