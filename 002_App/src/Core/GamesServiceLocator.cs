/*
 * Hands out one shared instance per games-service API, each created on first request. When the
 * native service class can be found, each API wraps it. Otherwise the API gets an instance built
 * with no service class, whose calls do nothing or return fallbacks. The gifts API exists only
 * when the game config supports gifts, so GetGifts can return null. Every getter also makes sure
 * the callback handler for native events exists.
 */
using System;
using Tools.GoogleApi;
using UnityEngine;
namespace Core {
	
	/**
	 * Класс отвечающий за работу с сервисом GMS, проверяет наличие его в 
	 * установленных приложениях на устройстве
	 */
	public static class GamesServiceLocator {
		private static ApiCallbackHandler callbackHandler;
		private static AchievementsApi achievements;
		private static GiftsApi gifts;
		private static LeadersboardsApi leaderboards;
		private static ConnectionApi connection;
		private static PlusApi plus;
		private static TurnBasedMultiplayerApi multiplayer;
		/// <summary>
		/// Null until the first check, then holds the cached result for the rest of the process.
		/// </summary>
		private static bool? available;
		private static AndroidJavaClass gamesServiceClass;

		// Метод для установки ссылок на классы в сервисе GMS
		private static void EnsureInitialized() {
			// The first pass builds Java-backed instances when the service class is present. The
			// second pass below fills any slot still null with an inert instance, so the getters
			// other than GetGifts never return null.
			if (connection == null && IsAvailable()) {
				connection = new ConnectionApi(GamesServiceClass());
			}
			if (achievements == null && IsAvailable()) {
				achievements = new AchievementsApi(GamesServiceClass());
			}
			if (gifts == null && IsAvailable() && global::App.GameConfig.GiftsSupported()) {
				gifts = new GiftsApi(GamesServiceClass());
			}
			if (leaderboards == null && IsAvailable()) {
				leaderboards = new LeadersboardsApi(GamesServiceClass());
			}
			if (plus == null && IsAvailable()) {
				plus = new PlusApi(GamesServiceClass());
			}
			if (multiplayer == null && IsAvailable()) {
				multiplayer = new TurnBasedMultiplayerApi(GamesServiceClass());
			}
			if (connection == null) {
				connection = new ConnectionApi();
			}
			if (achievements == null) {
				achievements = new AchievementsApi();
			}
			if (gifts == null && global::App.GameConfig.GiftsSupported()) {
				gifts = new GiftsApi();
			}
			if (leaderboards == null) {
				leaderboards = new LeadersboardsApi();
			}
			if (plus == null) {
				plus = new PlusApi();
			}
			if (multiplayer == null) {
				multiplayer = new TurnBasedMultiplayerApi();
			}
			if (callbackHandler == null) {
				callbackHandler = ApiCallbackHandler.Create();
			}
		}

		public static bool IsAvailable() {
			bool? cached = available;
			if (!cached.HasValue) {
				// Set to false before the attempt, so a thrown lookup leaves a cached false.
				// Success means the constructor returned without throwing.
				available = false;
				try {
					if (new AndroidJavaClass(
						"com.bravirex.googleapi.GamesService")
						 != null) {
						available = true;
					}
				} catch (Exception exception) {
					Debug.Log("GameSevices: " + exception.Message);
				}
			}
			return available.Value;
		}

		public static TurnBasedMultiplayerApi GetMultiplayer() {
			EnsureInitialized();
			return multiplayer;
		}

		public static AchievementsApi GetAchievements() {
			EnsureInitialized();
			return achievements;
		}

		public static GiftsApi GetGifts() {
			EnsureInitialized();
			return gifts;
		}

		public static LeadersboardsApi GetLeaderboards() {
			EnsureInitialized();
			return leaderboards;
		}

		public static ConnectionApi GetConnection() {
			EnsureInitialized();
			return connection;
		}

		public static PlusApi GetPlus() {
			EnsureInitialized();
			return plus;
		}

		public static void OpenMarket() {
			EnsureInitialized();
			// Does nothing when the service class is unavailable.
			if (GamesServiceClass() != null) {
				GamesServiceClass().CallStatic("launchMarket", new object[0]);
			}
		}

		static AndroidJavaClass GamesServiceClass() {
			if (IsAvailable()) {
				if (gamesServiceClass == null) {
					gamesServiceClass = new AndroidJavaClass(
						"com.bravirex.googleapi.GamesService");
				}
				return gamesServiceClass;
			}
			return null;
		}
	}
}
