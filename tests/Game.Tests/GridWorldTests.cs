/*
 * Loads the cover map into GridPathfinder, whose members are all called statically, and checks
 * pathfinding, cover modes, cell enumeration and the mapping between world points and cells
 * against the layout described below. GridLocker is tested on its own with a few blocked cells:
 * stopping, sliding and pushing out, plus its line-segment helper. GroundPicker is tested with a
 * camera, a walkable floor, a crate in front of it and a UI box. Last come the Side and LightMode
 * extensions. The expected numbers fit cells 1.3 units apart, for example 2.6 = 2 × 1.3 and 13 =
 * 10 × 1.3.
 */
using System.Collections.Generic;
using App;
using Core;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // Resources/CoverMap.bytes: ground (region 1) over columns 0..19, rows 0..9, flat in chunk (0,0) and
    // rising 0.1 a column in chunk (1,0); a wall between columns 4 and 5 on rows 0..6; a closed room at
    // columns 15..19, rows 0..4; a platform (region 2, height 2.5) over columns 0..9, rows 10..19; covers
    // at (4,3) and (5,3).
    public class GridWorldTests
    {
        private static void LoadMap()
        {
            // The loop is reset before the map is read, so every test that calls this starts from
            // a freshly loaded map.
            PlayerLoop.Reset();
            GridPathfinder.LoadFromAsset(Resources.Load<TextAsset>("CoverMap"));
        }

        [Fact]
        public void PathGoesAroundTheWallAndNotIntoTheClosedRoom()
        {
            LoadMap();

            List<Vector3> path = GridPathfinder.FindPath(new GridPoint(2, 2), new GridPoint(7, 2));

            Assert.Equal(new GridPoint(2, 2), GridPathfinder.WorldToCell(path[0]));
            Assert.Equal(new GridPoint(7, 2), GridPathfinder.WorldToCell(path[path.Count - 1]));
            // Each step moves exactly one cell along one axis. A step between columns 4 and 5 is
            // allowed only at row 7 or above, where the wall ends.
            for (int i = 1; i < path.Count; i++)
            {
                GridPoint from = GridPathfinder.WorldToCell(path[i - 1]), to = GridPathfinder.WorldToCell(path[i]);
                Assert.Equal(1, Mathf.Abs(to.X - from.X) + Mathf.Abs(to.Y - from.Y));
                Assert.True(Mathf.Min(from.X, to.X) != 4 || from.X == to.X || from.Y >= 7, "crossed the wall at " + from);
            }
            // The closed room cannot be reached, so the plain call returns null. Passing true as
            // the fourth argument returns the partial path instead, ending at (14, 2) next to the
            // room, with y 0.4 taken from the rising ground there.
            Assert.Null(GridPathfinder.FindPath(new GridPoint(2, 2), new GridPoint(15, 2)));
            List<Vector3> partial = GridPathfinder.FindPath(new GridPoint(2, 2), new GridPoint(15, 2), null, true);
            Assert.Equal(new GridPoint(14, 2), GridPathfinder.WorldToCell(partial[partial.Count - 1]));
            Assert.Equal(0.4f, partial[partial.Count - 1].y, 2);
            // The platform is a separate region, so it is unreachable. The filter p.Y < 7 removes
            // the rows that lead around the wall, so that path fails too.
            Assert.Null(GridPathfinder.FindPath(new GridPoint(2, 2), new GridPoint(2, 12)));
            Assert.Null(GridPathfinder.FindPath(new GridPoint(2, 2), new GridPoint(7, 2), p => p.Y < 7));
        }

        [Theory]
        [InlineData(4, 3, 1f, 0f, CoverMode.Full180)]
        [InlineData(4, 3, -1f, 0f, null)]
        [InlineData(5, 3, -1f, 0.2f, CoverMode.Block180)]
        [InlineData(5, 3, 0.2f, 1f, CoverMode.Full180)]
        [InlineData(5, 3, -0.7f, 2f, CoverMode.Block180)]
        [InlineData(6, 3, -1f, 0f, null)]
        public void CoverModesAreReadFromTheMap(int x, int z, float dx, float dz, CoverMode? expected)
        {
            LoadMap();

            // Cell (4, 3) has Full180 cover toward +x and none toward -x. Cell (5, 3) gives
            // Block180 toward -x and Full180 toward +z. Cell (6, 3) is unmarked and gives no
            // cover.
            GridCell cell = GridPathfinder.GetCellInfo(new GridPoint(x, z));

            Assert.Equal(x != 6, cell.IsMarked);
            Assert.Equal(expected, cell.GetCover(GridPathfinder.CellToWorld(new GridPoint(x, z)) + new Vector3(dx, 0f, dz)));
        }

        [Fact]
        public void CellsAndRandomCellsReachTheLastRowAndColumn()
        {
            LoadMap();

            // 300 cells = 20 × 10 ground cells plus 10 × 10 platform cells.
            Assert.Equal(300, new List<CoverCell>(GridPathfinder.Cells()).Count);
            // A predicate that matches a single cell returns that cell, including the last ground
            // and platform corners. (15, 15) lies in neither region, so the fallback argument
            // comes back.
            Assert.Equal(new GridPoint(19, 9), GridPathfinder.FindRandomCell(p => p.X == 19 && p.Y == 9, new GridPoint(-1, -1)));
            Assert.Equal(new GridPoint(9, 19), GridPathfinder.FindRandomCell(p => p.X == 9 && p.Y == 19, new GridPoint(-1, -1)));
            Assert.Equal(new GridPoint(-1, -1), GridPathfinder.FindRandomCell(p => p.X == 15 && p.Y == 15, new GridPoint(-1, -1)));
        }

        [Fact]
        public void WorldPointsMapToCellsAndTheirSurface()
        {
            LoadMap();
            bool projected;

            // With cells 1.3 apart, the point (2.7, 13.5) falls in cell (2, 10), which is on the
            // platform at height 2.5.
            Assert.Equal(new GridPoint(2, 10), GridPathfinder.WorldToCell(new Vector3(2.7f, 0f, 13.5f)));
            Assert.Equal(2.5f, GridPathfinder.ProjectToSurface(new Vector3(2.7f, 0f, 13.5f), out projected).y, 2);
            Assert.True(projected);
            // (19.5, 19.5) is cell (15, 15), off the map, so the point is returned unchanged and
            // projected is false.
            Assert.Equal(new Vector3(19.5f, 7f, 19.5f), GridPathfinder.ProjectToSurface(new Vector3(19.5f, 7f, 19.5f), out projected));
            Assert.False(projected);
            // SnapToGround moves the point to the cell's position (2.6, 13), which is 2 × 1.3 and
            // 10 × 1.3, at the platform height.
            Vector3 snapped = GridPathfinder.SnapToGround(new Vector3(2.7f, 0f, 13.5f));
            Assert.Equal(2.6f, snapped.x, 3);
            Assert.Equal(2.5f, snapped.y, 3);
            Assert.Equal(13f, snapped.z, 3);
        }

        [Fact]
        public void ACameraMoveObstacleBlocksItsCellForCameraMoves()
        {
            LoadMap();
            Vector3 from = new Vector3(3.9f, 0f, 2.6f), to = new Vector3(9.1f, 0f, 2.6f);
            // Before any obstacle exists, the move across columns 3 to 7 is not blocked, and the
            // wall is not applied to it.
            Assert.Equal(to, GridPathfinder.ResolveMove(from, to));

            GameObject obstacle = new GameObject("obstacle");
            obstacle.AddComponent<CameraMoveObstacle>();
            obstacle.transform.position = new Vector3(6.5f, 0f, 2.6f);
            obstacle.transform.localScale = new Vector3(0.5f, 1f, 0.5f);
            // The map is loaded again after the obstacle exists; the test expects the obstacle to
            // be picked up at this load.
            GridPathfinder.LoadFromBytes(Resources.Load<TextAsset>("CoverMap").bytes);

            Vector3 stop = GridPathfinder.ResolveMove(from, to);
            // The obstacle sits at x 6.5 = 5 × 1.3, and the move stops half a cell, 0.65, short of
            // it at 5.85.
            Assert.Equal(5.85f, stop.x, 2);
            Assert.Equal(2.6f, stop.z, 3);
        }

        [Fact]
        public void MoveLockGridTestStopsItsTargetAtTheBlockedCells()
        {
            PlayerLoop.Reset();
            MoveLockGridTest test = new GameObject("test").AddComponent<MoveLockGridTest>();
            test.Target = new GameObject("target").transform;
            test.Target.position = new Vector3(2.6f, 0f, 0f);
            // The first frame runs with the target at x 2.6. Moving it to 0 and running the next
            // frame brings it back to 1.95, half a cell past the blocked cell at 1.3.
            PlayerLoop.RunFrame();

            test.Target.position = Vector3.zero;
            PlayerLoop.RunFrame();

            Assert.Equal(1.95f, test.Target.position.x, 2);
            Assert.Equal(0f, test.Target.position.z);
        }

        // Blocked: the L of (0,0), (1,0), (0,1) and the lone (0,3), as MoveLockGridTest sets them.
        [Theory]
        [InlineData(2.6f, 2.6f, 3.9f, 3.9f, 3.9f, 3.9f)]
        [InlineData(2.6f, 0f, 0f, 0f, 1.95f, 0f)]
        [InlineData(2.6f, 0f, 1.3f, 0.6f, 1.95f, 0.6f)]
        [InlineData(1.6f, 1.3f, 0f, 0.3f, 0.65f, 0.65f)]
        [InlineData(2.6f, 3.9f, -1.3f, 3.9f, 0.65f, 3.9f)]
        [InlineData(0f, 3.9f, 0.2f, 3.9f, 0.651f, 3.9f)]
        public void GridLockerStopsSlidesAndPushesOut(float fromX, float fromZ, float toX, float toZ, float x, float z)
        {
            PlayerLoop.Reset();
            GridLocker locker = new GridLocker();
            foreach (GridPoint cell in new[] { new GridPoint(0, 0), new GridPoint(1, 0), new GridPoint(0, 1), new GridPoint(0, 3) })
            {
                locker.BlockCell(cell);
            }

            // Cases: (2.6, 2.6) to (3.9, 3.9) is free. A move toward (0, 0) stops at x 1.95, and
            // the same stop keeps z 0.6 when the move has a z part, which is a slide. The diagonal
            // move ends at (0.65, 0.65), the corner of the L. A move along row 3 stops at 0.65,
            // past the lone cell. A start inside (0, 3) is pushed out to 0.651.
            Vector3 result = locker.ResolveMove(new Vector3(fromX, 0f, fromZ), new Vector3(toX, 0f, toZ));

            Assert.Equal(x, result.x, 2);
            Assert.Equal(z, result.z, 2);
            // PathCells and EnumerateCells must yield the same cells in the same order.
            Assert.Equal(locker.PathCells(), new List<GridPoint>(locker.EnumerateCells()));
            locker.ClearBlocked();
            // After ClearBlocked, the same move reaches its target x unchanged.
            Assert.Equal(toX, locker.ResolveMove(new Vector3(fromX, 0f, fromZ), new Vector3(toX, 0f, toZ)).x);
        }

        [Theory]
        [InlineData(0f, 0f, 2f, 4f, 2f, 1f)]
        [InlineData(0f, 0f, 2f, 4f, 4f, 2f)]
        [InlineData(0f, 0f, 2f, 4f, 5f, float.NaN)]
        [InlineData(0f, 1f, 2f, 1f, 1f, float.NaN)]
        public void LineSegmentCrossesOnlyWithinItsEnds(float startX, float startZ, float endX, float endZ, float z, float x)
        {
            // On the segment (0, 0) to (2, 4), z 2 gives x 1 and the endpoint z 4 gives x 2, while
            // z 5 lies beyond the ends and gives NaN. A horizontal segment at z 1 also gives NaN.
            // ZAtX on the swapped coordinates must give the same answers.
            Assert.Equal(x, new GridLocker.LineSegment2D(startX, startZ, endX, endZ).XAtZ(z));
            Assert.Equal(x, new GridLocker.LineSegment2D(startZ, startX, endZ, endX).ZAtX(z));
        }

        [Fact]
        public void AGroundPickHitsTheWalkableColliderBehindWhatIsInFront()
        {
            PlayerLoop.Reset();
            // The camera at (0, 10, -10) looks along (0, -10, 10), so the centre of the 800 × 600
            // screen aims at the origin. The crate sits in front of the floor on that ray, and the
            // UI box sits nearer the camera.
            PlayerLoop.SetScreen(800, 600, 160f);
            GameObject camera = new GameObject("camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 10f, -10f);
            camera.transform.rotation = Quaternion.LookRotation(new Vector3(0f, -10f, 10f));
            GameObject level = new GameObject("level");
            level.tag = "Walkable";
            GameObject floor = new GameObject("floor");
            floor.transform.parent = level.transform;
            floor.layer = LayerMask.NameToLayer("Invisible");
            floor.AddComponent<BoxCollider>().size = new Vector3(20f, 0.2f, 20f);
            GameObject crate = new GameObject("crate");
            crate.transform.position = new Vector3(0f, 0.5f, 0f);
            crate.AddComponent<BoxCollider>();
            GameObject hud = new GameObject("hud");
            hud.layer = LayerMask.NameToLayer("UI");
            hud.transform.position = new Vector3(0f, 9f, -9f);
            hud.AddComponent<BoxCollider>();
            Vector2 centre = new Vector2(400f, 300f);
            bool anyInteract;

            // With the crate in front, the plain pick and a predicate that accepts nothing both
            // return null.
            Assert.Null(GroundPicker.PickWalkablePoint(centre));
            Assert.Null(GroundPicker.PickWalkablePoint(centre, t => false, out anyInteract));
            // A predicate that accepts the crate sets anyInteract, and the pick goes on to the
            // floor's top at y 0.1, since the box is 0.2 high and centred at 0. The UI box does
            // not stop it.
            Vector3? point = GroundPicker.PickWalkablePoint(centre, t => t.name == "crate", out anyInteract);
            Assert.True(anyInteract);
            Assert.Equal(0.1f, point.Value.y, 3);
            Assert.Equal(0f, point.Value.x, 3);
            Assert.Equal(point, GroundPicker.PickWalkablePoint(centre, true));
            // Once the crate is inactive, the plain pick reaches the floor.
            crate.SetActive(false);
            Assert.Equal(point, GroundPicker.PickWalkablePoint(centre));
        }

        [Theory]
        [InlineData(Side.Left, Side.Top, LightMode.Dusk, "LightMode.Dusk_name")]
        [InlineData(Side.Bottom, Side.Left, LightMode.Undefined, "LightMode.Unknown_name")]
        public void SidesTurnClockwiseAndLightModesNameTheirText(Side side, Side next, LightMode mode, string key)
        {
            // Sides turn clockwise: Left goes to Top and Bottom goes to Left. The name key for
            // Undefined uses "Unknown".
            Assert.Equal(next, side.GetNextSide());
            Assert.Equal(key, mode.GetLightModeNameKey());
        }
    }
}
