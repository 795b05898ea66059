/*
 * Static grid service over a loaded cover map: it converts between world positions and cells of
 * CellSize units, answers cell queries, keeps camera-blocked cells in a locker and finds
 * 4-neighbour A* paths. Loading replaces the map, then recomputes the height bounds from the new
 * cells, then rebuilds the blocked cells from CameraMoveObstacle objects in the scene. All state
 * is static and shared by every caller, and the parameterless constructor holds nothing. FindPath
 * returns world points that CutCorners can then reshape around listed corner cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using UnityEngine;

namespace App
{
	public class GridPathfinder
	{
		/// <summary>
		/// World units per cell edge; cell (c, r) maps to world (c * CellSize, r * CellSize), and
		/// world points round to the nearest cell, so cell 2 is centred at x 2.6. Changing it after
		/// a load shifts every conversion and leaves the stored bounds stale until the next load.
		/// </summary>
		public static float CellSize = 1.3f;

		/// <summary>
		/// World-unit bounding box of cells with height, set by ComputeBounds; it may be narrower
		/// than the map range from MinWorldX and its siblings, and stays at zero until a map is
		/// loaded.
		/// </summary>
		private static float minX,
							 minZ,
							 maxX,
							 maxZ;

		/// <summary>
		/// Holds the cells blocked by camera obstacles; ResolveMove delegates to it.
		/// </summary>
		private static GridLocker locker = new GridLocker();

		/// <summary>
		/// Current map, read by every cell query; each load replaces it with a fresh instance
		/// instead of loading into the old one.
		/// </summary>
		private static CoverMap coverMap = new CoverMap();

		public GridPathfinder()
		{

		}

		public static void LoadFromAsset(TextAsset asset)
		{
			GridPathfinder.coverMap = new CoverMap();
			GridPathfinder.coverMap.LoadFromBytes(asset.bytes);
			// Bounds must follow the load, since ComputeBounds scans whatever map is current.
			GridPathfinder.ComputeBounds();
			GridPathfinder.BuildCameraObstacles();
		}

		/// <summary>
		/// Same sequence as LoadFromAsset, for callers that already hold the raw bytes.
		/// </summary>
		public static void LoadFromBytes(byte[] bytes)
		{
			GridPathfinder.coverMap = new CoverMap();
			GridPathfinder.coverMap.LoadFromBytes(bytes);
			GridPathfinder.ComputeBounds();
			GridPathfinder.BuildCameraObstacles();
		}

		public static float MinX()
		{
			return GridPathfinder.minX;
		}

		private static void SetMinX(float value)
		{
			GridPathfinder.minX = value;
		}

		public static float MaxX()
		{
			return GridPathfinder.maxX;
		}

		private static void SetMaxX(float value)
		{
			GridPathfinder.maxX = value;
		}

		public static float MinZ()
		{
			return GridPathfinder.minZ;
		}

		private static void SetMinZ(float value)
		{
			GridPathfinder.minZ = value;
		}

		public static float MaxZ()
		{
			return GridPathfinder.maxZ;
		}

		private static void SetMaxZ(float value)
		{
			GridPathfinder.maxZ = value;
		}

		/// <summary>
		/// Scans the map's whole cell range, keeps the smallest rectangle holding every cell with
		/// height, then scales it to world units. Example: height cells only in columns 2 to 5 give
		/// MinX 2.6 and MaxX 6.5. If no cell has height, found stays false and all four bounds
		/// become 0.
		/// </summary>
		private static void ComputeBounds()
		{
			bool found = false;
			int minColumn = 0, maxColumn = 0, minRow = 0, maxRow = 0;
			for (int i = GridPathfinder.MinColumn(); i <= GridPathfinder.MaxColumn(); i++)
			{
				for (int j = GridPathfinder.MinRow(); j <= GridPathfinder.MaxRow(); j++)
				{
					if (GridPathfinder.GetCell(i, j).hasHeight)
					{
						if (!found)
						{
							found = true;
							minColumn = i;
							maxColumn = i;
							minRow = j;
							maxRow = j;
						}
						else
						{
							if (i < minColumn)
							{
								minColumn = i;
							}
							if (i > maxColumn)
							{
								maxColumn = i;
							}
							if (j < minRow)
							{
								minRow = j;
							}
							if (j > maxRow)
							{
								maxRow = j;
							}
						}
					}
				}
			}
			GridPathfinder.SetMinX((float)minColumn * GridPathfinder.CellSize);
			GridPathfinder.SetMaxX((float)maxColumn * GridPathfinder.CellSize);
			GridPathfinder.SetMinZ((float)minRow * GridPathfinder.CellSize);
			GridPathfinder.SetMaxZ((float)maxRow * GridPathfinder.CellSize);
		}

		/// <summary>
		/// Blocks every cell under the XZ footprint of each CameraMoveObstacle in the scene, taking
		/// the object's position as the centre and its localScale x and z as width and depth;
		/// ClearBlocked runs first to drop the cells of a previous load.
		/// </summary>
		private static void BuildCameraObstacles()
		{
			GridPathfinder.locker.ClearBlocked();
			foreach (CameraMoveObstacle cameraMoveObstacle in UnityEngine.Object.FindObjectsOfType<CameraMoveObstacle>())
			{
				// Edges round to the nearest cell and the range is inclusive: position x 2.6 with
				// scale x 2.6 gives edges 1.3 and 3.9, so columns 1 through 3.
				int fromColumn = Mathf.RoundToInt((cameraMoveObstacle.transform.position.x - cameraMoveObstacle.transform.localScale.x * 0.5f) / GridPathfinder.CellSize);
				int toColumn = Mathf.RoundToInt((cameraMoveObstacle.transform.position.x + cameraMoveObstacle.transform.localScale.x * 0.5f) / GridPathfinder.CellSize);
				int fromRow = Mathf.RoundToInt((cameraMoveObstacle.transform.position.z - cameraMoveObstacle.transform.localScale.z * 0.5f) / GridPathfinder.CellSize);
				int toRow = Mathf.RoundToInt((cameraMoveObstacle.transform.position.z + cameraMoveObstacle.transform.localScale.z * 0.5f) / GridPathfinder.CellSize);
				for (int i = fromColumn; i <= toColumn; i++)
				{
					for (int j = fromRow; j <= toRow; j++)
					{
						GridPathfinder.locker.BlockCell(new GridPoint(i, j));
					}
				}
			}
		}

		public static Vector3 ResolveMove(Vector3 from, Vector3 to)
		{
			return GridPathfinder.locker.ResolveMove(from, to);
		}

		/// <summary>
		/// Yields only cells that have cover, walking row by row over the map's cell bounds.
		/// </summary>
		public static IEnumerable<CoverCell> Cells()
		{
			int i = GridPathfinder.MinRow();
			while (i <= GridPathfinder.MaxRow())
			{
				int j = GridPathfinder.MinColumn();
				while (j <= GridPathfinder.MaxColumn())
				{
					CoverCell cell = GridPathfinder.GetCell(j, i);
					if (cell.hasCover)
					{
						yield return cell;
					}
					j++;
				}
				i++;
			}
			yield break;
		}

		/// <summary>
		/// Writes the requested coordinates into the returned cell's position, so callers such as
		/// Cells and SnapToGround can read back where it sits.
		/// </summary>
		public static CoverCell GetCell(int column, int row)
		{
			CoverCell cell = GridPathfinder.coverMap.GetCell(column, row);
			cell.position = new GridPoint(column, row);
			return cell;
		}

		public static CoverCell GetCell(GridPoint point)
		{
			CoverCell cell = GridPathfinder.coverMap.GetCell(point.X, point.Y);
			cell.position = point;
			return cell;
		}

		public static CoverCell GetCell(Vector3 position)
		{
			return GridPathfinder.GetCell(GridPathfinder.WorldToCell(position));
		}

		/// <summary>
		/// Two cells count as one region when they share the same elevation and it is above zero.
		/// Elevations 3 and 3 match, while 0 and 0 do not, so FindPath returns null for any start
		/// with zero or negative elevation.
		/// </summary>
		public static bool SameRegion(GridPoint from, GridPoint to)
		{
			CoverCell cell = GridPathfinder.coverMap.GetCell(from.X, from.Y);
			int elevation = cell.elevation;
			return elevation > 0 && elevation == GridPathfinder.coverMap.GetCell(to.X, to.Y).elevation;
		}

		public static GridCell GetCellInfo(GridPoint point)
		{
			return GridPathfinder.coverMap.GetCoverAt(point);
		}

		public static int MinColumn()
		{
			return GridPathfinder.coverMap.MinX;
		}

		public static int MinRow()
		{
			return GridPathfinder.coverMap.MinZ;
		}

		public static int MaxColumn()
		{
			return GridPathfinder.coverMap.MaxX;
		}

		public static int MaxRow()
		{
			return GridPathfinder.coverMap.MaxZ;
		}

		/// <summary>
		/// Full map range in world units, unlike MinX and its siblings, which cover only the cells
		/// with height.
		/// </summary>
		public static float MinWorldX()
		{
			return (float)GridPathfinder.coverMap.MinX * GridPathfinder.CellSize;
		}

		public static float MaxWorldX()
		{
			return (float)GridPathfinder.coverMap.MaxX * GridPathfinder.CellSize;
		}

		public static float MinWorldZ()
		{
			return (float)GridPathfinder.coverMap.MinZ * GridPathfinder.CellSize;
		}

		public static float MaxWorldZ()
		{
			return (float)GridPathfinder.coverMap.MaxZ * GridPathfinder.CellSize;
		}

		/// <summary>
		/// Rounds x and z to the nearest cell centre and keeps y; x 2.0 becomes 2.0 / 1.3 ≈ 1.54,
		/// rounds to 2, giving 2.6.
		/// </summary>
		public static Vector3 Snap(Vector3 position)
		{
			return new Vector3((float)Mathf.RoundToInt(position.x / GridPathfinder.CellSize) * GridPathfinder.CellSize, position.y, (float)Mathf.RoundToInt(position.z / GridPathfinder.CellSize) * GridPathfinder.CellSize);
		}

		/// <summary>
		/// Moves to the centre of the nearest cell; y becomes the cell height only when the cell
		/// has cover, otherwise the input y stays.
		/// </summary>
		public static Vector3 SnapToGround(Vector3 position)
		{
			CoverCell cell = GridPathfinder.GetCell(GridPathfinder.WorldToCell(position));
			return new Vector3((float)cell.position.X * GridPathfinder.CellSize, (float)((!cell.hasCover) ? position.y : cell.height), (float)cell.position.Y * GridPathfinder.CellSize);
		}

		/// <summary>
		/// Y is read from the cell's height; the overload below takes y from the caller instead.
		/// </summary>
		public static Vector3 CellToWorld(GridPoint point)
		{
			return new Vector3((float)point.X * GridPathfinder.CellSize, GridPathfinder.GetCell(point).height, (float)point.Y * GridPathfinder.CellSize);
		}

		public static Vector3 CellToWorld(GridPoint point, float y)
		{
			return new Vector3((float)point.X * GridPathfinder.CellSize, y, (float)point.Y * GridPathfinder.CellSize);
		}

		public static GridPoint WorldToCell(Vector3 position)
		{
			return new GridPoint(Mathf.RoundToInt(position.x / GridPathfinder.CellSize), Mathf.RoundToInt(position.z / GridPathfinder.CellSize));
		}

		public static Vector2 CellToVector2(GridPoint point)
		{
			return new Vector2((float)point.X * GridPathfinder.CellSize, (float)point.Y * GridPathfinder.CellSize);
		}

		/// <summary>
		/// Unlike SnapToGround, x and z stay unrounded. Only y is replaced, and only when the
		/// nearest cell has height, which the out flag reports.
		/// </summary>
		public static Vector3 ProjectToSurface(Vector3 position)
		{
			bool projected;
			return GridPathfinder.ProjectToSurface(position, out projected);
		}

		public static Vector3 ProjectToSurface(Vector3 position, out bool projected)
		{
			projected = false;
			CoverCell cell = GridPathfinder.GetCell(GridPathfinder.WorldToCell(position));
			if (cell.hasHeight)
			{
				projected = true;
				return new Vector3(position.x, cell.height, position.z);
			}
			return position;
		}

		/// <summary>
		/// Rebuilds a path so that interior waypoints on corner cells become points on that cell's
		/// edges. The first and last points, points off corner cells, points reached by a
		/// non-cardinal step and turns matching none of the three handled cases are kept as they
		/// are.
		/// </summary>
		public static List<Vector3> CutCorners(List<Vector3> path, IEnumerable<GridPoint> corners)
		{
			// Corners are copied into a set, so each waypoint lookup is a hash check instead of a
			// scan.
			HashSet<GridPoint> cornerSet = new HashSet<GridPoint>();
			foreach (GridPoint item in corners)
			{
				cornerSet.Add(item);
			}
			List<Vector3> list = new List<Vector3>();
			for (int j = 0; j < path.Count; j++)
			{
				Vector3 point = path[j];
				GridPoint cell = GridPathfinder.WorldToCell(point);
				if (cornerSet.Contains(cell) && j > 0 && j < path.Count - 1)
				{
					GridPoint previous = GridPathfinder.WorldToCell(path[j - 1]);
					GridPoint next = GridPathfinder.WorldToCell(path[j + 1]);
					// Incoming step direction; Rotate expresses the outgoing step relative to it,
					// and the result selects one of the three cases below.
					GridDirection direction = new GridDirection(cell - previous);
					if (direction.IsCardinal())
					{
						GridPoint turn = direction.Rotate(next - cell);
						GridPoint toPrevious = previous - cell;
						GridPoint toNext = next - cell;
						// Half a cell, 0.65 units at the default size; entry and exit points sit
						// this far from the corner cell's centre, toward the previous and next
						// cells. With the previous cell at (1, 0) and the corner at (2, 0), the
						// entry lands at x 1.95.
						float half = GridPathfinder.CellSize * 0.5f;
						if (object.Equals(turn, new GridPoint(0, -1)))
						{
							Vector3 entry = point + new Vector3((float)toPrevious.X, 0f, (float)toPrevious.Y) * half;
							// The entry is dropped when it lies within 0.05 units (squared 0.0025)
							// of the last emitted point in XZ. This avoids a duplicate when the
							// previous corner's exit sits on the same shared edge.
							if (list.Count == 0 || GridPathfinder.SqrDistanceXZ(list[list.Count - 1], entry) > 0.0025000002f)
							{
								list.Add(entry);
							}
							list.Add(point + new Vector3((float)toNext.X, 0f, (float)toNext.Y) * half);
							continue;
						}
						if (object.Equals(turn, new GridPoint(1, 0)))
						{
							Vector3 entry = point + new Vector3((float)toPrevious.X, 0f, (float)toPrevious.Y) * half;
							if (list.Count == 0 || GridPathfinder.SqrDistanceXZ(list[list.Count - 1], entry) > 0.0025000002f)
							{
								list.Add(entry);
							}
							// For this turn, two extra points go half a cell toward the side given
							// by RotateInverse. They are spread 0.35 of half a cell, about 0.23
							// units, before and after the centre along the exit direction, and
							// come before the usual exit point.
							GridPoint side = direction.RotateInverse(new GridPoint(0, -1));
							list.Add(point + new Vector3((float)side.X, 0f, (float)side.Y) * half - new Vector3((float)toNext.X, 0f, (float)toNext.Y) * half * 0.35f);
							list.Add(point + new Vector3((float)side.X, 0f, (float)side.Y) * half + new Vector3((float)toNext.X, 0f, (float)toNext.Y) * half * 0.35f);
							list.Add(point + new Vector3((float)toNext.X, 0f, (float)toNext.Y) * half);
							continue;
						}
						if (object.Equals(turn, new GridPoint(0, 1)))
						{
							Vector3 entry = point + new Vector3((float)toPrevious.X, 0f, (float)toPrevious.Y) * half;
							if (list.Count == 0 || GridPathfinder.SqrDistanceXZ(list[list.Count - 1], entry) > 0.0025000002f)
							{
								list.Add(entry);
							}
							list.Add(point + new Vector3((float)toNext.X, 0f, (float)toNext.Y) * half);
							continue;
						}
					}
				}
				// Reached when no corner rule applied, so the waypoint is kept unchanged.
				list.Add(point);
			}
			return list;
		}

		/// <summary>
		/// Ignores height, so points on one cell at different y still count as close.
		/// </summary>
		private static float SqrDistanceXZ(Vector3 from, Vector3 to)
		{
			Vector3 vector = to - from;
			return vector.x * vector.x + vector.z * vector.z;
		}

		/// <summary>
		/// Measures between snapped cell centres in XZ, so (0, 0, 0) to (2, 0, 0) gives 2.6 rather
		/// than 2.
		/// </summary>
		public static float Distance(Vector3 from, Vector3 to)
		{
			Vector3 vector = GridPathfinder.Snap(to) - GridPathfinder.Snap(from);
			return Mathf.Sqrt(vector.x * vector.x + vector.z * vector.z);
		}

		/// <summary>
		/// Straight-line distance in world units; cells (0, 0) and (3, 4) are 5 cells apart, which
		/// is 6.5 units.
		/// </summary>
		public static float CellDistance(GridPoint from, GridPoint to)
		{
			Vector3 vector = new Vector3((float)((to.X - from.X) * GridPathfinder.CellSize), 0f, (float)((to.Y - from.Y) * GridPathfinder.CellSize));
			return Mathf.Sqrt(vector.x * vector.x + vector.z * vector.z);
		}

		/// <summary>
		/// Tries 20 random cells first, then falls back to a full scan. Returns the fallback only
		/// when no cell has height and passes the predicate.
		/// </summary>
		public static GridPoint FindRandomCell(Func<GridPoint, bool> predicate, GridPoint fallback)
		{
			// Random probes may repeat a cell; each one must have height and pass the predicate.
			for (int j = 0; j < 20; j++)
			{
				// The +1 matters because the upper bound is treated as exclusive, as in the list
				// index pick below, so the last column and row can be drawn.
				int column = RandomSource.NextIntInRange(GridPathfinder.MinColumn(), GridPathfinder.MaxColumn() + 1);
				int row = RandomSource.NextIntInRange(GridPathfinder.MinRow(), GridPathfinder.MaxRow() + 1);
				GridPoint point = new GridPoint(column, row);
				CoverCell cell = GridPathfinder.GetCell(point);
				if (cell.hasHeight && predicate(point))
				{
					return point;
				}
			}
			int minColumn = GridPathfinder.MinColumn();
			int minRow = GridPathfinder.MinRow();
			int maxColumn = GridPathfinder.MaxColumn();
			int maxRow = GridPathfinder.MaxRow();
			// The full scan collects every qualifying cell and picks one uniformly, calling the
			// predicate once per cell with height.
			List<GridPoint> list = new List<GridPoint>();
			for (int k = minColumn; k <= maxColumn; k++)
			{
				for (int l = minRow; l <= maxRow; l++)
				{
					GridPoint point = new GridPoint(k, l);
					if (GridPathfinder.GetCell(point).hasHeight && predicate(point))
					{
						list.Add(point);
					}
				}
			}
			if (list.Count > 0)
			{
				return list[RandomSource.NextIntInRange(0, list.Count)];
			}
			return fallback;
		}

		/// <summary>
		/// A* over the 4-neighbour grid, with unit step cost and the Euclidean cell distance to the
		/// goal as heuristic. It returns world points from start to goal inclusive, with heights
		/// taken from the cells, or null when the cells lie in different regions or no path is
		/// found. With allowPartial, a failed search returns the path to the expanded cell with the
		/// smallest heuristic. filter can veto any neighbour; the start itself is never checked
		/// against it.
		/// </summary>
		public static List<Vector3> FindPath(GridPoint start, GridPoint goal, Predicate<GridPoint> filter = null, bool allowPartial = false)
		{
			if (!GridPathfinder.SameRegion(start, goal))
			{
				return null;
			}
			Dictionary<GridPoint, GridPathfinder.PathNode> open = new Dictionary<GridPoint, GridPathfinder.PathNode>();
			Dictionary<GridPoint, GridPathfinder.PathNode> closed = new Dictionary<GridPoint, GridPathfinder.PathNode>();
			open.Add(start, new GridPathfinder.PathNode
			{
				Heuristic = GridPoint.EuclideanDistance(start, goal),
				Cell = start
			});
			// The search stops as soon as the goal is placed in the open set, not when it is
			// expanded. If start equals goal, the loop never runs and a one-point path is
			// returned.
			while (open.Count > 0 && !open.ContainsKey(goal))
			{
				// The open set is a dictionary, so the cheapest node is found by a linear scan
				// each round; ties keep the first node met in enumeration order.
				float bestCost = 0f;
				bool first = true;
				KeyValuePair<GridPoint, GridPathfinder.PathNode> best = default(KeyValuePair<GridPoint, GridPathfinder.PathNode>);
				foreach (KeyValuePair<GridPoint, GridPathfinder.PathNode> current in open)
				{
					if (first || current.Value.TotalCost() < bestCost)
					{
						first = false;
						bestCost = current.Value.TotalCost();
						best = current;
					}
				}
				open.Remove(best.Key);
				closed.Add(best.Key, best.Value);
				CoverCell cell = GridPathfinder.GetCell(best.Key);
				foreach (GridPoint offset in CoverCell.CardinalOffsets)
				{
					// A step along offset is taken only when HasWallUnchecked returns true for it.
					if (cell.HasWallUnchecked(offset))
					{
						GridPoint neighbour = best.Key + offset;
						if (!closed.ContainsKey(neighbour) && (filter == null || filter(neighbour)))
						{
							GridPathfinder.PathNode node;
							open.TryGetValue(neighbour, out node);
							float cost = best.Value.CostSoFar + 1f;
							float heuristic = GridPoint.EuclideanDistance(neighbour, goal);
							// A node is added, or an open one re-parented, only when the route
							// through the current cell lowers its total; closed cells are never
							// reopened.
							if (node == null || node.TotalCost() > cost + heuristic)
							{
								if (node == null)
								{
									node = new GridPathfinder.PathNode();
									open.Add(neighbour, node);
								}
								node.Parent = best.Value;
								node.Cell = neighbour;
								node.CostSoFar = cost;
								node.Heuristic = heuristic;
							}
						}
					}
				}
			}
			GridPathfinder.PathNode end = null;
			if (open.ContainsKey(goal))
			{
				end = open[goal];
			}
			else if (allowPartial && closed.Count > 0)
			{
				// Picks the expanded cell closest to the goal by heuristic. The start is in closed
				// at this point, since the first round expands it.
				float bestHeuristic = 0f;
				bool first = true;
				GridPathfinder.PathNode closest = null;
				foreach (KeyValuePair<GridPoint, GridPathfinder.PathNode> current in closed)
				{
					if (first || current.Value.Heuristic < bestHeuristic)
					{
						first = false;
						bestHeuristic = current.Value.Heuristic;
						closest = current.Value;
					}
				}
				end = closest;
			}
			if (end != null)
			{
				List<Vector3> list = new List<Vector3>();
				// Walks Parent links from the end back to the start, then reverses the list.
				while (end != null)
				{
					list.Add(GridPathfinder.CellToWorld(end.Cell));
					end = end.Parent;
				}
				list.Reverse();
				if (list.Count > 0)
				{
					return list;
				}
				return null;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Search node: CostSoFar counts steps from the start, Heuristic estimates the rest, and
		/// Parent links back toward the start.
		/// </summary>
		private class PathNode
		{
			public float CostSoFar, Heuristic;

			public GridPoint Cell;

			public GridPathfinder.PathNode Parent;

			public PathNode()
			{
			}

			public float TotalCost()
			{
				return this.CostSoFar + this.Heuristic;
			}
		}
	}
}
