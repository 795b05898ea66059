// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): the engine's local
// platform, a signed-in local user whose achievements and scores are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Keeps one local user with a fixed name and id, who signs in at once on Authenticate and has
    /// no friends. Achievement progress and scores are kept in memory only, and are accepted only
    /// once the user is signed in. Progress never goes down, and scores are listed best first. The
    /// two Show…UI methods do nothing.
    /// </summary>
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
        string userID { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public string userName { get { return "Local User"; } }
            public string id { get { return "0"; } }
            public bool isFriend { get { return false; } }
            public bool authenticated { get; private set; }
            public IUserProfile[] friends { get; private set; } = new IUserProfile[0];

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }

            public void LoadFriends(Action<bool> callback)
            {
                callback(authenticated);
            }
        }

        private sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed { get { return percentCompleted >= 100.0; } }
        }

        private sealed class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string userID { get; set; }
        }

        private static readonly LocalUser user = new LocalUser();
        private static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        internal static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback(false);
                return;
            }
            Achievement achievement;
            if (!achievements.TryGetValue(achievementID, out achievement))
            {
                achievements[achievementID] = achievement = new Achievement { id = achievementID };
            }
            achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
            callback(true);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(achievements.Values.Cast<IAchievement>().ToArray());
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback(false);
                return;
            }
            List<long> list;
            if (!scores.TryGetValue(board, out list))
            {
                scores[board] = list = new List<long>();
            }
            list.Add(score);
            callback(true);
        }

        // The board's scores, best first; all of them are the local user's.
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            List<long> list;
            scores.TryGetValue(leaderboardID, out list);
            callback((list ?? new List<long>()).OrderByDescending(v => v).Select(v => (IScore)new Score { leaderboardID = leaderboardID, value = v, userID = user.id }).ToArray());
        }

        public static void ShowAchievementsUI()
        {
        }

        public static void ShowLeaderboardUI()
        {
        }
    }
}
