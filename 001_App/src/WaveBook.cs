/*
 * Catalog of wave definitions, looked up by type through a dictionary that Type2InfoCheck builds
 * from Items on first need and keeps afterwards. When two entries share a type, the later one
 * wins.
 */
using System.Collections.Generic;
using UnityEngine;

    public class WaveBook : ScriptableObject
    {
        static WaveBook s_Instance;
        public List<WaveInfo> Items = new List<WaveInfo>();

        Dictionary<string, WaveInfo> m_Type2Info;

        public static WaveInfo FindWave(string type)
        {
            return Instance.GetWaveByType(type);
        }

        public WaveInfo GetWaveByType(string type)
        {
            Type2InfoCheck();

            WaveInfo waveInfo;
            // A null or empty type returns null before the lookup, because Dictionary.TryGetValue
            // throws on a null key.
            if (!string.IsNullOrEmpty(type) && m_Type2Info.TryGetValue(type, out waveInfo))
            {
                return waveInfo;
            }

            return null;
        }

        void Type2InfoCheck()
        {
            if (m_Type2Info == null)
            {
                m_Type2Info = new Dictionary<string, WaveInfo>();
                foreach (var info in Items)
                {
                    m_Type2Info[info.Type] = info;
                }
            }
        }

        /// <summary>
        /// Returns a new list of the indexed types on each call. Each type appears once, and
        /// callers may change the list without affecting the index.
        /// </summary>
        public List<string> GetWaveTypes
        {
            get
            {
                Type2InfoCheck();

                return new List<string>(m_Type2Info.Keys);
            }
        }

        // Access
        public static WaveBook Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = (WaveBook)Resources.Load("Books/WaveBook", typeof(WaveBook));

                return s_Instance;
            }
        }
    }
