/*
 * Plays a thrown-explosive effect. Spawn creates a holder at the target with a random yaw, and
 * WithEffect can supply the flying object. Start either animates the throw along an arc or, when
 * start and target coincide, explodes at once. Explode replaces the projectile with a
 * mode-specific explosion parented to the holder, schedules the holder's destruction and runs the
 * caller's callback. Explosion prefabs are loaded lazily into static fields shared by all
 * instances. Prewarm instantiates each prefab at most once, tracked in a static set until
 * ClearPrewarmed empties it.
 */
using System;
using System.Collections.Generic;
using App;
using Game;
using UnityEngine;

public class GrenadeFx:MonoBehaviour
{
	public enum Mode
	{
		Null = 0,
		Grenade = 1,
		Napalm = 2,
		Gas = 3,
		Mine = 4,
		Sticky = 5,
		FourWay = 6,
		Leapfrog = 7,
		LandMine = 8,
		RemoteMine = 9
	}
	Mode mode;
	Vector3 startPosition;
	Vector3 targetPosition;
	Vector3 direction;
	Action onExploded;
	GameObject projectile;
	static GameObject explosion5Prefab;
	static GameObject explosionPartPrefab;
	static GameObject explosion5LeapfrogPrefab;
	static GameObject napalmPrefab;
	static GameObject gasExplosionPrefab;
	static GameObject tornadoPrefab;
	static GameObject localExplosionAltPrefab;
	static GameObject landMinePrefab;
	static HashSet<GameObject> prewarmed = new HashSet<GameObject>();
	/// <summary>
	/// Both branches of the position ternary give the target, so the holder sits at `to`. The yaw
	/// is a whole number of degrees from -180 to 179, because the integer Random.Range excludes its
	/// upper bound.
	/// </summary>
	public static GrenadeFx Spawn(Vector3 from,Vector3 to,Action callback,Mode fxMode = Mode.Grenade)
	{
		GameObject holder = new GameObject("GrenadeFx");
		holder.transform.position = to == from? to : to + Vector3.up * 0;
		holder.transform.Rotate(0,1 * UnityEngine.Random.Range(-0xB4,0xB4),0);
		GrenadeFx fx = holder.AddComponent<GrenadeFx>();
		fx.startPosition = from;
		fx.targetPosition = holder.transform.position;
		fx.onExploded = callback;
		fx.mode = fxMode;
		return fx;
	}

	/// <summary>
	/// Each prefab getter loads its asset on the first call and returns the cached field after
	/// that. A field that compares equal to null is loaded again.
	/// </summary>
	public static GameObject Explosion5Prefab()
	{
		if(explosion5Prefab == null)
		{
			explosion5Prefab = BundleLoader.Load<GameObject>("FxPrefabs/Explosion5");
		}
		return explosion5Prefab;
	}

	public static GameObject ExplosionPartPrefab()
	{
		if(explosionPartPrefab == null)
		{
			explosionPartPrefab = BundleLoader.Load<GameObject>("FxPrefabs/ExplosionPart");
		}
		return explosionPartPrefab;
	}

	public static GameObject Explosion5LeapfrogPrefab()
	{
		if(explosion5LeapfrogPrefab == null)
		{
			explosion5LeapfrogPrefab = BundleLoader.Load<GameObject>("FxPrefabs/Explosion5Leapfrog");
		}
		return explosion5LeapfrogPrefab;
	}

	public static GameObject NapalmPrefab()
	{
		if(napalmPrefab == null)
		{
			napalmPrefab = BundleLoader.Load<GameObject>("FxPrefabs/CFX_Napalm");
		}
		return napalmPrefab;
	}

	public static GameObject GasExplosionPrefab()
	{
		if(gasExplosionPrefab == null)
		{
			gasExplosionPrefab = BundleLoader.Load<GameObject>("FxPrefabs/GasExplosion");
		}
		return gasExplosionPrefab;
	}

	public static GameObject TornadoPrefab()
	{
		if(tornadoPrefab == null)
		{
			tornadoPrefab = BundleLoader.Load<GameObject>("FxPrefabs/CFXM_Tornado");
		}
		return tornadoPrefab;
	}

	public static GameObject LocalExplosionAltPrefab()
	{
		if(localExplosionAltPrefab == null)
		{
			localExplosionAltPrefab = BundleLoader.Load<GameObject>("FxPrefabs/LocalExplosionAlt");
		}
		return localExplosionAltPrefab;
	}

	public static GameObject LandMinePrefab()
	{
		if(landMinePrefab == null)
		{
			landMinePrefab = BundleLoader.Load<GameObject>("FxPrefabs/LandMineExplosion");
		}
		return landMinePrefab;
	}

	/// <summary>
	/// The warm-up copy is placed at (1000, 1000, 1000) and is not destroyed here. A prefab already
	/// in the set is skipped.
	/// </summary>
	public static void Prewarm(GameObject prefab)
	{
		if(!prewarmed.Contains(prefab))
		{
			UnityEngine.Object.Instantiate(prefab,Vector3.one * 1000,Quaternion.identity);
			prewarmed.Add(prefab);
		}
	}

	public static void ClearPrewarmed()
	{
		prewarmed.Clear();
	}

	/// <summary>
	/// Grenade and Mine share a case, as they do in Explode. Null, Sticky and RemoteMine match no
	/// case and warm nothing.
	/// </summary>
	public static void PrewarmMode(Mode fxMode)
	{
		switch(fxMode)
		{
			case Mode.Grenade:
			case Mode.Mine:
			{
				Prewarm(Explosion5Prefab());
				Prewarm(ExplosionPartPrefab());
				break;
			}
			case Mode.FourWay:
			{
				Prewarm(LocalExplosionAltPrefab());
				break;
			}
			case Mode.Gas:
			{
				Prewarm(GasExplosionPrefab());
				break;
			}
			case Mode.LandMine:
			{
				Prewarm(LandMinePrefab());
				break;
			}
			case Mode.Leapfrog:
			{
				Prewarm(Explosion5LeapfrogPrefab());
				Prewarm(ExplosionPartPrefab());
				break;
			}
			case Mode.Napalm:
			{
				Prewarm(NapalmPrefab());
				break;
			}
		}
	}

	/// <summary>
	/// This only takes effect if called before Start, which Unity runs before this component's
	/// first frame update. After that, Start has already chosen the projectile.
	/// </summary>
	public GrenadeFx WithEffect(GameObject effect)
	{
		projectile = effect;
		return this;
	}

	void Start()
	{
		if(startPosition != targetPosition)
		{
			direction = targetPosition - startPosition;
			GameObject prefab;
			if(projectile == null)
			{
				prefab = BundleLoader.Load<GameObject>(mode != Mode.Napalm? "FxPrefabs/GrenadeLow" : "FxPrefabs/weapon_bottle_napalm");
				projectile = (GameObject)UnityEngine.Object.Instantiate(prefab);
			}
			projectile.transform.position = startPosition;
			// Flight time grows with distance: a 10-unit throw lasts 10 × 0.1 + 0.2 = 1.2 seconds.
			float duration = Vector3.Distance(startPosition,targetPosition) * 0.1f + 0.2f;
			Tween.Create(base.gameObject,duration,0,1).OnUpdate(new Action<Tween>(Animate)).OnComplete(new Action(Explode));
		}
		else
		{
			Explode();
		}
	}

	void Animate(Tween tween)
	{
		// offset maps tween values 0, 0.5 and 1 to -1, 0 and 1. So arc is 0 at both ends and 1 at
		// the midpoint, lifting the projectile at most 2 units above the straight line.
		float offset = (tween.CurrentValue - 0.5f) * 2;
		float arc = 1 - offset * offset;
		projectile.transform.position = Vector3.Lerp(startPosition,targetPosition,tween.CurrentValue) + Vector3.up * arc * 2;
		// Spin scales with the throw's x and z extent, so longer throws tumble more over the
		// flight.
		projectile.transform.rotation = Quaternion.Euler(tween.CurrentValue * 360 * direction.x,0,tween.CurrentValue * 360 * direction.z);
	}

	void Explode()
	{
		// The projectile is not parented to the holder, so it is destroyed separately.
		UnityEngine.Object.Destroy(projectile);
		GameObject explosion = null;
		switch(mode)
		{
			case Mode.Mine:
			case Mode.Grenade:
			{
				explosion = (GameObject)UnityEngine.Object.Instantiate(Explosion5Prefab());
				explosion.transform.localScale = Vector3.one;
				// Five parts spread around the blast. For example, part 2 gets yaw 2/5 × 360 =
				// 144° plus 0–40° of jitter, and a random 30–60° pitch.
				int partCount = 5;
				for(int index = 0; index < partCount; index++)
				{
					GameObject part = (GameObject)UnityEngine.Object.Instantiate(ExplosionPartPrefab());
					part.transform.parent = explosion.transform;
					part.transform.localPosition = Vector3.zero;
					part.transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(30f,60f),(float)index / partCount * 360 + UnityEngine.Random.Range(0f,40f),0);
					part.AddComponent<ExplosionPart>();
				}
				break;
			}
			case Mode.Sticky:
			{
				explosion = (GameObject)UnityEngine.Object.Instantiate(TornadoPrefab());
				break;
			}
			case Mode.Napalm:
			{
				explosion = (GameObject)UnityEngine.Object.Instantiate(NapalmPrefab());
				break;
			}
			case Mode.Gas:
			{
				explosion = (GameObject)UnityEngine.Object.Instantiate(GasExplosionPrefab());
				break;
			}
			case Mode.FourWay:
			{
				explosion = (GameObject)UnityEngine.Object.Instantiate(LocalExplosionAltPrefab());
				break;
			}
			case Mode.LandMine:
			{
				explosion = (GameObject)UnityEngine.Object.Instantiate(LandMinePrefab());
				break;
			}
			case Mode.Leapfrog:
			{
				explosion = (GameObject)UnityEngine.Object.Instantiate(Explosion5LeapfrogPrefab());
				explosion.transform.localScale = Vector3.one;
				int leapPartCount = 5;
				for(int leapIndex = 0; leapIndex < leapPartCount; leapIndex++)
				{
					GameObject leapPart = (GameObject)UnityEngine.Object.Instantiate(ExplosionPartPrefab());
					leapPart.transform.parent = explosion.transform;
					leapPart.transform.localPosition = Vector3.zero;
					leapPart.transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(30f,60f),(float)leapIndex / leapPartCount * 360 + UnityEngine.Random.Range(0f,40f),0);
					leapPart.AddComponent<ExplosionPart>();
				}
				break;
			}
		}
		// Null and RemoteMine have no explosion prefab; the holder still goes and the callback runs.
		if(explosion != null)
		{
			// Parenting to the holder places the explosion at the target and removes it when the
			// holder is destroyed.
			explosion.transform.parent = base.gameObject.transform;
			explosion.transform.localPosition = Vector3.zero;
		}
		// Only Grenade keeps the holder for 3 seconds; every other mode, Mine included, removes it
		// after 2.
		UnityEngine.Object.Destroy(base.gameObject,mode != Mode.Grenade? 2 : 3);
		// The callback runs now, not when the delayed destruction happens.
		if(onExploded != null)
		{
			onExploded();
		}
	}
}
