/*
 * Spins two tilted rings of six star sprites above a followed transform. Awake builds one shared
 * material and the 12 sprites as children, then places them once. FixedUpdate advances a shared
 * angle, repositions the stars each physics step, and destroys the object once the target is gone.
 * Setup, called after Awake, replaces the default offset.
 */
using System;
using App;
using Game;
using GameAssets;
using UnityEngine;
using Object = UnityEngine.Object;

public class StunStarsFx : MonoBehaviour
{
	private const int StarsPerRing = 6;

	private const float RingRadius = 0.2f;

	/// <summary>
	/// Stars are indexed [ring, slot]; each ring uses the matching entry of ringRotations.
	/// </summary>
	private PrimarySprite[,] stars;

	/// <summary>
	/// Ring 0 is tilted 30° about x and ring 1 −20°.
	/// </summary>
	private Quaternion[] ringRotations;

	/// <summary>
	/// Spin in radians; it grows by π per second of fixed time, one full turn every 2 s.
	/// </summary>
	private float angle;

	private Material starMaterial;

	public Transform _target;

	public Vector3 _offset;

	public StunStarsFx()
	{
		this.angle = 0f;
	}

	protected void Awake()
	{
		this._offset = Vector3.up * 0.1f;
		Material material = new Material(Shader.Find("DorleVik Games/Particles/Additive"));
		material.mainTexture = BundleLoader.Load<Texture>("Textures/EllowStar");
		// HideAndDontSave keeps the material out of scene saving and unloading; it is
		// destroyed in OnDestroy.
		material.hideFlags = HideFlags.HideAndDontSave;
		this.starMaterial = material;
		this.stars = new PrimarySprite[2, StarsPerRing];
		Quaternion upperRotation = Quaternion.identity;
		upperRotation.eulerAngles = new Vector3(30f, 0f, 0f);
		Quaternion lowerRotation = Quaternion.identity;
		lowerRotation.eulerAngles = new Vector3(-20f, 0f, 0f);
		this.ringRotations = new Quaternion[] { upperRotation, lowerRotation };
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < StarsPerRing; j++)
			{
				// Every star shares the one material, so OnDestroy frees it a single time.
				PrimarySprite primarySprite = GameObjectUtils.CreateChild<PrimarySprite>(base.gameObject, null).Initialize(material);
				primarySprite.transform.localScale = Vector3.one * 0.13f;
				this.stars[i, j] = primarySprite;
			}
		}
		this.UpdateStars();
	}

	public StunStarsFx Setup(Transform target, Vector3 offset)
	{
		this._target = target;
		this._offset = offset;
		return this;
	}

	protected void OnDestroy()
	{
		if (this.starMaterial != null)
		{
			Object.Destroy(this.starMaterial);
		}
	}

	protected void FixedUpdate()
	{
		this.angle += Mathf.PI * Time.fixedDeltaTime;
		this.UpdateStars();
		// The object removes itself once the target is null or destroyed, which includes the case
		// where Setup was never called.
		if (this._target == null)
		{
			Object.Destroy(base.gameObject);
		}
	}

	private void UpdateStars()
	{
		if (this._target != null)
		{
			base.transform.position = this._target.position + this._offset;
		}
		Transform cameraTransform = (Camera.main != null ? Camera.main.transform : null);
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < StarsPerRing; j++)
			{
				// Slots are 60° apart. Ring 1 is shifted by 0.5 rad and has radius 0.3 against
				// ring 0's 0.2, e.g. slot 2 of ring 1 at angle 0 sits at 2π/3 + 0.5 ≈ 2.59 rad.
				float starAngle = this.angle + (float)j * 2f * Mathf.PI / StarsPerRing + (float)i * 0.5f;
				float radius = RingRadius + 0.1f * (float)i;
				PrimarySprite primarySprite = this.stars[i, j];
				if (cameraTransform != null)
				{
					// Stars copy the main camera's rotation; with no main camera they keep their
					// last rotation.
					primarySprite.transform.rotation = cameraTransform.rotation;
				}
				primarySprite.transform.localPosition = this.ringRotations[i] * new Vector3(Mathf.Cos(starAngle) * radius, 0f, Mathf.Sin(starAngle) * radius);
			}
		}
	}
}
