using System;
using System.Collections.Generic;
using App;
using Game;
using GridCell = App.GridPoint;
using UnityEngine;

namespace MeshGeneration
{
	/// <summary>
	/// Builds one mesh strip for a planned move, with one textured quad per distinct grid cell,
	/// placed under LineRoot.
	/// </summary>
	public class PathLineDrawer
	{
		private GameObject lineRoot;

		public PathLineDrawer(List<Vector3> positionsToMove, IEnumerable<GridCell> attackTargets, IEnumerable<GridCell> supports)
		{
			// LineRoot is created before the early returns, so callers always get a root object,
			// even when nothing is drawn.
			LineRoot = new GameObject("MoveSelectorLine");
			LineRoot.transform.localPosition = Vector3.zero;
			if (positionsToMove == null || positionsToMove.Count < 2)
			{
				return;
			}
			Color color = new Color32(byte.MaxValue, 0xc0, 0x0, byte.MaxValue);
			Color color2 = new Color32(byte.MaxValue, 0x42, 0x0, byte.MaxValue);
			// Consecutive positions that fall in the same cell collapse to one entry. For example,
			// three points in cell (2,3) followed by one in (3,3) give two cells.
			List<GridCell> list = new List<GridCell>();
			for (int i = 0; i < positionsToMove.Count; i++)
			{
				GridCell cell = GridPathfinder.WorldToCell(positionsToMove[i]);
				if (list.Count == 0 || list[list.Count - 1] != cell)
				{
					list.Add(cell);
				}
			}
			// A path that stays inside a single cell draws no line.
			if (list.Count < 2)
			{
				return;
			}
			HashSet<GridCell> hashSet = new HashSet<GridCell>();
			// attackTargets is enumerated without a null check, unlike supports, so it must not be
			// null.
			foreach (GridCell item in attackTargets)
			{
				hashSet.Add(item);
			}
			HashSet<GridCell> hashSet2 = new HashSet<GridCell>();
			if (supports != null)
			{
				foreach (GridCell support in supports)
				{
					hashSet2.Add(support);
				}
			}
			// The buffers are sized from the raw position count, which is at least the
			// deduplicated cell count. Any unused tail stays zero, and its index entries form
			// degenerate triangles at vertex 0.
			Vector3[] array = new Vector3[positionsToMove.Count * 4];
			Vector2[] array2 = new Vector2[positionsToMove.Count * 4];
			Color[] array3 = new Color[positionsToMove.Count * 4];
			int[] array4 = new int[positionsToMove.Count * 6];
			for (int j = 0; j < list.Count; j++)
			{
				GridCell cell2 = list[j];
				Vector2 vector;
				int num = 0;
				// vector picks a quarter-sized tile in the path texture: start, end, straight,
				// attack-through or turn. num rotates that tile's UV corners in steps of one
				// corner.
				if (j == 0)
				{
					vector = new Vector2(0.25f, 0.75f);
					// The start tile's orientation comes from the step into the next cell. The end
					// tile's orientation comes from the step out of the previous cell.
					GridCell cell3 = list[j + 1] - cell2;
					if (cell3.Y == 1)
					{
						num = 3;
					}
					else if (cell3.X == -1)
					{
						num = 2;
					}
					else if (cell3.Y == -1)
					{
						num = 1;
					}
				}
				else if (j == list.Count - 1)
				{
					vector = new Vector2(0.75f, 0.25f);
					GridCell cell4 = cell2 - list[j - 1];
					if (cell4.X == 1)
					{
						num = 3;
					}
					else if (cell4.Y == 1)
					{
						num = 2;
					}
					else if (cell4.X == -1)
					{
						num = 1;
					}
				}
				else
				{
					GridCell cell5 = cell2 - list[j - 1];
					GridCell cell6 = list[j + 1] - cell2;
					// Equal in and out steps mean the path runs straight through this cell.
					// Different steps mean it turns here.
					if (cell5 == cell6)
					{
						if (hashSet.Contains(cell2))
						{
							vector = new Vector2(0.75f, 0.5f);
							if (cell5.X == -1)
							{
								num = 1;
							}
							else if (cell5.Y == -1)
							{
								num = 0;
							}
							else if (cell5.X == 1)
							{
								num = 3;
							}
							else if (cell5.Y == 1)
							{
								num = 2;
							}
						}
						else
						{
							vector = new Vector2(0.5f, 0.75f);
							// A horizontal pass keeps rotation 0, and a vertical pass rotates by
							// one corner.
							num = ((cell2.X - list[j - 1].X != 0) ? 0 : 1);
						}
					}
					else
					{
						vector = new Vector2(0.75f, 0.75f);
						if ((cell5.X == -1 && cell6.Y == -1) || (cell5.Y == 1 && cell6.X == 1))
						{
							num = 3;
						}
						else if ((cell5.Y == -1 && cell6.X == 1) || (cell5.X == -1 && cell6.Y == 1))
						{
							num = 2;
						}
						else if ((cell5.Y == -1 && cell6.X == -1) || (cell5.X == 1 && cell6.Y == 1))
						{
							num = 1;
						}
					}
				}
				Vector3 vector2 = GridPathfinder.CellToWorld(cell2);
				// Quad corners go top-left, top-right, bottom-right, bottom-left in world XZ and
				// span one full cell.
				Vector3[] array5 = array;
				int num2 = j * 4;
				array5[num2] = vector2 + new Vector3(-0.5f, 0f, 0.5f) * GridPathfinder.CellSize;
				array5[num2 + 1] = vector2 + new Vector3(0.5f, 0f, 0.5f) * GridPathfinder.CellSize;
				array5[num2 + 2] = vector2 + new Vector3(0.5f, 0f, -0.5f) * GridPathfinder.CellSize;
				array5[num2 + 3] = vector2 + new Vector3(-0.5f, 0f, -0.5f) * GridPathfinder.CellSize;
				Color[] array6 = array3;
				int num3 = j * 4;
				// Cells listed in supports get the deeper colour, and all other cells get the base
				// colour.
				array6[num3] = (hashSet2.Contains(cell2) ? color2 : color);
				array6[num3 + 1] = (hashSet2.Contains(cell2) ? color2 : color);
				array6[num3 + 2] = (hashSet2.Contains(cell2) ? color2 : color);
				array6[num3 + 3] = (hashSet2.Contains(cell2) ? color2 : color);
				Vector2[] array7 = array2;
				int num4 = j * 4;
				// The UV quarter is 0.25 wide. Adding num shifts which vertex receives each UV
				// corner, which rotates the tile without moving any geometry.
				array7[num4 + (0 + num) % 4] = vector + new Vector2(0f, 0.25f);
				array7[num4 + (1 + num) % 4] = vector + new Vector2(0.25f, 0.25f);
				array7[num4 + (2 + num) % 4] = vector + new Vector2(0.25f, 0f);
				array7[num4 + (3 + num) % 4] = vector + new Vector2(0f, 0f);
				// Two triangles per quad: (0,1,2) and (2,3,0).
				array4[j * 6] = j * 4;
				array4[j * 6 + 1] = j * 4 + 1;
				array4[j * 6 + 2] = j * 4 + 2;
				array4[j * 6 + 3] = j * 4 + 2;
				array4[j * 6 + 4] = j * 4 + 3;
				array4[j * 6 + 5] = j * 4;
			}
			Mesh mesh = new Mesh();
			mesh.vertices = array;
			mesh.uv = array2;
			mesh.triangles = array4;
			mesh.colors = array3;
			mesh.RecalculateNormals();
			GameObject gameObject = new GameObject("PathLine");
			gameObject.transform.parent = LineRoot.transform;
			gameObject.AddComponent<MeshFilter>().mesh = mesh;
			Material material = new Material(Shader.Find("DorleVik Games/Unlit/Transparent/Path Colored"));
			material.color = new Color32(byte.MaxValue, 0xc0, 0x0, byte.MaxValue);
			material.SetColor("_OutlineColor", new Color32(0xc0, 0x0, 0x0, 0x5f));
			material.mainTexture = BundleLoader.Load<Texture>("Textures/path");
			gameObject.AddComponent<MeshRenderer>().sharedMaterial = material;
			// The line is lifted 0.1 above the cells to sit over the ground.
			gameObject.transform.localPosition = Vector3.up * 0.1f;
			GameObject gameObject2;
			// The end-cell marker is only added on one specific location. It uses the raw last
			// position, not the cell centre.
			if (LevelLoader.GetLocationUid() == LocationsBook.TutorialLocation)
			{
				gameObject2 = BundleLoader.Load<GameObject>("FxPrefabs/CellHilight");
				GameObject gameObject3 = (GameObject)UnityEngine.Object.Instantiate(gameObject2);
				gameObject3.transform.parent = LineRoot.transform;
				gameObject3.transform.position = positionsToMove[positionsToMove.Count - 1] + Vector3.up * 0.1f;
			}
		}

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
