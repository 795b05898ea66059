/*
 * Wraps the native gift controls. Sending gifts, showing the inbox and accepting requests go to
 * Java. Received gifts, sent confirmations and pending request counts come back through
 * ApiCallbackHandler and reach the registered listeners. RequestCount keeps the first nonzero
 * count reported, so CheckStartRequests can answer locally once a count is known.
 */
using System;
using System.Runtime.CompilerServices;
using Backends;
using Core;
using UnityEngine;
namespace Tools.GoogleApi {
	
	/**
	 * Класс работы с подарками
	 */
	public class GiftsApi : JavaApiBase {
		
		/// <summary>
		/// Nothing shown here resets it once it becomes nonzero.
		/// </summary>
		public int RequestCount;
		// Ссылка на метод

		private Action<GiftsMessage> giftsReceived;
		// Ссылка на метод

		private Action startRequests;
		// Ссылка на метод

		private Action giftsSent;
		// Конструктор

		internal GiftsApi(AndroidJavaClass serviceClass) : base(serviceClass) {}
		// Конструктор

		internal GiftsApi() : base(null) {}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddGiftsListener(Action<GiftsMessage> listener) {
			giftsReceived += listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveGiftsListener(Action<GiftsMessage> listener) {
			giftsReceived -= listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddStartRequestsListener(Action listener) {
			startRequests += listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveStartRequestsListener(Action listener) {
			startRequests -= listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddSentListener(Action listener) {
			giftsSent += listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveSentListener(Action listener) {
			giftsSent -= listener;
		}

		internal void OnGiftsReceived(GiftsMessage message) {
			if (giftsReceived != null) {
				giftsReceived(message);
			}
		}

		internal void OnRequestCount(int count) {
			// Only the first nonzero count is kept. After a report of 3, a later report of 5
			// leaves 3 and still fires startRequests. A report of 0 stores nothing and fires
			// nothing.
			if (RequestCount == 0) {
				RequestCount = count;
			}
			if (RequestCount > 0 && startRequests != null) {
				startRequests();
			}
		}

		internal void OnGiftsSent() {
			if (giftsSent != null) {
				giftsSent();
			}
		}

		public void SendGift(string recipient, string payload) {
			CallVoid("sendGift", new object[] {
				recipient,
				payload
			});
		}

		public void ShowInbox() {
			CallVoid("showInbox", new object[0]);
		}

		public void AcceptRequests(string requestIds) {
			CallVoid("acceptRequests", new object[] { requestIds });
		}

		public void CheckStartRequests() {
			// With a cached positive count and a listener present, this fires locally. Otherwise
			// it asks the native side to check again.
			if (RequestCount > 0 && startRequests != null) {
				startRequests();
			} else {
				CallVoid("checkStartRequests", new object[0]);
			}
		}
	}
}
