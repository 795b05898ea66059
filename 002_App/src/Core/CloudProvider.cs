using System;
using System.Collections;
using Backends;
using UnityEngine;
using Tools.CloudSave;

namespace Core
{
	abstract class CloudProvider
	{
		public abstract void Initialize(Action b);

		public abstract void Refresh2(Action b);

		public abstract byte[] LoadValue2(string b);

		public abstract void Commit2(Action b);

		public abstract void SaveValue2(string b, byte[] c);

		public abstract void Clear3();

        private static CoroutineUpdater cu;
		protected static void StartRoutine(IEnumerator routine)
		{
			// Reuses any CoroutineUpdater already in the scene. Otherwise it creates one that
			// survives scene loads, so running routines are not stopped.
			if (CloudProvider.cu == null)
			{
                CloudProvider.cu = UnityEngine.Object.FindObjectOfType<CoroutineUpdater>();
				if (CloudProvider.cu == null)
				{
					GameObject gameObject = new GameObject("_coroutineUpdater");
                    UnityEngine.Object.DontDestroyOnLoad(gameObject);
                    CloudProvider.cu = gameObject.AddComponent<CoroutineUpdater>();
				}
			}
			CloudProvider.cu.StartCoroutine(routine);
		}
	}
}
