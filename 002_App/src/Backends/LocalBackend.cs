using System;
using System.Collections.Generic;
using System.Linq;
using App;
using Tools.GameApi;
using UnityEngine;

namespace Backends
{
	/// <summary>
	/// The backend left when neither the games service nor Unity multiplayer is there: the matches are kept on
	/// this device, and its two players take their turns on it (hot seat). A turn passes the move to the other
	/// player (the state's current player and label swap), and MatchUpdated shows that player each change, as
	/// the other side of a network match would see it. Like MatchManager it answers after about 0.1 s, with
	/// -2 for a match that is not here and -3 for one in the wrong state.
	/// </summary>
	public class LocalBackend : ITurnBasedEventSink
	{
		private readonly Dictionary<string, GameState> matches = new Dictionary<string, GameState>();
		private readonly string clientId = Guid.NewGuid().ToString();

		public event Action<GameState> MatchUpdated;
		public event Action ScheduledPlayerInfoChangeHandler;
		public event Action MatchFinished;
		public event Action MatchCanceled;
		public event Action<string[]> ScheduledRequestsChangeHandler;

		// No invitations on one device.
		public bool IsSupported()
		{
			return false;
		}

		// No matchmaking on one device.
		public void SetRatingProvider(IRatingProvider provider)
		{
		}

		public bool HasMatches()
		{
			return matches.Count > 0;
		}

		public string[] GetLoadedMatchesIds()
		{
			return matches.Keys.ToArray();
		}

		public GameState GetMatchInfo(string matchId)
		{
			GameState match;
			matches.TryGetValue(matchId, out match);
			return match;
		}

		public int GetInvitationsCount()
		{
			return 0;
		}

		public PlayerRoster GetInvitations()
		{
			return new PlayerRoster();
		}

		public bool DeclineInvitation(string invitationId)
		{
			return false;
		}

		public void Invite(Action<GameState, MatchError> callback)
		{
			DelayCall(() => callback(null, new MatchError(null, -1, "Not supported")));
		}

		public void StartNewMatchWithCallback(string[] playerIds, Action<GameState, MatchError, bool> callback)
		{
			StartNewMatchInternal(callback, 0, false);
		}

		// A new match of this device's two players; the first one moves first.
		public void StartNewMatchInternal(Action<GameState, MatchError, bool> callback, int variant, bool random)
		{
			GameState match = GameState.CreateWithLocalPlayer(clientId);
			match.AddPlayer(Guid.NewGuid().ToString(), new Player("Second Player", null, null));
			matches[match.Id] = match;
			DelayCall(() => callback(match, null, false));
		}

		public void TakeTurn(string matchId, byte[] data, Action<GameState, MatchError> callback)
		{
			GameState match = CheckMatch(matchId, MatchState.Active, callback);
			if (match == null)
				return;
			match.StorePayloadCopy(data);
			match.SwapLabels();
			Answer(match, callback);
		}

		// Keeps the data; the move stays with the same player.
		public void StoreTurn(string matchId, byte[] data, Action<GameState, MatchError> callback)
		{
			GameState match = CheckMatch(matchId, MatchState.Active, callback);
			if (match == null)
				return;
			match.StorePayloadCopy(data);
			Answer(match, callback);
		}

		public void FinishMatchWithResult(string matchId, byte[] data, bool won, bool finished, Action<GameState, MatchError> callback)
		{
			GameState match = CheckMatch(matchId, MatchState.Active, callback);
			if (match == null)
				return;
			match.StorePayloadCopy(data);
			match.ApplyTurnState(TurnState.Completed);
			match.ApplyMatchState(MatchState.Finished);
			Answer(match, callback);
		}

		// Closes a finished match: it leaves the device.
		public void FinishMatch(string matchId, Action<GameState, MatchError> callback)
		{
			GameState match = CheckMatch(matchId, MatchState.Finished, callback);
			if (match == null)
				return;
			matches.Remove(matchId);
			DelayCall(() => callback(match, null));
		}

		// Cancels an active match, which leaves the device.
		public void LeaveMatch(string matchId, Action<GameState, MatchError> callback)
		{
			GameState match = CheckMatch(matchId, MatchState.Active, callback);
			if (match == null)
				return;
			match.ApplyMatchState(MatchState.Canceled);
			matches.Remove(matchId);
			Answer(match, callback);
		}

		public bool CancelMatch(string matchId)
		{
			GameState match = GetMatchInfo(matchId);
			if (match == null)
				return false;
			match.ApplyMatchState(MatchState.Canceled);
			matches.Remove(matchId);
			if (MatchUpdated != null)
				MatchUpdated(match);
			return true;
		}

		public void LoadMatches()
		{
			DelayCall(() =>
			{
				if (ScheduledPlayerInfoChangeHandler != null)
					ScheduledPlayerInfoChangeHandler();
			});
		}

		public void Log(string message)
		{
			Debug.Log("/LocalPVP/ " + message);
		}

		public string GetClientId()
		{
			return clientId;
		}

		private GameState CheckMatch(string matchId, MatchState matchState, Action<GameState, MatchError> callback)
		{
			GameState match = GetMatchInfo(matchId);
			if (match == null)
				DelayCall(() => callback(null, new MatchError(matchId, -2, "Match with id = " + matchId + " not found")));
			else if (match.MatchState != matchState)
				DelayCall(() => callback(match, new MatchError(matchId, -3, "Match with id = " + matchId + " not " + matchState)));
			else
				return match;
			return null;
		}

		// The caller has its answer first, then the other player sees the change.
		private void Answer(GameState match, Action<GameState, MatchError> callback)
		{
			DelayCall(() =>
			{
				callback(match, null);
				if (MatchUpdated != null)
					MatchUpdated(match);
			});
		}

		private void DelayCall(Action action)
		{
			Tween.Prepare(new EmptyGeometryBase(), 0.1f, 0f, 1f).OnComplete(action);
		}
	}
}
