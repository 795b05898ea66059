using System;
using UnityEngine;

namespace Tools.Components
{
	/// <summary>
	/// Marks a movable object of a location scene. LocationSetupData captures the transforms of these
	/// parts per variant and puts them back, finding each part by its uid.
	/// </summary>
	public class LocationSetupPart : MonoBehaviour
	{
		/// <summary>
		/// A part whose moves do not change the baked lightmaps is kept per variant; the others are
		/// shared by every variant.
		/// </summary>
		public bool NoLightmapsChanges;

		[SerializeField]
		private string uid;

		/// <summary>
		/// The part's uid, unique in its scene: the one saved with the scene, or a new one the first
		/// time a part without one is asked.
		/// </summary>
		public string GetUid()
		{
			if (string.IsNullOrEmpty(this.uid))
				this.uid = Guid.NewGuid().ToString();
			return this.uid;
		}
	}
}
