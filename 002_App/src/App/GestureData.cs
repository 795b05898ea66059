/*
 * Plain data holders passed between touch processing and its consumers. GestureState and
 * PinchState are rewritten on each ProcessTouches call by the touch processor. GestureFlags holds
 * one global switch. PointerEvent lets several handlers report a consumed or cancelled result, and
 * the call with the higher or equal priority wins.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    public class GestureState
    {
        public bool DragActive = false;
        public bool Pressed = false;
        public bool DragStarted = false;
        public bool Completed = false;
        public Vector2 DragDelta = Vector2.zero;
        public Vector2 PreviousPosition = Vector2.zero;
        public Vector2 DragStartPoint = Vector2.zero;
        public Vector2 CurrentPosition = Vector2.zero;
        public List<MoveState> Samples = new List<MoveState>();
    }

    public class PinchState
    {
        public bool Started = false;
        public float? Scale = null;
        public bool Ended = false;
    }

    public class GestureFlags
    {
        public static bool Enabled;
    }

    public class PointerEvent
    {
        public Vector3 Position;
        public bool Consumed = false;
        public bool Cancelled = false;
        private int priority = -1;

        /// <summary>
        /// Priority starts at -1, so the first call with the default 0 always applies. A later call
        /// applies only at equal or higher priority: SetResult(true, false, 2) followed by
        /// SetResult(false, true, 1) leaves Consumed true and Cancelled false.
        /// </summary>
        public void SetResult(bool consumed, bool cancelled, int priority = 0)
        {
            if (priority >= this.priority)
            {
                this.priority = priority;
                Consumed = consumed;
                Cancelled = cancelled;
            }
        }
    }
}
