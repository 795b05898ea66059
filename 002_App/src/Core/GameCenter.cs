/*
 * Wraps Unity's Social API in a lazily created singleton that tracks sign-in state, friends and an
 * auto-connect preference stored in PlayerPrefs. Authenticate records a per-call callback, enables
 * the preference and asks the platform to sign in. The answer arrives in handleConnectionResult,
 * which updates the flags, then calls that callback and then the ConnectedHandler subscribers.
 * Score, achievement and UI calls do nothing unless signed in. LoadAchievementProgress reconciles
 * platform achievements with a local list and passes the newly synced entries to Achievements
 * subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using App;

namespace Core
{
    public class GameCenter
    {
        /// <summary>
        /// PlayerPrefs key: 1 or unset means enabled, 0 means disabled.
        /// </summary>
        private const string GameCenterPrefsName = "game_center_autoconnect";
        public IUserProfile[] friends;
        private static GameCenter _instance;
        /// <summary>
        /// Backs the public ConnectedHandler event and fires on every authentication result,
        /// whether sign-in succeeded or not.
        /// </summary>
        private Action authenticatedHandler = DoNothing;
        /// <summary>
        /// Per-call callback from Authenticate; each newer call replaces it.
        /// </summary>
        private Action connectedHandler;
        private Action disconnectedHandler = DoNothing;
        private Action friendsLoadedHandler;
        private Action<Backends.AchievementList> receiveAwards;
        private bool authenticating;
        private bool signedIn;

        public event Action ConnectedHandler
        {
            add { authenticatedHandler += value; }
            remove { authenticatedHandler -= value; }
        }

        public event Action Unauthenticated
        {
            add { disconnectedHandler += value; }
            remove { disconnectedHandler -= value; }
        }

        public event Action<Backends.AchievementList> Achievements
        {
            add { receiveAwards += value; }
            remove { receiveAwards -= value; }
        }

        /// <summary>
        /// Created on first access and shared afterwards.
        /// </summary>
        public static GameCenter Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GameCenter();
                return _instance;
            }
        }

        /// <summary>
        /// Defaults to enabled when the key was never written.
        /// </summary>
        public static bool IsAutoConnectEnabled
        {
            get { return PlayerPrefs.GetInt(GameCenterPrefsName, 1) > 0; }
        }

        private void SetAutoConnectEnabled(bool value)
        {
            PlayerPrefs.SetInt(GameCenterPrefsName, value ? 1 : 0);
        }

        public static bool IsSocialAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Platform ids are expected to carry the four-character prefix that ReportProgress adds,
        /// so Substring(4) recovers the local key. A local entry marked Hidden but not completed on
        /// the platform is reported at 100 percent. One completed on the platform but not yet
        /// Hidden locally is marked Hidden and collected. Only the collected entries are passed on,
        /// as a new list.
        /// </summary>
        public void LoadAchievementProgress(Backends.AchievementList awards)
        {
            if (IsSignedIn)
                UnityEngine.Social.LoadAchievements(delegate(IAchievement[] achievements)
                {
                    var newAwards = new Backends.AchievementList();
                    foreach (IAchievement achievment in achievements)
                    {
                        string key = achievment.id.Substring(4);
                        Backends.AchievementList.AchievementEntry award = awards.Entries.ContainsKey(key) ? awards.Entries[key] : null;
                        if (award != null)
                        {
                            if (award.Hidden && !achievment.completed)
                            {
                                // got more awards, report this
                                ReportProgress(award.Id);
                            }
                            else if (!award.Hidden && achievment.completed)
                            {
                                // have unsynchronized award
                                award.Hidden = true;
                                newAwards.Entries.Add(award.Id, award);
                            }
                        }
                    }
                    if (receiveAwards != null)
                        receiveAwards(newAwards);
                });
        }

        public void ReportScore(long aScore)
        {
            ReportScoreToLeaderboard(aScore, GameConfig.GameCenterLeaderboardId());
        }

        public void ReportScoreToLeaderboard(long aScore, string aLeaderboardID)
        {
            if (IsSignedIn)
                UnityEngine.Social.ReportScore(aScore, aLeaderboardID, success => { });
        }

        public void ReportProgress(String aAwardId)
        {
            if (IsSignedIn)
            {
                var id = "grp." + aAwardId;
                const double percent = 100.0; // for one-time only awards
                UnityEngine.Social.ReportProgress(id, percent, success => { });
            }
        }

        public void ShowAchievements()
        {
            if (IsSignedIn)
                UnityEngine.Social.ShowAchievementsUI();
        }

        public void ShowLeaderboard()
        {
            if (IsSignedIn)
                UnityEngine.Social.ShowLeaderboardUI();
        }

        public void LogStatus()
        {
            Debug.Log("GameCenter: localUser.authenticated " + UnityEngine.Social.localUser.authenticated +
                      "; friends: " + UnityEngine.Social.localUser.friends.Length);
        }

        public ILocalUser GetLocalUser()
        {
            return UnityEngine.Social.localUser;
        }

        public bool IsAuthenticating
        {
            get { return authenticating; }
            private set { authenticating = value; }
        }

        public void Authenticate(Action aConnected)
        {
            connectedHandler = aConnected;
            try
            {
                IsAuthenticating = true;
                SetAutoConnectEnabled(true);
                UnityEngine.Social.localUser.Authenticate(handleConnectionResult);
            }
            catch (Exception ex)
            {
                // If the platform call throws, auto-connect is turned off and the per-call
                // callback still runs, so the caller gets an answer; ConnectedHandler subscribers
                // are not told.
                SetAutoConnectEnabled(false);
                IsAuthenticating = false;
                Debug.LogError(ex);
                if (connectedHandler != null)
                    connectedHandler();
            }
        }

        /// <summary>
        /// Changes only local state: Unauthenticated subscribers run and auto-connect is disabled
        /// for later launches.
        /// </summary>
        public void SignOut()
        {
            IsSignedIn = false;
            friends = null;
            disconnectedHandler();
            SetAutoConnectEnabled(false);
        }

        public bool IsSignedIn
        {
            get { return signedIn; }
            private set { signedIn = value; }
        }

        /// <summary>
        /// Clears the authenticating flag before any callback runs, so handlers already see the
        /// final state.
        /// </summary>
        private void handleConnectionResult(bool signedIn)
        {
            IsAuthenticating = false;
            IsSignedIn = signedIn;
            if (connectedHandler != null)
                connectedHandler();
            authenticatedHandler();
        }

        public void LoadFriends(Action aFriends)
        {
            Debug.Log("GameCenter:LoadFriends");
            friendsLoadedHandler = aFriends;
            UnityEngine.Social.localUser.LoadFriends(handleFriendsLoaded);
        }

        /// <summary>
        /// On failure neither friends nor the callback is touched; an exception while reading
        /// friends is logged and the callback still runs.
        /// </summary>
        private void handleFriendsLoaded(bool isSucces)
        {
            Debug.Log("OnFriendsLoaded, succes=" + isSucces);
            if (isSucces)
            {
                try
                {
                    friends = UnityEngine.Social.localUser.friends;
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
                if (friendsLoadedHandler != null)
                    friendsLoadedHandler();
            }
        }

        private static void DoNothing()
        {
        }
    }
}
