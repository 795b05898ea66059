/*
 * Animates one short-lived bubble that spirals upward around its parent's origin, then destroys
 * itself. Each fixed step advances progress, turns the bubble to the camera's rotation, and
 * recomputes its tint, scale and local position from progress. SetAngleOffset sets where on the
 * circle the spiral starts.
 */
using System;
using UnityEngine;
using App;

public class BubbleParticle:MonoBehaviour
{
	float angleOffset;
	float progress = 0;
	public Vector3 Scale = Vector3.one;
	public BubbleParticle()
	{
	}

	public BubbleParticle SetAngleOffset(float offset)
	{
		angleOffset = offset;
		this.UpdateBubble();
		return this;
	}

	protected void FixedUpdate()
	{
		if(Camera.main != null)
		{
			base.transform.rotation = Camera.main.transform.rotation;
		}
		// Dividing by 1.1 means progress passes 1, and the bubble is destroyed, after about 1.1
		// seconds of fixed steps.
		progress += Time.fixedDeltaTime / 1.1f;
		this.UpdateBubble();
		if(progress > 1)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	void UpdateBubble()
	{
		float rise = new QuadraticRamp(0,0,0.8f,0.5f,1,1).Evaluate(progress);
		float radius = 0.5f + rise * 0.05f;
		float angle = angleOffset + Tween.EaseLinear(progress,0,1,1) * Mathf.PI * 1.5f;
		float height = 2 * rise;
		base.renderer.material.SetColor("_TintColor",new Color(1,1,1,new QuadraticRamp(0,0,0.8f,1,1,0).Evaluate(progress)));
		base.transform.localScale = Scale * 0.13f * new QuadraticRamp(0,0.5f,0.7f,1.5f,1,0.8f).Evaluate(progress);
		base.transform.localPosition = new Vector3(radius * Mathf.Cos(angle),height,radius * Mathf.Sin(angle));
	}
}
