/*
 * Draws a weapon's firing effect from a muzzle to a target out of procedural meshes moved by
 * tweens. Initialize stores the source, target and weapon kind, builds the two materials and
 * starts PlayShot. PlayShot picks a shot count and spacing per weapon kind. For each shot it
 * spawns a splash at the muzzle and a ray that travels to the target, plus pellets for a shotgun
 * or a trail for a sniper rifle. Every spawned object is a child of this effect object, and its
 * tween callbacks read the path's start and end from the tween's user data and tag. Destroying the
 * effect object at the end of PlayShot removes whatever children are left.
 */
using System;
using System.Collections.Generic;
using App;
using Core;
using Game;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public partial class ShotFx : MonoBehaviour
{
	/// <summary>
	/// Object whose position is used as the muzzle; it may be null, and then GetMuzzlePosition
	/// estimates one.
	/// </summary>
	private GameObject source;

	/// <summary>
	/// Object being shot at; Initialize and PlayShot read its transform, so it must not be null.
	/// </summary>
	private GameObject target;

	/// <summary>
	/// Material shared by the splashes, the shotgun pellets and the sniper trails.
	/// </summary>
	private Material splashMaterial;

	private Material rayMaterial;

	/// <summary>
	/// Counts rays across the whole effect, so successive rays take successive bands of the ray
	/// texture (see CreateRay).
	/// </summary>
	private int shotIndex;

	/// <summary>
	/// Unit vector from this object toward the target, fixed in Initialize; only the fallback
	/// muzzle estimate reads it.
	/// </summary>
	private Vector3 direction;

	private WeaponAnimationClass weaponAnimation;

	/// <summary>
	/// Multiplier on the splash pop size: 1 by default, and PlayShot raises it to 1.5 for a
	/// shotgun.
	/// </summary>
	private float splashScale;

	public ShotFx()
	{
		this.shotIndex = 0;
		this.splashScale = 1f;
	}

	/// <summary>
	/// With a source, returns its position; otherwise starts at this object, rises 0.6 and steps
	/// 0.4 toward the target, e.g. at the origin facing +z it returns (0, 0.6, 0.4).
	/// </summary>
	private Vector3 GetMuzzlePosition()
	{
		return (this.source != null ? this.source.transform.position : base.gameObject.transform.position + Vector3.up * 0.6f + this.direction * 0.4f);
	}

	/// <summary>
	/// Each call starts a new PlayShot run and returns this for chaining.
	/// </summary>
	public ShotFx Initialize(GameObject source, GameObject target, WeaponAnimationClass weaponAnimation)
	{
		this.source = source;
		this.target = target;
		this.weaponAnimation = weaponAnimation;
		// Zeroing the local position puts this object on its parent's origin before the direction
		// to the target is measured from it.
		base.gameObject.transform.localPosition = Vector3.zero;
		this.direction = (this.target.transform.position - base.transform.position).normalized;
		// Both materials are built before the coroutine starts, because PlayShot's first shot uses
		// them.
		this.splashMaterial = new Material(Shader.Find("DorleVik Games/Particles/Alpha Blended"));
		this.splashMaterial.mainTexture = BundleLoader.Load<Texture>("Textures/ShotFx/Splash");
		this.rayMaterial = new Material(Shader.Find("DorleVik Games/Unlit/Transparent/Common"));
		this.rayMaterial.mainTexture = BundleLoader.Load<Texture>("Textures/ShotFx/Rays");
		new CoroutineRunner().Start(this.PlayShot(), true, false);
		return this;
	}

	/// <summary>
	/// Fires the weapon's shots from the muzzle at the target: each shot opens a splash at the
	/// muzzle and sends a ray to the target; a shotgun sends small splashes around the target and a
	/// sniper rifle leaves a fading trail. Melee weapons fire nothing. The effect object goes once
	/// the last trail has faded.
	/// </summary>
	private IEnumerator<CoroutineYield> PlayShot()
	{
		// These defaults (one shot, no spacing, normal splash size) cover every weapon kind the
		// switch does not list.
		int shots = 1;
		float interval = 0f;
		// Example: an Uzi fires 5 shots 0.07 s apart; a shotgun keeps a single shot but gets a
		// larger splash.
		switch (this.weaponAnimation)
		{
		case WeaponAnimationClass.Uzi:
			shots = 5;
			interval = 0.07f;
			break;
		case WeaponAnimationClass.Assault:
			shots = 3;
			interval = 0.1f;
			break;
		case WeaponAnimationClass.MashineGun:
			shots = 6;
			interval = 0.08f;
			break;
		case WeaponAnimationClass.ShotGun:
			this.splashScale = 1.5f;
			break;
		case WeaponAnimationClass.BaseballBat:
		case WeaponAnimationClass.Katana:
		case WeaponAnimationClass.Knife:
			// With zero shots the loop is skipped, but the 1.5 s wait still runs before the object
			// is destroyed.
			shots = 0;
			break;
		}
		// Aimed at the height the muzzle estimate uses, taken once so a burst keeps its aim.
		Vector3 to = this.target.transform.position + Vector3.up * 0.6f;
		for (int i = 0; i < shots; i++)
		{
			// The muzzle is read anew for each shot, so a burst follows a moving source while the
			// aim point stays fixed.
			Vector3 from = this.GetMuzzlePosition();
			// The rotation points each object's local +z at the aim point; the splash and ray
			// meshes are built along +z for this.
			Quaternion aim = Quaternion.LookRotation(to - from);
			// Rays fly 50 units a second.
			float flyTime = Vector3.Distance(from, to) * 0.02f + 0.05f;
			// A shotgun splash gets 6 petals, any other weapon 4.
			GameObject splash = this.CreateSplash(this.weaponAnimation == WeaponAnimationClass.ShotGun ? 6 : 4);
			splash.transform.position = from;
			splash.transform.rotation = aim;
			// The splash pops over 0.1 s (see OnSplashScaleUpdate) and is destroyed when its tween
			// completes.
			Tween.Create(splash, 0.1f, 0f, 1f).OnUpdate(new Action<Tween>(this.OnSplashScaleUpdate)).OnComplete(new Action<Tween>(this.DestroyTweenTarget));
			// The ray moves from the muzzle to the aim point over flyTime, e.g. 10 × 0.02 + 0.05 =
			// 0.25 s for a 10-unit shot, and OnFlyComplete destroys it on arrival.
			GameObject ray = this.CreateRay(this.shotIndex++);
			ray.transform.rotation = aim;
			Tween.Create(ray, flyTime, 0f, 1f).SetUserDataAndTag(from, to).OnUpdate(new Action<Tween>(this.OnFlyUpdate)).OnComplete(new Action<Tween>(this.OnFlyComplete));
			if (this.weaponAnimation == WeaponAnimationClass.ShotGun)
			{
				for (int pellet = 0; pellet < 5; pellet++)
				{
					// Each pellet heads for a random point in a 1-unit cube centred on the aim
					// point and flies for the same flyTime as the ray.
					Vector3 hit = to + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
					GameObject pelletObject = this.CreateSmallSplash();
					pelletObject.transform.position = from;
					pelletObject.transform.rotation = Quaternion.LookRotation(hit - from);
					pelletObject.transform.localScale = Vector3.one * 0.3f;
					Tween.Create(pelletObject, flyTime, 0f, 1f).SetUserDataAndTag(from, hit).OnUpdate(new Action<Tween>(this.OnMoveUpdate)).OnComplete(new Action<Tween>(this.DestroyTweenTarget));
				}
			}
			if (this.weaponAnimation == WeaponAnimationClass.Sniper)
			{
				// The trail is a child of the effect object, so it goes when PlayShot destroys
				// that object.
				GameObject trail = new GameObject("Trail");
				trail.transform.parent = base.gameObject.transform;
				trail.transform.position = from;
				TrailRenderer trailRenderer = trail.AddComponent<TrailRenderer>();
				trailRenderer.material = this.splashMaterial;
				// The widths the fade starts from.
				trailRenderer.startWidth = 0.2f;
				trailRenderer.endWidth = 0.3f;
				// The trail head follows the ray's path; when it arrives, OnTrailFadeStart starts
				// the fade.
				Tween.Create(trail, flyTime, 0f, 1f).SetUserDataAndTag(from, to).OnUpdate(new Action<Tween>(this.OnTrailMoveUpdate)).OnComplete(new Action<Tween>(this.OnTrailFadeStart));
			}
			// This wait follows every shot, including the last, e.g. a machine gun's 6 shots take
			// 6 × 0.08 = 0.48 s before the final wait.
			yield return CoroutineYield.ForSeconds(interval);
		}
		// A trail fades for 1 s after its flight.
		yield return CoroutineYield.ForSeconds(1.5f);
		// Example: a 10-unit sniper shot flies for 0.25 s and fades until 1.25 s, inside the 1.5 s
		// wait; any child object still present is removed with this one.
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Moves the ray in a straight line between the points stored on the tween, keeping it hidden
	/// while the tween value is 0.3 or less.
	/// </summary>
	private void OnFlyUpdate(Tween tween)
	{
		GameObject flyObject = (GameObject)tween.Target;
		flyObject.SetActive(tween.CurrentValue > 0.3f);
		Vector3 from = (Vector3)tween.UserData;
		Vector3 to = (Vector3)tween.UserTag;
		Vector3 position = Vector3.Lerp(from, to, tween.CurrentValue);
		if (flyObject != null)
		{
			flyObject.transform.position = position;
		}
	}
	
	private void OnFlyComplete(Tween tween)
	{
		GameObjectUtils.DestroyObject((GameObject)tween.Target);
	}

	/// <summary>
	/// Builds a quad 0.25 wide and 1 long in the local x-z plane, running from the origin along +z,
	/// so after the aim rotation it reaches one unit ahead of its position. Its texture is read as
	/// four horizontal bands 0.25 high, and index % 4 picks one, e.g. index 6 gives offset 0.5 and
	/// v from 0.5 to 0.75.
	/// </summary>
	private GameObject CreateRay(int index)
	{
		Vector3[] vertices = new Vector3[] { new Vector3(-0.125f, 0f, 0f), new Vector3(-0.125f, 0f, 1f), new Vector3(0.125f, 0f, 0f), new Vector3(0.125f, 0f, 1f) };
		Vector2 uvSize = new Vector2(1f, 0.25f);
		Vector2 uvOffset = new Vector2(0f, 0.25f) * (float)(index % 4);
		Vector2[] uvs = new Vector2[] { uvOffset + new Vector2(0f, uvSize.y), uvOffset + new Vector2(uvSize.x, uvSize.y), uvOffset + new Vector2(0f, 0f), uvOffset + new Vector2(uvSize.x, 0f) };
		// Two triangles that share the edge between vertices 1 and 2 make up the quad.
		int[] triangles = new int[] { 0, 1, 2, 1, 3, 2 };
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		GameObject rayObject = new GameObject("Ray");
		rayObject.transform.parent = base.gameObject.transform;
		rayObject.transform.localScale = Vector3.one;
		rayObject.transform.localPosition = Vector3.zero;
		rayObject.AddComponent<MeshFilter>().mesh = mesh;
		rayObject.AddComponent<MeshRenderer>().sharedMaterial = this.rayMaterial;
		return rayObject;
	}

	/// <summary>
	/// Builds a star of count petals around local +z plus one forward tip quad. Each petal has 6
	/// vertices and 12 indices and the tip 4 and 6, so count 4 gives 28 vertices and 54 indices. A
	/// random start angle turns each splash differently.
	/// </summary>
	private GameObject CreateSplash(int count)
	{
		float startAngle = Random.Range(0f, Mathf.PI * 2f);
		Vector3[] vertices = new Vector3[count * 6 + 4];
		Vector2[] uvs = new Vector2[count * 6 + 4];
		int[] triangles = new int[count * 12 + 6];
		for (int i = 0; i < count; i++)
		{
			float length = Random.Range(0.4f, 0.8f);
			float angleFrom = startAngle + (float)i * Mathf.PI * 2f / (float)count;
			float angleTo = angleFrom + Mathf.PI * 2f / (float)count;
			float angleMid = angleFrom + Mathf.PI / (float)count;
			// The outer points of a petal sit at radius length, and after the multiply at z =
			// length²/2, e.g. length 0.6 gives radius 0.6 and z 0.18. Vertex 2 is always the
			// origin, so every petal meets at the muzzle.
			float depth = length / 2f;
			vertices[i * 6] = new Vector3(Mathf.Sin(angleFrom), Mathf.Cos(angleFrom), depth) * length;
			vertices[i * 6 + 1] = new Vector3(Mathf.Sin(angleMid), Mathf.Cos(angleMid), depth) * 1.41f * length;
			vertices[i * 6 + 2] = new Vector3(0f, 0f, 0f);
			vertices[i * 6 + 3] = new Vector3(Mathf.Sin(angleTo), Mathf.Cos(angleTo), depth) * length;
			// Vertices 4 and 5 are moved back and forward in z to form a second pair of triangles,
			// which shares vertices 1 and 2 with the first pair.
			vertices[i * 6 + 4] = new Vector3(Mathf.Sin(angleFrom), Mathf.Cos(angleFrom), depth - 0.5f) * length;
			vertices[i * 6 + 5] = new Vector3(Mathf.Sin(angleTo), Mathf.Cos(angleTo), depth + 0.5f) * length;
			Vector2 cellSize = Vector2.one * 0.5f;
			// The texture is read as a 2×2 grid of cells 0.5 wide: i%2 picks the row and (i/2)%2
			// the column. Petals 0–3 get offsets (0,0), (0,0.5), (0.5,0) and (0.5,0.5), and petal
			// 4 starts again at (0,0).
			Vector2 cellOffset = Vector2.up * 0.5f * (float)(i % 2) + Vector2.right * 0.5f * (float)(i / 2 % 2);
			uvs[i * 6] = cellOffset + new Vector2(0f, cellSize.y);
			uvs[i * 6 + 1] = cellOffset + new Vector2(cellSize.x, cellSize.y);
			uvs[i * 6 + 2] = cellOffset + new Vector2(0f, 0f);
			uvs[i * 6 + 3] = cellOffset + new Vector2(cellSize.x, 0f);
			uvs[i * 6 + 4] = cellOffset + new Vector2(0f, cellSize.y);
			uvs[i * 6 + 5] = cellOffset + new Vector2(cellSize.x, 0f);
			triangles[i * 12] = i * 6;
			triangles[i * 12 + 1] = i * 6 + 1;
			triangles[i * 12 + 2] = i * 6 + 2;
			triangles[i * 12 + 3] = i * 6 + 1;
			triangles[i * 12 + 4] = i * 6 + 3;
			triangles[i * 12 + 5] = i * 6 + 2;
			triangles[i * 12 + 6] = i * 6 + 4;
			triangles[i * 12 + 7] = i * 6 + 1;
			triangles[i * 12 + 8] = i * 6 + 2;
			triangles[i * 12 + 9] = i * 6 + 1;
			triangles[i * 12 + 10] = i * 6 + 5;
			triangles[i * 12 + 11] = i * 6 + 2;
		}
		// The tip quad has its own random length and takes the upper-right texture cell, the same
		// cell as petal 3.
		float tipLength = Random.Range(0.4f, 0.8f);
		vertices[count * 6] = new Vector3(0f, -0.5f, 0.8f) * tipLength;
		vertices[count * 6 + 1] = new Vector3(0f, 0f, 1f) * 1.41f * tipLength;
		vertices[count * 6 + 2] = new Vector3(0f, 0f, 0f);
		vertices[count * 6 + 3] = new Vector3(0f, 0.5f, 0.8f) * tipLength;
		Vector2 tipSize = new Vector3(0.5f, 0.5f);
		Vector2 tipOffset = new Vector3(0.5f, 0.5f);
		uvs[count * 6] = tipOffset + new Vector2(0f, tipSize.y);
		uvs[count * 6 + 1] = tipOffset + new Vector2(tipSize.x, tipSize.y);
		uvs[count * 6 + 2] = tipOffset + new Vector2(0f, 0f);
		uvs[count * 6 + 3] = tipOffset + new Vector2(tipSize.x, 0f);
		triangles[count * 12] = count * 6;
		triangles[count * 12 + 1] = count * 6 + 1;
		triangles[count * 12 + 2] = count * 6 + 2;
		triangles[count * 12 + 3] = count * 6 + 1;
		triangles[count * 12 + 4] = count * 6 + 3;
		triangles[count * 12 + 5] = count * 6 + 2;
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		GameObject splashObject = new GameObject("Splash");
		splashObject.transform.parent = base.gameObject.transform;
		splashObject.transform.localScale = Vector3.one;
		splashObject.transform.localPosition = Vector3.zero;
		splashObject.AddComponent<MeshFilter>().mesh = mesh;
		splashObject.AddComponent<MeshRenderer>().sharedMaterial = this.splashMaterial;
		return splashObject;
	}

	/// <summary>
	/// Builds two crossed fins that meet at the origin and at the tip (0,0,1). The triangles using
	/// vertices 0 and 3 lie in the y-z plane and those using 4 and 5 in the x-z plane, all textured
	/// from the upper-right cell.
	/// </summary>
	private GameObject CreateSmallSplash()
	{
		Vector3[] vertices = new Vector3[] { new Vector3(0f, -0.5f, 0.5f), new Vector3(0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0.5f, 0.5f), new Vector3(-0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, 0.5f) };
		Vector2 uvSize = new Vector3(0.5f, 0.5f);
		Vector2 uvOffset = new Vector3(0.5f, 0.5f);
		Vector2[] uvs = new Vector2[] { uvOffset + new Vector2(0f, uvSize.y), uvOffset + new Vector2(uvSize.x, uvSize.y), uvOffset + new Vector2(0f, 0f), uvOffset + new Vector2(uvSize.x, 0f), uvOffset + new Vector2(0f, uvSize.y), uvOffset + new Vector2(uvSize.x, 0f) };
		int[] triangles = new int[] { 0, 1, 2, 1, 3, 2, 4, 1, 2, 1, 5, 2 };
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		GameObject splashObject = new GameObject("Splash");
		splashObject.transform.parent = base.gameObject.transform;
		splashObject.transform.localScale = Vector3.one;
		splashObject.transform.localPosition = Vector3.zero;
		splashObject.AddComponent<MeshFilter>().mesh = mesh;
		splashObject.AddComponent<MeshRenderer>().sharedMaterial = this.splashMaterial;
		return splashObject;
	}
	
	/// <summary>
	/// Scales the splash along a parabola in the tween value p: with c = 2p − 1 the factor is 0.2 +
	/// 0.5(1 − c²). So p = 0 and p = 1 give 0.2, and p = 0.5 gives 0.7, or 1.05 with a shotgun's
	/// splashScale of 1.5.
	/// </summary>
	private void OnSplashScaleUpdate(Tween tween)
	{
		GameObject splashObject = (GameObject)tween.Target;
		if (splashObject == null)
		{
			return;
		}
		float progress = tween.CurrentValue;
		float centered = (progress - 0.5f) * 2f;
		splashObject.transform.localScale = Vector3.one * this.splashScale * (0.2f + 0.5f * (1f - centered * centered));
	}

	/// <summary>
	/// Shared completion callback for splashes and pellets; it skips objects that are already
	/// destroyed.
	/// </summary>
	private void DestroyTweenTarget(Tween tween)
	{
		GameObject targetObject = (GameObject)tween.Target;
		if (targetObject == null)
		{
			return;
		}
		Object.Destroy(targetObject);
	}

	/// <summary>
	/// Moves a pellet in a straight line between the points stored on its tween; unlike OnFlyUpdate
	/// it never hides the object.
	/// </summary>
	private void OnMoveUpdate(Tween tween)
	{
		GameObject movedObject = (GameObject)tween.Target;
		Vector3 from = (Vector3)tween.UserData;
		Vector3 to = (Vector3)tween.UserTag;
		Vector3 position = Vector3.Lerp(from, to, tween.CurrentValue);
		if (movedObject != null)
		{
			movedObject.transform.position = position;
		}
	}

	/// <summary>
	/// Moves the trail head along the shot path; the TrailRenderer draws the line behind it.
	/// </summary>
	private void OnTrailMoveUpdate(Tween tween)
	{
		GameObject trailObject = (GameObject)tween.Target;
		Vector3 from = (Vector3)tween.UserData;
		Vector3 to = (Vector3)tween.UserTag;
		Vector3 position = Vector3.Lerp(from, to, tween.CurrentValue);
		if (trailObject != null)
		{
			trailObject.transform.position = position;
		}
	}

	/// <summary>
	/// Starts a second 1 s tween on the arrived trail, which only fades it; the trail stays until
	/// the effect object is destroyed.
	/// </summary>
	private void OnTrailFadeStart(Tween tween)
	{
		GameObject trailObject = (GameObject)tween.Target;
		Tween.Create(trailObject, 1f, 0f, 1f).OnUpdate(new Action<Tween>(this.OnTrailFadeUpdate));
	}

	/// <summary>
	/// At tween value v the start width is 0.2 + 0.6v and the end width 0.3 + 0.5v, both reaching
	/// 0.8 at v = 1, while the tint alpha falls from 1 to 0.
	/// </summary>
	private void OnTrailFadeUpdate(Tween tween)
	{
		GameObject trailObject = (GameObject)tween.Target;
		if (trailObject != null)
		{
			trailObject.GetComponent<TrailRenderer>().startWidth = 0.2f + tween.CurrentValue * 0.6f;
			trailObject.GetComponent<TrailRenderer>().endWidth = 0.3f + tween.CurrentValue * 0.5f;
			trailObject.GetComponent<TrailRenderer>().material.SetColor("_TintColor", new Color(1f, 1f, 1f, 1f - tween.CurrentValue));
		}
	}
}
