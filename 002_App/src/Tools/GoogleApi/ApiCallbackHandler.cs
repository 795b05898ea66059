/*
 * Receives string payloads from the native games service, one public method per event, and
 * forwards each to the matching API object from GamesServiceLocator. Every method first checks
 * that the service is available. Gift events also require gift support, because without it
 * GetGifts returns null. Payloads are parsed into AchievementList, GiftsMessage,
 * ConnectionChangedMessage, GameState or MatchError before forwarding. Several events ignore their
 * payload and only send a notification.
 */
using System;
using Core;
using Backends;
using UnityEngine;
using App;
namespace Tools.GoogleApi {
	
	/**
	 * Класс с ивентами
	 */
	internal class ApiCallbackHandler : ImmortalBehaviour {
		// Конструктор

		public ApiCallbackHandler() {}
		
		/// <summary>
		/// Obtains the handler through ImmortalBehaviour's GetInstance. GamesServiceLocator calls
		/// this the first time any API is requested and keeps the result.
		/// </summary>
		public static ApiCallbackHandler Create() {
			return GetInstance<ApiCallbackHandler>();
		}

		public void AchievementsSyncEvent(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				// A new AchievementList is parsed for each callback, so separate events never
				// share one list object.
				GamesServiceLocator.GetAchievements().OnAchievementsSynced(new AchievementList(data));
			}
		}

		public void GiftRequestEvent(string data) {
			if (GamesServiceLocator.IsAvailable() && GameConfig.GiftsSupported()) {
				GamesServiceLocator.GetGifts().OnGiftsReceived(new GiftsMessage(data));
			}
		}
		
		public void RequestCountEvent(string data) {
			if (GamesServiceLocator.IsAvailable() && GameConfig.GiftsSupported()) {
				// Convert.ToInt32 throws FormatException for non-numeric text and returns 0 for
				// null. GiftsApi treats 0 as no pending requests.
				GamesServiceLocator.GetGifts().OnRequestCount(System.Convert.ToInt32(data));
			}
		}
		
		public void GiftsSentEvent(string data) {
			if (GamesServiceLocator.IsAvailable() && GameConfig.GiftsSupported()) {
				// The payload is not read. Only the fact that gifts went out is reported.
				GamesServiceLocator.GetGifts().OnGiftsSent();
			}
		}

		public void OnConnectionChanged(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetConnection().RaiseStateChanged(new ConnectionChangedMessage(data));
			}
		}

		public void OnPlusFriendsLoaded(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetPlus().OnFriendsLoaded(new FriendsMessage(data));
			}
		}

		public void OnTurnBasedMultiplayerApiMatchUpdate(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnMatchUpdate(new GameState(data));
			}
		}

		public void OnTurnBasedMultiplayerApiNewInvite(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				// The payload is ignored. The multiplayer API is only told that match state
				// changed.
				GamesServiceLocator.GetMultiplayer().OnMatchStateChanged();
			}
		}

		public void OnTurnBasedMultiplayerAcceptInviteOk(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnSelectInviteResult(new GameState(data));
			}
		}

		public void OnTurnBasedMultiplayerAcceptInviteFailed(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnSelectInviteError(new MatchError(data));
			}
		}

		public void OnTurnBasedMultiplayerSelectPlayerOk(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				// The selection payload is discarded, and only readiness is signalled.
				GamesServiceLocator.GetMultiplayer().OnTurnBasedReady();
			}
		}

		public void OnTurnBasedMultiplayerSelectPlayerFailed(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnStartMatchRandomError(new MatchError(data));
			}
		}

		public void OnTurnBasedMultiplayerMatchesLoaded(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnMatchListLoaded();
			}
		}

		public void OnTurnBasedMultiplayerMatchesLoadFailed(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				// A failed match list load is parsed as a MatchError and delivered through the
				// multiplayer API's match-canceled path.
				GamesServiceLocator.GetMultiplayer().OnMatchCanceled(new MatchError(data));
			}
		}

		public void OnTurnBasedMultiplayerInvitationLoaded(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnInviteListChanged();
			}
		}

		public void OnTurnBasedMultiplayerInvitationLoadFailed(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				// A failed invitation load is delivered to the decline-invitation error callback.
				GamesServiceLocator.GetMultiplayer().OnDeclineInvitationError(new MatchError(data));
			}
		}

		public void OnTurnBasedMultiplayerNewMatchStarted(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnStartMatchResult(new GameState(data));
			}
		}

		public void OnTurnBasedMultiplayerNewMatchStartFailed(
			string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnStartMatchError(new MatchError(data));
			}
		}

		public void OnTurnBasedMultiplayerMatchCancelOk(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				// A successful cancel reaches the multiplayer API as a store-turn result carrying
				// the parsed GameState.
				GamesServiceLocator.GetMultiplayer().OnStoreTurnResult(new GameState(data));
			}
		}

		public void OnTurnBasedMultiplayermatchCancelFailed(
			string data) {
			if (GamesServiceLocator.IsAvailable()) {
				// A failed cancel is delivered to the store-turn error callback.
				GamesServiceLocator.GetMultiplayer().OnStoreTurnError(new MatchError(data));
			}
		}

		public void OnTurnBasedMatchLeaveOk(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnLeaveMatchResult(new GameState(data));
			}
		}

		public void OnTurnBasedMatchLeaveFailed(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnLeaveMatchError(new MatchError(data));
			}
		}

		public void OnTurnBasedMatchFinishOk(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnFinishMatchResult(new GameState(data));
			}
		}

		public void OnTurnBasedMatchFinishFailed(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnFinishMatchError(new MatchError(data));
			}
		}

		public void OnTurnBasedMatchUpdateTurnOk(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnTakeTurnResult(new GameState(data));
			}
		}

		public void OnTurnBasedMatchUpdateTurnFailed(string data) {
			if (GamesServiceLocator.IsAvailable()) {
				GamesServiceLocator.GetMultiplayer().OnTakeTurnError(new MatchError(data));
			}
		}
	}
}
