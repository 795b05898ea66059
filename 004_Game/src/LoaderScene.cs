/*
 * Entry scene. Awake sets up logging, analytics, scene tracking, language, frame rate and screen
 * sleep, and shows the loadscreen image. The first Update clears the bundle cache folder and loads
 * the "main" level.
 */
using System.IO;

using UnityEngine;

using App;
using Core;
using Game;

internal class LoaderScene : MonoBehaviour
{
	private bool started;

	private void Awake()
	{
		DebugLog.Flush();
		AnalyticsService.StartSession();
		SceneManager.Init();
		SceneManager.SetCurrent("loader", true);
		Localization.SelectLanguage(GameConfig.DefaultLanguage() + string.Empty, false);

		if (GameConfig.IsDebugBuildCached())
		{
			// Release builds are fixed at 30 FPS; only debug builds use the configured target.
			Application.targetFrameRate = GameConfig.TargetFps();
		}
		else
		{
			Application.targetFrameRate = 30;
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		GameObject loadscreen = BundleLoader.Load<GameObject>(BundleLoader.LoadscreenName, true);

		if (loadscreen != null)
		{
			SetLoadscreenBackground(loadscreen);
		}
	}

	private void Update()
	{
		// The started flag makes this a one-time step on the first frame after Awake.
		if (!started)
		{
			started = true;
			string path = Application.temporaryCachePath + "/Bundles";
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}

			LevelLoader.LoadLevel("main", LocalizedStrings.LoaderGameStartingText(), LightMode.room_default_light, null, 0);
		}
	}

	/// <summary>
	/// Converts the sprite's pixel rectangle in the atlas into normalized texture coordinates,
	/// flipping y because the atlas measures from the top. Example: texture height 1024, sprite y 0
	/// and height 512 give v = 1 - 0 - 0.5 = 0.5.
	/// </summary>
	private static void SetLoadscreenBackground(GameObject loadscreen)
	{
		UIAtlas atlas = loadscreen.GetComponent<UIAtlas>();
		UISpriteData spriteData = atlas.GetSprite("loadscreen_img");
		
		LevelLoader.SetBackground(atlas.texture, new Rect((float)spriteData.x / atlas.texture.width, 1f - (float)spriteData.y / atlas.texture.height - (float)spriteData.height / atlas.texture.height, (float)spriteData.width / atlas.texture.width, (float)spriteData.height / atlas.texture.height));
	}
}
