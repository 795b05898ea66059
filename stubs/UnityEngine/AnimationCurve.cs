// Stand-in for UnityEngine.AnimationCurve and Keyframe: a curve of keys, evaluated by cubic Hermite interpolation.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }
    }

    [Serializable]
    public sealed class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// There is no preWrapMode or postWrapMode here: outside the keys the end key's value
        /// always holds, as with Unity's default clamping.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    float t = span > 0f ? (time - a.time) / span : 1f;
                    float t2 = t * t, t3 = t2 * t;
                    return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * span * a.outTangent
                        + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * span * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
