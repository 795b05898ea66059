/*
 * Holds either a Transform to follow or a fixed point, and reports the current position from
 * whichever one was given.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace App
{
	public struct PositionTarget
	{
		private Vector3? fixedPosition;

		private Transform target;

		public PositionTarget(Transform target)
		{
			this.target = target;
			this.fixedPosition = null;
		}

		public PositionTarget(Vector3 position)
		{
			this.fixedPosition = new Vector3?(position);
			this.target = null;
		}

		public Vector3? TryGetPosition()
		{
			// Unity's null check also treats a destroyed Transform as null, and then the fixed
			// position is returned, which is null for a Transform-built target.
			if (this.target != null)
			{
				return new Vector3?(this.target.position);
			}
			return this.fixedPosition;
		}

		public Vector3 GetPositionOrZero()
		{
			Vector3? vector = this.TryGetPosition();
			if (vector == null)
			{
				return Vector3.zero;
			}
			return vector.Value;
		}
	}
}
