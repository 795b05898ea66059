// Stand-in for the FastBloom camera image effect. Rendering is not rebuilt here: the effect keeps the
// settings BloomSettings gives it, and nothing is drawn.
using UnityEngine;

namespace Tools.ImageEffects
{
	public class FastBloom : MonoBehaviour
	{
		public float Threshhold;
		public float Intensity;
		public float BlurSize;
	}
}
