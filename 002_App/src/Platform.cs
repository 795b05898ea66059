using UnityEngine;

/// <summary>
/// What the game asks of the platform it runs on.
/// </summary>
public static class Platform
{
	public static bool IsEditor()
	{
		return Application.isEditor;
	}

	/// <summary>
	/// On an Android device the language comes from the Java locale (Unity's own detection misses
	/// some languages); elsewhere it is Unity's.
	/// </summary>
	public static SystemLanguage GetSystemLanguage()
	{
		if (Application.platform == RuntimePlatform.Android && !Application.isEditor)
		{
			return App.Data.LocalizationManager.DetectSystemLanguage();
		}
		return Application.systemLanguage;
	}
}
