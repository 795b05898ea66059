/*
 * Serializable data for scheduled drops: a typed entry holding a list of drop schemes, each with
 * turn, interval and count values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HelpDropInfo
{
    public string Type;
    public List<HelpDropScheme> DropSchemes;   
}

[System.Serializable]
public class HelpDropScheme
{
    public DropType DropType;
    public int FirstTurn;
    public int Interval;
    public int Count;    
}
