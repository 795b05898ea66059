using System;

namespace Backends
{
	/// <summary>
	/// A turn-based multiplayer backend: the games service's, Unity multiplayer's or the one kept on
	/// this device. Results come back through the callbacks; errors as MatchError codes (-2 not found,
	/// -3 wrong state, -4 wrong turn).
	/// </summary>
	public interface ITurnBasedEventSink
	{
		event Action<GameState> MatchUpdated;
		event Action ScheduledPlayerInfoChangeHandler;
		event Action MatchFinished;
		event Action MatchCanceled;
		event Action<string[]> ScheduledRequestsChangeHandler;

		bool IsSupported();
		void SetRatingProvider(IRatingProvider provider);
		bool HasMatches();
		string[] GetLoadedMatchesIds();
		GameState GetMatchInfo(string matchId);
		int GetInvitationsCount();
		void TakeTurn(string matchId, byte[] data, Action<GameState, MatchError> callback);
		void StoreTurn(string matchId, byte[] data, Action<GameState, MatchError> callback);
		void FinishMatchWithResult(string matchId, byte[] data, bool won, bool finished, Action<GameState, MatchError> callback);
		bool CancelMatch(string matchId);
		bool DeclineInvitation(string invitationId);
		void FinishMatch(string matchId, Action<GameState, MatchError> callback);
		void LeaveMatch(string matchId, Action<GameState, MatchError> callback);
		void StartNewMatchWithCallback(string[] playerIds, Action<GameState, MatchError, bool> callback);
		void StartNewMatchInternal(Action<GameState, MatchError, bool> callback, int variant, bool random);
		void Invite(Action<GameState, MatchError> callback);
		void Log(string message);
		PlayerRoster GetInvitations();
		void LoadMatches();
		string GetClientId();
	}
}
