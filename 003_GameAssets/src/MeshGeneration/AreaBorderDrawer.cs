/*
 * Builds a flat outline mesh around a set of grid cells, drawn in one of several area styles.
 * BorderBuilder merges any number of cell groups and passes the merged set to its own
 * AreaBorderDrawer, which rebuilds the whole mesh on every call. For each cell in the set, and
 * each empty cell inside the set's bounding box, AddCellQuads reads the eight neighbours and calls
 * AddCorner once per quarter of the cell. AddCorner then adds a corner piece, an edge strip or
 * nothing, all at one shared height. CreateMesh replaces the previous border GameObject, and
 * SetCastleOwnership swaps the material on that built object.
 */
using System;
using System.Collections.Generic;
using App;
using Core;
using Game;
using GridCell = App.GridPoint;
using UnityEngine;

namespace MeshGeneration
{
	public class AreaBorderDrawer
	{
		/// <summary>
		/// Keeps a list of cell groups and redraws their union. Groups are held by reference, so
		/// later edits to a set appear on the next Build.
		/// </summary>
		public class BorderBuilder
		{
			private AreaBorderDrawer drawer;

			/// <summary>
			/// The duplicate check and removal compare HashSet instances by reference, because
			/// HashSet does not override Equals. Two equal but separate sets are therefore kept as
			/// two groups.
			/// </summary>
			private readonly List<HashSet<GridCell>> cellGroups = new List<HashSet<GridCell>>();

			/// <summary>
			/// Reused between builds and cleared first, so cells from removed groups drop out; a
			/// cell that sits in several groups counts once.
			/// </summary>
			private readonly HashSet<GridCell> mergedCells = new HashSet<GridCell>();

			public BorderBuilder(Type type)
			{
				drawer = new AreaBorderDrawer(type);
			}

			/// <summary>
			/// Returns the builder so calls can be chained; nothing is drawn until Build.
			/// </summary>
			public BorderBuilder AddCellGroup(HashSet<GridCell> cells)
			{
				if (!cellGroups.Contains(cells))
				{
					cellGroups.Add(cells);
				}
				return this;
			}

			public BorderBuilder RemoveCellGroup(HashSet<GridCell> cells)
			{
				cellGroups.Remove(cells);
				return this;
			}

			public void Build()
			{
				mergedCells.Clear();
				foreach (HashSet<GridCell> group in cellGroups)
				{
					foreach (GridCell cell in group)
					{
						mergedCells.Add(cell);
					}
				}
				// An empty union makes BuildBorder destroy any existing border rather than build
				// an empty mesh.
				drawer.BuildBorder(mergedCells);
			}

			/// <summary>
			/// After this the builder has no drawer, so Build must not be called again.
			/// </summary>
			public void ReleaseBorder()
			{
				drawer.ClearBorder();
				drawer = null;
			}
		}

		public enum Type
		{
			LeapfrogGrenade,
			KingOfTheCastle,
			SupportFireArea,
			ActivationArea,
			ShotArea,
			MoveArea,
			FireExtinguisher
		}

		/// <summary>
		/// Offset of 1/256 texture units. It is added to the corner UVs and to the v of edge UVs,
		/// and subtracted from the u of edge UVs.
		/// </summary>
		private const float UvPadding = 1f / 256f;

		private Material borderMaterial;

		private readonly Type borderType;

		private GameObject borderObject;

		/// <summary>
		/// Set by BuildBorder to the highest reported height among the cells and used for every
		/// vertex, so the whole outline is flat.
		/// </summary>
		private float borderHeight;

		/// <summary>
		/// Every Type value has a material here; KingOfTheCastle starts with the blue-red material
		/// that SetCastleOwnership may replace.
		/// </summary>
		public AreaBorderDrawer(Type type)
		{
			borderType = type;
			switch (type)
			{
			case Type.LeapfrogGrenade:
				borderMaterial = BundleLoader.Load<Material>("Materials/borders/LeapfrogGrenade");
				break;
			case Type.SupportFireArea:
				borderMaterial = BundleLoader.Load<Material>("Materials/borders/SupportFireArea");
				break;
			case Type.KingOfTheCastle:
				borderMaterial = BundleLoader.Load<Material>("Materials/borders/KingOfTheCastle_BlueRed");
				break;
			case Type.ActivationArea:
				borderMaterial = BundleLoader.Load<Material>("Materials/borders/ActivationArea");
				break;
			case Type.ShotArea:
				borderMaterial = BundleLoader.Load<Material>("Materials/borders/ShotArea");
				break;
			case Type.MoveArea:
				borderMaterial = BundleLoader.Load<Material>("Materials/borders/MoveArea");
				break;
			case Type.FireExtinguisher:
				borderMaterial = BundleLoader.Load<Material>("Materials/borders/FireExtinguisherArea");
				break;
			}
		}

		public void ClearBorder()
		{
			GameObjectUtils.DestroyObject(borderObject);
		}

		public void BuildBorder(HashSet<GridCell> cells)
		{
			// Null or empty input removes the current border and leaves borderHeight unchanged.
			if (cells == null || cells.Count == 0)
			{
				GameObjectUtils.DestroyObject(borderObject);
				return;
			}
			List<Vector3> positions = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> triangles = new List<int>();
			bool isFirstCell = true;
			int minX = 0;
			int maxX = 0;
			int minY = 0;
			int maxY = 0;
			// If no cell reports a height, the border stays at 0.
			borderHeight = 0f;
			bool heightFound = false;
			foreach (GridCell cell in cells)
			{
				CoverCell coverCell = GridPathfinder.GetCell(cell);
				if (coverCell.hasHeight && (!heightFound || coverCell.height > borderHeight))
				{
					borderHeight = coverCell.height;
					heightFound = true;
				}
			}
			foreach (GridCell cell in cells)
			{
				if (isFirstCell)
				{
					isFirstCell = false;
					minX = cell.X;
					maxX = cell.X;
					minY = cell.Y;
					maxY = cell.Y;
				}
				// The else-if is enough because min never exceeds max, so no coordinate can be
				// both below the minimum and above the maximum.
				if (minX > cell.X)
				{
					minX = cell.X;
				}
				else if (maxX < cell.X)
				{
					maxX = cell.X;
				}
				if (minY > cell.Y)
				{
					minY = cell.Y;
				}
				else if (maxY < cell.Y)
				{
					maxY = cell.Y;
				}
				// Cells inside the set supply outer corners and straight edges.
				AddCellQuads(cells, positions, uvs, triangles, cell, true);
			}
			// An empty cell with two orthogonal set neighbours always lies inside this box, so
			// scanning the box finds every inner corner.
			for (int x = minX; x <= maxX; x++)
			{
				for (int y = minY; y <= maxY; y++)
				{
					GridCell cell = new GridCell(x, y);
					if (!cells.Contains(cell))
					{
						AddCellQuads(cells, positions, uvs, triangles, cell, false);
					}
				}
			}
			CreateMesh(positions.ToArray(), uvs.ToArray(), triangles.ToArray());
		}

		/// <summary>
		/// Neighbour names follow the code's own convention: left is +X, right is -X, up is +Y,
		/// down is -Y. Each AddCorner call gets the neighbour ring shifted by two places plus a
		/// different matrix, so one case table covers all four quarters of the cell.
		/// </summary>
		private void AddCellQuads(HashSet<GridCell> cells, List<Vector3> positions, List<Vector2> uvs, List<int> triangles, GridCell position, bool inSet)
		{
			bool left = cells.Contains(position + new GridCell(1, 0));
			bool upLeft = cells.Contains(position + new GridCell(1, 1));
			bool up = cells.Contains(position + new GridCell(0, 1));
			bool upRight = cells.Contains(position + new GridCell(-1, 1));
			bool right = cells.Contains(position + new GridCell(-1, 0));
			bool downRight = cells.Contains(position + new GridCell(-1, -1));
			bool down = cells.Contains(position + new GridCell(0, -1));
			bool downLeft = cells.Contains(position + new GridCell(1, -1));
			AddCorner(positions, uvs, triangles, position, inSet, left, upLeft, up, upRight, right, downRight, down, downLeft, new Matrix2x2(1, 0, 0, 1));
			AddCorner(positions, uvs, triangles, position, inSet, up, upRight, right, downRight, down, downLeft, left, upLeft, new Matrix2x2(0, -1, 1, 0));
			AddCorner(positions, uvs, triangles, position, inSet, right, downRight, down, downLeft, left, upLeft, up, upRight, new Matrix2x2(-1, 0, 0, -1));
			AddCorner(positions, uvs, triangles, position, inSet, down, downLeft, left, upLeft, up, upRight, right, downRight, new Matrix2x2(0, 1, -1, 0));
		}

		/// <summary>
		/// Decides from the right, down and downRight entries of the ring it receives. Worked case:
		/// an isolated set cell has no neighbours, so all four calls take the first branch and the
		/// cell gets four corner pieces and no strips.
		/// </summary>
		private void AddCorner(List<Vector3> positions, List<Vector2> uvs, List<int> triangles, GridCell position, bool inSet, bool left, bool upLeft, bool up, bool upRight, bool right, bool downRight, bool down, bool downLeft, Matrix2x2 rotation)
		{
			Vector2 cornerUvTopLeft = new Vector2(UvPadding, UvPadding) + new Vector2(0f, 0.53125f);
			Vector2 cornerUvTopRight = new Vector2(UvPadding, UvPadding) + new Vector2(0.53125f, 0.53125f);
			Vector2 cornerUvBottomRight = new Vector2(UvPadding, UvPadding) + new Vector2(0.53125f, 0f);
			Vector2 cornerUvBottomLeft = new Vector2(UvPadding, UvPadding) + new Vector2(0f, 0f);
			Vector2 edgeUvTopLeft = new Vector2(0f - UvPadding, UvPadding) + new Vector2(15f / 16f, 1f / 2f);
			Vector2 edgeUvTopRight = new Vector2(0f - UvPadding, UvPadding) + new Vector2(1f, 1f / 2f);
			Vector2 edgeUvBottomRight = new Vector2(0f - UvPadding, UvPadding) + new Vector2(1f, 0f);
			Vector2 edgeUvBottomLeft = new Vector2(0f - UvPadding, UvPadding) + new Vector2(15f / 16f, 0f);
			float x0;
			float z0;
			float x1;
			float z1;
			Vector2 uv;
			Vector2 uv2;
			Vector2 uv3;
			Vector2 uv4;
			bool emit;
			// Covers an outer corner of a set cell, or an inner corner on an empty cell whose two
			// orthogonal neighbours are both set. Coordinates are in half-cell units, so the quad
			// runs from the centre to 17/16 of a half cell, 1/16 past the edge. It samples the
			// 0.53125-wide corner tile.
			if ((inSet && !right && !down && !downRight) || (!inSet && right && down))
			{
				x0 = -17f / 16f;
				z0 = -17f / 16f;
				x1 = 0f;
				z1 = 0f;
				uv = cornerUvTopRight;
				uv2 = cornerUvBottomRight;
				uv3 = cornerUvBottomLeft;
				uv4 = cornerUvTopLeft;
				emit = true;
			}
			else if (inSet && !right && down && !downRight)
			{
				x0 = -17f / 16f;
				z0 = -1f;
				x1 = -15f / 16f;
				z1 = 0f;
				uv = edgeUvTopLeft;
				uv2 = edgeUvTopRight;
				uv3 = edgeUvBottomRight;
				uv4 = edgeUvBottomLeft;
				emit = true;
			}
			else if (inSet && right && !down && !downRight)
			{
				x0 = -1f;
				z0 = -17f / 16f;
				x1 = 0f;
				z1 = -15f / 16f;
				uv = edgeUvBottomLeft;
				uv2 = edgeUvTopLeft;
				uv3 = edgeUvTopRight;
				uv4 = edgeUvBottomRight;
				emit = true;
			}
			else
			{
				// Every other mix, including any set cell whose downRight neighbour is set, adds
				// nothing for this quarter.
				emit = false;
				x0 = 0f;
				z0 = 0f;
				x1 = 0f;
				z1 = 0f;
				uv = new Vector2(0f, 0f);
				uv2 = new Vector2(0f, 0f);
				uv3 = new Vector2(0f, 0f);
				uv4 = new Vector2(0f, 0f);
			}
			if (emit)
			{
				float cellSize = GridPathfinder.CellSize;
				Vector3 cellCenter = GridPathfinder.CellToWorld(position);
				// Swapping the centre's height for borderHeight flattens the outline, and the 0.02
				// lift keeps it just above that level.
				cellCenter.y = borderHeight;
				int count = positions.Count;
				positions.Add(cellCenter + rotation.Transform(new Vector3(cellSize * x0 * 0.5f, 0.02f, cellSize * z0 * 0.5f)));
				positions.Add(cellCenter + rotation.Transform(new Vector3(cellSize * x1 * 0.5f, 0.02f, cellSize * z0 * 0.5f)));
				positions.Add(cellCenter + rotation.Transform(new Vector3(cellSize * x1 * 0.5f, 0.02f, cellSize * z1 * 0.5f)));
				positions.Add(cellCenter + rotation.Transform(new Vector3(cellSize * x0 * 0.5f, 0.02f, cellSize * z1 * 0.5f)));
				uvs.Add(uv);
				uvs.Add(uv2);
				uvs.Add(uv3);
				uvs.Add(uv4);
				// Two triangles per quad, in the order count, count+2, count+1 and count+3,
				// count+2, count.
				triangles.Add(count);
				triangles.Add(count + 2);
				triangles.Add(count + 1);
				triangles.Add(count + 3);
				triangles.Add(count + 2);
				triangles.Add(count);
			}
		}

		private void CreateMesh(Vector3[] positions, Vector2[] uvs, int[] triangles)
		{
			Mesh mesh = new Mesh
			{
				vertices = positions,
				uv = uvs,
				triangles = triangles,
				name = "CellsMesh"
			};
			mesh.Optimize();
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			// The old object is destroyed only after the new mesh is ready. The new one sits at
			// the origin because vertices were placed from CellToWorld positions.
			GameObjectUtils.DestroyObject(borderObject);
			borderObject = new GameObject("RoundBorderDrawer");
			borderObject.transform.localPosition = Vector3.zero;
			borderObject.AddComponent<MeshFilter>().sharedMesh = mesh;
			MeshRenderer meshRenderer = borderObject.AddComponent<MeshRenderer>();
			meshRenderer.sharedMaterial = borderMaterial;
			meshRenderer.castShadows = false;
			meshRenderer.receiveShadows = false;
		}

		/// <summary>
		/// Only KingOfTheCastle borders react: more own votes picks blue, more enemy votes picks
		/// red, and a tie picks blue-red. A border must already be built, since the renderer is
		/// taken from borderObject. The chosen material is kept for later rebuilds.
		/// </summary>
		public void SetCastleOwnership(int ourVotes, int enemyVotes)
		{
			if (borderType == Type.KingOfTheCastle)
			{
				if (ourVotes > enemyVotes)
				{
					borderMaterial = BundleLoader.Load<Material>("Materials/borders/KingOfTheCastle_Blue");
				}
				else if (ourVotes < enemyVotes)
				{
					borderMaterial = BundleLoader.Load<Material>("Materials/borders/KingOfTheCastle_Red");
				}
				else
				{
					borderMaterial = BundleLoader.Load<Material>("Materials/borders/KingOfTheCastle_BlueRed");
				}
				borderObject.GetComponent<MeshRenderer>().sharedMaterial = borderMaterial;
			}
		}
	}
}
