/*
 * Holds one cell's position, atlas UV origin and quarter-turn UV rotation for CellDrawer.Build.
 */
using UnityEngine;

namespace MeshGeneration {
	/// <summary>
	/// セルを定義するための構造体です。
	/// </summary>
	public struct CellInstance {
		public Vector3 Position;
		public Vector2 UV;
		public int Rotation;

		public CellInstance(Vector3 position, Vector2 uv, int rotation = 0) {
			Position = position;
			UV = uv;
			Rotation = rotation;
		}
	}
}
