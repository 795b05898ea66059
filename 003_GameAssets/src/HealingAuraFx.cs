/*
 * Shows a one-second burst of eight radial rays under a target. Play builds the rays inside a UI
 * panel and starts a linear tween: its updates set scale, spin and alpha, and its completion
 * destroys the object. Meanwhile FixedUpdate keeps the object 0.1 units above the target.
 */
using System;
using UnityEngine;
using App;

public class HealingAuraFx:MonoBehaviour
{
	Transform followTarget;
	RadialRays rays;
	public HealingAuraFx()
	{
	}

	public HealingAuraFx Play(Transform target,float size)
	{
		followTarget = target;
		base.gameObject.AddComponent<UIPanel>();
		rays = NGUITools.AddChild<RadialRays>(base.gameObject);
		rays.SetRays(0x8,0.2f,new Color(0.2f,1,0,1),new Color(0.5f,1,0.3f,0));
		rays.width = (int)size;
		rays.height = (int)size;
		Tween.Prepare(this,1,0,1).SetEase(Tween.EaseLinear).OnUpdate(new Action<Tween>(Animate)).OnComplete(new Action<Tween>(OnComplete)).Advance();
		return this;
	}

	protected void FixedUpdate()
	{
		if(followTarget != null)
		{
			base.transform.localPosition = followTarget.position + Vector3.up * 0.1f;
		}
	}

	void Animate(Tween tween)
	{
		float progress = tween.CurrentValue;
		base.transform.localScale = Vector3.one * new QuadraticRamp(0,0.1f,0.3f,1.5f,1,0.5f).Evaluate(progress);
		// The 90° x tilt lays the rays flat, and the yaw turns a quarter circle over the tween.
		base.transform.localRotation = Quaternion.Euler(1 * 0x5A,progress * 0x5A,0);
		rays.alpha = new QuadraticRamp(0,0.5f,0.5f,1.5f,1,0).Evaluate(progress);
	}

	void OnComplete(Tween tween)
	{
		// Unity's overloaded equality makes this compare equal to null once the object is
		// destroyed, so a late completion skips the Destroy.
		if(this != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
