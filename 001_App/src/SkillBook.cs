/*
 * Holds action and perk definitions as a singleton asset that is loaded from Resources on the
 * first GetInstance call. FindActionByType and FindPerk each build a type-keyed dictionary from
 * their list once, so a later duplicate overwrites an earlier one. Both return the lookup's
 * default value when a type is not listed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillBook : ScriptableObject
{
    public List<ActionInfo> Actions;

    private static SkillBook instance;

    private Dictionary<ActionType, ActionInfo> actionIndex;

    public List<PerkInfo> Perks;

    private Dictionary<PerkType, PerkInfo> perkIndex;

    public static SkillBook GetInstance()
    {
        if (instance == null)
        {
            instance = (SkillBook)Resources.Load("Books/SkillBook", typeof(SkillBook));
        }
        return instance;
    }

    /// <summary>
    /// Static shortcut to FindActionByType on the shared instance.
    /// </summary>
    public static ActionInfo FindAction(ActionType type)
    {
        return GetInstance().FindActionByType(type);
    }

    public ActionInfo FindActionByType(ActionType type)
    {
        if (actionIndex == null)
        {
            actionIndex = new Dictionary<ActionType, ActionInfo>();
            foreach (ActionInfo current in Actions)
            {
                actionIndex[current.Type] = current;
            }
        }
        ActionInfo result;
        actionIndex.TryGetValue(type, out result);
        return result;
    }

    /// <summary>
    /// Built once on first call, like the action index; later changes to Perks are not seen.
    /// </summary>
    public PerkInfo FindPerk(PerkType type)
    {
        if (perkIndex == null)
        {
            perkIndex = new Dictionary<PerkType, PerkInfo>();
            foreach (PerkInfo current in Perks)
            {
                perkIndex[current.Type] = current;
            }
        }
        PerkInfo result;
        perkIndex.TryGetValue(type, out result);
        return result;
    }
}
