/*
 * Loads and holds the player's friend list and account names from the native plus controls.
 * LoadFriends only sends the request. The result arrives through ApiCallbackHandler in
 * OnFriendsLoaded, which refills the list and notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Core;
using App;
using Backends;
using UnityEngine;
namespace Tools.GoogleApi {

	/**
	 * класс для работы с google+ друзьями
	 */
	public class PlusApi : JavaApiBase {
		// Ссылка на метод
		
		private Action<IFriendsView<FriendInfo>> friendsLoadedHandlers;
		// Поле
		bool friendsLoaded;
		/// <summary>
		/// One list instance lasts for the object's lifetime. GetFriendsView and the listeners
		/// receive this same instance, so its contents change with each load.
		/// </summary>
		private readonly IndexedList<FriendInfo> friends = new IndexedList<FriendInfo>();
		// Конструктор

		internal PlusApi(AndroidJavaClass serviceClass) : base(serviceClass) {}
		// Конструктор

		internal PlusApi() : base(null) {}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddFriendsListener(Action<IFriendsView<FriendInfo>> listener) {
			friendsLoadedHandlers += listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveFriendsListener(Action<IFriendsView<FriendInfo>> listener) {
			friendsLoadedHandlers -= listener;
		}

		public string AccountName() {
			// Returns null when there is no Java object.
			return CallTyped<string>("accountName", new object[0], null);
		}

		public string PersonName() {
			return CallTyped<string>("personName", new object[0], null);
		}

		public bool AreFriendsLoaded() {
			return friendsLoaded;
		}
		// Метод

		void SetFriendsLoaded(bool value) {
			friendsLoaded = value;
		}

		public IFriendsView<FriendInfo> GetFriendsView() {
			return friends;
		}

		public void LoadFriends() {
			CallVoid("getFriends", new object[0]);
		}

		internal void OnFriendsLoaded(FriendsMessage message) {
			// Cleared first so each load replaces the list instead of appending to it. The loaded
			// flag stays true after the first load.
			friends.Clear();
			using (List<FriendInfo>.Enumerator e = message.Friends.GetEnumerator())
            {
                FriendInfo friend;
                while (e.MoveNext())
                {
                    friend = e.Current;
                    friends.Add(friend);
                }
            }
			SetFriendsLoaded(true);
			if (friendsLoadedHandlers != null) {
				friendsLoadedHandlers(friends);
			}
		}
	}
}
