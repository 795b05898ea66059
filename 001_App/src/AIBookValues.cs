/*
 * Holds the serializable tuning values for the AI: weights for choosing an enemy target, weights
 * per unit class, switches per action type, debug flags and move-away settings. Each constructor
 * fills in defaults, so a freshly created object is usable without loaded data.
 * AIBookValues.GetActionInfo turns ActionInfos into a dictionary on its first call and answers
 * later calls from it. For a type it does not know, it returns one shared default entry.
 * AIBookEnemySelector finds class weights by scanning EnemyClasses in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AIBookActionInfo 
{
    public string Type;
    public bool RequireTargetHit = true;
    public bool Allow = true;
}

[System.Serializable]
public class AIBookEnemyClass
{
    public UnitClass UnitClass;
    public float Multiplier;
    public float NegativeMultiplier; 
}

[System.Serializable]
public class AIBookEnemySelector
{
    public float AttackDistanceToPriorityMultiplyer;
    public float NegativeAttackDistanceToPriorityMultiplyer;

    public float AttackDistanceFromPriorityMultiplyer;
    public float NegativeAttackDistanceFromPriorityMultiplyer;

    public float CellsDistancePriorityMultiplyer;
    public float NegativeCellsDistancePriorityMultiplyer;

    public float ReverseAttackDistanceToPriorityMultiplyer;
    public float ReverseAttackDistanceFromPriorityMultiplyer;
    public float ReverseCellsDistancePriorityMultiplyer;
    public float NegativeReverseAttackDistanceToPriorityMultiplyer;
    public float NegativeReverseAttackDistanceFromPriorityMultiplyer;
    public float NegativeReverseCellsDistancePriorityMultiplyer;

    public float HitpointsPriorityMultiplyer;
    public float NegativeHitpointsPriorityMultiplyer;

    public float MaxDamagePriorityMultiplyer;
    public float NegativeMaxDamagePriorityMultiplyer;

    public float SameTargetPriorityMultiplyer;
    public float NegativeSameTargetPriorityMultiplyer;

    public float HealerTargetMultiplyer;
    public float NegativeHealerTargetMultiplyer;

    public float RessurectorTargetMultiplyer;
    public float NegativeRessurectorTargetMultiplyer;


    public List<AIBookEnemyClass> EnemyClasses;
    public float KingOfCastleTargetMultiplayer;

    public AIBookEnemySelector()
    {
        AttackDistanceToPriorityMultiplyer = 1.0f;
        NegativeAttackDistanceToPriorityMultiplyer = 1.0f;

        AttackDistanceFromPriorityMultiplyer = 2.0f;
        NegativeAttackDistanceFromPriorityMultiplyer = 0.0f;

        CellsDistancePriorityMultiplyer = 1.0f;
        NegativeCellsDistancePriorityMultiplyer = 3.0f;

        ReverseAttackDistanceToPriorityMultiplyer = 1.0f;
        ReverseAttackDistanceFromPriorityMultiplyer = 5.0f;
        ReverseCellsDistancePriorityMultiplyer = 4.0f;
        NegativeReverseAttackDistanceToPriorityMultiplyer = 0.0f;
        NegativeReverseAttackDistanceFromPriorityMultiplyer = 1.0f;
        NegativeReverseCellsDistancePriorityMultiplyer = 0.0f;

        HitpointsPriorityMultiplyer = 0.0f;
        NegativeHitpointsPriorityMultiplyer = 3.0f;

        MaxDamagePriorityMultiplyer = 3.0f;
        NegativeMaxDamagePriorityMultiplyer = 0.0f;

        SameTargetPriorityMultiplyer = 2.0f;
        NegativeSameTargetPriorityMultiplyer = 0.0f;

        HealerTargetMultiplyer = 1.0f;
        NegativeHealerTargetMultiplyer = 0.0f;

        RessurectorTargetMultiplyer = 1.0f;
        NegativeRessurectorTargetMultiplyer = 0.0f;


        // Three defaults: one entry with UnitClass left at its default value and weight 1, Sniper
        // at 1.1, and Support at 2. NegativeMultiplier is never set, so it stays 0 for all three.
        EnemyClasses = new List<AIBookEnemyClass>()
        {
            new AIBookEnemyClass (){Multiplier = 1f},
            new AIBookEnemyClass (){UnitClass=UnitClass.Sniper, Multiplier = 1.1f},
            new AIBookEnemyClass (){UnitClass=UnitClass.Support, Multiplier = 2f},
        };

        KingOfCastleTargetMultiplayer = 100f;
    }

    /// <summary>
    /// Returns the Multiplier of the first entry whose UnitClass matches, scanning in list order,
    /// so a later duplicate of a class is ignored. A class with no entry yields 0.
    /// </summary>
    public float GetMultiplier(UnitClass unitClass)
    {
        for (int i = 0; i < EnemyClasses.Count; ++i)
        {
            if (EnemyClasses[i].UnitClass == unitClass)
            {
                return EnemyClasses[i].Multiplier;
            }
        }
        return 0.0f;
    }

    /// <summary>
    /// Same scan as GetMultiplier, but returns NegativeMultiplier, which is 0 for every class under
    /// the constructor's defaults.
    /// </summary>
    public float GetNegativeMultiplier(UnitClass unitClass)
    {
        for (int i = 0; i < EnemyClasses.Count; ++i)
        {
            if (EnemyClasses[i].UnitClass == unitClass)
            {
                return EnemyClasses[i].NegativeMultiplier;
            }
        }
        return 0.0f;
    }
}

[Serializable]
public class AIBookValues
{
    public AIBookEnemySelector      EnemySelector;
    public List<AIBookActionInfo>   ActionInfos;

    /// <summary>
    /// Built from ActionInfos on the first GetActionInfo call and never rebuilt, so edits to
    /// ActionInfos after that call are not seen.
    /// </summary>
    Dictionary<string, AIBookActionInfo> m_Type2ActionInfo;
    /// <summary>
    /// Shared by every lookup of an unknown type, so changing its fields changes the answer for all
    /// such types.
    /// </summary>
    static AIBookActionInfo s_DefaultActionInfo = new AIBookActionInfo();

    public bool DetailDebugLog;
    public bool EditorDebugLog;
    public bool DrawDebugGrid;

    public int MoveAwayGroupMaxDistance;
    public float MoveAwayGroupCellRate;

    public AIBookValues()
    {
        EnemySelector = new AIBookEnemySelector();


        // FlamethrowerAttack sets only Type, so it takes the class defaults: Allow and
        // RequireTargetHit are both true.
        ActionInfos = new List<AIBookActionInfo>()
        {
            new AIBookActionInfo () { Type="NapalmGrenadeAttack", Allow=true},
            new AIBookActionInfo () { Type="GasGrenadeAttack", Allow=true},
            new AIBookActionInfo () { Type="GrenadeAttack", Allow=true},
            new AIBookActionInfo () { Type="StunningGrenadeAttack", Allow=true},
            new AIBookActionInfo () { Type="StickyGrenadeAttack", Allow=true},
            new AIBookActionInfo () { Type="FourWayGrenadeAttack", Allow=true},
            new AIBookActionInfo () { Type="FlamethrowerAttack", },
        };

        DetailDebugLog = false;
        EditorDebugLog = false;
        DrawDebugGrid = false;

        MoveAwayGroupMaxDistance = 4;
        MoveAwayGroupCellRate = 10f;
    }
    
    /// <summary>
    /// Entries with a null Type are skipped, and when two entries share a Type the later one wins.
    /// The type argument must not be null, because Dictionary.TryGetValue throws on a null key.
    /// </summary>
    public AIBookActionInfo GetActionInfo(string type)
    {
        if (m_Type2ActionInfo == null)
        {
            m_Type2ActionInfo = new Dictionary<string, AIBookActionInfo>();
            foreach (var info in ActionInfos)
            {
                if (info.Type != null)
                {
                    m_Type2ActionInfo[info.Type] = info;
                }
            }
        }

        AIBookActionInfo actionInfo;

        m_Type2ActionInfo.TryGetValue(type, out actionInfo);
        if (actionInfo == null)
        {
            actionInfo = s_DefaultActionInfo;
        }
        return actionInfo;
    }
}
