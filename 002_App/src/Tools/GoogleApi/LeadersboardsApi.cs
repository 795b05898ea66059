/*
 * Submits scores and opens leaderboard views through the native controls, taking the leaderboard
 * id from the game config.
 */
using Core;
using UnityEngine;
namespace Tools.GoogleApi {
	/** 
	 * Класс отвечающий за работу с таблицами лидеров
	 */
	public class LeadersboardsApi : JavaApiBase {
		// Конструктор

		internal LeadersboardsApi(AndroidJavaClass serviceClass) : base(serviceClass) {}
		// Конструктор

		internal LeadersboardsApi() : base(null) {}

		public void SubmitScore(int score) {
			string leaderboardId = App.GameConfig.GooglePlayLeaderboardId();
			// A null configured id skips the call, so the score is not submitted.
			if (leaderboardId != null) {
				CallVoid("updateLeadersboard", new object[] {
					leaderboardId,
					score
				});
			}
		}

		public void ShowExplicitLeaderboard() {
			string leaderboardId = App.GameConfig.GooglePlayLeaderboardId();
			if (leaderboardId != null) {
				CallVoid("showExplictLeadersboardView", new object[] { leaderboardId });
			}
		}

		public void ShowLeaderboards() {
			// Unlike the other two methods, this call needs no configured id.
			CallVoid("showLeadersboardView", new object[0]);
		}
	}
}
