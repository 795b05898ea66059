/*
 * Picks a random music track for the current situation. Every track is filtered against the fight,
 * tutorial and location rules, and one survivor is chosen uniformly, or null if none pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicBook : ScriptableObject
{
    public List<MusicInfo> Items = new List<MusicInfo>();
    public static MusicInfo PickMusic(bool isFight, bool isTutor, string location)
    {
        List<MusicInfo> filtered = new List<MusicInfo>();
        foreach (var item in Instance().Items)
        {
            // Outside the tutorial, a track passes only if its fight flag matches the request.
            // Location lists are checked for fight tracks alone.
            if (!isTutor)
            {
                if (item.IsFightMusic != isFight)
                {
                    continue;
                }
                if (item.IsFightMusic)
                {
                    // A non-empty allow list must contain the location. An empty or null list
                    // allows every location.
                    if (item.AllowLocations != null && item.AllowLocations.Count > 0 && !item.AllowLocations.Contains(location))
                    {
                        continue;
                    }
                    // A non-empty deny list that contains the location rejects the track, even if
                    // the allow list accepted it.
                    if (item.DisallowLocations != null && item.DisallowLocations.Count > 0 && item.DisallowLocations.Contains(location))
                    {
                        continue;
                    }
                }
            }
            else if(!item.IsTutorial)
            {
                continue;
            }
            filtered.Add(item);
        }
        if (filtered.Count <= 0)
        {
            return null;
        }
        return filtered[Random.Range(0, filtered.Count)];
    }

    private static MusicBook _Instance;
    public static MusicBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = Resources.Load<MusicBook>("Books/MusicBook");
        }
        return _Instance;
    }
}
