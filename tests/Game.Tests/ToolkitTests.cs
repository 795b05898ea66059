/*
 * Exercises the engine-side helper library: tween timing and easing, the seeded random source, 2D
 * and 3D geometry, list and sort helpers, text formatting, expiring keys, label layout, file
 * hashing and scene-object helpers. Tests that depend on frames or scene objects start with
 * PlayerLoop.Reset and then advance time with Run or RunFrame, and the frame counts asserted below
 * assume each frame is 1/60 s before time scaling. RandomSource is global, so each random test
 * seeds it first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using App;
using Core;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // 002_App's engine-side toolkit: tweens, random numbers, geometry, collections, text and scene objects.
    public class ToolkitTests
    {
        /// <summary>
        /// A minimal ImmortalBehaviour whose Get returns the shared instance, used by the
        /// scene-load test.
        /// </summary>
        private sealed class ToolkitSingleton : ImmortalBehaviour
        {
            public static ToolkitSingleton Get() { return GetInstance<ToolkitSingleton>(); }
        }

        // Tweens -------------------------------------------------------------------------------------------

        [Fact]
        public void TweenRunsOnScaledTimeAndCompletesOnceAtItsEndValue()
        {
            PlayerLoop.Reset();
            // With a time scale of 2 each frame advances scaled time by 2/60 s, so the 0.5 s tween
            // is still running after 14 frames and done by frame 16.
            Time.timeScale = 2f;
            List<float> values = new List<float>();
            int completed = 0;
            // This object serves only as the tween's key.
            EmptyGeometryBase timer = new EmptyGeometryBase();
            Tween.Create(timer, 0.5f, 10f, 20f).OnUpdate(t => values.Add(t.CurrentValue)).OnComplete(() => completed++);
            // It must still be incomplete after the 16 frames: 16 frames of unscaled time are
            // 16/60 s, under its 0.5 s, while the scaled tween has already finished.
            Tween.TweenTimer realTimer = new Tween.TweenTimer(0.5f);

            PlayerLoop.Run(14);
            Assert.True(Tween.IsRunning(timer));
            // The first update comes after one scaled step: 10 + 10 x (2/60) / 0.5 is about
            // 10.667, a linear ramp from 10 to 20.
            Assert.Equal(10f + 10f * (2f / 60f) / 0.5f, values[0], 3);
            PlayerLoop.Run(2);

            Assert.False(Tween.IsRunning(timer));
            Assert.Equal(1, completed);
            Assert.Equal(20f, values.Last());
            Assert.False(realTimer.IsComplete);
        }

        [Fact]
        public void TweenOnABusyKeyReplacesTheRunningOneAndADestroyedTargetEndsItsTween()
        {
            PlayerLoop.Reset();
            object key = new object();
            int first = 0, second = 0, killed = 0, orphan = 0;
            // A second Prepare on the same key replaces the first, so only the 0.1 s callback
            // fires within 60 frames, and the 1 s one never does.
            Tween.Prepare(key, 1f).OnComplete(() => first++);
            Tween.Prepare(key, 0.1f).OnComplete(() => second++);
            PlayerLoop.Run(60);
            Assert.Equal(0, first);
            Assert.Equal(1, second);

            Tween.Prepare(key, 1f).OnComplete(() => killed++);
            // Kill with true runs the completion callback at once and leaves nothing running on
            // the key.
            Tween.Kill(key, true);
            Assert.Equal(1, killed);
            Assert.False(Tween.IsRunning(key));

            GameObject target = new GameObject("fading");
            Tween.Prepare(target, 1f).OnComplete(() => orphan++);
            // Destroying the target ends its tween within two frames, without calling OnComplete.
            UnityEngine.Object.Destroy(target);
            PlayerLoop.Run(2);
            Assert.False(Tween.IsRunning(target));
            Assert.Equal(0, orphan);
        }

        [Theory]
        [InlineData(Tween.EaseType.Out, 7.25f)]
        [InlineData(Tween.EaseType.In, 2.75f)]
        [InlineData(Tween.EaseType.InOut, 5f)]
        [InlineData(Tween.EaseType.Line, 5f)]
        public void EveryEaseRunsFromBeginToBeginPlusChange(Tween.EaseType type, float half)
        {
            // The arguments are time, begin, change and duration. With begin 2, change 6 and
            // duration 3, every ease gives 2 at time 0 and 8 at time 3. At half time Out has
            // covered 0.875 of the change (7.25), In 0.125 (2.75), and InOut and Line exactly half
            // (5).
            Tween.EaseFunction ease = Tween.GetEase(type);

            Assert.Equal(2f, ease(0f, 2f, 6f, 3f), 4);
            Assert.Equal(half, ease(1.5f, 2f, 6f, 3f), 4);
            Assert.Equal(8f, ease(3f, 2f, 6f, 3f), 4);
        }

        // RandomSource -------------------------------------------------------------------------------------

        [Fact]
        public void RandomSourceRepeatsItsSequenceForTheSameSeed()
        {
            RandomSource.SetSeed(0);
            // The first value after seed 0 is pinned, so any change to the generator shows up
            // here.
            Assert.Equal(38.0 / 65535.0, RandomSource.NextUnitFloat(), 6);
            RandomSource.SetSeed(-7);
            float[] first = Enumerable.Range(0, 5).Select(i => RandomSource.NextFloatInRange(-1f, 1f)).ToArray();
            RandomSource.SetSeed(-7);
            float[] second = Enumerable.Range(0, 5).Select(i => RandomSource.NextFloatInRange(-1f, 1f)).ToArray();

            // Reseeding with the same negative seed replays the same five floats.
            Assert.Equal(first, second);
        }

        [Theory]
        [InlineData(3, 4)]
        [InlineData(0, 10)]
        [InlineData(-5, -2)]
        public void NextIntInRangeReachesMinAndMaxLessOneButNeverMax(int min, int max)
        {
            RandomSource.SetSeed(12345);
            // 2000 seeded draws must hit both min and max - 1 but never max, so the range is
            // half-open; (3, 4) can only give 3.
            int[] draws = Enumerable.Range(0, 2000).Select(i => RandomSource.NextIntInRange(min, max)).ToArray();

            Assert.Equal(min, draws.Min());
            Assert.Equal(max - 1, draws.Max());
        }

        // Geometry and maths -------------------------------------------------------------------------------

        [Theory]
        [InlineData(0f, 0f, 3f, 0f, true)]    // starts inside
        [InlineData(-5f, 0f, 5f, 0f, true)]   // passes through
        [InlineData(-5f, 1f, 5f, 1f, false)]  // touches the rim only
        [InlineData(-5f, 0f, -2f, 0f, false)] // stops short: the end is nearest
        [InlineData(2f, 0f, 5f, 0f, false)]   // points away: the start is nearest
        public void SegmentMeetsCircleOnlyWhenItsNearestPointIsInside(float ax, float ay, float bx, float by, bool hits)
        {
            // The circle is the unit circle at the origin. Grazing at y = 1 does not count, so the
            // segment's nearest point must lie strictly inside the radius.
            Assert.Equal(hits, GeometryUtils.SegmentIntersectsCircle(0f, 0f, 1f, ax, ay, bx, by));
        }

        [Fact]
        public void SegmentsCrossOnlyStrictlyAndRectReportsItsFirstEdge()
        {
            Vector2 at;
            // The diagonals of the 4x4 square cross at (2, 2).
            Assert.True(GeometryUtils.SegmentIntersection(new Vector2(0, 0), new Vector2(4, 4), new Vector2(0, 4), new Vector2(4, 0), out at));
            Assert.Equal(new Vector2(2, 2), at);
            // Segments that only share an endpoint, or that run parallel, do not count as
            // crossing.
            Assert.False(GeometryUtils.SegmentIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(2, 2), new Vector2(4, 0), out at));
            Assert.False(GeometryUtils.SegmentIntersection(new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 1), new Vector2(2, 1), out at));

            // The reported point is (1, 0) on the bottom edge, even though the segment from (1, 3)
            // meets the top edge at (1, 2) first.
            Assert.True(GeometryUtils.RectSegmentIntersection(new Rect(0, 0, 2, 2), new Vector2(1, 3), new Vector2(1, -1), out at));
            Assert.Equal(new Vector2(1, 0), at);
            Assert.Equal(new Vector2(2, 1), GeometryUtils.LineIntersection(new Vector2(0, 1), new Vector2(4, 1), new Vector2(2, 0), new Vector2(2, 5)));
        }

        [Fact]
        public void CircleAnglesDistancesAndPowersOfTwo()
        {
            // A vertical line through a circle of radius 2 hits at y = 2, then at y = -2. The 3D
            // segment stays at x = 3, never within 2 of the origin, so the result is null.
            Vector2[] hits = GeometryUtils.IntersectCircle2D(new Vector2(0, -5), new Vector2(0, 5), new Vector2(0, 0), 2f);
            Assert.Equal(new[] { 2f, -2f }, hits.Select(p => p.y));
            Assert.Null(GeometryUtils.IntersectCircle3D(new Vector3(3, 0, -5), new Vector3(3, 9, 5), Vector3.zero, 2f));
            // SignedAngle2D returns radians, positive counterclockwise: right to up is +pi/2, and
            // the reverse is -pi/2.
            Assert.Equal(Mathf.PI / 2f, GeometryUtils.SignedAngle2D(Vector2.right, Vector2.up), 5);
            Assert.Equal(-Mathf.PI / 2f, GeometryUtils.SignedAngle2D(Vector2.up, Vector2.right), 5);
            // DistanceXZ ignores y: the points are 3 apart in x and 4 apart in z, giving 5.
            Assert.Equal(5f, GeometryUtils.DistanceXZ(new Vector3(0, 5, 0), new Vector3(3, 9, 4)));
            // (5, 0, 0) lies past the segment's end (4, 0, 0), so its distance is to that
            // endpoint, 1; (2, 2, 0) projects inside the segment, giving 2.
            Assert.Equal(1f, GeometryUtils.PointSegmentDistance(Vector3.zero, new Vector3(4, 0, 0), new Vector3(5, 0, 0)));
            Assert.Equal(2f, GeometryUtils.PointSegmentDistance(Vector3.zero, new Vector3(4, 0, 0), new Vector3(2, 2, 0)));
            Assert.Equal(new[] { 0, 2, 8, 16, 1024 }, new[] { 0, 1, 8, 9, 1000 }.Select(GeometryUtils.NextPowerOfTwo));
            // BisectionSolve finds x within the interval where f(x) equals the target, narrowing
            // it 30 times: x^2 = 2 on [0, 2] gives the square root of 2, and the decreasing 1 - x
            // = 0.5 gives 0.5.
            Assert.Equal(Mathf.Sqrt(2f), GeometryUtils.BisectionSolve(x => x * x, 2f, new Vector2(0, 2), 30), 4);
            Assert.Equal(0.5f, GeometryUtils.BisectionSolve(x => 1f - x, 0.5f, new Vector2(0, 1), 30), 4);
        }

        [Fact]
        public void TriangleSliceCoversEveryCellAndInterpolationStaysInRange()
        {
            WeightedPoint a = new WeightedPoint(new GridPoint(0, 0), 0f);
            WeightedPoint b = new WeightedPoint(new GridPoint(4, 0), 4f);
            WeightedPoint c = new WeightedPoint(new GridPoint(0, 4), 0f);
            // The right triangle with legs of 4 covers the cells with x + y <= 4, which makes 5 +
            // 4 + 3 + 2 + 1 = 15. Cells may repeat, hence the set, and the weights are
            // interpolated from the corners, so (4, 0) carries b's weight of 4.
            List<WeightedPoint> cells = GeometryUtils.EnumerateTriangleSlice(a, b, c).ToList();

            HashSet<GridPoint> distinct = new HashSet<GridPoint>(cells.Select(p => new GridPoint(p.X, p.Y)));
            Assert.Equal(15, distinct.Count);
            Assert.All(cells, p => Assert.True(p.X + p.Y <= 4 && p.X >= 0 && p.Y >= 0));
            Assert.Equal(4f, cells.Single(p => p.X == 4).Weight);
            // A triangle whose first and third corners are the same still yields the cells from a
            // to (2, 0), with x running 0, 1, 2.
            Assert.Equal(new[] { 0, 1, 2 }, GeometryUtils.EnumerateTriangleSlice(a, new WeightedPoint(new GridPoint(2, 0), 1f), a).Select(p => p.X));

            Vector2 pa = new Vector2(0, 0), pb = new Vector2(4, 0), pc = new Vector2(0, 4);
            Assert.Equal(7f, GeometryUtils.InterpolateTriangleValue(pa, pb, pc, 1f, 7f, 3f, new Vector2(3.8f, 0.1f)));
            // (1, 1) has barycentric weights 0.5, 0.25 and 0.25, so 0 x 0.5 + 4 x 0.25 + 4 x 0.25
            // = 2; at (9, 9), far outside, the result is 4.
            Assert.Equal(2f, GeometryUtils.InterpolateTriangleValue(pa, pb, pc, 0f, 4f, 4f, new Vector2(1, 1)), 3);
            Assert.Equal(4f, GeometryUtils.InterpolateTriangleValue(pa, pb, pc, 0f, 4f, 4f, new Vector2(9, 9)));
        }

        [Fact]
        public void CurvesRampsTargetsAndGridRotations()
        {
            BezierCurve curve = new BezierCurve(Vector3.zero, new Vector3(1, 2, 0), new Vector3(2, 0, 0));
            // A quadratic Bezier at t = 0.5 is 0.25 P0 + 0.5 P1 + 0.25 P2 = (0, 0, 0) + (0.5, 1,
            // 0) + (0.5, 0, 0) = (1, 1, 0).
            Assert.Equal(new Vector3(1, 1, 0), curve.Evaluate(0.5f));
            // SecondHalf(0.4) runs from t = 0.4 to 1, so its midpoint is t = 0.4 + 0.5 x 0.6 =
            // 0.7; FirstHalf(0.4) runs from 0 to 0.4, with its midpoint at 0.2.
            Assert.True((curve.Evaluate(0.7f) - curve.SecondHalf(0.4f).Evaluate(0.5f)).magnitude < 1e-5f);
            Assert.True((curve.Evaluate(0.2f) - curve.FirstHalf(0.4f).Evaluate(0.5f)).magnitude < 1e-5f);

            QuadraticRamp linear = new QuadraticRamp(0f, 0f, 1f, 1f, 2f, 4f);
            // Inputs before and after the ramp are expected to give its end values, 0 below and 4
            // above.
            Assert.Equal(new[] { 0f, 0.625f, 4f }, new[] { -1f, 0.5f, 3f }.Select(linear.Evaluate));
            QuadraticRamp bent = new QuadraticRamp(0f, 0f, 0f, 0f, 4f, 8f);
            Assert.Equal(2f, bent.Evaluate(1f), 4);

            PlayerLoop.Reset();
            GameObject followed = new GameObject("followed");
            followed.transform.position = new Vector3(1, 2, 3);
            PositionTarget target = new PositionTarget(followed.transform);
            // A target that follows a transform reads its live position. Once the object is
            // destroyed, TryGetPosition returns null, while a target built from a fixed point
            // returns that point.
            Assert.Equal(new Vector3(1, 2, 3), target.GetPositionOrZero());
            UnityEngine.Object.DestroyImmediate(followed);
            Assert.Null(target.TryGetPosition());
            Assert.Equal(new Vector3(4, 0, 4), new PositionTarget(new Vector3(4, 0, 4)).GetPositionOrZero());

            Matrix2x2 quarterTurn = new Matrix2x2(0, -1, 1, 0);
            // Taking (0, -1, 1, 0) row by row, x' = 0 x 3 - 1 x 1 = -1 and y' = 1 x 3 + 0 x 1 = 3,
            // a quarter turn; InverseTransform undoes it for grid points and for vectors.
            GridPoint turned = quarterTurn.Transform(new GridPoint(3, 1));
            Assert.Equal(new GridPoint(-1, 3), turned);
            Assert.Equal(new GridPoint(3, 1), quarterTurn.InverseTransform(turned));
            Assert.Equal(new Vector3(3, 7, 1), quarterTurn.InverseTransform(quarterTurn.Transform(new Vector3(3, 7, 1))));
        }
        // Collections and text ----------------------------------------------------------------------------

        [Fact]
        public void SelectorChainAsksHandlersByPriorityAndReAddingMovesAHandler()
        {
            SelectorChain<int, string> chain = new SelectorChain<int, string>("none");
            SelectorFunc<int, string> even = (n, log) => n % 2 == 0 ? "even" : null;
            SelectorFunc<int, string> big = (n, log) => n > 10 ? "big" : null;
            chain.AddHandler(5, even);
            chain.AddHandler(5, big);
            StringBuilder trace = new StringBuilder();
            // Handlers with the same priority are asked in the order they were added, so 12, which
            // is both even and big, gets "even". 7 matches neither and gets the default, logged as
            // SELECTED DEFAULT.
            Assert.Equal("even", chain.Select(12, trace));
            Assert.Equal("none", chain.Select(7, trace));
            Assert.Equal("SELECTED: even\nSELECTED DEFAULT: none\n", trace.ToString());

            chain.AddHandler(1, (n, log) => "any");
            chain.AddHandler(0, even);
            // Higher priority numbers are asked first, and re-adding a handler moves it rather
            // than duplicating it. With even moved to 0, 12 falls to big at 5, and 8 stops at the
            // catch-all at 1.
            Assert.Equal(new[] { "big", "any", "any" }, new[] { 12, 7, 8 }.Select(chain.Select));
            chain.AddHandler(9, even);
            // With even moved up to 9, it answers 12 before big does; 13 still reaches big, and 7
            // reaches the catch-all.
            Assert.Equal(new[] { "even", "big", "any" }, new[] { 12, 13, 7 }.Select(chain.Select));
        }

        [Fact]
        public void SequenceOpsPickSortAndCountThroughTheListViews()
        {
            IndexedList<string> names = IndexedList<string>.Of("ann", "bob", "cy", "bob");
            IFriendsView<string> view = names;
            // The search starts at index 2, skips the first "bob" and finds the one at 3.
            Assert.Equal(3, view.IndexOfFrom("bob", 2));
            Assert.Equal(-1, view.IndexOfRange("bob", 2, 1));
            Assert.Equal(2, SequenceOps.Count(view, n => n == "bob"));
            Assert.Equal(names.ToArray(), ((IArraySource<string>)names).ToArray());
            // The set drops the duplicate 3, leaving two elements.
            Assert.Equal(2, ((IArraySource<int>)new ArrayBackedSet<int>(new[] { 3, 1, 3 })).ToArray().Length);

            int[][] scores = { new[] { 3, 1 }, new[] { 3, 5 }, new[] { 2, 9 }, new[] { 3, 5 } };
            // The rows [3, 1], [3, 5] and [3, 5] tie on the first key, and the second key favours
            // 5. Of the two equal [3, 5] rows, the first, scores[1], is returned.
            Assert.Same(scores[1], SequenceOps.MaxBy(scores, s => s[0], s => s[1], null));
            // No row's first value is over 3, so the boolean key is false for every row, and the
            // call returns the supplied default.
            Assert.Equal(new[] { -1 }, SequenceOps.MaxBy(scores, s => s[0] > 3, new[] { -1 }));
            // With only negative scores the result is still the higher one, -4.
            Assert.Equal(-4f, SequenceOps.MaxByScore(x => x, new[] { -4f, -9f }));
            Assert.Null(SequenceOps.MaxByOrNull(new[] { 1, 2 }, x => x > 5));

            KeyValuePair<int, string>[] pairs = { new KeyValuePair<int, string>(2, "a"), new KeyValuePair<int, string>(1, "b"), new KeyValuePair<int, string>(2, "c"), new KeyValuePair<int, string>(1, "d") };
            // MergeSort keeps equal keys in their input order, so key 1 gives b then d, and key 2
            // gives a then c.
            SequenceOps.MergeSort(pairs, (x, y) => x.Key - y.Key);
            Assert.Equal("[b, d, a, c]", SequenceOps.Join(pairs, p => p.Value));
            List<int> list = new List<int> { 3, 1, 2 };
            SequenceOps.InsertionSort(list, (x, y) => x - y);
            Assert.Equal(new[] { 1, 2, 3 }, list);
            Assert.True(SequenceOps.Contains(new[] { "a", null }, null));
            Assert.Equal(6, SequenceOps.Fold((acc, x) => acc + x, 0, list));
            // Unlike the dictionary's indexer, which throws on a null key, GetOrDefault returns
            // null.
            Assert.Null(new Dictionary<string, string>().GetOrDefault(null));
        }

        [Fact]
        public void TextUtilsFormatNamesNumbersAndLines()
        {
            Assert.Equal(new[] { "+5", "0", "-3" }, new[] { 5, 0, -3 }.Select(TextUtils.FormatSigned));
            // ToIdentifier capitalizes and joins the words and puts an underscore in front when
            // the result would begin with a digit; blank input gives "".
            Assert.Equal(new[] { "MyLevel2X", "_2Fast", "" }, new[] { "my level 2x", "2 fast", "  " }.Select(TextUtils.ToIdentifier));
            Assert.Equal(new[] { "XIV", "MCMXCIV", "" }, new[] { 14, 1994, 0 }.Select(TextUtils.ToRoman));
            // A leading space makes the first word empty, and null passes through as null.
            Assert.Equal(new[] { "John", "", "Solo", null }, new[] { "John Smith", " x", "Solo", null }.Select(TextUtils.FirstWord));
            Assert.Equal(new[] { true, false, false, false }, new[] { "Bob", "No Name", "a#b", "7up" }.Select(TextUtils.IsValidName));
            // WrapText breaks after the second word and trims spaces at both ends.
            Assert.Equal("ab cd\nef", TextUtils.WrapText("ab cd ef"));
            Assert.Equal("solo", TextUtils.WrapText("  solo "));
        }

        [Fact]
        public void ExpiringKeySetDropsOnlyKeysPastTheirTime()
        {
            ExpiringKeySet keys = new ExpiringKeySet();
            // After a 20 ms sleep the key with a lifetime of 1 has lapsed, and the null key never
            // counts as active.
            keys.AddFor("brief", 1L);
            keys.Add(null);
            Thread.Sleep(20);
            Assert.False(keys.HasActive());
            // A key added with no lifetime stays active, and removing a different key leaves it in
            // place.
            keys.AddFor("forever");
            keys.Add("half hour");
            keys.Remove("half hour");
            Assert.True(keys.HasActive());
        }

        [Fact]
        public void LabelLayoutPushesLabelsOutToFitItsItems()
        {
            PlayerLoop.Reset();
            Transform first = new GameObject("first").transform;
            Transform second = new GameObject("second").transform;
            LabelLayout layout = new LabelLayout().SetColumnLabels("a", "b", "c").SetRowLabels("r0", "r1").SetScale(0.5f, 0f);
            layout.AddItem(first, "a", 3f, "b", "r0", 2f, "r1").SetScale(0.5f, 1f);
            layout.AddItem(second, "a", 5f, "c", "r0", 1f, "r1").SetOffset(1f, -1f);
            // After Arrange the layout is 5 wide and 2 high, and each item's local position
            // follows from its column and row spans, its scale and its offset.
            layout.Arrange();

            Assert.Equal(5, layout.Width);
            Assert.Equal(2, layout.Height);
            Assert.Equal(new Vector3(-0.5f, 2f, 0f), first.localPosition);
            Assert.Equal(new Vector3(-1f, -1f, 0f), second.localPosition);
        }

        [Fact]
        public void FileHashIsTheCrc32OfTheFileAsLowByteFirstHex()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "123456789");
            try
            {
                // "123456789" is the standard CRC-32 check input, and its checksum is 0xCBF43926.
                // The file hash writes the bytes low first, so CB F4 39 26 becomes 2639F4CB; the
                // string and byte overloads agree.
                Assert.Equal("2639F4CB", FileHasher.ComputeFileHash(path));
                Assert.Equal(unchecked((int)0xCBF43926), Crc32Hash.ComputeChecksum("123456789"));
                Assert.Equal(unchecked((int)0xCBF43926), Crc32Hash.ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Objects ------------------------------------------------------------------------------------------

        [Fact]
        public void GameObjectUtilsBuildFindMeasureCloneAndDestroy()
        {
            PlayerLoop.Reset();
            GameObject root = GameObjectUtils.CreateEmpty();
            root.layer = 5;
            root.transform.position = new Vector3(10, 0, 0);
            GameObject child = GameObjectUtils.CreateChild(root, "child");
            Blinker grandchild = GameObjectUtils.CreateChild<Blinker>(child);
            // A new child takes its parent's layer and world position, so the grandchild is on
            // layer 5 at (10, 0, 0).
            Assert.Equal(5, grandchild.gameObject.layer);
            Assert.Equal(new Vector3(10, 0, 0), grandchild.transform.position);
            // The enumeration lists every descendant, not only direct children, and leaves out the
            // root itself.
            Assert.Equal(new[] { child, grandchild.gameObject }, GameObjectUtils.EnumerateChildObjects(root));

            // With no renderers yet, TryGetBounds returns null and GetBoundsOrEmpty gives a
            // zero-size box at the origin.
            Assert.Null(GameObjectUtils.TryGetBounds(root));
            Assert.Equal(new Bounds(Vector3.zero, Vector3.zero), GameObjectUtils.GetBoundsOrEmpty(root));
            foreach (GameObject owner in new[] { child, grandchild.gameObject })
            {
                owner.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };
                owner.AddComponent<MeshRenderer>();
            }
            grandchild.transform.localPosition = new Vector3(0, 3, 0);
            // The two unit boxes are joined in world space. The child at (10, 0, 0) spans 9.5 to
            // 10.5, and the grandchild raised to y = 3 spans 2.5 to 3.5, giving min (9.5, -0.5,
            // -0.5) and max (10.5, 3.5, 0.5).
            Bounds bounds = GameObjectUtils.GetBoundsOrEmpty(root);
            Assert.Equal(new Vector3(9.5f, -0.5f, -0.5f), bounds.min);
            Assert.Equal(new Vector3(10.5f, 3.5f, 0.5f), bounds.max);

            Assert.Equal(new[] { grandchild }, GameObjectUtils.FindAll<Blinker>());
            Assert.Same(grandchild, GameObjectUtils.FindAny<Blinker>());
            // Cloning the child copies its Blinker grandchild too, so two Blinkers now exist.
            GameObject copy = GameObjectUtils.CloneObject(child);
            Assert.Equal("child(Clone)", copy.name);
            Assert.Equal(2, GameObjectUtils.FindAll<Blinker>().Length);

            // Both calls report true when they destroy something. After a frame the copy is gone
            // and a second DestroyObject on it returns false, while the child whose grandchild was
            // removed is still alive.
            Assert.True(GameObjectUtils.DestroyComponentObject(grandchild));
            Assert.True(GameObjectUtils.DestroyObject(copy));
            PlayerLoop.RunFrame();
            Assert.False(GameObjectUtils.DestroyObject(copy));
            Assert.Empty(GameObjectUtils.FindAll<Blinker>());
            Assert.True(child != null);
        }

        [Fact]
        public void ImmortalSingletonAndItsRootOutliveASceneLoadButTheRuntimeRootDoesNot()
        {
            PlayerLoop.Reset();
            PlayerLoop.AddScene("first");
            PlayerLoop.AddScene("second");
            PlayerLoop.LoadFirstScene();
            ToolkitSingleton single = ToolkitSingleton.Get();
            Transform runtime = SceneRoots.GetRuntimeRoot();
            Assert.Same(single, ToolkitSingleton.Get());
            // The singleton hangs under the immortal root and keeps its identity across the scene
            // load.
            Assert.Same(SceneRoots.GetImmortalRoot(), single.transform.parent);

            Application.LoadLevelAsync("second");
            PlayerLoop.RunFrame();

            Assert.True(single != null);
            Assert.Same(single, ToolkitSingleton.Get());
            // The load destroys the runtime root, and the next GetRuntimeRoot call builds a new
            // one named "_runtime".
            Assert.True(runtime == null);
            Assert.Equal("_runtime", SceneRoots.GetRuntimeRoot().name);
        }

        [Fact]
        public void BlinkerWavesWhileOnAndFinishesItsCycleAfterStop()
        {
            PlayerLoop.Reset();
            List<string> events = new List<string>();
            Blinker blinker = new GameObject("blink").AddComponent<Blinker>()
                .Configure(b => { }, 0.5f, b => events.Add("started"), b => events.Add("stopped"));
            PlayerLoop.Run(2);
            Assert.Empty(events);   // blinks only when asked
            blinker.StartBlinking();

            // After 20 frames of blinking the value is 0.75. After Stop it keeps going to the end
            // of its cycle: it is still below 0.1 with no stopped event after 9 frames, and only 2
            // frames later does the stopped callback fire and the value return to 1.
            PlayerLoop.Run(20);
            Assert.Equal(0.75f, blinker.CurrentValue, 3);
            blinker.Stop();
            PlayerLoop.Run(9);
            Assert.Equal(new[] { "started" }, events);
            Assert.True(blinker.CurrentValue < 0.1f);
            PlayerLoop.Run(2);

            Assert.Equal(new[] { "started", "stopped" }, events);
            Assert.Equal(1f, blinker.CurrentValue);
        }

        [Fact]
        public void ScreenshotComesOnceFromTheDeepestCameraAtScreenSize()
        {
            PlayerLoop.Reset();
            PlayerLoop.SetScreen(64, 32, 160f);
            // CacheScreenSize reads the 64x32 screen set just before into ScreenSize.
            ScreenSize.CacheScreenSize();
            Assert.Equal(64, ScreenSize.GetScreenWidth());
            new GameObject("back").AddComponent<Camera>().depth = 0f;
            Camera front = new GameObject("front").AddComponent<Camera>();
            front.depth = 5f;
            List<Texture2D> shots = new List<Texture2D>();

            // Capture attaches a Screenshoter to the camera with the greatest depth, front at 5.
            // Within 3 frames it delivers exactly one 64x32 texture and removes itself.
            Screenshoter.Capture(shots.Add);
            Assert.NotNull(front.GetComponent<Screenshoter>());
            PlayerLoop.Run(3);

            Assert.Single(shots);
            Assert.Equal(new[] { 64, 32 }, new[] { shots[0].width, shots[0].height });
            Assert.Null(front.GetComponent<Screenshoter>());
        }

        [Fact]
        public void TextureResizerPicksNearestOrBlendsNeighbours()
        {
            Texture2D texture = new Texture2D(4, 2);
            // In the 4x2 source, red is column / 4 (0, 0.25, 0.5, 0.75) and green is the row, by
            // integer division. Resizing to 2x1 keeps columns 0 and 2 of row 0, giving red 0 and
            // 0.5.
            texture.SetPixels(Enumerable.Range(0, 8).Select(i => new Color(i % 4 / 4f, i / 4, 0f, 1f)).ToArray());
            TextureResizer.Resize(texture, 2, 1);
            Assert.Equal(new[] { new Color(0f, 0f, 0f, 1f), new Color(0.5f, 0f, 0f, 1f) }, texture.GetPixels());

            Texture2D gradient = new Texture2D(3, 2);
            // The red ramp 0, 0.5, 1 resized bilinearly to 5 wide gives 0, 0.2, 0.4, 0.6, 0.8 in
            // the first row: steps of 0.2 that stop short of the source's last value, 1.
            gradient.SetPixels(Enumerable.Range(0, 6).Select(i => new Color(i % 3 / 2f, 0f, 0f, 1f)).ToArray());
            TextureResizer.ResizeBilinear(gradient, 5, 2);
            Assert.Equal(new[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f }, gradient.GetPixels().Take(5).Select(c => (float)System.Math.Round(c.r, 4)));
        }
    }
}
