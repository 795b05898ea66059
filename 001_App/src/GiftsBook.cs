/*
 * Holds the list of random gift definitions, loaded once from the resources folder and cached in a
 * static field.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftsBook : ScriptableObject
{
    public List<RandomGiftInfo> Items = new List<RandomGiftInfo>();
    private static GiftsBook _Instance;
    public static GiftsBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (GiftsBook) Resources.Load("Books/GiftsBook", typeof(GiftsBook));
        }
        return _Instance;
    }
}
