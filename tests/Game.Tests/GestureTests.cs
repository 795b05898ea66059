/*
 * Drives GesturesHandler frame by frame through PlayerLoop: each helper sets one frame's touches
 * and runs that frame, and the assertions read the handler's state or its events afterwards. Start
 * resets the loop before it reads GesturesHandler.Instance, so every test begins from the reset
 * state. Taps, tap pairs, pinches, turns, drags and swipes are built from sequences of Began,
 * Moved and Ended touches. The PageSnapper tests tick the snapper once after every frame, so its
 * scroll position follows the same touches, and they also check its static wrapping helpers.
 */
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // Touches put into the engine stand-in reach App.TouchInput through GesturesHandler; PageSnapper pages on them.
    public class GestureTests
    {
        /// <summary>
        /// Builds one touch for a single frame; the tests reuse a finger id across frames to make
        /// one continuous contact.
        /// </summary>
        private static Touch T(int finger, TouchPhase phase, float x, float y)
        {
            return new Touch { fingerId = finger, phase = phase, position = new Vector2(x, y) };
        }

        private static GesturesHandler Start()
        {
            // Reset runs before Instance is read, so each test starts from the loop's reset state.
            PlayerLoop.Reset();
            return GesturesHandler.Instance;
        }

        /// <summary>
        /// Called with no arguments, this runs an empty frame, which the pairing and snapping tests
        /// use to let time pass.
        /// </summary>
        private static void Frame(params Touch[] touches)
        {
            PlayerLoop.SetTouches(touches);
            PlayerLoop.RunFrame();
        }

        /// <summary>
        /// A tap takes two frames, Began and then Ended at the same point, with no movement in
        /// between.
        /// </summary>
        private static void Tap(float x, float y)
        {
            Frame(T(0, TouchPhase.Began, x, y));
            Frame(T(0, TouchPhase.Ended, x, y));
        }

        [Fact]
        public void ATapEndsOnceAndIsReportedWhenAHandlerTakesIt()
        {
            GesturesHandler gestures = Start();
            List<Vector2> taps = new List<Vector2>();
            int ended = 0;
            // The handler answers TouchEnded with SetResult(true, false). The test expects
            // TapPerformed to report the point only when a handler has taken the touch this way.
            gestures.TouchEnded += e => { ended++; e.SetResult(true, false); };
            gestures.TapPerformed += (p, cancelled) => taps.Add(p);

            Frame(T(0, TouchPhase.Began, 100f, 200f));
            Assert.Equal(new Vector2(100f, 200f), gestures.PrimaryTouch);
            // While the finger is down and no handler has answered yet, the touch counts as
            // unhandled.
            Assert.True(gestures.HasTouches && gestures.IsUnhandledTouch);
            Frame(T(0, TouchPhase.Ended, 100f, 200f));
            // The second Ended frame for the same finger must not raise TouchEnded again, so ended
            // stays 1 and only one tap is reported.
            Frame(T(0, TouchPhase.Ended, 100f, 200f));

            Assert.Equal(1, ended);
            Assert.Equal(new[] { new Vector2(100f, 200f) }, taps);
            Assert.False(gestures.HasTouches);
        }

        [Theory]
        [InlineData(60f, 5, true)]
        [InlineData(100f, 5, false)]
        [InlineData(60f, 40, false)]
        public void ASecondTapPairsOnlyNearTheFirstAndWithinHalfASecond(float dx, int framesBetween, bool paired)
        {
            GesturesHandler gestures = Start();
            List<Vector2> taps = new List<Vector2>();
            // Only TouchPairEnded takes a result, so a tap is reported only when the second tap
            // formed a pair. The reported point is the first tap's (100, 100).
            gestures.TouchPairEnded += e => e.SetResult(true, false);
            gestures.TapPerformed += (p, cancelled) => taps.Add(p);

            Tap(100f, 100f);
            for (int i = 0; i < framesBetween; i++)
            {
                Frame();
            }
            Tap(100f + dx, 100f);

            Assert.Equal(paired ? new[] { new Vector2(100f, 100f) } : new Vector2[0], taps);
        }

        [Fact]
        public void TwoFingersSpreadingGiveAPinchScaleFromWhereThePinchStarted()
        {
            GesturesHandler gestures = Start();
            // The fingers start 200 apart. Moving one finger by 4 units (196 apart) gives no scale
            // yet.
            Frame(T(0, TouchPhase.Began, 100f, 100f), T(1, TouchPhase.Began, 300f, 100f));
            Frame(T(0, TouchPhase.Moved, 104f, 100f), T(1, TouchPhase.Moved, 300f, 100f));
            Assert.Null(gestures.Pinch.Scale);

            // At 240 apart the pinch starts on this frame. That distance becomes the base, so at
            // 300 apart the scale is 300 / 240 = 1.25, and Started holds only on the first frame.
            Frame(T(0, TouchPhase.Moved, 80f, 100f), T(1, TouchPhase.Moved, 320f, 100f));
            Assert.True(gestures.Pinch.Started);
            Frame(T(0, TouchPhase.Moved, 50f, 100f), T(1, TouchPhase.Moved, 350f, 100f));
            Assert.False(gestures.Pinch.Started);
            Assert.Equal(1.25f, gestures.Pinch.Scale.Value, 4);

            // Lifting one finger ends the pinch and clears the scale.
            Frame(T(0, TouchPhase.Ended, 50f, 100f));
            Assert.True(gestures.Pinch.Ended);
            Assert.Null(gestures.Pinch.Scale);
        }

        [Fact]
        public void TwoFingersTurningReportTheTurnInDegreesOnceItPassesThreeDegrees()
        {
            GesturesHandler gestures = Start();
            List<float> turns = new List<float>();
            gestures.RotationChanged += d => turns.Add(d);
            Vector2 centre = new Vector2(200f, 200f);
            float[] angles = { 0f, 0f, 2f, 10f, 20f };
            for (int i = 0; i < angles.Length; i++)
            {
                // Rotating the arm (100, 0) about z puts the fingers on opposite sides of the
                // centre, always 200 apart, so only the angle changes and no pinch scale comes
                // into play.
                Vector2 arm = (Vector2)(Quaternion.Euler(0f, 0f, angles[i]) * new Vector3(100f, 0f, 0f));
                TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
                Frame(T(0, phase, (centre - arm).x, (centre - arm).y), T(1, phase, (centre + arm).x, (centre + arm).y));
            }

            // Over turns of 0, 2, 10 and 20 degrees, the test expects exactly one RotationChanged,
            // carrying 10 degrees.
            Assert.Single(turns);
            Assert.Equal(10f, turns[0], 2);
        }

        [Fact]
        public void OneFingerDragsPastTenUnitsReportsDeltasAndCompletesOnRelease()
        {
            GesturesHandler gestures = Start();
            Frame(T(0, TouchPhase.Began, 100f, 100f));
            // An 8-unit move does not start a drag. The 30-unit move does start one, but
            // DragActive turns true only on the next moved frame.
            Frame(T(0, TouchPhase.Moved, 108f, 100f));
            Assert.False(gestures.Gesture.DragStarted);
            Frame(T(0, TouchPhase.Moved, 130f, 100f));
            Assert.True(gestures.Gesture.DragStarted);
            Assert.False(gestures.Gesture.DragActive);

            Frame(T(0, TouchPhase.Moved, 150f, 110f));
            Assert.True(gestures.Gesture.DragActive && gestures.Gesture.Pressed);
            // DragDelta is the last frame's movement, (150, 110) minus (130, 100) = (20, 10), and
            // PreviousPosition is that earlier frame's point.
            Assert.Equal(new Vector2(20f, 10f), gestures.Gesture.DragDelta);
            Assert.Equal(new Vector2(130f, 100f), gestures.Gesture.PreviousPosition);

            Frame(T(0, TouchPhase.Ended, 150f, 110f));
            // On release the drag completes and stays active while Pressed goes false. The five
            // samples match the five frames of this touch, from Began to Ended.
            Assert.True(gestures.Gesture.Completed && gestures.Gesture.DragActive);
            Assert.False(gestures.Gesture.Pressed);
            Assert.Equal(5, gestures.Gesture.Samples.Count);

            // A finger lifted on the frame after its drag started completes that drag too.
            Frame(T(1, TouchPhase.Began, 100f, 100f));
            Frame(T(1, TouchPhase.Moved, 130f, 100f));
            Frame(T(1, TouchPhase.Ended, 130f, 100f));
            Assert.True(gestures.Gesture.Completed);
        }

        [Theory]
        [InlineData(300f, 200f, true)]
        [InlineData(200f, 300f, false)]
        public void ADownStrokeThenABulgeToItsRightIsTheSwipe(float firstFromY, float firstToY, bool swipe)
        {
            GesturesHandler gestures = Start();
            // The first stroke runs at x 200, either downward from y 300 to 200 or upward from 200
            // to 300. The second stroke goes down from 290 to 210 while bulging right to x 230.
            // Only the downward first stroke makes the pair a swipe.
            Stroke(new Vector2(200f, firstFromY), new Vector2(200f, (firstFromY + firstToY) / 2f), new Vector2(200f, firstToY));
            Assert.False(gestures.SwipeDetected);
            Stroke(new Vector2(150f, 290f), new Vector2(230f, 250f), new Vector2(150f, 210f));

            Assert.Equal(swipe, gestures.SwipeDetected);
        }

        /// <summary>
        /// Each point is one frame, Began first and then Moved; a final Ended frame at the last
        /// point releases the finger.
        /// </summary>
        private static void Stroke(params Vector2[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                Frame(T(0, i == 0 ? TouchPhase.Began : TouchPhase.Moved, points[i].x, points[i].y));
            }
            Frame(T(0, TouchPhase.Ended, points[points.Length - 1].x, points[points.Length - 1].y));
        }

        // PageSnapper ------------------------------------------------------------------------------------

        // A drag to the left from x 600 whose last frames move `step` units each; pages are 500 wide, 0 to 4.
        [Theory]
        [InlineData(2, 5f, 2)]
        [InlineData(2, 30f, 3)]
        [InlineData(2, 300f, 4)]
        [InlineData(3, 300f, 4)]
        public void ARightToLeftDragSnapsToTheNearestPageOrFlicksOnePageOrTwoWithinTheLastPage(int start, float step, int page)
        {
            // Cases: from page 2, slow steps of 5 snap back to the nearest page 2, steps of 30
            // flick one page to 3, and steps of 300 flick two pages to 4. From page 3, a big flick
            // stops at the last page, 4.
            Start();
            // Pages are 500 wide, the snapper starts on page start, and it ranges from page 0 to
            // page 4.
            PageSnapper pages = new PageSnapper().Configure(500f, start, 0, 4);
            foreach (Touch touch in new[] { T(0, TouchPhase.Began, 600f, 50f), T(0, TouchPhase.Moved, 580f, 50f),
                T(0, TouchPhase.Moved, 580f - step, 50f), T(0, TouchPhase.Moved, 580f - 2f * step, 50f),
                T(0, TouchPhase.Ended, 580f - 2f * step, 50f) })
            {
                Frame(touch);
                pages.Tick();
            }
            // For a step of 30 from page 2, the expected position is 2 + 50 / 500 = 2.1, and the
            // snapper is still moving after the release.
            Assert.Equal(start + (20f + step) / 500f, pages.ScrollPosition, 4);
            Assert.True(pages.IsMoving);

            // Seventy empty frames give the snap time to settle. After that, the target page and
            // the scroll position agree and motion has stopped.
            for (int i = 0; i < 70; i++)
            {
                Frame();
                pages.Tick();
            }
            Assert.Equal(page, pages.TargetPage);
            Assert.Equal(page, pages.ScrollPosition, 4);
            Assert.False(pages.IsMoving);
        }

        [Theory]
        [InlineData(-1, 3, -0.5f, 3.5f)]
        [InlineData(4, 0, 4.25f, 0.25f)]
        [InlineData(5, 1, 1.5f, 1.5f)]
        public void PagesWrapIntoZeroToThePeriod(int page, int wrapped, float position, float wrappedPosition)
        {
            // Modulo maps -1, 4 and 5 to 3, 0 and 1 for a period of 4. WrapFloat maps -0.5 to 3.5
            // and 4.25 to 0.25, and leaves 1.5 as it is.
            Assert.Equal(wrapped, PageSnapper.Modulo(page, 4));
            Assert.Equal(wrappedPosition, PageSnapper.WrapFloat(position, 4), 4);
        }
    }
}
