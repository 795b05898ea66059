/*
 * Immutable snapshot of one touch. It can be copied from Unity's Touch or built from position,
 * phase and finger id alone, in which case the deltas and tap count are zero. The touch processor
 * can therefore be fed touches that did not come from a live Touch.
 */
using UnityEngine;

namespace Backends
{
    public struct TouchSample
    {
        private readonly Vector2 deltaPosition;
        private readonly float deltaTime;
        private readonly int fingerId;
        private readonly TouchPhase phase;
        private readonly Vector2 position;
        private readonly int tapCount;

        /// <summary>
        /// Touch is a struct, so every field is copied, and later changes to the source do not
        /// reach this sample.
        /// </summary>
        public TouchSample(Touch touch)
        {
            deltaPosition = touch.deltaPosition;
            deltaTime = touch.deltaTime;
            fingerId = touch.fingerId;
            phase = touch.phase;
            position = touch.position;
            tapCount = touch.tapCount;
        }

        public TouchSample(Vector2 position, TouchPhase phase, int fingerId)
        {
            deltaPosition = Vector2.zero;
            deltaTime = 0f;
            this.fingerId = fingerId;
            this.phase = phase;
            this.position = position;
            tapCount = 0;
        }

        public Vector2 DeltaPosition
        {
            get { return deltaPosition; }
        }

        public float DeltaTime
        {
            get { return deltaTime; }
        }

        public int FingerId
        {
            get { return fingerId; }
        }

        public TouchPhase Phase
        {
            get { return phase; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        public int TapCount
        {
            get { return tapCount; }
        }

        /// <summary>
        /// Implicit conversion, so a Touch can be passed or added wherever a TouchSample is
        /// expected.
        /// </summary>
        public static implicit operator TouchSample(Touch touch)
        {
            return new TouchSample(touch);
        }
    }
}
