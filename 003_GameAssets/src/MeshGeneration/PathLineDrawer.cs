/*
 * Builds the ground line that shows a planned move, as one textured quad per grid cell visited.
 * The constructor turns world positions into a run of distinct cells and gives each cell a texture
 * tile (start, end, straight, attack-through or turn). It also picks a quarter-turn count from the
 * steps into and out of that cell. It then writes vertices, rotated UVs, per-vertex colours and
 * triangles into one mesh. That mesh, plus a highlight marker in the tutorial location, is
 * parented under LineRoot, which is created before any check and so exists even when nothing is
 * drawn.
 */
using System;
using System.Collections.Generic;
using App;
using Game;
using GridCell = App.GridPoint;
using UnityEngine;

namespace MeshGeneration
{
	public class PathLineDrawer
	{
		private GameObject lineRoot;

		public PathLineDrawer(List<Vector3> positionsToMove, IEnumerable<GridCell> attackTargets, IEnumerable<GridCell> supports)
		{
			LineRoot = new GameObject("MoveSelectorLine");
			LineRoot.transform.localPosition = Vector3.zero;
			// With fewer than two positions there is no path, so LineRoot stays empty.
			if (positionsToMove == null || positionsToMove.Count < 2)
			{
				return;
			}
			Color pathColor = new Color32(byte.MaxValue, 0xc0, 0x0, byte.MaxValue);
			Color supportColor = new Color32(byte.MaxValue, 0x42, 0x0, byte.MaxValue);
			List<GridCell> cells = new List<GridCell>();
			for (int i = 0; i < positionsToMove.Count; i++)
			{
				GridCell cell = GridPathfinder.WorldToCell(positionsToMove[i]);
				// Consecutive positions in the same cell collapse to one entry; a cell reached
				// again later is added again.
				if (cells.Count == 0 || cells[cells.Count - 1] != cell)
				{
					cells.Add(cell);
				}
			}
			// All positions may fall in one cell, which also leaves nothing to draw.
			if (cells.Count < 2)
			{
				return;
			}
			HashSet<GridCell> attackCells = new HashSet<GridCell>();
			// A straight pass through any of these cells uses the attack-through tile.
			foreach (GridCell item in attackTargets)
			{
				attackCells.Add(item);
			}
			HashSet<GridCell> supportCells = new HashSet<GridCell>();
			if (supports != null)
			{
				foreach (GridCell support in supports)
				{
					supportCells.Add(support);
				}
			}
			// Sized by the raw position count, which is at least cells.Count. Unused tail entries
			// stay zero, and their triangles all index vertex 0, so they draw nothing.
			Vector3[] vertices = new Vector3[positionsToMove.Count * 4];
			Vector2[] uvs = new Vector2[positionsToMove.Count * 4];
			Color[] colors = new Color[positionsToMove.Count * 4];
			int[] triangles = new int[positionsToMove.Count * 6];
			for (int j = 0; j < cells.Count; j++)
			{
				GridCell cell = cells[j];
				Vector2 tileUv;
				int uvRotation = 0;
				// tileUv picks a quarter-sized tile in the path texture: start, end, straight,
				// attack-through or turn. uvRotation rotates that tile's UV corners in steps of one
				// corner.
				if (j == 0)
				{
					// Rotation follows the first step: +X gives 0, +Y gives 3, -X gives 2 and -Y
					// gives 1.
					tileUv = new Vector2(0.25f, 0.75f);
					GridCell stepOut = cells[j + 1] - cell;
					if (stepOut.Y == 1)
					{
						uvRotation = 3;
					}
					else if (stepOut.X == -1)
					{
						uvRotation = 2;
					}
					else if (stepOut.Y == -1)
					{
						uvRotation = 1;
					}
				}
				else if (j == cells.Count - 1)
				{
					// Rotation follows the last step: +X gives 3, +Y gives 2, -X gives 1 and -Y
					// gives 0.
					tileUv = new Vector2(0.75f, 0.25f);
					GridCell stepIn = cell - cells[j - 1];
					if (stepIn.X == 1)
					{
						uvRotation = 3;
					}
					else if (stepIn.Y == 1)
					{
						uvRotation = 2;
					}
					else if (stepIn.X == -1)
					{
						uvRotation = 1;
					}
				}
				else
				{
					GridCell stepIn = cell - cells[j - 1];
					GridCell stepOut = cells[j + 1] - cell;
					if (stepIn == stepOut)
					{
						if (attackCells.Contains(cell))
						{
							tileUv = new Vector2(0.75f, 0.5f);
							if (stepIn.X == -1)
							{
								uvRotation = 1;
							}
							else if (stepIn.Y == -1)
							{
								uvRotation = 0;
							}
							else if (stepIn.X == 1)
							{
								uvRotation = 3;
							}
							else if (stepIn.Y == 1)
							{
								uvRotation = 2;
							}
						}
						else
						{
							tileUv = new Vector2(0.5f, 0.75f);
							// The plain straight tile needs two orientations only: 0 when moving
							// along X, 1 along Y.
							uvRotation = ((cell.X - cells[j - 1].X != 0) ? 0 : 1);
						}
					}
					else
					{
						// The two turns not listed, +X then -Y and +Y then -X, keep rotation 0.
						// For example, stepping +X then +Y gives rotation 1.
						tileUv = new Vector2(0.75f, 0.75f);
						if ((stepIn.X == -1 && stepOut.Y == -1) || (stepIn.Y == 1 && stepOut.X == 1))
						{
							uvRotation = 3;
						}
						else if ((stepIn.Y == -1 && stepOut.X == 1) || (stepIn.X == -1 && stepOut.Y == 1))
						{
							uvRotation = 2;
						}
						else if ((stepIn.Y == -1 && stepOut.X == -1) || (stepIn.X == 1 && stepOut.Y == 1))
						{
							uvRotation = 1;
						}
					}
				}
				Vector3 cellCenter = GridPathfinder.CellToWorld(cell);
				int firstVertex = j * 4;
				// Corners go top-left, top-right, bottom-right, bottom-left around the cell, and
				// triangles 0-1-2 and 2-3-0 follow that order.
				vertices[firstVertex] = cellCenter + new Vector3(-0.5f, 0f, 0.5f) * GridPathfinder.CellSize;
				vertices[firstVertex + 1] = cellCenter + new Vector3(0.5f, 0f, 0.5f) * GridPathfinder.CellSize;
				vertices[firstVertex + 2] = cellCenter + new Vector3(0.5f, 0f, -0.5f) * GridPathfinder.CellSize;
				vertices[firstVertex + 3] = cellCenter + new Vector3(-0.5f, 0f, -0.5f) * GridPathfinder.CellSize;
				// A support cell gets the support colour on all four vertices; every other cell
				// gets the path colour.
				colors[firstVertex] = (supportCells.Contains(cell) ? supportColor : pathColor);
				colors[firstVertex + 1] = (supportCells.Contains(cell) ? supportColor : pathColor);
				colors[firstVertex + 2] = (supportCells.Contains(cell) ? supportColor : pathColor);
				colors[firstVertex + 3] = (supportCells.Contains(cell) ? supportColor : pathColor);
				// The UV quarter is 0.25 wide. Adding uvRotation shifts which vertex receives each UV
				// corner, which rotates the tile without moving any geometry.
				uvs[firstVertex + (0 + uvRotation) % 4] = tileUv + new Vector2(0f, 0.25f);
				uvs[firstVertex + (1 + uvRotation) % 4] = tileUv + new Vector2(0.25f, 0.25f);
				uvs[firstVertex + (2 + uvRotation) % 4] = tileUv + new Vector2(0.25f, 0f);
				uvs[firstVertex + (3 + uvRotation) % 4] = tileUv + new Vector2(0f, 0f);
				triangles[j * 6] = j * 4;
				triangles[j * 6 + 1] = j * 4 + 1;
				triangles[j * 6 + 2] = j * 4 + 2;
				triangles[j * 6 + 3] = j * 4 + 2;
				triangles[j * 6 + 4] = j * 4 + 3;
				triangles[j * 6 + 5] = j * 4;
			}
			Mesh mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.uv = uvs;
			mesh.triangles = triangles;
			mesh.colors = colors;
			mesh.RecalculateNormals();
			GameObject gameObject = new GameObject("PathLine");
			gameObject.transform.parent = LineRoot.transform;
			gameObject.AddComponent<MeshFilter>().mesh = mesh;
			// Each path gets a new material built from a shader found by name and the path
			// texture, with a base colour equal to pathColor.
			Material material = new Material(Shader.Find("DorleVik Games/Unlit/Transparent/Path Colored"));
			material.color = new Color32(byte.MaxValue, 0xc0, 0x0, byte.MaxValue);
			material.SetColor("_OutlineColor", new Color32(0xc0, 0x0, 0x0, 0x5f));
			material.mainTexture = BundleLoader.Load<Texture>("Textures/path");
			gameObject.AddComponent<MeshRenderer>().sharedMaterial = material;
			// Lifted 0.1 above LineRoot so the line sits over the ground.
			gameObject.transform.localPosition = Vector3.up * 0.1f;
			GameObject markerPrefab;
			// Only the tutorial location adds a highlight, placed at the last raw position rather
			// than at a cell centre.
			if (LevelLoader.GetLocationUid() == LocationsBook.TutorialLocation)
			{
				markerPrefab = BundleLoader.Load<GameObject>("FxPrefabs/CellHilight");
				GameObject marker = (GameObject)UnityEngine.Object.Instantiate(markerPrefab);
				marker.transform.parent = LineRoot.transform;
				marker.transform.position = positionsToMove[positionsToMove.Count - 1] + Vector3.up * 0.1f;
			}
		}

		/// <summary>
		/// Set only by the constructor, and holds the path mesh object and any marker as children.
		/// </summary>
		public GameObject LineRoot
		{
			get
			{
				return lineRoot;
			}
			private set
			{
				lineRoot = value;
			}
		}
	}
}
