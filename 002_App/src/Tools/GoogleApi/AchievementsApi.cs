/*
 * Wraps the native achievements controls. Unlock, increment, sync and view calls go straight to
 * Java. Sync results come back through ApiCallbackHandler into OnAchievementsSynced and reach the
 * registered listeners. Adding and removing listeners locks on the instance.
 */
using System;
using System.Runtime.CompilerServices;
using Backends;
using Core;
using UnityEngine;
namespace Tools.GoogleApi {
	
	/**
	 * Класс работы с достижениями
	 */
	public class AchievementsApi : JavaApiBase {
		
		private Action<AchievementList> synced;
		// Конструктор

		internal AchievementsApi(AndroidJavaClass serviceClass) : base(serviceClass) {}
		// Конструктор

		internal AchievementsApi() : base(null) {}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddSyncedListener(Action<AchievementList> listener) {
			synced += listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveSyncedListener(Action<AchievementList> listener) {
			synced -= listener;
		}

		internal void OnAchievementsSynced(AchievementList achievements) {
			if (synced != null) {
				synced(achievements);
			}
		}

		public void SyncAchievements(AchievementList achievements) {
			// The list is sent in the same Base64 form that AchievementList parses, so both
			// directions share one field layout. A null list throws here.
			CallVoid("syncAchievements", new object[] { achievements.SerializeToBase64() });
		}

		public void IncrementAchievement(string id, int steps) {
			CallVoid("incrementAchievement", new object[] {
				id,
				steps
			});
		}

		public void UnlockAchievement(string id) {
			CallVoid("unlockAchievement", new object[] { id });
		}

		public void ShowAchievementsView() {
			CallVoid("showAchievementsView", new object[0]);
		}
	}
}
