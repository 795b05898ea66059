/*
 * Grabs one screenshot: Capture attaches a Screenshoter to the deepest camera, and its
 * OnPostRender reads the screen into a texture, hands the texture to the callback and removes the
 * component.
 */
using System;
using UnityEngine;

public class Screenshoter : MonoBehaviour
{
	private static Comparison<Camera> depthComparison;

	private Action<Texture2D> callback;

	private Texture2D texture;

	public Screenshoter()
	{
	}

	public static void Capture(Action<Texture2D> onCaptured)
	{
		Camera[] array = UnityEngine.Object.FindObjectsOfType<Camera>();
		if (array.Length > 0)
		{
			if (Screenshoter.depthComparison == null)
			{
				Screenshoter.depthComparison = new Comparison<Camera>(Screenshoter.CompareByDepthDescending);
			}
			// Sorted by depth, highest first, so the camera drawn last, which sees the finished
			// frame, gets the component.
			Array.Sort<Camera>(array, Screenshoter.depthComparison);
			array[0].gameObject.AddComponent<Screenshoter>().Init(onCaptured);
		}
		else
		{
			Camera.main.gameObject.AddComponent<Screenshoter>().Init(onCaptured);
		}
	}

	private void Init(Action<Texture2D> onCaptured)
	{
		this.callback = onCaptured;
		this.texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
	}

	private void OnPostRender()
	{
		if (this.texture != null)
		{
			try
			{
				this.texture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
				this.texture.Apply();
			}
			catch (Exception)
			{
				// On a read failure the callback still fires, with null.
				this.texture = null;
			}
			this.callback(this.texture);
			// Cleared so that a further render before Destroy takes effect does not capture again.
			this.texture = null;
			UnityEngine.Object.Destroy(this);
		}
	}

	private static int CompareByDepthDescending(Camera first, Camera second)
	{
		return second.depth.CompareTo(first.depth);
	}
}
