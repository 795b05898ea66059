/*
 * Maps experience to unit levels with the same band walk as TeamLevelBook: Items must be ordered
 * by ascending Experience, and the first threshold above the given experience picks the band. At
 * or beyond the last threshold, the methods report the last level, -1 remaining and -1 progress.
 * Instance loads the asset from Resources once and caches it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    public class UnitLevelBook : ScriptableObject
    {
        static UnitLevelBook s_Instance;
        public List<UnitLevelInfo> Items = new List<UnitLevelInfo>();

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
                    // With thresholds 200 and 300 and experience 250, 50 points remain.
                    return Items[i + 1].Experience - experience;
                }
            }

            return -1;
        }

        public int GetProgressBasisPoints(int experience)
        {
            for (int i = 0; i <= Items.Count - 2; ++i)
            {
                if (experience < Items[i + 1].Experience)
                {
                    // This counts the share already gained within the band between the current
                    // and the next threshold. With thresholds 200 and 300 and experience 250, it gives
                    // 10000 * 50 / 100 = 5000. The long keeps 10000 * experience from overflowing
                    // int.
                    return (int)(10000L * (experience - Items[i].Experience) / (Items[i + 1].Experience - Items[i].Experience));
                }
            }

            return -1;
        }

        /// <summary>
        /// Indexes by position rather than by the Level field, so Items[0] must hold level 1,
        /// Items[1] level 2, and so on. Levels outside 1..Count return null.
        /// </summary>
        public UnitLevelInfo GetLevelInfo(int level)
        {
            if (level < 1 || level > Items.Count)
            {
                return null;
            }

            return Items[level - 1];
        }

        public static UnitLevelBook Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = (UnitLevelBook)Resources.Load("Books/UnitLevelBook", typeof(UnitLevelBook));

                return s_Instance;
            }
        }
    }
