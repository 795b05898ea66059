/*
 * Animates a spawn portal on an instance of a cylinder prefab. Spawn places it flat with zero
 * width, and Begin runs a chain of tweens on one shared handle. Grow widens x and y over 0.6 s
 * with a tween range of 0 to 2, and Stretch raises z while turning 5° each update. Shrink sets
 * IsOpen and lowers z again, then Finish sets IsFinished and destroys the object. Close kills the
 * running tween, which stops the chain.
 */
using System;
using App;
using Game;
using UnityEngine;
using Object = UnityEngine.Object;

public class TeleporterEffect : MonoBehaviour
{
	private bool isOpen;

	private bool isFinished;

	/// <summary>
	/// A single handle serves every stage of the chain; Begin creates it on first use.
	/// </summary>
	private EmptyGeometryBase fadeTween;

	public static TeleporterEffect Spawn(Vector3 position)
	{
		GameObject prefab = BundleLoader.LoadOptional<GameObject>("FxPrefabs/SelfSpawnCylinder", false);
		GameObject gameObject = (GameObject)Object.Instantiate(prefab);
		gameObject.transform.position = position;
		gameObject.transform.localScale = new Vector3(0f, 0f, 0.1f);
		return gameObject.AddComponent<TeleporterEffect>();
	}

	public bool IsOpen()
	{
		return this.isOpen;
	}

	public bool IsFinished()
	{
		return this.isFinished;
	}

	public TeleporterEffect Begin()
	{
		this.Reset();
		if (this.fadeTween == null)
		{
			this.fadeTween = new EmptyGeometryBase();
		}
		this.Grow();
		return this;
	}

	public TeleporterEffect Close()
	{
		if (this.fadeTween != null)
		{
			Tween.Kill(this.fadeTween, false);
		}
		return this;
	}

	public TeleporterEffect Reset()
	{
		this.Close();
		base.transform.localScale = new Vector3(0f, 0f, 0.1f);
		return this;
	}

	private void Grow()
	{
		Tween.Prepare(this.fadeTween, 0.6f, 0f, 2f).OnUpdate(new Action<Tween>(this.OnGrowUpdate)).OnComplete(new Action(this.Stretch));
	}

	private void OnGrowUpdate(Tween tween)
	{
		base.transform.localScale = new Vector3(tween.CurrentValue, tween.CurrentValue, 0.1f);
	}

	private void Stretch()
	{
		Tween.Prepare(this.fadeTween, 0.25f, 0f, 1.5f).OnUpdate(new Action<Tween>(this.OnStretchUpdate)).OnComplete(new Action(this.Shrink));
	}

	private void OnStretchUpdate(Tween tween)
	{
		// Keeps the current width and sets z to 0.1 plus the tween value; Shrink reuses this with
		// the value running from 1.6 down to 0, so it ends at z = 0.1.
		base.transform.localScale = new Vector3(base.transform.localScale.x, base.transform.localScale.y, 0.1f + tween.CurrentValue);
		base.transform.RotateAround(base.transform.position, new Vector3(0f, 1f, 0f), 5f);
	}

	private void Shrink()
	{
		// IsOpen becomes true as soon as the shrink starts, before the portal has closed.
		this.isOpen = true;
		Tween.Prepare(this.fadeTween, 0.25f, 1.6f, 0f).OnUpdate(new Action<Tween>(this.OnStretchUpdate)).OnComplete(new Action(this.Finish));
	}

	private void Finish()
	{
		this.isFinished = true;
		GameObjectUtils.DestroyComponentObject(this);
	}
}
