/*
 * Emits bubble sprites around a followed transform. Each fixed step it moves onto the target, and
 * about every 0.1 s it spawns a wave of four BubbleParticle children. After six waves it stops
 * spawning and destroys itself 1 s later.
 */
using System;
using App;
using GameAssets;
using UnityEngine;
using Object = UnityEngine.Object;

public class TreatmentFx : MonoBehaviour
{
	private UIAtlas atlas;

	private Material material;

	private int waveIndex;

	private Transform followTarget;

	private float elapsed;

	private float spawnTimer;

	private bool finished;

	public TreatmentFx()
	{
		this.elapsed = 0f;
		// Starting at 1 lets the UpdateBubbles call in Start spawn the first wave at once.
		this.spawnTimer = 1f;
		this.finished = false;
	}

	public Transform FollowTarget()
	{
		return this.followTarget;
	}

	public void FollowTarget(Transform target)
	{
		this.followTarget = target;
	}

	protected void Awake()
	{
		base.name = "TreatmentFx";
		this.atlas = FightUiSprites.FightUiAtlas();
		this.material = new Material(this.atlas.spriteMaterial);
	}

	protected void Start()
	{
		this.UpdateBubbles();
	}

	protected void OnDestroy()
	{
	}

	protected void FixedUpdate()
	{
		this.UpdateBubbles();
	}

	private void UpdateBubbles()
	{
		if (this.FollowTarget() != null)
		{
			base.transform.position = this.FollowTarget().position;
		}
		if (!this.finished)
		{
			// The timer gains 1 for every 0.1 s of fixed time and resets to 0 after each wave.
			this.spawnTimer += Time.fixedDeltaTime / 0.1f;
			if (this.spawnTimer > 1f)
			{
				this.spawnTimer = 0f;
				for (int i = 0; i < 4; i++)
				{
					// The four bubbles sit π/2 apart, and each wave turns the set by 0.025π, e.g.
					// wave 2 starts at 0.05π.
					this.CreateBubble().SetAngleOffset(((float)(i * 2) + (float)this.waveIndex * 0.1f) * Mathf.PI / 4f);
				}
				this.waveIndex++;
				// waveIndex runs from 0 through 5, so six waves of four bubbles, 24 in all, spawn
				// before finishing.
				if (this.waveIndex > 5)
				{
					this.finished = true;
					Object.Destroy(base.gameObject, 1f);
				}
			}
		}
		this.elapsed += Time.fixedDeltaTime / 1.5f;
	}

	private BubbleParticle CreateBubble()
	{
		SimpleSprite simpleSprite = GameObjectUtils.CreateChild<SimpleSprite>(base.gameObject, null).Initialize(this.material, this.atlas).SetSpriteName(FightUiSprites.HealthIconSmall());
		return simpleSprite.gameObject.AddComponent<BubbleParticle>();
	}
}
