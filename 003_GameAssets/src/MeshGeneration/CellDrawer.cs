/*
 * Builds one flat mesh of textured square cells in the XZ plane, one quad per CellInstance, each
 * taking a sub-rectangle of an atlas texture. The constructor creates an empty root object. Each
 * Build with a non-empty list adds another "Cells" child that carries the combined mesh and the
 * shared material, and Clear destroys the root together with everything under it.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MeshGeneration {
	/// <summary>
	/// セルを描画するクラス。
	/// </summary>
	public class CellDrawer {
		private readonly GameObject root;

		/// <summary>
		/// Each cell is 0.8 units square, centred on its Position.
		/// </summary>
		private const float CellHalfSize = 0.4f;

		private readonly Material material;
		private readonly Vector2 uvSize;
		/// <summary>
		/// UV inset on every side of the uvSize rectangle; uvSize (0.25,0.25) with margin 0.01
		/// samples from 0.01 to 0.24 past each cell's UV origin.
		/// </summary>
		private readonly float margin;

		/// <summary>
		/// 初期化付きのコンストラクタです。
		/// </summary>
		public CellDrawer(Material material, Vector2 uvSize, float margin = 0f) {
			this.material = material;
			this.uvSize = uvSize;
			this.margin = margin;
			root = new GameObject("CellDrawer");
			root.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// 描画処理を行います。
		/// </summary>
		public CellDrawer Build(List<CellInstance> cells) {
			// Null or empty input creates no mesh but still returns this, so calls can be chained.
			if (cells != null && cells.Count > 0) {
				// Corners run top-left, top-right, bottom-right, bottom-left in x and z, and
				// uvCorners follow the same order, so Rotation 0 maps the texture without turning.
				Vector3[] corners = new[] { new Vector3(-CellHalfSize, 0f, CellHalfSize), new Vector3(CellHalfSize, 0f, CellHalfSize), new Vector3(CellHalfSize, 0f, -CellHalfSize), new Vector3(-CellHalfSize, 0f, -CellHalfSize) };
				Vector2[] uvCorners = new[] { new Vector2(margin, uvSize.y - margin), new Vector2(uvSize.x - margin, uvSize.y - margin), new Vector2(uvSize.x - margin, margin), new Vector2(margin, margin) };
				Vector3[] vertices = new Vector3[cells.Count * 4];
				Vector2[] uvs = new Vector2[cells.Count * 4];
				int[] triangles = new int[cells.Count * 6];
				for (int index = 0; index < cells.Count; index++) {
					CellInstance cell = cells[index];
					for (int corner = 0; corner < 4; corner++) {
						vertices[index * 4 + corner] = cell.Position + corners[corner];
					}
					Vector2 uvOrigin = cell.UV;
					for (int uvCorner = 0; uvCorner < 4; uvCorner++) {
						// Shifting the UV index by Rotation turns the texture in quarter steps;
						// Rotation 1 maps vertex 0 to UV corner 1. A negative Rotation wraps round
						// to the matching corner.
						uvs[index * 4 + uvCorner] = uvOrigin + uvCorners[((uvCorner + cell.Rotation) % 4 + 4) % 4];
					}
					// Each quad uses triangles (0,1,3) and (1,2,3) of its four vertices; both wind
					// clockwise when seen from above, so the cells face up.
					triangles[index * 6] = index * 4;
					triangles[index * 6 + 1] = index * 4 + 1;
					triangles[index * 6 + 2] = index * 4 + 3;
					triangles[index * 6 + 3] = index * 4 + 1;
					triangles[index * 6 + 4] = index * 4 + 2;
					triangles[index * 6 + 5] = index * 4 + 3;
				}
				CreateMesh(vertices, uvs, triangles);
			}
			return this;
		}

		/// <summary>
		/// セルのメッシュを生成して配置します。
		/// </summary>
		private void CreateMesh(Vector3[] vertices, Vector2[] uvs, int[] triangles) {
			Mesh mesh = new Mesh { vertices = vertices, uv = uvs, triangles = triangles, name = "CellsMesh" };
			mesh.Optimize();
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			GameObject gameObject = new GameObject("Cells");
			gameObject.transform.parent = this.root.transform;
			gameObject.transform.localScale = Vector3.one;
			// Sets the world position after parenting, so the cells sit 0.05 above y = 0.
			gameObject.transform.position = Vector3.up * 0.05f;
			gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
			MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
			meshRenderer.sharedMaterial = this.material;
			meshRenderer.castShadows = false;
			meshRenderer.receiveShadows = false;
		}

		/// <summary>
		/// このクラスに使用されている資源を解放します。
		/// </summary>
		public void Clear() {
			if (this.root != null) {
				// Destroying the root also destroys every Cells child that Build created.
				Object.Destroy(this.root);
			}
		}
	}
}
