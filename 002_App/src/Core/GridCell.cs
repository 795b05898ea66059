/*
 * Holds one grid cell's integer coordinates, its elevation, an optional cover mode for each side
 * and a marker flag. It also works out which side's cover applies to a world point. The cell
 * coordinates are scaled by GridPathfinder.CellSize to get the cell's world position.
 */
using UnityEngine;
using App;

namespace Core {
	public struct GridCell {
		public int CellX;
		public int CellZ;
		public float Elevation;

		public CoverMode? LeftMode, BackMode, RightMode, ForwardMode;

		public bool IsMarked;

		public GridCell(int x, int z) {
			CellX = x;
			CellZ = z;
			Elevation = 0;
			LeftMode = RightMode = BackMode = ForwardMode = null;
			IsMarked = false;
		}

		public bool HasAnyCover() {
			return LeftMode.HasValue || RightMode.HasValue || BackMode.HasValue || ForwardMode.HasValue;
		}

		public CoverMode? GetCover(Vector3 point) {
			Vector3 normal;
			return GetCover(point, out normal);
		}

		/// <summary>
		/// A side with Block180 or Full180 cover wins first when the point lies more than half a
		/// cell beyond that side, checked in the order left, right, back, forward. Otherwise the
		/// side is the dominant axis of the offset. Example: an offset of (-0.6, 0, 0.9) cells
		/// gives left when LeftMode is Full180, and forward when no side has such cover. Equal x
		/// and z, or a zero offset, fall to the z branch.
		/// </summary>
		public CoverMode? GetCover(Vector3 point, out Vector3 normal) {
			normal = Vector3.zero;
			var delta = point - new Vector3(CellX * GridPathfinder.CellSize, 0, CellZ * GridPathfinder.CellSize);
			CoverMode? mode = null;

			if ((LeftMode == CoverMode.Block180 || LeftMode == CoverMode.Full180) && delta.x<-GridPathfinder.CellSize * 0.5f) {
				normal = Vector3.left;
				mode = LeftMode;
			} else if ((RightMode == CoverMode.Block180 || RightMode == CoverMode.Full180) && delta.x>GridPathfinder.CellSize * 0.5f) {
				normal = Vector3.right;
				mode = RightMode;
			} else if ((BackMode == CoverMode.Block180 || BackMode == CoverMode.Full180) && delta.z<-GridPathfinder.CellSize * 0.5f) {
				normal = Vector3.back;
				mode = BackMode;
			} else if ((ForwardMode == CoverMode.Block180 || ForwardMode == CoverMode.Full180) && delta.z>GridPathfinder.CellSize * 0.5f) {
				normal = Vector3.forward;
				mode = ForwardMode;
			} else {
				// The y part of the offset does not change which of |x| and |z| is larger after
				// normalizing.
				Vector3 n = delta.normalized;
				if (Mathf.Abs(n.x)>Mathf.Abs(n.z)) {
					if (n.x<0) {
						normal = Vector3.left;
						mode = LeftMode;
					} else {
						normal = Vector3.right;
						mode = RightMode;
					}
				} else {
					if (n.z<0) {
						normal = Vector3.back;
						mode = BackMode;
					} else {
						normal = Vector3.forward;
						mode = ForwardMode;
					}
				}
			}

			return mode;
		}

		public override string ToString() {
			return "(Cell " + CellX + ", " + CellZ + ": " + LeftMode + ", " + BackMode + ", " + RightMode + ", " + ForwardMode + ")";
		}
	}


}
