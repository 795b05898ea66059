/*
 * Maps experience to team levels using Items, which the lookups expect sorted by ascending
 * Experience. Each method walks adjacent pairs and stops at the first band where experience is
 * below the next threshold. At or past the last threshold, the methods report the last level, -1
 * remaining and 0 progress. Instance loads the asset from Resources on first use and caches it.
 */
using System.Collections.Generic;
using UnityEngine;

    public class TeamLevelBook : ScriptableObject
    {
        static TeamLevelBook s_Instance;
        public List<TeamLevelInfo> Items = new List<TeamLevelInfo>();

        public int GetLevelForExperience(int experience)
        {
            for (int i = 0; i <= Items.Count - 2; ++i)
            {
                if (experience < Items[i + 1].Experience)
                {
                    return Items[i].Level;
                }
            }

            return (Items[Items.Count - 1].Level);
        }

        public int GetExperienceToNextLevel(int experience)
        {
            for (int i = 0; i <= Items.Count - 2; ++i)
            {
                if (experience < Items[i + 1].Experience)
                {
                    return Items[i + 1].Experience - experience;
                }
            }

            return -1;
        }

        public float GetLevelProgress(int experience)
        {
            for (int i = 0; i <= Items.Count - 2; ++i)
            {
                if (experience < Items[i + 1].Experience)
                {
                    // With thresholds 100 and 250 and experience 150, this gives (150 - 100) / 150
                    // = 0.33. The float cast keeps the result from rounding down to 0.
                    return (float)(experience - Items[i].Experience) / (Items[i + 1].Experience - Items[i].Experience);
                }
            }

            return 0;
        }

        public static TeamLevelBook Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = (TeamLevelBook)Resources.Load("Books/TeamLevelBook", typeof(TeamLevelBook));

                return s_Instance;
            }
        }
    }
