/*
 * Lazily looks up or creates two root objects by name and caches their transforms; the immortal
 * one is kept across scene loads.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace App
{
	public static class SceneRoots
	{
		private static Transform runtimeRoot;

		private static Transform immortalRoot;

		public static Transform GetRuntimeRoot()
		{
			// Unity's null check also fires for a destroyed transform, so a root lost with its
			// scene is found or created again.
			if (SceneRoots.runtimeRoot == null)
			{
				GameObject gameObject = SceneRoots.FindOrCreate("_runtime");
				SceneRoots.runtimeRoot = gameObject.transform;
				SceneRoots.runtimeRoot.localPosition = Vector3.zero;
			}
			return SceneRoots.runtimeRoot;
		}

		public static Transform GetImmortalRoot()
		{
			if (SceneRoots.immortalRoot == null)
			{
				GameObject gameObject = SceneRoots.FindOrCreate("_immortalRoot");
				SceneRoots.immortalRoot = gameObject.transform;
				SceneRoots.immortalRoot.localPosition = Vector3.zero;
				// Only this root persists across scene loads; the runtime root goes with its
				// scene.
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
			}
			return SceneRoots.immortalRoot;
		}

		private static GameObject FindOrCreate(string name)
		{
			GameObject gameObject = GameObject.Find(name);
			if (gameObject == null)
			{
				gameObject = new GameObject(name);
			}
			return gameObject;
		}
	}
}
