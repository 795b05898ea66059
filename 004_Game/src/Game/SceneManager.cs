using UnityEngine;

namespace Game
{
	/// <summary>
	/// The game's record of its scenes: which one is current and which one is loading. Each change
	/// is written to the log.
	/// </summary>
	public static class SceneManager
	{
		private static string current;
		private static string loading;

		/// <summary>
		/// At boot: the record starts from the scene the player opened.
		/// </summary>
		public static void Init()
		{
			current = Application.loadedLevelName;
			loading = null;
		}

		/// <summary>
		/// Records the current scene under the game's name for it; with loaded, no load is pending.
		/// </summary>
		public static void SetCurrent(string name, bool loaded)
		{
			current = name;
			if (loaded)
			{
				loading = null;
			}
			Debug.Log("Scene: " + current + (loading == null ? string.Empty : ", loading " + loading));
		}

		/// <summary>
		/// A level starts to load.
		/// </summary>
		public static void LoadStarted(string level)
		{
			loading = level;
			Debug.Log("Scene: " + current + ", loading " + loading);
		}

		/// <summary>
		/// A level has loaded and is the current scene.
		/// </summary>
		public static void LoadFinished(string level)
		{
			current = level;
			loading = null;
			Debug.Log("Scene: " + current);
		}
	}
}
