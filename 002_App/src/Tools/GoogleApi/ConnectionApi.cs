/*
 * Passes connect and disconnect requests and state queries to the native games service's Java
 * controls. State reports arrive from ApiCallbackHandler as ConnectionChangedMessage objects.
 * RaiseStateChanged turns each report into exactly one of the connected, failed or disconnected
 * notifications, then the general state notification. Without a Java object, commands do nothing
 * and queries return false.
 */
using System;
using System.Runtime.CompilerServices;
using Backends;
using Core;
using UnityEngine;
namespace Tools.GoogleApi {
	
	/**
	 * Класс отвечающий за соединение с сервисом
	 */
	public class ConnectionApi : JavaApiBase {
		// Ссылка на метод
		private Action connected;
		// Ссылка на метод
		private Action disconnected;
		// Ссылка на метод
		private Action<string> connectionFailed;
		
		/// <summary>
		/// Receives every message, including those already reported through the three specific
		/// listeners.
		/// </summary>
		private Action<ConnectionChangedMessage> stateChanged;
		// Конструктор

		internal ConnectionApi(AndroidJavaClass serviceClass) : base(serviceClass) {}
		// Конструктор

		internal ConnectionApi() : base(null) {}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddConnectedListener(Action listener) {
			connected += listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveConnectedListener(Action listener) {
			connected -= listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddDisconnectedListener(Action listener) {
			disconnected += listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveDisconnectedListener(Action listener) {
			disconnected -= listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddConnectionFailedListener(Action<string> listener) {
			connectionFailed += listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveConnectionFailedListener(Action<string> listener) {
			connectionFailed -= listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddStateChangedListener(Action<ConnectionChangedMessage> listener) {
			stateChanged += listener;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveStateChangedListener(Action<ConnectionChangedMessage> listener) {
			stateChanged -= listener;
		}

		internal void RaiseStateChanged(ConnectionChangedMessage message) {
			// Connected takes precedence: a message with both flags set fires only the connected
			// listeners. The failed branch runs only when the message is not connected.
			if (message.IsConnected()) {
				if (connected != null) {
					connected();
				}
			} else if (message.HasFailed()) {
				if (connectionFailed != null) {
					connectionFailed(message.ErrorMessage());
				}
			} else if (disconnected != null) {
				disconnected();
			}
			// Runs after the specific listener for every message, so a subscriber to both hears
			// each change twice.
			if (stateChanged != null) {
				stateChanged(message);
			}
		}

		public void Connect() {
			if (JavaApi != null) {
				JavaApi.Call("connect", new object[0]);
			}
		}

		public void Disconnect() {
			if (JavaApi != null) {
				JavaApi.Call("disconnect", new object[0]);
			}
		}

		public bool IsServiceConnected() {
			// Short-circuit evaluation keeps the Java call from running on the inert instance.
			return JavaApi != null && JavaApi.Call<bool>("isServiceConnected",
				new object[0]);
		}

		public bool IsServiceConnecting() {
			return JavaApi != null && JavaApi.Call<bool>("isServiceConnecting",
				new object[0]);
		}

		public bool IsAutoconnectEnabled() {
			return JavaApi != null && JavaApi.Call<bool>("isAutoconnectEnabled",
				new object[0]);
		}
	}
}
