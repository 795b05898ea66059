/*
 * Finds the world point on walkable ground under a screen position. A ray from the main camera is
 * cast against the layers given by GameLayers.GetDefaultLayer and GetInvisibleLayer, and the hits
 * are sorted nearest first. The first hit whose transform or any ancestor is tagged Walkable wins.
 * The overloads differ only in which non-walkable hits may be skipped on the way.
 */
using System;
using UnityEngine;
using Core;
namespace App
{
	public class GroundPicker
	{
		public GroundPicker()
		{
		}
		/// <summary>
		/// Non-walkable hits are skipped while continuePastHit returns true for them, or always
		/// when it is null; anyInteract reports whether any such hit was skipped.
		/// </summary>
		public static Vector3? PickWalkablePoint(Vector2 screenPos, Predicate<Transform> continuePastHit, out bool anyInteract)
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			RaycastHit[] array = Physics.RaycastAll(ray, float.PositiveInfinity, (1 << GameLayers.GetDefaultLayer()) | (1 << GameLayers.GetInvisibleLayer()));
			anyInteract = false;
			if (array != null && array.Length > 0)
			{
				// RaycastAll returns hits in no particular order, so sorting makes the scan go
				// nearest first.
				Array.Sort(array, CompareByDistance);
				for (int i = 0; i < array.Length; i++)
				{
					RaycastHit raycastHit = array[i];
					if (HasTagInParents(raycastHit.transform, "Walkable"))
					{
						return raycastHit.point;
					}
					if (continuePastHit != null && !continuePastHit(raycastHit.transform))
					{
						break;
					}
					anyInteract = true;
				}
			}
			return null;
		}
		public static Vector3? PickWalkablePoint(Vector2 screenPos, Predicate<Transform> continuePastHit)
		{
			bool anyInteract;
			return PickWalkablePoint(screenPos, continuePastHit, out anyInteract);
		}

		public static Vector3? PickWalkablePoint(Vector2 screenPos, bool loopOnInteract = false)
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			RaycastHit[] array = Physics.RaycastAll(ray, float.PositiveInfinity, (1 << GameLayers.GetDefaultLayer()) | (1 << GameLayers.GetInvisibleLayer()));
			if (array != null && array.Length > 0)
			{
				Array.Sort(array, CompareByDistance);
				// Without loopOnInteract only the nearest hit is checked, so any object in front
				// of the ground gives null.
				if (loopOnInteract)
				{
					for (int i = 0; i < array.Length; i++)
					{
						RaycastHit raycastHit = array[i];
						if (HasTagInParents(raycastHit.transform, "Walkable"))
						{
							return raycastHit.point;
						}
					}
				}
				else if (HasTagInParents(array[0].transform, "Walkable"))
				{
					return array[0].point;
				}
			}
			return null;
		}

		public static Vector3? PickWalkablePointAtMouse(bool loopOnInteract = false)
		{
			return PickWalkablePoint((Vector2)Input.mousePosition, loopOnInteract);
		}

		private static bool HasTagInParents(Transform tf, string tag)
		{
			for (Transform transform = tf; transform != null; transform = transform.parent)
			{
				if (transform.gameObject.tag == tag)
				{
					return true;
				}
			}
			return false;
		}

		private static int CompareByDistance(RaycastHit x, RaycastHit y)
		{
			return x.distance.CompareTo(y.distance);
		}
	}
}
