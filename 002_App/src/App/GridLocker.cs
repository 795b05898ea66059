/*
 * Constrains a move on the x–z plane against a set of blocked square cells. ResolveMove first
 * turns the straight move into the ordered list of cells it may touch. It then checks those cells
 * in travel order. For the first blocked cell the segment actually enters, FindBlockPoint stops
 * the move at that cell's face and slides the leftover motion along the face until another blocked
 * cell. CorrectTarget then pushes the result out of a blocked cell if it still lands in one. The
 * cell list stays readable through EnumerateCells and PathCells until the next ResolveMove
 * overwrites it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App {
    /// <summary>
    /// 使对象以格网约束的方式局限在一个平面上移动.
    /// </summary>
    public class GridLocker {
        /// <summary>
        /// 格网数据.
        /// </summary>
        private ChunkedGrid<bool> grid = new ChunkedGrid<bool>(10, new Dictionary<GridPoint, bool[,]>());

        /// <summary>
        /// 移动路径.
        /// </summary>
        private List<GridPoint> path = new List<GridPoint>();

        /// <summary>
        /// 获取移动路径.
        /// </summary>
        public IEnumerable<GridPoint> EnumerateCells() {
            // Iterates the live list lazily, so a ResolveMove call while this enumeration is still
            // being consumed changes the list under it, and the List enumerator then throws.
            foreach (GridPoint cell in path) {
                yield return cell;
            }
        }

        /// <summary>
        /// 清除格网.
        /// </summary>
        public void ClearBlocked() {
            this.grid.Clear();
        }

        /// <summary>
        /// 插入格网.
        /// </summary>
        public void BlockCell(GridPoint cell) {
            this.grid.SetCellAt(cell, true);
        }

        /// <summary>
        /// 获取移动路径.
        /// </summary>
        public List<GridPoint> PathCells() {
            // Hands out the internal list itself, not a copy. Its contents change on the next
            // ResolveMove, and edits by the caller change what EnumerateCells yields.
            return this.path;
        }

        /// <summary>
        /// 找出从当前点到目标点路径上最远的可移动点.
        /// </summary>
        public Vector3 ResolveMove(Vector3 from, Vector3 to) {
            float half = GridPathfinder.CellSize / 2f;

            // Rebuilt on every call, so the list describes only this move.
            this.path.Clear();

            float deltaX = to.x - from.x;
            float deltaZ = to.z - from.z;

            // Walking along the axis with the larger change keeps |slope| at most 1. Across one
            // cell width the other coordinate then shifts by at most one cell, so each step adds
            // one or two cells. A tie goes to the row branch below.
            if (Mathf.Abs(deltaX) > Mathf.Abs(deltaZ)) {
                int startColumn = Mathf.RoundToInt(from.x / GridPathfinder.CellSize);
                int endColumn = Mathf.RoundToInt(to.x / GridPathfinder.CellSize);

                // When start and end round to the same column the step is -1, and the loop still
                // runs once for that column.
                int step = startColumn >= endColumn ? -1 : 1;

                float baseX = startColumn * GridPathfinder.CellSize;
                float slope = (to.z - from.z) / (to.x - from.x);
                // baseZ is the line's z at the start column's centre x, the reference from which
                // every column's crossings are measured.
                float baseZ = from.z + slope * (baseX - from.x);

                for (int column = startColumn; step <= 0 ? column >= endColumn : column <= endColumn; column += step) {
                    // zIn and zOut are the line's z half a cell before and after the column centre
                    // in travel direction. Example with cell size 1, moving from (0.2, 0.1) to
                    // (3.1, 1.4): slope ≈ 0.448 and baseZ ≈ 0.010. Column 1 gives zIn ≈ 0.234 →
                    // row 0 and zOut ≈ 0.682 → row 1, so both (1,0) and (1,1) are added.
                    float zIn = baseZ + slope * (column * GridPathfinder.CellSize - baseX - half * step);
                    float zOut = baseZ + slope * (column * GridPathfinder.CellSize - baseX + half * step);

                    int rowIn = Mathf.RoundToInt(zIn / GridPathfinder.CellSize);
                    int rowOut = Mathf.RoundToInt(zOut / GridPathfinder.CellSize);

                    // Crossings span the full column width, even for the first and last columns,
                    // so the list can hold cells the segment itself never reaches.
                    this.path.Add(new GridPoint(column, rowIn));
                    if (rowOut != rowIn) {
                        this.path.Add(new GridPoint(column, rowOut));
                    }
                }
            } else {
                int startRow = Mathf.RoundToInt(from.z / GridPathfinder.CellSize);
                int endRow = Mathf.RoundToInt(to.z / GridPathfinder.CellSize);

                int step = startRow >= endRow ? -1 : 1;

                float baseZ = startRow * GridPathfinder.CellSize;
                float slope = (to.x - from.x) / (to.z - from.z);
                float baseX = from.x + slope * (baseZ - from.z);

                // Same walk with x and z swapped, going row by row.
                for (int row = startRow; step <= 0 ? row >= endRow : row <= endRow; row += step) {
                    float xIn = baseX + slope * (row * GridPathfinder.CellSize - baseZ - half * step);
                    float xOut = baseX + slope * (row * GridPathfinder.CellSize - baseZ + half * step);

                    int columnIn = Mathf.RoundToInt(xIn / GridPathfinder.CellSize);
                    int columnOut = Mathf.RoundToInt(xOut / GridPathfinder.CellSize);

                    this.path.Add(new GridPoint(columnIn, row));
                    if (columnOut != columnIn) {
                        this.path.Add(new GridPoint(columnOut, row));
                    }
                }
            }

            // Cells are tested in travel order, so the first blocked cell that yields a block
            // point is the nearest one on the way. A blocked cell added only through the
            // full-width rounding above gives null, and the scan moves on.
            Vector3? blockPoint = null;

            for (int index = 0, count = this.path.Count; index < count; index++) {
                GridPoint cell = this.path[index];
                if (this.grid.GetCellAt(cell)) {
                    blockPoint = this.FindBlockPoint(from, to, cell);
                    if (blockPoint.HasValue) {
                        break;
                    }
                }
            }

            if (blockPoint.HasValue) {
                return this.CorrectTarget(blockPoint.Value);
            }

            // Even with no hit, the end point goes through CorrectTarget so that it does not rest
            // inside a blocked cell.
            return this.CorrectTarget(to);
        }

        /// <summary>
        /// 在目标点所在格子不可用时, 修正目标点位置.
        /// </summary>
        private Vector3 CorrectTarget(Vector3 target) {
            float half = GridPathfinder.CellSize / 2f;

            // The target comes back unchanged when its cell is free or when all eight neighbours
            // are blocked.
            GridPoint cell = GridPathfinder.WorldToCell(target);
            if (this.grid.GetCellAt(cell)) {
                float epsilon = 0.001f;
                Vector3 center = GridPathfinder.CellToWorld(cell);

                bool found = false;
                float bestDistance = 0f;
                GridPoint bestDirection = new GridPoint();

                // For each free side neighbour, the cost is the distance from the target to the
                // shared edge along that axis. Example with centre x 0, half 0.5 and target x 0.3:
                // the +x edge costs 0.2 and the −x edge 0.8.
                for (int side = 0; side < 4; side++) {
                    GridPoint direction;
                    if (side == 0) {
                        direction = new GridPoint(-1, 0);
                    } else if (side == 1) {
                        direction = new GridPoint(1, 0);
                    } else if (side == 2) {
                        direction = new GridPoint(0, -1);
                    } else {
                        direction = new GridPoint(0, 1);
                    }

                    if (!this.grid.GetCellAt(cell + direction)) {
                        float distance = direction.Y != 0 ? Mathf.Abs(center.z + half * direction.Y - target.z) : Mathf.Abs(center.x + half * direction.X - target.x);
                        if (!found || distance < bestDistance) {
                            found = true;
                            bestDistance = distance;
                            bestDirection = direction;
                        }
                    }
                }

                // A corner is never closer than either edge meeting at it, and the test below
                // needs a strictly smaller distance. A diagonal neighbour therefore wins only when
                // both side neighbours next to it are blocked.
                bool diagonal = false;
                for (int corner = 0; corner < 4; corner++) {
                    GridPoint direction;
                    if (corner == 0) {
                        direction = new GridPoint(-1, -1);
                    } else if (corner == 1) {
                        direction = new GridPoint(-1, 1);
                    } else if (corner == 2) {
                        direction = new GridPoint(1, -1);
                    } else {
                        direction = new GridPoint(1, 1);
                    }

                    if (!this.grid.GetCellAt(cell + direction)) {
                        Vector3 offset = new Vector3(center.x + direction.X * half - target.x, 0f, center.z + direction.Y * half - target.z);
                        float distance = offset.magnitude;

                        if (!found || distance < bestDistance) {
                            found = true;
                            diagonal = true;
                            bestDistance = distance;
                            bestDirection = direction;
                        }
                    }
                }

                // A corner result sits just past the shared corner. An edge result moves the
                // target along one axis by its distance plus epsilon, so in the example above x
                // becomes 0.3 + 0.201 = 0.501, strictly beyond the edge rather than on it.
                if (found) {
                    if (diagonal) {
                        return center + new Vector3(bestDirection.X * (half + epsilon), 0f, bestDirection.Y * (half + epsilon));
                    } else {
                        return target + new Vector3(bestDirection.X * (bestDistance + epsilon), 0f, bestDirection.Y * (bestDistance + epsilon));
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// 寻找合适的阻挡点.
        /// </summary>
        private Vector3? FindBlockPoint(Vector3 from, Vector3 to, GridPoint cell) {
            Vector3 center = GridPathfinder.CellToWorld(cell);
            float half = GridPathfinder.CellSize / 2f;

            LineSegment2D line = new LineSegment2D(from.x, from.z, to.x, to.z);
            Vector3 move = to - from;
            Vector3? best = null;

            // Each side of the cell square is tested as a line at centre ± half. The open-interval
            // checks drop crossings outside the side and crossings exactly at a corner.
            for (int side = 0; side < 4; side++) {
                Vector3? hit = null;
                Vector3 normal;

                if (side == 0) {
                    normal = new Vector3(0f, 0f, 1f);

                    float crossX = line.XAtZ(center.z + half);
                    if (!float.IsNaN(crossX) && crossX > center.x - half && crossX < center.x + half) {
                        hit = new Vector3(crossX, 0f, center.z + half);
                    }
                } else if (side == 1) {
                    normal = new Vector3(0f, 0f, -1f);

                    float crossX = line.XAtZ(center.z - half);
                    if (!float.IsNaN(crossX) && crossX > center.x - half && crossX < center.x + half) {
                        hit = new Vector3(crossX, 0f, center.z - half);
                    }
                } else if (side == 2) {
                    normal = new Vector3(1f, 0f, 0f);

                    float crossZ = line.ZAtX(center.x + half);
                    if (!float.IsNaN(crossZ) && crossZ > center.z - half && crossZ < center.z + half) {
                        hit = new Vector3(center.x + half, 0f, crossZ);
                    }
                } else {
                    normal = new Vector3(-1f, 0f, 0f);

                    float crossZ = line.ZAtX(center.x - half);
                    if (!float.IsNaN(crossZ) && crossZ > center.z - half && crossZ < center.z + half) {
                        hit = new Vector3(center.x - half, 0f, crossZ);
                    }
                }

                // Only a side whose outward normal faces against the move is a way in. Among those
                // sides, the hit with the smallest projection on the move is the earliest along
                // it.
                if (hit.HasValue && Vector3.Dot(normal, move) < 0f) {
                    if (!best.HasValue || Vector3.Dot(move, hit.Value - from) < Vector3.Dot(move, best.Value - from)) {
                        Vector3 remaining = to - hit.Value;
                        // The tangent is the normal turned a quarter turn, so it runs along the
                        // side, and slide is the leftover motion's part along it. Example: normal
                        // +z gives tangent (−1, 0), and a leftover of (2, 0, −3) gives slide −2,
                        // which moves the hit 2 in +x.
                        GridPoint tangent = new GridPoint(-Mathf.RoundToInt(normal.z), Mathf.RoundToInt(normal.x));
                        float slide = tangent.X * remaining.x + tangent.Y * remaining.z;

                        Vector3 slideTarget = hit.Value + new Vector3(tangent.X * slide, 0f, tangent.Y * slide);

                        // Offsetting by half a cell along the normal moves from the face into the
                        // middle of the neighbouring row or column outside the cell, which is the
                        // lane the slide follows.
                        GridPoint startCell = GridPathfinder.WorldToCell(hit.Value + new Vector3(normal.x * half, 0f, normal.z * half));
                        GridPoint endCell = GridPathfinder.WorldToCell(slideTarget + new Vector3(normal.x * half, 0f, normal.z * half));

                        // Walks that outside lane toward the slide target and clamps it to the
                        // near edge of the first blocked cell. Example with cell size 1 moving +x:
                        // a blocked column 4 stops x at 3.5.
                        if (tangent.Y == 0) {
                            int step = startCell.X >= endCell.X ? -1 : 1;
                            for (int column = startCell.X; step <= 0 ? column >= endCell.X : column <= endCell.X; column += step) {
                                if (this.grid.GetCellAt(new GridPoint(column, startCell.Y))) {
                                    slideTarget.x = column * GridPathfinder.CellSize - step * half;
                                    break;
                                }
                            }
                        } else {
                            int step = startCell.Y >= endCell.Y ? -1 : 1;
                            for (int row = startCell.Y; step <= 0 ? row >= endCell.Y : row <= endCell.Y; row += step) {
                                if (this.grid.GetCellAt(new GridPoint(startCell.X, row))) {
                                    slideTarget.z = row * GridPathfinder.CellSize - step * half;
                                    break;
                                }
                            }
                        }

                        best = slideTarget;
                    }
                }
            }

            if (best.HasValue) {
                best = GridPathfinder.ProjectToSurface(best.Value);
            }

            return best;
        }

        /// <summary>
        /// 直线.
        /// </summary>
        public struct LineSegment2D {
            /// <summary>
            /// Plane coordinates of the two endpoints; FindBlockPoint fills them from the x and z
            /// of the move.
            /// </summary>
            public float StartX;
            public float StartZ;
            public float EndX;
            public float EndZ;

            public LineSegment2D(float startX, float startZ, float endX, float endZ) {
                this.StartX = startX;
                this.StartZ = startZ;
                this.EndX = endX;
                this.EndZ = endZ;
            }

            /// <summary>
            /// 求y=z的交点x.
            /// </summary>
            public float XAtZ(float z) {
                float result = float.NaN;

                // NaN is the no-crossing value FindBlockPoint tests for. Example: segment
                // (0,0)–(4,2) at z 1 gives x = 0 + 1·4/2 = 2.
                if ((this.StartZ <= z && this.EndZ >= z) || (this.StartZ >= z && this.EndZ <= z)) {
                    result = this.StartX + (z - this.StartZ) * (this.EndX - this.StartX) / (this.EndZ - this.StartZ);
                }

                return result;
            }

            /// <summary>
            /// 求x=x的交点y.
            /// </summary>
            public float ZAtX(float x) {
                float result = float.NaN;

                // As in XAtZ, NaN means no crossing, including a segment that runs along x.
                if ((this.StartX <= x && this.EndX >= x) || (this.StartX >= x && this.EndX <= x)) {
                    result = this.StartZ + (x - this.StartX) * (this.EndZ - this.StartZ) / (this.EndX - this.StartX);
                }

                return result;
            }
        }
    }
}
