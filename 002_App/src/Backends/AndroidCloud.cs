/*
 * Keeps a key/value store in memory and mirrors it into one save slot through a Java cloud-save
 * class reached by JNI. Initialize creates an empty store, calls the Java Init, then waits until
 * connecting ends before calling back. Refresh requests a load, waits until the slot is loaded,
 * and replaces the store with the decoded Base64 slot data. LoadValue and SaveValue only touch
 * memory, and Commit sends the whole serialized store. The state is static and the store is only
 * created in Initialize, so Initialize must run before any other call.
 */
using System;
using System.Collections;
using App;
using Core;
using UnityEngine;
using Tools.CloudSave;

namespace Backends
{
    class AndroidCloud : CloudProvider
    {
        /// <summary>
        /// Every Java call passes this index, so all keys share one slot.
        /// </summary>
        private const int SaveSlot = 0;

        private static ByteStorage cloudSavedData;
        private static AndroidJavaObject currentActivity;
        private static AndroidJavaClass cloudSaveClass;

        public AndroidCloud()
        {
        }

		private static IEnumerator InitCoroutine(Action onDone)
		{
			AndroidCloud.cloudSavedData = new ByteStorage();
			// The Java side is given the application context, not the activity itself.
			AndroidCloud.CloudSave.CallStatic("Init", new object[]
			{
				AndroidCloud.GetApplicationContext()
			});
			// Checks once per frame until the Java side reports it is no longer connecting.
			while (AndroidCloud.IsConnecting)
			{
				yield return null;
			}
			if (onDone != null)
			{
				onDone();
			}
		}
		public override void Initialize(Action onDone)
		{
			CloudProvider.StartRoutine(AndroidCloud.InitCoroutine(onDone));
		}

		private static IEnumerator RefreshCoroutine(Action onDone)
		{
			// The error is only logged and does not stop the load that follows.
			string lastError = AndroidCloud.CloudSave.CallStatic<string>("GetLastErrorString", new object[0]);
			if (!string.IsNullOrEmpty(lastError))
			{
				Debug.Log("AndroidCloud::RefreshCoroutine(): LE = " + lastError);
			}
			AndroidCloud.RequestLoad();
			while (!AndroidCloud.IsLoaded)
			{
				yield return null;
			}
			// Replaces every entry; an empty slot makes GetData return null, which leaves the
			// store empty.
			AndroidCloud.cloudSavedData.Deserialize(AndroidCloud.GetData());
			if (onDone != null)
			{
				onDone();
			}
		}
		public override void Refresh(Action onDone)
		{
			// When the plugin is not ok, onDone still runs at once, so callers continue with the
			// data already in memory.
			if (!AndroidCloud.IsOk)
			{
				if (onDone != null)
				{
					onDone();
				}
				return;
			}
			CloudProvider.StartRoutine(AndroidCloud.RefreshCoroutine(onDone));
		}
		public override byte[] LoadValue(string key)
		{
			return AndroidCloud.cloudSavedData[key];
		}
		public override void SaveValue(string key, byte[] value)
		{
			AndroidCloud.cloudSavedData[key] = value;
		}
		public override void Commit(Action onDone)
		{
			// onDone runs right after the data is handed to Java, without waiting for any result.
			AndroidCloud.SetData(AndroidCloud.cloudSavedData.Serialize());
			if (onDone != null)
			{
				onDone();
			}
		}
		public override void Clear()
		{
			// Empties memory first, then sends null so the slot is cleared too.
			AndroidCloud.cloudSavedData.Deserialize(null);
			AndroidCloud.SetData(null);
		}

		public static AndroidJavaObject GetApplicationContext()
		{
			return AndroidCloud.CurrentActivity.Call<AndroidJavaObject>("getApplicationContext", new object[0]);
		}

		private static bool IsConnecting
		{
			get
			{
				return AndroidCloud.CloudSave.CallStatic<bool>("IsConnecting", new object[0]);
			}
		}

		private static bool IsOk
		{
			get
			{
				string lastError = AndroidCloud.CloudSave.CallStatic<string>("GetLastErrorString", new object[0]);
				if (!string.IsNullOrEmpty(lastError))
				{
					Debug.Log("AndroidCloud::IsOk(): LastError = " + lastError);
				}
				return AndroidCloud.CloudSave.CallStatic<bool>("IsOk", new object[0]);
			}
		}

		private static void SetData(byte[] data)
		{
			// Null data is sent as a null string rather than as Base64 of an empty array.
			string encoded = null;
			if (data != null)
			{
				encoded = Convert.ToBase64String(data);
			}
			AndroidCloud.CloudSave.CallStatic("SetData", new object[]
			{
				SaveSlot,
				encoded
			});
		}

		private static void RequestLoad()
		{
			AndroidCloud.CloudSave.CallStatic("Load", new object[]
			{
				SaveSlot
			});
		}

		private static byte[] GetData()
		{
			string encoded = AndroidCloud.CloudSave.CallStatic<string>("GetData", new object[]
			{
				SaveSlot
			});
			// A null or empty string maps to null, which Deserialize treats as no entries.
			return string.IsNullOrEmpty(encoded) ? null : Convert.FromBase64String(encoded);
		}

		private static bool IsLoaded
		{
			get
			{
				return AndroidCloud.CloudSave.CallStatic<bool>("IsLoaded", new object[]
				{
					SaveSlot
				});
			}
		}

		private static AndroidJavaObject CurrentActivity
		{
			get
			{
				// Looked up once and then cached for every later call.
				if (AndroidCloud.currentActivity == null)
				{
					AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidCloud.currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				}
				return AndroidCloud.currentActivity;
			}
		}

		private static AndroidJavaClass CloudSave
		{
			get
			{
				if (AndroidCloud.cloudSaveClass == null)
				{
					AndroidCloud.cloudSaveClass = new AndroidJavaClass("com.bravirex.cloudsavelib.CloudSave");
				}
				return AndroidCloud.cloudSaveClass;
			}
		}
	}
}
