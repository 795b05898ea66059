using System;
using System.Collections;
using App;
using Core;
using UnityEngine;
using Tools.CloudSave;

namespace Backends
{
    /// <summary>
    /// Android provider that calls a Java cloud-save class through JNI. All state is static, so
    /// every instance shares one storage and one save slot.
    /// </summary>
    class AndroidCloud : CloudProvider
    {
        /// <summary>
        /// Slot index passed to every SetData, Load, GetData and IsLoaded call.
        /// </summary>
        private const int id = 0;

        private static ByteStorage cloudSavedData;
        private static AndroidJavaObject currentActivity;
        private static AndroidJavaClass cloudSaveClass;

        public AndroidCloud()
        {
        }

		private static IEnumerator InitCoroutine(Action e)
		{
			// The local storage is created here, so Initialize must run before any load, save,
			// commit or clear.
			AndroidCloud.cloudSavedData = new ByteStorage();
			AndroidCloud.CloudSave.CallStatic("Init", new object[]
			{
				AndroidCloud.GetApplicationContext()
			});
			// Checks once per frame until the plugin stops connecting. The callback then runs
			// whether or not the connection succeeded.
			while (AndroidCloud.IsConnecting)
			{
				yield return null;
			}
			if (e != null)
			{
				e();
			}
		}
		public override void Initialize(Action e)
		{
			CloudProvider.StartRoutine(AndroidCloud.InitCoroutine(e));
		}

		private static IEnumerator RefreshCoroutine(Action e)
		{
			// A pending error is only logged; the load is still requested.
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
			// Deserialize clears first, so the cloud contents replace all local values, including
			// unsaved ones.
			AndroidCloud.cloudSavedData.Deserialize(AndroidCloud.GetData());
			if (e != null)
			{
				e();
			}
		}
		public override void Refresh2(Action e)
		{
			// When the plugin is not OK, the callback still fires and local values are kept.
			if (!AndroidCloud.IsOk)
			{
				if (e != null)
				{
					e();
				}
				return;
			}
			CloudProvider.StartRoutine(AndroidCloud.RefreshCoroutine(e));
		}
		public override byte[] LoadValue2(string e)
		{
			return AndroidCloud.cloudSavedData[e];
		}
		public override void SaveValue2(string e, byte[] f)
		{
			AndroidCloud.cloudSavedData[e] = f;
		}
		public override void Commit2(Action e)
		{
			// The callback fires right after the data is handed to the plugin, without waiting for
			// the upload.
			AndroidCloud.SetData(AndroidCloud.cloudSavedData.Serialize());
			if (e != null)
			{
				e();
			}
		}
		public override void Clear3()
		{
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
			// Null data is passed to the plugin as a null string, not as empty Base64.
			string encoded = null;
			if (data != null)
			{
				encoded = Convert.ToBase64String(data);
			}
			AndroidCloud.CloudSave.CallStatic("SetData", new object[]
			{
				id,
				encoded
			});
		}

		private static void RequestLoad()
		{
			AndroidCloud.CloudSave.CallStatic("Load", new object[]
			{
				id
			});
		}

		private static byte[] GetData()
		{
			string encoded = AndroidCloud.CloudSave.CallStatic<string>("GetData", new object[]
			{
				id
			});
			// A null or empty reply becomes null, which Deserialize turns into an empty storage.
			return string.IsNullOrEmpty(encoded) ? null : Convert.FromBase64String(encoded);
		}

		private static bool IsLoaded
		{
			get
			{
				return AndroidCloud.CloudSave.CallStatic<bool>("IsLoaded", new object[]
				{
					id
				});
			}
		}

		private static AndroidJavaObject CurrentActivity
		{
			get
			{
				// Looked up once, then cached for later calls.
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
