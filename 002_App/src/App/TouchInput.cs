/*
 * Turns each frame's raw touch list into higher-level input: taps and releases, two-finger pinch
 * and rotation, a single-finger drag, and a two-stroke swipe shape. ProcessTouches first drops end
 * phases that were already reported. It then runs UpdateTaps, UpdatePinchAndRotation, UpdateDrag
 * and UpdateStrokes, in that order, over the same list. Results reach callers through the action
 * delegates and through public state such as Pinch, Gesture, HasTouches and SwipeDetected, most of
 * which is reset on each call. activeTouches is shared between the steps: pinch, rotation and drag
 * remove fingers from it, and a removed finger no longer raises TouchEnded or pairs with another
 * release.
 */
using System;
using System.Collections.Generic;
using Backends;
using UnityEngine;

namespace App
{
    internal class TouchInput
    {
        /// <summary>
        /// Seconds that an unmatched release stays in releasedTouches, waiting to pair with a
        /// second release.
        /// </summary>
        public const float StaleTouchSeconds = 0.5f;
        /// <summary>
        /// Pixel distance within which two releases count as a pair. The comparison is strict.
        /// </summary>
        public const float MatchRadius = 100f;
        public const float DefaultScale = 1f;
        public const float RotateStartDegrees = 3f;
        public const float PinchStartDistance = 10f;
        public const float DragStartDistance = 10f;
        /// <summary>
        /// A stroke keeps a new point only if it is at least this many pixels from the last kept
        /// point.
        /// </summary>
        private const int StrokePointSpacing = 5;

        public Action<float> RotationChanged;
        public Action<PointerEvent> TouchEnded;
        public Action<PointerEvent> TouchPairEnded;
        public Action<Vector2, bool> TapPerformed;
        public Action AllTouchesReleased;

        /// <summary>
        /// The filtered list from the previous call, used to drop end phases that are reported
        /// again.
        /// </summary>
        private List<TouchSample> previousTouches;
        /// <summary>
        /// Position of the last Began or Moved touch. EmitTap sends it out once and then clears it.
        /// </summary>
        private Vector2? pendingTap;
        /// <summary>
        /// Finger-to-finger vector that the next rotation angle is measured from.
        /// </summary>
        private Vector2 rotationReference;
        private float pinchReferenceDistance;
        private bool dragging;
        private Vector2 lastPosition;
        private Vector2 pressPosition;
        private List<MoveState> samples;
        private Vector2? primaryTouch;
        private Vector2? secondaryTouch;

        /// <summary>
        /// True only if the latest list held a Began, Moved or Stationary touch. A frame in which
        /// the last finger ends leaves it false.
        /// </summary>
        public bool HasTouches = false;

        /// <summary>
        /// Fingers that began and have not been claimed by a pinch, rotation or drag. Only these
        /// raise TouchEnded when they lift.
        /// </summary>
        private Dictionary<int, Vector2> activeTouches = new Dictionary<int, Vector2>();
        private List<TrackedTouch> releasedTouches = new List<TrackedTouch>();

        public readonly PinchState Pinch = new PinchState();

        private bool rotationTracking = false;
        private bool rotating = false;
        private bool pinchTracking = false;
        private bool pinching = false;

        public readonly GestureState Gesture = new GestureState();

        /// <summary>
        /// The finger that the single-touch drag follows. dragFingerId takes the same id once that
        /// finger is dragging. -1 means none.
        /// </summary>
        private int currentFingerId = -1;
        private int dragFingerId = -1;

        public bool SwipeDetected = false;

        /// <summary>
        /// Holds at most the two most recently finished one-finger strokes.
        /// </summary>
        private List<List<Vector2>> strokes = new List<List<Vector2>>();
        private List<Vector2> currentStroke = null;
        private bool strokeActive = false;

        public TouchInput()
        {
            PrimaryTouch = null;
        }

        public Vector2? PrimaryTouch
        {
            get
            {
                return primaryTouch;
            }
            private set
            {
                primaryTouch = value;
            }
        }

        public Vector2? SecondaryTouch
        {
            get
            {
                return secondaryTouch;
            }
            private set
            {
                secondaryTouch = value;
            }
        }

        /// <summary>
        /// A null list clears previousTouches and returns, so every flag from the last call stays
        /// as it was. The caller's list is changed in place by RemoveRepeatedEnds, and that same
        /// list is kept as previousTouches.
        /// </summary>
        public void ProcessTouches(List<TouchSample> touches, float time)
        {
            if (touches == null)
            {
                previousTouches = null;
                return;
            }
            RemoveRepeatedEnds(touches, previousTouches);
            previousTouches = touches;
            UpdateTaps(touches, time);
            UpdatePinchAndRotation(touches);
            UpdateDrag(touches, time);
            UpdateStrokes(touches);
        }

        /// <summary>
        /// Walks backward so that RemoveAt does not shift entries still to be visited. An Ended or
        /// Canceled touch is dropped when the previous list already ended the same finger, so each
        /// end is handled only once.
        /// </summary>
        private static void RemoveRepeatedEnds(List<TouchSample> touches, List<TouchSample> previous)
        {
            int index = touches.Count;
            while (index-- > 0)
            {
                TouchSample touch = touches[index];
                if (previous != null && (touch.Phase == TouchPhase.Ended || touch.Phase == TouchPhase.Canceled))
                {
                    foreach (TouchSample old in previous)
                    {
                        if (old.FingerId == touch.FingerId &&
                            (old.Phase == TouchPhase.Ended || old.Phase == TouchPhase.Canceled))
                        {
                            touches.RemoveAt(index);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires TapPerformed at most once for the stored position, then clears it. Nothing happens
        /// if no tap is pending.
        /// </summary>
        public void EmitTap(bool cancelled)
        {
            if (pendingTap.HasValue)
            {
                if (TapPerformed != null)
                {
                    TapPerformed(pendingTap.Value, cancelled);
                }
                pendingTap = null;
            }
        }

        private void UpdateTaps(List<TouchSample> touches, float time)
        {
            // PrimaryTouch becomes the first Began touch in this list, and stays null on frames
            // where no new finger goes down.
            PrimaryTouch = null;
            bool hadTouches = HasTouches;
            // Prunes stale releases first. At time 3.0, a release recorded at 2.4 is 0.6 s old,
            // more than 0.5, and is removed.
            int index = releasedTouches.Count;
            while (index-- > 0)
            {
                if (time - releasedTouches[index].Time > StaleTouchSeconds)
                {
                    releasedTouches.RemoveAt(index);
                }
            }
            HasTouches = false;
            foreach (TouchSample touch in touches)
            {
                switch (touch.Phase)
                {
                    case TouchPhase.Began:
                        if (!PrimaryTouch.HasValue)
                        {
                            PrimaryTouch = touch.Position;
                        }
                        // Each Began or Moved touch overwrites pendingTap, so the last one in the
                        // list wins.
                        pendingTap = touch.Position;
                        activeTouches[touch.FingerId] = touch.Position;
                        HasTouches = true;
                        break;
                    case TouchPhase.Stationary:
                        HasTouches = true;
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        if (activeTouches.ContainsKey(touch.FingerId))
                        {
                            activeTouches.Remove(touch.FingerId);
                            if (TouchEnded != null)
                            {
                                PointerEvent endEvent = new PointerEvent();
                                endEvent.Position = touch.Position;
                                TouchEnded(endEvent);
                                // A handler that marks the event Consumed turns the release into a
                                // TapPerformed at the release position, carrying the event's
                                // Cancelled flag.
                                if (endEvent.Consumed && TapPerformed != null)
                                {
                                    TapPerformed((Vector2)endEvent.Position, endEvent.Cancelled);
                                }
                            }
                            // If another release happened within 100 px in the last 0.5 s, the two
                            // form a pair and the stored one is removed. A consumed pair event
                            // reports the earlier release's position. Otherwise this release is
                            // stored to wait for a partner.
                            TrackedTouch match = FindNearest(releasedTouches, touch);
                            if (match != null)
                            {
                                releasedTouches.Remove(match);
                                if (TouchPairEnded != null)
                                {
                                    PointerEvent pairEvent = new PointerEvent();
                                    pairEvent.Position = touch.Position;
                                    TouchPairEnded(pairEvent);
                                    if (pairEvent.Consumed && TapPerformed != null)
                                    {
                                        TapPerformed(match.Position, pairEvent.Cancelled);
                                    }
                                }
                            }
                            else
                            {
                                TrackedTouch released = new TrackedTouch();
                                released.Time = time;
                                released.Position = touch.Position;
                                releasedTouches.Add(released);
                            }
                        }
                        break;
                    case TouchPhase.Moved:
                        pendingTap = touch.Position;
                        HasTouches = true;
                        break;
                }
            }
            // SecondaryTouch keeps the last non-null PrimaryTouch, so it survives frames in which
            // PrimaryTouch is null.
            if (PrimaryTouch.HasValue)
            {
                SecondaryTouch = PrimaryTouch;
            }
            // Fires only on the transition from having touches to having none.
            if (hadTouches && !HasTouches && AllTouchesReleased != null)
            {
                AllTouchesReleased();
            }
        }

        /// <summary>
        /// Returns the closest candidate strictly within MatchRadius, or null if there is none. On
        /// equal distances the earlier candidate is kept. The NaN start value is never compared,
        /// because the first match is taken through the null check.
        /// </summary>
        private static TrackedTouch FindNearest(List<TrackedTouch> candidates, TouchSample touch)
        {
            Vector2 position = touch.Position;
            TrackedTouch nearest = null;
            float nearestDistance = float.NaN;
            foreach (TrackedTouch candidate in candidates)
            {
                float distance = (candidate.Position - position).magnitude;
                if (distance < MatchRadius)
                {
                    if (nearest == null || distance < nearestDistance)
                    {
                        nearest = candidate;
                        nearestDistance = distance;
                    }
                }
            }
            return nearest;
        }

        private void UpdatePinchAndRotation(List<TouchSample> touches)
        {
            // Started and Ended hold for a single call only, and Scale stays null unless a pinch
            // is running.
            Pinch.Started = false;
            Pinch.Ended = false;
            Pinch.Scale = null;
            // Fewer than two touches ends both gestures. Pinch.Ended is set only on the call where
            // tracking stops.
            if (touches.Count < 2)
            {
                rotationTracking = false;
                rotating = false;
                if (pinchTracking)
                {
                    Pinch.Ended = true;
                }
                pinchTracking = false;
                pinching = false;
                return;
            }
            // Only the first two touches are used, and any others are ignored.
            TouchSample first = touches[0];
            TouchSample second = touches[1];
            Vector2 span = second.Position - first.Position;
            float distance = span.magnitude;
            if (pinchTracking)
            {
                // The pinch starts once the distance changes by 10 px or more, and the reference
                // resets to that distance so Scale starts at 1. Example: reference 200, distance
                // 212 starts the pinch with reference 212; a later distance of 318 gives Scale
                // 1.5.
                if (!pinching && Mathf.Abs(pinchReferenceDistance - distance) >= PinchStartDistance)
                {
                    pinching = true;
                    Pinch.Started = true;
                    pinchReferenceDistance = distance;
                    // Claiming both fingers keeps them from raising TouchEnded or pairing when
                    // they lift.
                    activeTouches.Remove(first.FingerId);
                    activeTouches.Remove(second.FingerId);
                }
                if (pinching)
                {
                    Pinch.Scale = distance / pinchReferenceDistance;
                }
            }
            else
            {
                pinchReferenceDistance = distance;
                pinchTracking = true;
                pinching = false;
            }
            // Rotation is updated only on calls where at least one of the two touches moved.
            if (first.Phase == TouchPhase.Moved || second.Phase == TouchPhase.Moved)
            {
                if (rotationTracking)
                {
                    float angle = -GeometryUtils.SignedAngle2D(rotationReference, span) * Mathf.Rad2Deg;
                    // Rotation starts at 3 degrees. The reference is then reset and the angle
                    // zeroed, so the 3 degrees of start-up are not reported.
                    if (!rotating && Mathf.Abs(angle) >= RotateStartDegrees)
                    {
                        rotating = true;
                        rotationReference = span;
                        angle = 0f;
                        activeTouches.Remove(first.FingerId);
                        activeTouches.Remove(second.FingerId);
                    }
                    // Once rotating, changes are reported only when they reach 1 degree, and the
                    // reference then moves to the current span. Smaller drifts therefore add up
                    // until they cross 1 degree. Handlers receive the angle negated again.
                    if (rotating && Mathf.Abs(angle) >= 1f)
                    {
                        rotationReference = span;
                        if (RotationChanged != null)
                        {
                            RotationChanged(-angle);
                        }
                    }
                }
                else
                {
                    rotating = false;
                    rotationReference = span;
                    rotationTracking = true;
                }
            }
        }

        /// <summary>
        /// If the finger being dropped was dragging, a completed drag is published with its
        /// samples. samples is then nulled so the next gesture starts a new list. The new finger
        /// becomes current either way.
        /// </summary>
        private void SwitchFinger(int fingerId, Vector2 delta)
        {
            if (currentFingerId != -1 && dragFingerId == currentFingerId)
            {
                Gesture.DragActive = true;
                Gesture.Completed = true;
                Gesture.DragDelta = delta;
                Gesture.Samples = samples == null ? new List<MoveState>() : samples;
                samples = null;
                Gesture.PreviousPosition = lastPosition;
                dragging = false;
            }
            dragFingerId = -1;
            currentFingerId = fingerId;
        }

        private void UpdateDrag(List<TouchSample> touches, float time)
        {
            // These fields are cleared on every call. Pressed, DragStartPoint and Samples are not
            // cleared, and keep their values until set again.
            Gesture.DragActive = false;
            Gesture.DragStarted = false;
            Gesture.Completed = false;
            Gesture.DragDelta = Vector2.zero;
            Gesture.PreviousPosition = Vector2.zero;
            Gesture.CurrentPosition = Vector2.zero;
            // Any count other than one finger completes a running drag through SwitchFinger,
            // before samples is discarded.
            if (touches.Count != 1)
            {
                SwitchFinger(-1, Vector2.zero);
                Gesture.Pressed = false;
                lastPosition = Vector2.zero;
                samples = null;
                return;
            }
            TouchSample touch = touches[0];
            Gesture.CurrentPosition = touch.Position;
            // lastPosition is zero after a frame without exactly one touch, so the first delta
            // after such a frame equals the absolute position.
            Vector2 delta = touch.Position - lastPosition;
            if (samples == null)
            {
                samples = new List<MoveState>();
            }
            samples.Add(new MoveState { Position = touch.Position, Time = time });
            Gesture.Pressed = touch.Phase != TouchPhase.Ended && touch.Phase != TouchPhase.Canceled;
            // A new press, or a different finger, completes any earlier drag and records where
            // this press began.
            if (touch.Phase == TouchPhase.Began || touch.FingerId != currentFingerId)
            {
                SwitchFinger(touch.FingerId, delta);
                pressPosition = touch.Position;
            }
            else if (touch.Phase == TouchPhase.Moved || touch.Phase == TouchPhase.Stationary)
            {
                // The drag starts once the finger is more than 10 px from its press point. That
                // call sets only DragStarted, and DragActive follows from the next moving call.
                if (!dragging && (touch.Position - pressPosition).magnitude > DragStartDistance)
                {
                    dragging = true;
                    Gesture.DragStartPoint = touch.Position;
                    Gesture.DragStarted = true;
                    dragFingerId = currentFingerId;
                    activeTouches.Remove(touch.FingerId);
                }
                else if (dragging)
                {
                    Gesture.DragActive = true;
                    Gesture.Completed = false;
                    Gesture.DragDelta = delta;
                    Gesture.PreviousPosition = lastPosition;
                    dragFingerId = currentFingerId;
                }
            }
            else
            {
                // An Ended or Canceled touch completes the drag, using this frame's delta.
                SwitchFinger(-1, delta);
            }
            lastPosition = touch.Position;
        }

        /// <summary>
        /// A stroke closes when no touch remains or when the single touch ends. The last two closed
        /// strokes are then checked for a swipe. Two or more touches discard all strokes.
        /// </summary>
        public void UpdateStrokes(List<TouchSample> touches)
        {
            SwipeDetected = false;
            if (touches.Count == 0 || (touches.Count == 1 && touches[0].Phase == TouchPhase.Ended))
            {
                if (strokeActive)
                {
                    strokeActive = false;
                    if (currentStroke != null)
                    {
                        strokes.Add(currentStroke);
                        if (strokes.Count > 2)
                        {
                            strokes.RemoveAt(0);
                        }
                        if (strokes.Count == 2)
                        {
                            CheckSwipe(strokes[0], strokes[1]);
                        }
                    }
                    currentStroke = null;
                }
                return;
            }
            if (touches.Count != 1)
            {
                strokes.Clear();
                currentStroke = null;
                return;
            }
            strokeActive = true;
            if (currentStroke == null)
            {
                currentStroke = new List<Vector2>();
            }
            Vector2 point = touches[0].Position;
            if (currentStroke.Count > 0)
            {
                Vector2 lastPoint = currentStroke[currentStroke.Count - 1];
                // Thins the stroke: with the last point at (100,100), a point at (103,103) is 4.24
                // px away and is skipped.
                if ((point - lastPoint).magnitude < StrokePointSpacing)
                {
                    return;
                }
            }
            currentStroke.Add(point);
        }

        private void CheckSwipe(List<Vector2> firstStroke, List<Vector2> secondStroke)
        {
            // The first stroke needs at least 2 points and the second at least 3.
            if (firstStroke.Count < 2 || secondStroke.Count < 3)
            {
                return;
            }
            Vector2 firstStart = firstStroke[0];
            Vector2 firstEnd = firstStroke[firstStroke.Count - 1];
            Vector2 secondStart = secondStroke[0];
            Vector2 secondEnd = secondStroke[secondStroke.Count - 1];
            // The first stroke's start y must exceed its end y by at least 50, and it must be
            // near-vertical with |dx/dy| at most 0.3.
            float height = firstStart.y - firstEnd.y;
            if (height < 50f)
            {
                return;
            }
            if (Mathf.Abs((firstStart.x - firstEnd.x) / (firstStart.y - firstEnd.y)) > 0.3f)
            {
                return;
            }
            // Both ends of the second stroke must lie left of the first stroke's start by more
            // than 0.2 times height. Its rightmost point must sit strictly between its end and
            // start in y, and reach at least 0.2 times height to the right of that start. Example:
            // a first stroke from (500,400) to (510,200) has height 200 and ratio 0.05. The second
            // stroke must then start and end below x 460 and reach x 540.
            if (secondStart.x > firstStart.x - height * 0.2f || secondEnd.x > firstStart.x - height * 0.2f)
            {
                return;
            }
            Vector2 rightmost = secondStart;
            foreach (Vector2 point in secondStroke)
            {
                if (point.x > rightmost.x)
                {
                    rightmost = point;
                }
            }
            if (!(rightmost.y > secondEnd.y) || !(rightmost.y < secondStart.y))
            {
                return;
            }
            if (rightmost.x < firstStart.x + height * 0.2f)
            {
                return;
            }
            // A match clears the strokes so the same pair cannot match again.
            SwipeDetected = true;
            strokeActive = false;
            strokes.Clear();
            currentStroke = null;
        }

        /// <summary>
        /// Time and position of a release that is waiting for a partner.
        /// </summary>
        private class TrackedTouch
        {
            public float Time;
            public Vector2 Position;
        }
    }
}
