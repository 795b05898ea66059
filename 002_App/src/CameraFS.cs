/*
 * Drives one camera at a time by parenting it under this rig and keeping its unobstructed local
 * pose on a hidden helper child. Blends and transitions tween that helper toward the rig origin
 * and the default field of view. Each frame, Update copies the helper pose onto the camera unless
 * a ray cast from the look target back toward the helper hits a marked obstacle, in which case the
 * camera is pulled in front of it. When the block clears, a short tween eases the camera back out.
 * Shake adds a drifting random offset on top of the copied pose. Awake must run before a camera is
 * assigned, and the rig stops driving a camera once something else reparents it.
 */
using UnityEngine;

using App;
using Core;

public class CameraFS : MonoBehaviour
{
	/// <summary>
	/// Used when a caller of BlendToCamera leaves the duration out.
	/// </summary>
	private const float DefaultBlendDuration = 1.0f;

	public bool MoveCloserIfCollider = true;

	// non-serializable

	private float defaultFieldOfView = 60f;

	/// <summary>
	/// Setting this also writes to the current camera straight away, bypassing any running blend;
	/// later blends and SetCameraImmediate aim for this value.
	/// </summary>
	public float DefaultFieldOfView
	{
		get { return this.defaultFieldOfView; }
		set
		{
			this.defaultFieldOfView = value;
			if(this.currentCamera != null)
			{
				this.currentCamera.fieldOfView = this.defaultFieldOfView;
			}
		}
	}

	private Camera currentCamera;
	/// <summary>
	/// Created in Awake; holds the unobstructed pose that Update copies to the camera.
	/// </summary>
	private Transform cameraHelper;

	/// <summary>
	/// Look-at point in the rig's local space; the blend orbits around it, and collision rays start
	/// from it.
	/// </summary>
	private Vector3 target;

	/// <summary>
	/// The fields ending in 0 hold the state captured when a blend or transition starts.
	/// </summary>
	private Vector3 cameraTarget0;
	private Quaternion cameraRotation0;
	private Quaternion offsetRotation0;
	private float distance0;
	private float fieldOfView0;

	/// <summary>
	/// End state of a blend or transition; SetCameraImmediate also snaps to helperRotationDest and
	/// positionDest.
	/// </summary>
	private Quaternion cameraRotationDest;
	private Quaternion helperRotationDest = Quaternion.identity;
	private float distanceDest;
	private float fieldOfViewDest;

	private System.Action<CameraFS> blendCallback;

	private Vector3 positionStart;
	private Vector3 positionDest;
	/// <summary>
	/// The blocked result of the previous Update, compared each frame to detect when a block starts
	/// or ends.
	/// </summary>
	private bool colliding = false;
	/// <summary>
	/// How far the camera sat along the helper-to-target direction when the block cleared; the
	/// release tween starts from this point.
	/// </summary>
	private float pullInDistance;

	/// <summary>
	/// These objects serve only as tween keys, so the blend and collision tweens can be prepared or
	/// killed separately.
	/// </summary>
	private readonly EmptyGeometryBase blendTweenKey = new EmptyGeometryBase();
	private readonly EmptyGeometryBase collisionTweenKey = new EmptyGeometryBase();

	protected void Awake()
	{
		this.cameraHelper = GameObjectUtils.CreateChild(this.gameObject, "CameraDummy").transform;
	}

	/// <summary>
	/// The rotation is set before the target is converted, so the target lands on the rig's local
	/// +Z axis. For example, position (0,0,0) and lookAt (0,0,10) on an unscaled rig give target
	/// (0,0,10).
	/// </summary>
	public void PositionAndLook(Vector3 position, Vector3 lookAt)
	{
		this.transform.position = position;
		this.transform.rotation = Quaternion.LookRotation(lookAt - position);
		this.target = this.transform.InverseTransformPoint(lookAt);
	}

	/// <summary>
	/// Releases the old camera only if it is still parented here, then seeds the helper from the
	/// new camera's pose. Passing null kills the blend and drops the callback.
	/// </summary>
	public void BlendToCamera(Camera newCamera, float duration = DefaultBlendDuration, System.Action<CameraFS> onComplete = null)
	{
		if(this.currentCamera != null && this.currentCamera.transform.parent == this.transform)
		{
			this.currentCamera.transform.parent = null;
		}

		this.currentCamera = newCamera;

		if(this.currentCamera != null)
		{
			this.currentCamera.transform.parent = this.transform;
			// Reparenting through the parent property keeps the camera's world pose, so this
			// copies where the camera already sits relative to the rig.
			CameraFS.CopyLocalPose(this.cameraHelper, this.currentCamera.transform);

			this.cameraTarget0 = this.target;

			// The start is stored as a direction and a length from the target, so the blend swings
			// around the target instead of cutting straight across.
			Vector3 localOffset0 = this.cameraHelper.localPosition - this.cameraTarget0;
			this.cameraRotation0 = this.cameraHelper.localRotation;
			this.offsetRotation0 = Quaternion.LookRotation(localOffset0);
			this.distance0 = localOffset0.magnitude;

			this.fieldOfView0 = this.currentCamera.fieldOfView;

			// Offset from the target to the rig origin. For target (0,0,10) it is (0,0,-10) with
			// distance 10, so the helper ends at the origin.
			Vector3 endOffset = Vector3.zero - this.cameraTarget0;
			this.helperRotationDest = Quaternion.identity;
			this.cameraRotationDest = Quaternion.LookRotation(endOffset);
			this.distanceDest = endOffset.magnitude;

			this.fieldOfViewDest = this.defaultFieldOfView;

			this.blendCallback = onComplete;

			Tween.Prepare(this.blendTweenKey, duration, 0f, 1f).SetEase(Tween.EaseOutCubic).OnUpdate(this.UpdateBlend).OnComplete(this.InvokeBlendCallback).ResetOnNextUpdate(true);
		}
		else
		{
			this.blendCallback = null;
			Tween.Kill(this.blendTweenKey, false);
		}
	}

	/// <summary>
	/// The field is cleared before the call, so a callback that starts another blend keeps its own
	/// new callback.
	/// </summary>
	private void InvokeBlendCallback()
	{
		var callback = this.blendCallback;
		this.blendCallback = null;
		if(callback != null)
		{
			callback(this);
		}
	}

	private void UpdateBlend(Tween tween)
	{
		// Unity's overloaded equality makes this true once the component has been destroyed while
		// the tween still holds this delegate.
		if(this == null)
		{
			return;
		}

		// If anything else has reparented the camera, the rig stops managing it and ends the
		// blend.
		if(this.currentCamera != null && this.currentCamera.transform.parent != this.transform)
		{
			this.currentCamera = null;
		}

		if(this.currentCamera == null)
		{
			Tween.Kill(this.blendTweenKey, false);
			return;
		}
		float progress = tween.CurrentValue;

		float distance = Mathf.Lerp(this.distance0, this.distanceDest, progress);

		// Target plus a rotated forward vector of interpolated length. For example, with start
		// distance 4 and end distance 10, at progress 0.5 the helper is 7 units from the target.
		this.cameraHelper.localPosition = this.cameraTarget0 + Quaternion.Slerp(this.offsetRotation0, this.cameraRotationDest, progress) * new Vector3(0f, 0f, distance);

		this.cameraHelper.localRotation = Quaternion.Slerp(this.cameraRotation0, this.helperRotationDest, progress);

		this.currentCamera.camera.fieldOfView = Mathf.Lerp(this.fieldOfView0, this.fieldOfViewDest, progress);
	}

	/// <summary>
	/// Uses the same handover as BlendToCamera, but the helper moves in a straight line and sets no
	/// ease or completion callback.
	/// </summary>
	public void TransitionToCamera(Camera newCamera, float duration)
	{
		if(this.currentCamera != null && this.currentCamera.transform.parent == this.transform)
		{
			this.currentCamera.transform.parent = null;
		}

		this.currentCamera = newCamera;

		if(this.currentCamera != null)
		{
			this.currentCamera.transform.parent = this.transform;
			CopyLocalPose(this.cameraHelper, this.currentCamera.transform);

			this.positionStart = this.cameraHelper.localPosition;
			this.cameraRotation0 = this.cameraHelper.localRotation;
			this.fieldOfView0 = this.currentCamera.fieldOfView;

			this.positionDest = Vector3.zero;
			this.helperRotationDest = Quaternion.identity;
			this.fieldOfViewDest = this.defaultFieldOfView;

			Tween.Prepare(this.blendTweenKey, duration, 0f, 1f).OnUpdate(this.UpdateTransition).ResetOnNextUpdate(true);
		}
		else
		{
			Tween.Kill(this.blendTweenKey, false);
		}
	}

	private void UpdateTransition(Tween tween)
	{
		if(this.currentCamera != null && this.currentCamera.transform.parent != this.transform)
		{
			this.currentCamera = null;
		}
		if(this.currentCamera == null)
		{
			Tween.Kill(this.blendTweenKey, false);
			return;
		}

		float progress = tween.CurrentValue;
		this.cameraHelper.localPosition = Vector3.Lerp(this.positionStart,this.positionDest,progress);
		this.cameraHelper.localRotation = Quaternion.Lerp(this.cameraRotation0,this.helperRotationDest,progress);
		this.currentCamera.camera.fieldOfView = Mathf.Lerp(this.fieldOfView0,this.fieldOfViewDest,progress);
	}

	/// <summary>
	/// Kills any blend and snaps the helper to the destination fields. These are zero and identity
	/// unless a blend or transition has changed them.
	/// </summary>
	public void SetCameraImmediate(Camera newCamera)
	{
		Tween.Kill(this.blendTweenKey, false);
		if(this.currentCamera != null && this.currentCamera.transform.parent == this.transform)
		{
			this.currentCamera.transform.parent = null;
		}

		this.currentCamera = newCamera;
		if(this.currentCamera != null)
		{
			this.currentCamera.transform.parent = this.transform;
			CameraFS.CopyLocalPose(this.cameraHelper, this.currentCamera.transform);
			this.cameraHelper.localPosition = this.positionDest;
			this.cameraHelper.localRotation = this.helperRotationDest;
			this.currentCamera.fieldOfView = this.defaultFieldOfView;
		}
	}

	protected void Update()
	{
		if(this.currentCamera != null && this.currentCamera.transform.parent != this.transform)
		{
			this.currentCamera = null;
		}
		
		if(this.currentCamera != null)
		{
			Transform transform = this.currentCamera.transform;

			bool blocked = false;

			if(MoveCloserIfCollider)
			{
				Vector3 helperWorld = this.LocalToWorld(this.cameraHelper.localPosition);
				Vector3 targetWorld = this.LocalToWorld(this.target);

				Vector3 rayDir = targetWorld - helperWorld;
				
				Vector3 rayDirection = rayDir.normalized;
				
				float rayLength = rayDir.magnitude;
				
				// Rays start 1.5 units from the target toward the helper, so geometry within that
				// distance of the target never blocks. If the helper is no farther away than that,
				// no test runs.
				float targetClearance = 1.5f;
				
				if(targetClearance < rayLength)
				{
					// Casts from near the target back toward the helper on the default and
					// invisible layers. For example, with the helper 10 units away, the ray starts
					// 1.5 units out and is 8.5 units long, so it ends at the helper.
					RaycastHit[] raycastHits = Physics.RaycastAll(new Ray(targetWorld - rayDirection * targetClearance, -rayDirection), rayLength - targetClearance, 1 << GameLayers.GetDefaultLayer() | 1 << GameLayers.GetInvisibleLayer());

					RaycastHit? obstacleHit = FindFarthestObstacle(raycastHits);

					if(obstacleHit.HasValue)
					{
						// Places the camera 1 unit past the hit toward the target. The rotation is
						// aimed from the helper's position, not from this new position.
						transform.localPosition = WorldToLocal(obstacleHit.Value.point + rayDirection * 1f);
						
						transform.localRotation = Quaternion.LookRotation(this.target - this.cameraHelper.localPosition);

						blocked = true;
					}
				}
			}

			// Entering a block kills any release tween; leaving one starts a 0.5 release from the
			// current pulled-in spot.
			if(blocked != this.colliding)
			{
				this.colliding = blocked;
				
				if(this.colliding)
				{
					Tween.Kill(this.collisionTweenKey, false);
				}
				else
				{
					Vector3 towardTarget = (this.target - this.cameraHelper.localPosition).normalized;
					// Projects the camera's offset onto the toward-target direction. A camera 3
					// units closer along that line gives 3.
					this.pullInDistance = Vector3.Dot(towardTarget, transform.localPosition - this.cameraHelper.localPosition);

					Tween.Prepare(this.collisionTweenKey, 0.5f, 0f, 1f).OnUpdate(this.UpdateCollisionRelease).ResetOnNextUpdate(true);
				}
			}

			// While the release tween runs, UpdateCollisionRelease owns the camera position, so
			// the copy and shake are skipped.
			if(!blocked && !Tween.IsRunning(this.collisionTweenKey))
			{
				CameraFS.CopyLocalPose(transform, this.cameraHelper);

				if(shaking)
				{
					// The goal is a random point in a square on local X/Y. The offset moves toward
					// it by at most shakeAmount × deltaTime × 20 per frame, so it drifts rather
					// than jumps.
					Vector3 shakeGoal = new Vector3(UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount));
					Vector3 shakeStep = shakeGoal - this.shakeOffset;
					shakeStep = shakeStep.normalized * Mathf.Min(this.shakeAmount * UnityEngine.Time.deltaTime * 20f, shakeStep.magnitude);
					this.shakeOffset += shakeStep;
					
					transform.localPosition += this.shakeOffset;
				}
			}
		}
	}

	private void UpdateCollisionRelease(Tween tween)
	{
		if(this.currentCamera != null)
		{
			Vector3 towardTarget = (this.target - this.cameraHelper.localPosition).normalized;

			// Goes from the pulled-in point at progress 0 to the helper position at progress 1.
			this.currentCamera.transform.localPosition = Vector3.Lerp(this.cameraHelper.localPosition + towardTarget * this.pullInDistance, 
			                                                   this.cameraHelper.localPosition, tween.CurrentValue);
		}else{
			Tween.Kill(this.collisionTweenKey, false);
		}
	}

	/// <summary>
	/// Skips colliders tagged "Unit" and those without CameraObstacle. It keeps the hit farthest
	/// from the helper, which is the one nearest the target, so the camera ends up in front of
	/// every obstacle on the line. It returns null when there are no hits.
	/// </summary>
	private RaycastHit? FindFarthestObstacle(RaycastHit[] raycastHits)
	{
		if(raycastHits == null)
		{
			return null;
		}
		RaycastHit? farthest;
		float farthestDistance = 0f;
		farthest = null;
		foreach(RaycastHit raycastHit in raycastHits)
		{
			if(raycastHit.collider.tag == "Unit")
			{
				continue;
			}

			if(raycastHit.collider.gameObject.GetComponent<CameraObstacle>() == null)
			{
				continue;
			}

			float magnitude = (raycastHit.point - this.LocalToWorld(this.cameraHelper.localPosition)).magnitude;
			if(farthest == null || magnitude > farthestDistance)
			{
				farthestDistance = magnitude;
				farthest = raycastHit;
			}
		}
		return farthest;
	}

	protected void OnDrawGizmos()
	{
		Gizmos.DrawSphere(this.cameraHelper.position, 0.1f);
		// cameraTarget0 only changes in BlendToCamera, so this line shows the last blend's target.
		Gizmos.DrawLine(this.transform.TransformPoint(this.cameraHelper.localPosition), this.transform.TransformPoint(this.cameraTarget0));
		
		if(this.currentCamera != null)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(this.LocalToWorld(this.cameraHelper.localPosition), this.LocalToWorld(this.currentCamera.transform.localPosition));
		}
	}

	private Vector3 LocalToWorld(Vector3 localCameraPos)
	{
		return this.transform.TransformPoint(localCameraPos);
	}

	private Vector3 WorldToLocal(Vector3 worldCameraPos)
	{
		return this.transform.InverseTransformPoint(worldCameraPos);
	}

	private static void CopyLocalPose(Transform destination, Transform source)
	{
		destination.localPosition = source.localPosition;
		destination.localRotation = source.localRotation;
	}

	private bool shaking = false;
	private float shakeAmount;
	private Vector3 shakeOffset;

	/// <summary>
	/// Uses the component itself as the tween key; the tween's only job is to call StopShake at the
	/// end. The amount is the half-width of the random square.
	/// </summary>
	public void Shake(float duration, float amount)
	{
		shakeAmount = amount;
		shaking = true;
		Tween.Prepare(this, duration, 0f, 1f).OnComplete(this.StopShake);
	}

	/// <summary>
	/// Re-applies the current camera through SetCameraImmediate, killing any blend and snapping the
	/// camera to the destination pose and default field of view.
	/// </summary>
	public void ApplyCamera()
	{	
		this.SetCameraImmediate(this.currentCamera);
	}

	private void StopShake()
	{
		shaking = false;
	}
}
