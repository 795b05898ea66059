/*
 * Catalog of weapon definitions and weapon animation class settings, each looked up through a
 * dictionary built on first use. LinkWeaponChains sorts Items and rebuilds the forward and
 * backward links between weapons from each entry's NextWeapon type, resolving those names through
 * FindWeapon. InvalidateIndex drops only the weapon index. Callers that change Items should call
 * it before the next FindWeapon or LinkWeaponChains.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponBook : ScriptableObject
{
    static WeaponBook s_Instance;

    Dictionary<string, WeaponInfo> m_WeaponTypeToInfo;
    Dictionary<WeaponAnimationClass, WeaponAnimationClassInfo> m_AnimationClassToInfo;

    public List<WeaponInfo> Items = new List<WeaponInfo>();
    public List<WeaponAnimationClassInfo> AnimationClassInfos = new List<WeaponAnimationClassInfo>();

    public static WeaponBook Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = (WeaponBook)Resources.Load("Books/WeaponBook", typeof(WeaponBook));

            return s_Instance;
        }
    }

    public void InvalidateIndex()
    {
        m_WeaponTypeToInfo = null;
    }

    public WeaponInfo FindWeapon(string type)
    {
        if (m_WeaponTypeToInfo == null)
        {
            m_WeaponTypeToInfo = new Dictionary<string, WeaponInfo>();
            foreach (var info in Items)
            {
                if (!string.IsNullOrEmpty(info.Type))
                {
                    m_WeaponTypeToInfo[info.Type] = info;
                }
            }
        }

        var weaponInfo = default(WeaponInfo);
        if (!string.IsNullOrEmpty(type) && m_WeaponTypeToInfo.TryGetValue(type, out weaponInfo))
        {
            return weaponInfo;
        }

        return null;
    }

    static int WeaponSortComparison(WeaponInfo lhs, WeaponInfo rhs)
    {
        // The sort ignores case, while FindWeapon's dictionary uses the default, case-sensitive
        // string comparer.
        return string.Compare(lhs.Type, rhs.Type, System.StringComparison.OrdinalIgnoreCase);
    }

    public void LinkWeaponChains()
    {
        Items.Sort(WeaponSortComparison);

        // Clearing every link first removes chains left over from an earlier run before the new
        // ones are set.
        foreach (var weaponInfo in Items)
        {
            weaponInfo.SetPreviousWeapon(null);
            weaponInfo.SetChainedWeapon(null);
        }

        foreach (var weaponInfo in Items)
        {
            // A NextWeapon that names no known weapon leaves both links null. If several weapons
            // name the same next weapon, its previous link ends up pointing at the last of them in
            // sorted order.
            if (weaponInfo.NextWeapon != null)
            {
                var nextWeaponInfo = FindWeapon(weaponInfo.NextWeapon);
                if (nextWeaponInfo != null)
                {
                    weaponInfo.SetChainedWeapon(nextWeaponInfo);
                    nextWeaponInfo.SetPreviousWeapon(weaponInfo);
                }
            }
        }
    }

    /// <summary>
    /// Returns the default of WeaponAnimationClassInfo for a class with no entry. When two entries
    /// share a class, the later one wins.
    /// </summary>
    public WeaponAnimationClassInfo FindAnimationClassInfo(WeaponAnimationClass weaponClass)
    {
        if (m_AnimationClassToInfo == null)
        {
            m_AnimationClassToInfo = new Dictionary<WeaponAnimationClass, WeaponAnimationClassInfo>();
            foreach (var classInfo in AnimationClassInfos)
            {
                m_AnimationClassToInfo[classInfo.Class] = classInfo;
            }
        }

        WeaponAnimationClassInfo weaponClassInfo;
        m_AnimationClassToInfo.TryGetValue(weaponClass, out weaponClassInfo);

        return weaponClassInfo;
    }
}
