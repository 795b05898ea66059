/*
 * Runs at most one peer-to-peer turn-based match over Unity's legacy Network and MasterServer
 * APIs, and keeps it in MatchInfo. Starting a match clears and requests the host list for GameType
 * and polls it with retries. It then either connects to a randomly chosen matching host or becomes
 * a one-slot server registered with the master server. The connecting side parks its callback in
 * findCallback until the host's match info arrives through UnityPvPApiEvents and SetCurrentMatch;
 * the host learns of the client through RegisterHostedMatch. Turn calls validate with CheckMatch,
 * mirror the state to the peer and answer after a short tween delay, and Cleanup drops the match
 * and disconnects.
 */
#undef MY_DEBUG
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using Core;
using Tools.GameApi;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;


namespace Backends
{
	public class MatchManager: ITurnBasedEventSink
	{
		private bool peerConnected = false;
		private Action<GameState, MatchError, bool> findCallback;
		private GameState MatchInfo;
		/// <summary>
		/// Host guids whose connection attempt threw; GetHostData skips them for the life of this
		/// instance, since nothing here removes entries.
		/// </summary>
		private readonly HashSet<String> skipList = new HashSet<string>();
		/// <summary>
		/// Optional; when null the team score counts as 0, which disables level matching in
		/// GetHostData and leaves the master server comment empty.
		/// </summary>
		private IRatingProvider ratingProvider;
		/// <summary>
		/// Filled lazily by GetClientId.
		/// </summary>
		private String uniqueId;
		private readonly UnityPvPApiEvents multiplayerEvents;
		/// <summary>
		/// Handlers start as DoNothing so they can be invoked without null checks, even after every
		/// subscriber has been removed again.
		/// </summary>
		private Action<GameState> matchUpdatedHandler = DoNothing;
		private Action scheduledPlayerInfoChangeHandler = DoNothing;
		private Action matchFinishedHandler = DoNothing;
		private Action matchCanceledHandler = DoNothing;
		private Action<String[]> scheduledRequestsChangeHandler = DoNothing;

		public MatchManager()
		{
			multiplayerEvents = UnityPvPApiEvents.Create(this);
		}

		private static void DoNothing(GameState _)
		{
		}

		private static void DoNothing()
		{
		}

		private static void DoNothing(String[] _)
		{
		}

		public event Action<GameState> MatchUpdated
		{
			add { matchUpdatedHandler += value; }
			remove { matchUpdatedHandler -= value; }
		}

		public event Action ScheduledPlayerInfoChangeHandler
		{
			add { scheduledPlayerInfoChangeHandler += value; }
			remove { scheduledPlayerInfoChangeHandler -= value; }
		}

		public event Action MatchFinished
		{
			add { matchFinishedHandler += value; }
			remove { matchFinishedHandler -= value; }
		}

		public event Action MatchCanceled
		{
			add { matchCanceledHandler += value; }
			remove { matchCanceledHandler -= value; }
		}

		public event Action<String[]> ScheduledRequestsChangeHandler
		{
			add { scheduledRequestsChangeHandler += value; }
			remove { scheduledRequestsChangeHandler -= value; }
		}

		public static bool IsNetworkReady

		{
			get { return GameConfig.AllowUnityMultiplayer(); }
		}

		public bool IsSupported()
		{
			return false;
		}

		public void SetRatingProvider(IRatingProvider provider)
		{
			ratingProvider = provider;
		}

		public bool HasMatches()
		{
			return MatchInfo != null;
		}

		public string[] GetLoadedMatchesIds()
		{
			return MatchInfo == null ? new string[0] : new[] { MatchInfo.Id };
		}

		public GameState GetMatchInfo(string matchId)
		{
			return MatchInfo == null || MatchInfo.Id != matchId ? null : MatchInfo;
		}

		public int GetInvitationsCount()
		{
			return 0;
		}

		/// <summary>
		/// Receives match info from the peer. The first update after a connection attempt completes
		/// the pending find callback exactly once, because the field is cleared before the call;
		/// later updates go to MatchUpdated subscribers instead.
		/// </summary>
		internal void SetCurrentMatch(GameState matchInfo)
		{
			MatchInfo = matchInfo;
			if (findCallback != null)
			{
				var callback = findCallback;
				findCallback = null;
				callback(MatchInfo, null, false);
			}
			else
			{
				matchUpdatedHandler(MatchInfo);
			}
		}

        internal void SetOnlineState(bool connected)
        {
            // peerConnected marks a live link. A drop during an active match cancels
            // the match, reports it and tears the session down.
            if (peerConnected && !connected)
            {
                if (MatchInfo != null && MatchInfo.MatchState == MatchState.Active)
                {
                    peerConnected = false;
                    MatchInfo.ApplyMatchState(MatchState.Canceled);
                    matchUpdatedHandler(MatchInfo);
                    Cleanup();
                }
            }

            // A client that has just reached the host announces itself so the host can add it to
            // the match; on the host side nothing is sent here and the link is only recorded by
            // the assignment below.
            if (!peerConnected && connected)
            {
                if (Network.isClient)
                {
                    peerConnected = true;
                    multiplayerEvents.SendClientInfo();
                }
            }

            // Always mirrors the latest report, so a drop outside an active match just clears the
            // flag without canceling anything.
            peerConnected = connected;
        }

        /// <summary>
        /// Fails a pending find with code -10; if no find is waiting, the error is dropped.
        /// </summary>
        internal void HandleConnectionFailed(NetworkConnectionError error)
		{
			if(findCallback != null)
			{
				var callback = findCallback;
				findCallback = null;
				callback(null, new MatchError(null, -10, "Connection failed: " + error), false);
			}
		}

		/// <summary>
		/// Host side, reached from the client's ClientConnectedIdReport. Unregistering first keeps
		/// other clients from finding a room that is now taken, then the client receives the
		/// two-player match. Expects MatchInfo to have been set by CreateGameRoom.
		/// </summary>
		internal void RegisterHostedMatch(string clientID, Player participantInfo)
		{
			MasterServer.UnregisterHost();
			MatchInfo.AddPlayer(clientID, participantInfo);
			matchUpdatedHandler(MatchInfo);
			multiplayerEvents.SendMatchInfo(MatchInfo);
		}

		/// <summary>
		/// Reports failure through a delayed callback and returns false. Order of checks: not found
		/// (-2), wrong state (-3), not our turn (-4; only while active: a finished match's turn is Completed).
		/// </summary>
		private bool CheckMatch(string matchId, Action<GameState, MatchError> callback, MatchState matchState = MatchState.Active)
		{
			if (MatchInfo == null || MatchInfo.Id != matchId)
			{
                DelayCall(() => callback(null,
                    new MatchError(matchId, -2, "Match with id = " + matchId + " not found")));
				return false;
			}
			if(MatchInfo.MatchState != matchState)
			{
                DelayCall(() => callback(MatchInfo,
                    new MatchError(matchId, -3, "Match with id = " + matchId + " not " + matchState)));
                return false;
			}
			if (matchState == MatchState.Active && MatchInfo.TurnState != TurnState.My)
			{
                DelayCall(() => callback(MatchInfo,
                    new MatchError(matchId, -4, "Wrong turn")));
                return false;
			}

		    return true;
		}

		/// <summary>
		/// A valid move stores the payload and passes the turn to Others. The peer gets the state
		/// only while linked, but the caller is answered either way after the short delay.
		/// </summary>
		public void TakeTurn(string matchId, byte[] matchData, Action<GameState, MatchError> callback)
		{
			if(!CheckMatch(matchId, callback))
				return;
			MatchInfo.StorePayloadCopy(matchData);
			MatchInfo.ApplyTurnState(TurnState.Others);

			if (peerConnected)
				multiplayerEvents.SendMatchInfo(MatchInfo);
			DelayCall(() => callback(MatchInfo, null));
		}

		/// <summary>
		/// Like TakeTurn but leaves the turn with the local player, so intermediate data is saved
		/// and mirrored without ending the move.
		/// </summary>
		public void StoreTurn(string matchId, byte[] lastMatchData, Action<GameState, MatchError> callback)
		{
			if(!CheckMatch(matchId, callback))
				return;
			MatchInfo.StorePayloadCopy(lastMatchData);

			if (peerConnected)
				multiplayerEvents.SendMatchInfo(MatchInfo);
			DelayCall(() => callback(MatchInfo, null));
		}

		/// <summary>
		/// Sends even when no peer is linked, and runs Cleanup only after the callback so the
		/// callback still sees MatchInfo.
		/// </summary>
		public void FinishMatchWithResult(string matchId, byte[] lastMatchData, bool won, bool finished, Action<GameState, MatchError> callback)
		{
			if(!CheckMatch(matchId, callback))
				return;
			MatchInfo.StorePayloadCopy(lastMatchData);
            MatchInfo.ApplyTurnState(TurnState.Completed);
			MatchInfo.ApplyMatchState(MatchState.Finished);
			multiplayerEvents.SendMatchInfo(MatchInfo);
            DelayCall(() =>
            {
                callback(MatchInfo, null);
                Cleanup();
            });
		}

		/// <summary>
		/// Always returns true and always cleans up; the peer and MatchUpdated subscribers hear of
		/// the cancel only while a match exists and the link is up.
		/// </summary>
		public bool CancelMatch(string matchId)
		{
			if(MatchInfo != null && peerConnected)
			{
				MatchInfo.ApplyMatchState(MatchState.Canceled);
				matchUpdatedHandler(MatchInfo);
				multiplayerEvents.SendMatchInfo(MatchInfo);
			}
			Cleanup();
			return true;
		}
		public bool DeclineInvitation(string matchId)
		{
			return false;
		}

		/// <summary>
		/// Acknowledges a match that is already Finished, for example by the peer's final report;
		/// passing Finished makes CheckMatch skip the turn check.
		/// </summary>
		public void FinishMatch(string matchId, Action<GameState, MatchError> callback)
		{
			if(!CheckMatch(matchId, callback, MatchState.Finished))
				return;
			MatchInfo.ApplyTurnState(TurnState.Completed);
            DelayCall(() =>
            {
                callback(MatchInfo, null);
                Cleanup();
            });
        }

		/// <summary>
		/// Skips CheckMatch and notifies nobody: the state becomes Canceled locally, the callback
		/// sees it after the delay, then the session is torn down.
		/// </summary>
		public void LeaveMatch(string matchId, Action<GameState, MatchError> callback)
		{
			MatchInfo.ApplyMatchState(MatchState.Canceled);
            DelayCall(() =>
            {
                callback(MatchInfo, null);
                Cleanup();
            });
		}

		/// <summary>
		/// Clearing MatchInfo makes any later call with the old id fail CheckMatch with -2.
		/// </summary>
		private void Cleanup()
		{
			MatchInfo = null;
			peerConnected = false;
			findCallback = null;
			MasterServer.UnregisterHost();
			Network.Disconnect();
		}

		/// <summary>
		/// Host path: the server accepts one incoming connection and uses NAT only when there is no
		/// public address. The host is registered under GameType with a random name and the team
		/// score as comment text, which GetHostData on other devices parses. The callback fires at
		/// once with a match holding only the local player.
		/// </summary>
		private void CreateGameRoom(Action<GameState, MatchError, bool> callback)
		{
			MatchInfo = GameState.CreateWithLocalPlayer(GetClientId());
			if (GameConfig.UnityMultiplayerEncrypt())
				Network.InitializeSecurity();
            Network.InitializeServer(1, GameConfig.UnityMultiplayerServerPort(), !Network.HavePublicAddress());
			var name = GameType;
			var key = Guid.NewGuid().ToString();
            var comment = ratingProvider != null ? ratingProvider.TeamScore + "" : "";
            MasterServer.RegisterHost(name, key, comment);
			callback(MatchInfo, null, false);
		}

		/// <summary>
		/// On success the callback waits in findCallback for SetCurrentMatch or
		/// HandleConnectionFailed. An immediate error reports -11 after the delay, and an exception
		/// also blacklists the host guid.
		/// </summary>
		private void ConnectToExisingRoom(HostData hostData, Action<GameState, MatchError, bool> callback)
		{
			try
			{
				var error = Network.Connect(hostData);
				if(error != NetworkConnectionError.NoError)
				{
					DelayCall(()=> callback(null, new MatchError(null, -11, "Connetion error: " + error), false));
					return;
				}
				findCallback = callback;
			}
			catch (Exception ex)
			{
				skipList.Add(hostData.guid);
				Log("Connection to host " + hostData + "failed with exception: " + ex.Message +
					"\n. Adding host to blacklist and report error!");
				DelayCall(() => callback(null, new MatchError(null, -11, "Connetion error: " + ex.Message), false));
			}
        }

		/// <summary>
		/// Clearing first keeps stale entries from an earlier search out of the polls.
		/// </summary>
		public void StartNewMatchInternal(Action<GameState, MatchError, bool> callback, int variant, bool random)
		{
			MasterServer.ClearHostList();
			SearchForExsitingMatches(hostData => {
                if(hostData == null)
				    CreateGameRoom(callback);
				else
					ConnectToExisingRoom(hostData, callback);
            });
        }

		public void StartNewMatchWithCallback(string[] playerIds, Action<GameState, MatchError, bool> callback)
		{
            StartNewMatchInternal(callback, 0, false);
        }

		public void Invite(Action<GameState, MatchError> callback)
		{
			DelayCall(() => callback(null, new MatchError(null, -1, "Not supported")));
		}

		public void Log(string message)
		{
			Debug.Log("/UnityPVP/ " + message);
		}

        public PlayerRoster GetInvitations()
        {
            return new PlayerRoster();
        }

        /// <summary>
        /// Created on first use and reused for the life of this instance.
        /// </summary>
        public String GetClientId()
        {
            return uniqueId ?? (uniqueId = Guid.NewGuid().ToString());
        }

		public void LoadMatches()
		{
			DelayCall(scheduledPlayerInfoChangeHandler);
		}
        
        /// <summary>
        /// Callbacks arrive 0.1 s later rather than inside the call that caused them.
        /// </summary>
        private void DelayCall(Action action)
        {
            DelayCall(0.1f, action);
        }

        private void DelayCall(float seconds, Action action)
        {
            // A tween on an empty geometry serves as a timer, and its completion runs the action.
            Tween.Prepare(new EmptyGeometryBase(), seconds, 0f, 1f).OnComplete(action);
        }
        
        /// <summary>
        /// Retries after the first poll, so a search polls up to six times, one second apart.
        /// </summary>
        private const int maxNetworkRetry = 5;

        /// <summary>
        /// Returns a random host that passes every filter, or null if none does.
        /// </summary>
        private HostData GetHostData()
        {
            int levelDiffLimit = GameConfig.UnityMultiplayerTeamLevelMaxDiff();
            Log("Try read existing hosts...");
            var hosts = MasterServer.PollHostList();

            var filteredHosts = new List<HostData>();
            Log("Found " + hosts.Length + " hosts");
            for (var k = 0; k < hosts.Length; k++)
            {
                var hostData = hosts[k];
                Log("#" + k + ": " + hostData.gameName + ", " +
                    hostData.connectedPlayers + "/" + hostData.playerLimit + " - " + hostData.guid);
                foreach (var ip in hostData.ip)
                    Log("ip: " + ip + ":" + hostData.port);

                if (skipList.Contains(hostData.guid))
                {
                    Log("Host is blacklisted, skip it!");
                    continue;
                }

                if (hostData.gameType != GameType)
                {
                    Log("Host has wrong gameType, skip it!");
                    continue;
                }

                // A missing or empty comment leaves the host's score equal to ours, so the
                // difference is 0. An unparsable comment makes TryParse set it to 0, and a 0 on
                // either side also yields 0, so unrated hosts always pass. Example: ours 1200,
                // host 1350 and limit 100 give a difference of 150, and the host is skipped; a
                // limit of -1 turns the check off.
                var ourTeamScore = ratingProvider != null ? ratingProvider.TeamScore : 0;
                var hostTeamScore = ourTeamScore;
                if (!string.IsNullOrEmpty(hostData.comment))
                    int.TryParse(hostData.comment, out hostTeamScore);
                int teamLevelDiff = ourTeamScore != 0 && hostTeamScore != 0? Mathf.Abs(ourTeamScore - hostTeamScore) : 0;

                if (levelDiffLimit != -1 && teamLevelDiff > levelDiffLimit)
                {
                    Log("Host team level diff (" + teamLevelDiff + ") greater than max allowed (" + levelDiffLimit + "), skip it!");
                    continue;
                }
                
                if (hostData.connectedPlayers >= hostData.playerLimit)
                {
                    Log("Hos players limit reachaed, skip it!");
                    continue;
                }
                filteredHosts.Add(hostData);
            }
            if (filteredHosts.Count > 0)
                return filteredHosts[Random.Range(0, filteredHosts.Count)];
            return null;
        }

        /// <summary>
        /// Polls once; on an empty result it schedules itself again after 1 s until the count
        /// reaches 0, then reports null.
        /// </summary>
        private void SearchForExsitingMatches(int aRemainingRetriesCount, Action<HostData> onResult)
        {
            var hostData = GetHostData();
            if (hostData == null)
            {
                if (aRemainingRetriesCount > 0)
                    DelayCall(1f, () => SearchForExsitingMatches(aRemainingRetriesCount - 1, onResult));
                else
                    onResult(null);
            }
            else
                onResult(hostData);
        }

        private void SearchForExsitingMatches(Action<HostData> onComplete)
        {
            Log("Request existing servers fro " + GameType);
            MasterServer.RequestHostList(GameType);
            SearchForExsitingMatches(maxNetworkRetry, onComplete);
        }

        /// <summary>
        /// Registration and the gameType filter both use this value, so builds with different
        /// versions never join each other's rooms.
        /// </summary>
        private static String GameType
        {
            get { return GameConfig.UnityMultiplayerGameTypePrefixDebug() + "/" + ReleaseInfo.Version; }
        }
	}
}
