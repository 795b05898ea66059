/*
 * Plain mutable holder for a mission's wave and unit ranges, time limit, reward, penalty and goal.
 */
using UnityEngine;

namespace App.Expressions
{
public class MissionState
{
    public int MinWaves;
    public int MaxWaves;
    public int MinUnits;
    public int MaxUnits;
    public int TimeLimit;
    public WaveInfo Wave;
    public int Reward;
    public int Penalty;
    /// <summary>
    /// The goal defaults to KillThemAll when nothing sets it.
    /// </summary>
    public MissionType Goal  = MissionType.KillThemAll;
}
}
