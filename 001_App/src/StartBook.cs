/*
 * Holds, as a singleton asset loaded from Resources on first access, the items and counts that a
 * starting inventory is given.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartBook : ScriptableObject
{
    public List<ItemWithCount> StartInventory = new List<ItemWithCount>();

    private static StartBook instance;

    public static StartBook GetInstance()
    {
        if (instance == null)
        {
            instance = (StartBook)Resources.Load("Books/StartBook", typeof(StartBook));
        }
        return instance;
    }
}
