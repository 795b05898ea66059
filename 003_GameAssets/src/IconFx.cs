/*
 * Shows an atlas sprite, created by Setup inside a UI panel at a 1×1 size scaled by 0.2. Each
 * fixed step it hovers 2.7 units above its target and takes the camera's rotation.
 */
using System;
using UnityEngine;

public class IconFx:MonoBehaviour
{
	Transform followTarget;
	UISprite sprite;
	public IconFx()
	{
	}

	public IconFx Setup(Transform target,UIAtlas atlas,string spriteName)
	{
		followTarget = target;
		base.gameObject.AddComponent<UIPanel>();
		sprite = NGUITools.AddChild<UISprite>(base.gameObject);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		sprite.width = 1;
		sprite.height = 1;
		sprite.transform.localScale = Vector3.one * 0.2f;
		return this;
	}

	protected void FixedUpdate()
	{
		if(followTarget != null)
		{
			base.transform.localPosition = followTarget.position + Vector3.up * 2.7f;
		}
		base.transform.localRotation = Camera.main.transform.rotation;
	}
}
