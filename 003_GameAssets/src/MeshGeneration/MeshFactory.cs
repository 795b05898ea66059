/*
 * Builds procedural meshes for drawing lines in 3D: an arched path between two points, and a
 * straight bar along +z. Each shape is two perpendicular strips crossing on a centre line, so it
 * has width both from above and from the side. U runs along the length and V runs across each
 * strip.
 */
using System;

using UnityEngine;

namespace MeshGeneration {
	/// <summary>
	/// 動的にメッシュを作成するためのユーティリティクラス。
	/// </summary>
	public class MeshFactory {
		/// <summary>
		/// ベジエ曲線に近い矢印でPath線を描く時に使用するメソッド
		/// </summary>
		public static Mesh CreateArc(Vector3 from, Vector3 to, float height = 3f, float width = 0.25f) {
			System.Collections.Generic.List<Vector3> vertices = new System.Collections.Generic.List<Vector3>();
			System.Collections.Generic.List<Vector2> uvs = new System.Collections.Generic.List<Vector2>();

			// ベジエの始点、制御点、終点
			Vector3 p0 = from;
			// The control point lies 70% of the way toward to and is raised by twice height; with
			// from and to level, the curve at t = 0.5 reaches exactly height at 60% of the
			// distance.
			Vector3 p1 = Vector3.Lerp(from, to, 0.7f) + Vector3.up * height * 2f;
			Vector3 p2 = to;

			// 回転矩形の中心座標、左右方向ベクトル
			Vector3 lrcenter = Vector3.Lerp(from, to, 0.5f);
			// Horizontal perpendicular to the line; it is zero when from and to coincide or lie on
			// one vertical, which collapses the side strip.
			Vector3 cross = Vector3.Cross(to - from, Vector3.up).normalized;

			// 21 samples at t = i/20 give 20 segments; each sample adds four vertices, so sample i
			// owns indices 4i to 4i+3.
			for (int i = 0; i <= 20; i++) {
				// 補間の進捗基準
				float t = (float)(i) / 20f;

				// ベジエ曲線上の座標
				Vector3 p01 = Vector3.Lerp(p0, p1, t);
				Vector3 p12 = Vector3.Lerp(p1, p2, t);
				// The lerp of two lerps is the quadratic Bezier point: at t = 0.5 it equals 0.25
				// p0 + 0.5 p1 + 0.25 p2.
				Vector3 pc = Vector3.Lerp(p01, p12, t);

				// 上下方向ベクトル(高さ情報圧縮)
				Vector3 udvec = pc - lrcenter;
				// Scaling y by height before normalising weights the thickness direction toward
				// vertical as the arc gets taller.
				udvec.y = udvec.y * height;
				udvec.Normalize();

				// 頂点設定
				vertices.Add(pc + udvec * width);
				uvs.Add(new Vector2(t, 1f));

				vertices.Add(pc - udvec * width);
				uvs.Add(new Vector2(t, 0f));

				vertices.Add(pc + cross * width);
				uvs.Add(new Vector2(t, 1f));

				vertices.Add(pc - cross * width);
				uvs.Add(new Vector2(t, 0f));

			}

			System.Collections.Generic.List<Int32> triangles = new System.Collections.Generic.List<Int32>();
			for (int i = 0; i < 20; i++) {
				// 上下
				triangles.Add(i * 4);
				triangles.Add(i * 4 + 1);
				triangles.Add(i * 4 + 4);

				triangles.Add(i * 4 + 1);
				triangles.Add(i * 4 + 5);
				triangles.Add(i * 4 + 4);

				// 左右
				triangles.Add(i * 4 + 2);
				triangles.Add(i * 4 + 3);
				triangles.Add(i * 4 + 6);

				triangles.Add(i * 4 + 3);
				triangles.Add(i * 4 + 7);
				triangles.Add(i * 4 + 6);
			}

			Mesh mesh = new Mesh();
			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			mesh.Optimize();
			return mesh;
		}

		/// <summary>
		/// 直線を作成します。
		/// </summary>
		public static Mesh CreateCross(float length, float thickness = 0.05f) {
			System.Collections.Generic.List<Vector3> vertices = new System.Collections.Generic.List<Vector3>();
			System.Collections.Generic.List<Vector2> uvs = new System.Collections.Generic.List<Vector2>();
			System.Collections.Generic.List<Int32> triangles = new System.Collections.Generic.List<Int32>();
			// Vertices 0-3 are at z = 0 and 4-7 have the same offsets at z = length; the
			// left/right pairs form the flat strip and the up/down pairs the upright one, each 2 ×
			// thickness wide.
			vertices.Add(Vector3.left * thickness);
			vertices.Add(Vector3.right * thickness);
			vertices.Add(Vector3.up * thickness);
			vertices.Add(Vector3.down * thickness);
			vertices.Add(Vector3.left * thickness + Vector3.forward * length);
			vertices.Add(Vector3.right * thickness + Vector3.forward * length);
			vertices.Add(Vector3.up * thickness + Vector3.forward * length);
			vertices.Add(Vector3.down * thickness + Vector3.forward * length);
			// overlap is 0.5/16 = 0.03125, and every UV is pulled in by it from 0 and 1, so U runs
			// from 0.03125 to 0.96875 along the length.
			float overlap = 0.5f / 16f;
			uvs.Add(new Vector2(0f + overlap, 0f + overlap));
			uvs.Add(new Vector2(0f + overlap, 1f - overlap));
			uvs.Add(new Vector2(0f + overlap, 0f + overlap));
			uvs.Add(new Vector2(0f + overlap, 1f - overlap));
			uvs.Add(new Vector2(1f - overlap, 0f + overlap));
			uvs.Add(new Vector2(1f - overlap, 1f - overlap));
			uvs.Add(new Vector2(1f - overlap, 0f + overlap));
			uvs.Add(new Vector2(1f - overlap, 1f - overlap));
			// Two triangles per strip: (0,4,1) and (1,4,5) for the flat strip, (2,6,3) and (3,6,7)
			// for the upright one.
			triangles.Add(0);
			triangles.Add(4);
			triangles.Add(1);
			triangles.Add(1);
			triangles.Add(4);
			triangles.Add(5);
			triangles.Add(2);
			triangles.Add(6);
			triangles.Add(3);
			triangles.Add(3);
			triangles.Add(6);
			triangles.Add(7);
			Mesh mesh = new Mesh();
			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			mesh.Optimize();
			return mesh;
		}
	}
}
