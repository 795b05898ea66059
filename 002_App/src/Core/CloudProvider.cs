/*
 * Defines the operations every cloud save backend provides: loading on Initialize and Refresh,
 * keyed reads and writes, Commit and Clear. StartRoutine lets backends that are not MonoBehaviours
 * run coroutines through one shared updater object.
 */
using System;
using System.Collections;
using Backends;
using UnityEngine;
using Tools.CloudSave;

namespace Core
{
	abstract class CloudProvider
	{
		public abstract void Initialize(Action onDone);

		public abstract void Refresh(Action onDone);

		public abstract byte[] LoadValue(string key);

		public abstract void Commit(Action onDone);

		public abstract void SaveValue(string key, byte[] value);

		public abstract void Clear();

        private static CoroutineUpdater updater;
		protected static void StartRoutine(IEnumerator routine)
		{
			// Reuses an updater already in the scene, or creates one that survives scene loads;
			// the static cache makes all providers share it.
			if (CloudProvider.updater == null)
			{
                CloudProvider.updater = UnityEngine.Object.FindObjectOfType<CoroutineUpdater>();
				if (CloudProvider.updater == null)
				{
					GameObject gameObject = new GameObject("_coroutineUpdater");
                    UnityEngine.Object.DontDestroyOnLoad(gameObject);
                    CloudProvider.updater = gameObject.AddComponent<CoroutineUpdater>();
				}
			}
			CloudProvider.updater.StartCoroutine(routine);
		}
	}
}
