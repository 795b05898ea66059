/*
 * Marks a target with a pointing icon that sits 0.1 units above it, lies flat and spins. Awake
 * builds the sprite in a UI panel at 1.2 scale. Update moves it to the target, if one is set, and
 * turns it by elapsed × 360 degrees, one full turn per second.
 */
using System;
using UnityEngine;
using GameAssets;

public class PointingEnabledFx:MonoBehaviour
{
	Transform followTarget;
	float elapsed = 0;
	public PointingEnabledFx()
	{
	}

	public Transform Target()
	{
		return followTarget;
	}

	public void Target(Transform target)
	{
		followTarget = target;
	}

	protected void Awake()
	{
		base.gameObject.name = "PointingEnabledFx";
		base.gameObject.AddComponent<UIPanel>();
		SimpleSprite sprite = base.gameObject.AddComponent<SimpleSprite>();
		sprite.Initialize(SpriteLibrary.Atlas.spriteMaterial,SpriteLibrary.Atlas);
		sprite.SetSpriteName(SpriteLibrary.PointingRoundIcon);
		base.transform.localScale = Vector3.one * 1.2f;
	}

	protected void Update()
	{
		if(this.Target() != null)
		{
			base.transform.position = this.Target().position + Vector3.up * 0.1f;
		}
		this.elapsed += Time.deltaTime;
		base.transform.localRotation = Quaternion.Euler(1 * 90,this.elapsed * 360,0);
	}
}
