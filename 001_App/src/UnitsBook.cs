/*
 * Catalog of unit definitions, loaded as a single asset. The lookups by type and by city each
 * build a dictionary from Items on their first call and reuse it afterwards, so later changes to
 * Items are not reflected. FindUnit is a static shortcut through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

    public class UnitsBook : ScriptableObject
    {
        /// <summary>
        /// GetUnitsInCity leaves this type out of its per-city lists.
        /// </summary>
        public const string MannequinUnitType = "unit_test_support_mannequin";
        public const string PmcFighterUnitType = "unit_base_fighter_pmc";
        public const string TestAgentUnitType = "unit_test_support_testagent";
        public const string NoobAgentUnitType = "unit_base_agent_noob";
        public const string SniperKnightUnitType = "unit_base_sniper_knight";

        static UnitsBook s_Instance;
        public List<UnitInfo> Items = new List<UnitInfo>();

        Dictionary<string, UnitInfo> m_UnitTypeToInfo;
        Dictionary<string, List<UnitInfo>> m_CityToInfo;
        
        public static UnitInfo FindUnit(string type)
        {
            if (type == null)
            {
                return null;
            }

            return Instance.FindUnitByType(type);
        }

        /// <summary>
        /// A city whose only units are mannequins still gets a key, so it returns an empty list. A
        /// known city returns the cached list itself, so callers that modify it change later
        /// results. An unknown city gets a fresh empty list on each call. City names, both in Items
        /// and as the argument, must be non-null for the dictionary calls.
        /// </summary>
        public List<UnitInfo> GetUnitsInCity(string city)
        {
            if (m_CityToInfo == null)
            {
                m_CityToInfo = new Dictionary<string, List<UnitInfo>>();
                foreach (var unitInfo in Items)
                {
                    if (!m_CityToInfo.ContainsKey(unitInfo.City))
                    {
                        m_CityToInfo.Add(unitInfo.City, new List<UnitInfo>());
                    }

                    if (unitInfo.Type != MannequinUnitType)
                    {
                        m_CityToInfo[unitInfo.City].Add(unitInfo);
                    }
                }
            }

            List<UnitInfo> units;
            if (m_CityToInfo.TryGetValue(city, out units))
            {
                return units;
            }
            else
            {
                return new List<UnitInfo>();
            }
        }

        /// <summary>
        /// When two entries share a Type the later one wins. A null or empty type returns null.
        /// </summary>
        public UnitInfo FindUnitByType(string type)
        {
            if (m_UnitTypeToInfo == null)
            {
                m_UnitTypeToInfo = new Dictionary<string, UnitInfo>();
                foreach (var info in Items)
                {
                    m_UnitTypeToInfo[info.Type] = info;
                }
            }

            UnitInfo unitInfo;
            if (!string.IsNullOrEmpty(type) && m_UnitTypeToInfo.TryGetValue(type, out unitInfo))
            {
                return unitInfo;
            }

            return null;
        }


        // Access
        public static UnitsBook Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = (UnitsBook)Resources.Load("Books/UnitsBook", typeof(UnitsBook));

                return s_Instance;
            }
        }

    }
