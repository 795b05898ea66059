/*
 * Fills the screen with the load-screen background. Create adds it under a parent in its own
 * lowest-depth panel, and Awake builds a centred sliced sprite scaled to cover the screen.
 */
using System;
using UnityEngine;
using GameAssets;

public class Background : MonoBehaviour
{
	public UISprite Sprite;

	public static Background Create(GameObject parent)
	{
		Background background = NGUITools.AddChild<Background>(parent);
		UIPanel panel = background.gameObject.AddComponent<UIPanel>();
		panel.showInPanelTool = false;
		panel.depth = int.MinValue;
		background.transform.localPosition = Vector3.zero;
		return background;
	}

	protected void Awake()
	{
		this.Sprite = NGUITools.AddWidget<UISprite>(base.gameObject);
		this.Sprite.atlas = LoadScreenAssets.Atlas;
		this.Sprite.spriteName = LoadScreenAssets.BackgroundName;
		this.Sprite.pivot = UIWidget.Pivot.Center;
		this.Sprite.type = UISprite.Type.Sliced;
		UISpriteData sprite = LoadScreenAssets.Atlas.GetSprite(LoadScreenAssets.BackgroundName);
		// Taking the larger ratio covers both axes and crops the other: a 1024x512 sprite on
		// 1920x1080 gives max(1.875, 2.109) = 2.109, so the sprite becomes 2160x1080.
		float scale = Mathf.Max((float)Screen.width / (float)sprite.width, (float)Screen.height / (float)sprite.height);
		this.Sprite.width = Mathf.RoundToInt((float)sprite.width * scale);
		this.Sprite.height = Mathf.RoundToInt((float)sprite.height * scale);
		this.Sprite.transform.localPosition = new Vector3(0f, 0f, 2f);
	}
}
