/*
 * Plays a throw-back hit in two steps. First comes a flash at the target; 0.5 s later the onThrown
 * callback runs and a second flash appears 0.5 units from a point 1.1 above the victim toward the
 * target. Setup must come before Start, since the sequence reads the target, victim and callback.
 * After 0.1 s and one more update the second flash and this component are removed.
 */
using System;
using System.Collections.Generic;
using App;
using Core;
using Game;
using UnityEngine;
using Object = UnityEngine.Object;

public class ThrowBackShotFx : MonoBehaviour
{
	private PositionTarget target;

	private GameObject victim;

	private Action onThrown;

	public ThrowBackShotFx Setup(PositionTarget target, GameObject victim, Action onThrown)
	{
		this.target = target;
		this.victim = victim;
		this.onThrown = onThrown;
		return this;
	}

	protected void Start()
	{
		new CoroutineRunner().Start(this.PlaySequence(), true, false);
	}

	private IEnumerator<CoroutineYield> PlaySequence()
	{
		GameObject flashPrefab = BundleLoader.Load<GameObject>("FxPrefabs/ThrowBackShotFlash");
		GameObject flashInstance = (GameObject)Object.Instantiate(flashPrefab, this.target.GetPositionOrZero(), Quaternion.identity);
		yield return CoroutineYield.ForSeconds(0.5f);

		if (this.onThrown != null)
		{
			this.onThrown();
		}
		if (flashInstance != null)
		{
			Object.Destroy(flashInstance);
		}
		Vector3 targetPosition = this.target.GetPositionOrZero();
		Vector3 startPosition = this.victim.transform.position + Vector3.up * 1.1f;
		GameObject targetFlashPrefab = BundleLoader.Load<GameObject>("FxPrefabs/ThrowBackShotTargetFlash");
		// Example: with the victim at the origin and the target at (0, 1.1, 4), the flash appears
		// at (0, 1.1, 0.5).
		GameObject targetFlashInstance = (GameObject)Object.Instantiate(targetFlashPrefab, startPosition + (targetPosition - startPosition).normalized * 0.5f, Quaternion.identity);
		yield return CoroutineYield.ForSeconds(0.1f);

		yield return CoroutineYield.WaitForUpdate;

		if (targetFlashInstance != null)
		{
			Object.Destroy(targetFlashInstance);
		}
		// Only this component is destroyed; the game object it sits on stays.
		Object.Destroy(this);
	}
}
