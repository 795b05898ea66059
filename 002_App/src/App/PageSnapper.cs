/*
 * Maps a horizontal finger drag to a fractional page position, then snaps it to a whole page with
 * a tween. Configure must run first, because it stores the page width and the gesture source that
 * Tick reads. Tick is meant to run every frame. While no drag is active, it starts one when a
 * primary touch appears. During the drag it moves ScrollPosition with the finger. When the touch
 * ends, it picks a target page from the rounded position and the flick speed, and animates to it.
 * The tween callbacks write ScrollPosition back and clear the animating flag.
 */
using UnityEngine;

namespace App
{
    public class PageSnapper
    {
        public bool IsDragging;
        private bool isAnimating;
        public float ScrollPosition;
        private float dragStartX;
        private float dragStartScroll;
        private float lastX;
        private float previousX;
        private float pageWidth;
        private GesturesHandler gestures;
        public int MinPage;
        public int MaxPage;
        /// <summary>
        /// Starts at int.MaxValue so that the first assignment through TargetPage counts as a
        /// change.
        /// </summary>
        private int targetPage = int.MaxValue;
        public bool TargetChanged = false;

        public bool IsMoving
        {
            get
            {
                return IsDragging || isAnimating;
            }
        }

        public void EndDrag()
        {
            IsDragging = false;
        }

        public int TargetPage
        {
            get
            {
                return targetPage;
            }
            // Only a different value sets TargetChanged. The tween starts only if ScrollPosition
            // is not already within 1e-6 of the new page.
            set
            {
                if (targetPage != value)
                {
                    TargetChanged = true;
                    targetPage = value;
                    if (Mathf.Abs(ScrollPosition - TargetPage) > 1e-06f)
                    {
                        isAnimating = true;
                        AnimateToTarget();
                    }
                }
            }
        }

        private void AnimateToTarget()
        {
            // The value passed to the tween grows by 0.8 per page of distance and is capped at 1.
            // From 2.5 to 3 it passes 0.4; a jump of 2 pages passes 1.
            Tween.Prepare(this, Mathf.Min(1f, Mathf.Abs(ScrollPosition - TargetPage) * 0.8f), ScrollPosition, TargetPage)
                .OnUpdate(OnTweenUpdate)
                .OnComplete(OnTweenComplete);
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Writes the targetPage field directly, so it neither sets TargetChanged nor starts a
        /// tween. ScrollPosition snaps straight to the page.
        /// </summary>
        public PageSnapper Configure(float pageWidth, int page, int minPage, int maxPage)
        {
            this.pageWidth = pageWidth;
            MinPage = minPage;
            MaxPage = maxPage;
            targetPage = page;
            ScrollPosition = TargetPage;
            gestures = GesturesHandler.Instance;
            return this;
        }

        public void Tick()
        {
            // TargetChanged reports a change only until the next Tick clears it.
            TargetChanged = false;
            if (IsDragging)
            {
                Vector2? point = gestures.PrimaryTouch;
                if (!point.HasValue && gestures.Gesture.DragActive)
                {
                    point = gestures.Gesture.PreviousPosition;
                }
                if (!point.HasValue && gestures.HasTouches)
                {
                    point = gestures.SecondaryTouch;
                }
                if (gestures.HasTouches && point.HasValue)
                {
                    if (lastX != point.Value.x)
                    {
                        previousX = lastX;
                        lastX = point.Value.x;
                    }
                    // Moving the finger one pageWidth to the right lowers ScrollPosition by one
                    // page. With pageWidth 500, a start at page 2 and the finger 250 px right of
                    // its start, the position is 1.5.
                    ScrollPosition = dragStartScroll - (lastX - dragStartX) / pageWidth;
                }
                else
                {
                    IsDragging = false;
                    // Speed in pixels per second between the last two distinct x samples.
                    // previousX stays 0 until at least two distinct x values have been seen, and
                    // the checks below use that to skip the flick rules.
                    float velocity = (lastX - previousX) / Time.deltaTime;
                    TargetPage = Mathf.RoundToInt(ScrollPosition);
                    // Applies when rounding pulled the target back toward the drag's start page.
                    // Example: start 2, position 2.3, rounded to 2; (2 - 2.3) * 0.3 < 0. A
                    // leftward flick faster than 1000 (negative velocity) then moves the target on
                    // to page 3.
                    if (previousX != 0f && Mathf.Abs(velocity) > 1000f && (TargetPage - ScrollPosition) * (ScrollPosition - dragStartScroll) < 0f)
                    {
                        TargetPage = TargetPage + (velocity > 0f ? -1 : 1);
                    }
                    // A very fast flick (over 15000) moves one further page; the target stays
                    // within MinPage and MaxPage.
                    if (previousX != 0f && Mathf.Abs(velocity) > 15000f)
                    {
                        TargetPage = TargetPage + (velocity > 0f ? -1 : 1);
                    }
                    TargetPage = Mathf.Clamp(TargetPage, MinPage, MaxPage);
                    isAnimating = true;
                    AnimateToTarget();
                }
            }
            else if (gestures.HasTouches)
            {
                Vector2? point = gestures.PrimaryTouch;
                if (point.HasValue)
                {
                    IsDragging = true;
                    // lastX and previousX are cleared, so the first dragging Tick records the
                    // current x without treating the jump from 0 as motion.
                    dragStartX = gestures.PrimaryTouch.Value.x;
                    dragStartScroll = ScrollPosition;
                    previousX = 0f;
                    lastX = 0f;
                }
            }
        }

        /// <summary>
        /// Uses floor division, so the result takes the divisor's sign: Modulo(-1, 5) is 4, and
        /// Modulo(7, 5) is 2.
        /// </summary>
        public static int Modulo(int value, int divisor)
        {
            int whole = Mathf.FloorToInt((float)value / (float)divisor);
            return value - whole * divisor;
        }

        /// <summary>
        /// Float counterpart of Modulo: WrapFloat(-0.5f, 3) is 2.5 and WrapFloat(4.25f, 3) is 1.25.
        /// </summary>
        public static float WrapFloat(float value, int period)
        {
            int whole = Mathf.FloorToInt(value / period);
            return value - whole * period;
        }

        private void OnTweenUpdate(Tween tween)
        {
            ScrollPosition = tween.CurrentValue;
        }

        private void OnTweenComplete()
        {
            isAnimating = false;
        }
    }
}
