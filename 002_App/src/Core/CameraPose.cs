/*
 * Holds a distance, height and pitch that can be mixed between two poses.
 */
using UnityEngine;

namespace Core
{
	public class CameraPose
	{
		public float Distance = 30f;
		public float Height = 15f;
		public float Pitch = 18f;

		public CameraPose()
		{

		}

		/// <summary>
		/// Writes a per-field mix into this instance and returns it. The t value is clamped to
		/// 0..1; Distance 30 to 50 at t 0.5 gives 40.
		/// </summary>
		public CameraPose Blend(CameraPose from, CameraPose to, float t)
		{
			this.Distance = Mathf.Lerp(from.Distance, to.Distance, t);
			this.Height = Mathf.Lerp(from.Height, to.Height, t);
			this.Pitch = Mathf.Lerp(from.Pitch, to.Pitch, t);
			return this;
		}
	}

}
