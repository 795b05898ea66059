/*
 * Shared helpers for a Unity game: GameObjectUtils wraps scene queries and the creation and
 * destruction of GameObjects, FileHasher hashes a file with Crc32Hash into a hex string, and
 * ScreenSize caches the screen dimensions. The rest is integer grid math. GridPoint is a 2D cell
 * coordinate with direction snapping and distances, and GridDirection and Matrix2x2 rotate or
 * transform such points. ChunkedGrid stores values by GridPoint in square chunks keyed by chunk
 * coordinate, and ExpiringKeySet holds keys with optional UTC deadlines that it prunes when
 * queried. ScreenSize getters return zero until CacheScreenSize has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using Core;

namespace App {

public class GameObjectUtils {

	#region Unity helpers

	/// <summary>
	/// Use this when a value is always needed; an object with no renderers gives zero-size bounds
	/// at the origin.
	/// </summary>
	public static Bounds GetBoundsOrEmpty(GameObject obj) {
		Bounds? bounds = GameObjectUtils.TryGetBounds(obj);
		return bounds == null ? new Bounds(Vector3.zero, Vector3.zero) : bounds.Value;
	}

	/// <summary>
	/// GetComponentsInChildren includes obj itself and, by Unity's default, only active objects.
	/// The first renderer's world-space bounds seed the result and each later one is encapsulated.
	/// Null means no renderer was found.
	/// </summary>
	public static Bounds? TryGetBounds(GameObject obj) {
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		if (renderers != null && renderers.Length > 0) {
			Bounds bounds = renderers[0].bounds;
			for (int i = 1; i < renderers.Length; i++) {
				bounds.Encapsulate(renderers[i].bounds);
			}
			return new Bounds?(bounds);
		}
		return default(Bounds?);
	}

	/// <summary>
	/// Yields every descendant, grandchildren included, not only direct children. The root is
	/// skipped because GetComponentsInChildren returns it too. The array is fetched lazily on the
	/// first MoveNext.
	/// </summary>
	public static IEnumerable<Transform> GetChildren(Transform root) {
		Transform[] array = root.GetComponentsInChildren<Transform>();
		for (int i = 0; i < array.Length; i++) {
			Transform child = array[i];
			if (child != root) {
				yield return child;
			}
		}
		yield break;
	}

	public static IEnumerable<GameObject> EnumerateChildObjects(GameObject root) {
		foreach (Transform child in GameObjectUtils.GetChildren(root.transform)) {
			yield return child.gameObject;
		}
		yield break;
	}

	/// <summary>
	/// Returns null when no loaded object of type T exists.
	/// </summary>
	public static T FindAny<T>() where T : UnityEngine.Object {
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	public static T[] FindAll<T>() where T : UnityEngine.Object {
		return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
	}

	public static GameObject CloneObject(GameObject original) {
		return UnityEngine.Object.Instantiate(original) as GameObject;
	}

	public static T CloneComponent<T>(T original) where T : MonoBehaviour {
		return (T)UnityEngine.Object.Instantiate(original);
	}

	/// <summary>
	/// Casts along the camera ray with unlimited distance and default layers. It returns the
	/// GameObject of the hit's transform, which Unity reports as the attached rigidbody's transform
	/// when there is one, or null on a miss.
	/// </summary>
	public static GameObject RaycastFromScreen(Camera camera, Vector3 screenPoint) {
		RaycastHit raycastHit;
		return (!Physics.Raycast(camera.ScreenPointToRay(screenPoint), out raycastHit))
			? null
				: raycastHit.transform.gameObject;
	}

	/// <summary>
	/// A null parent leaves the object at the scene root, and only a real parent's layer is copied.
	/// </summary>
	public static GameObject CreateChild(GameObject parent, string name = null) {
		GameObject gameObject = new GameObject();
		if (name != null) {
			gameObject.name = name;
		}
		Transform transform = gameObject.transform;
		// The parent must be assigned before the local values, because reparenting keeps world
		// position. Resetting afterwards puts the child exactly on the parent's origin, scale and
		// rotation.
		transform.parent = ((!(parent != null)) ? null : parent.transform);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
		if (parent != null) {
			gameObject.layer = parent.layer;
		}
		return gameObject;
	}

	public static GameObject CreateEmpty() {
		GameObject gameObject = new GameObject();
		Transform transform = gameObject.transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
		return gameObject;
	}

	/// <summary>
	/// Same setup as the non-generic CreateChild, then adds and returns a new T on the created
	/// object.
	/// </summary>
	public static  T CreateChild<T>(UnityEngine.GameObject parent, string name = null) where T : MonoBehaviour {
		GameObject gameObject = new GameObject();
		if (name != null) {
			gameObject.name = name;
		}
		Transform transform = gameObject.transform;
		transform.parent = ((!(parent != null)) ? null : parent.transform);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
		if (parent != null) {
			gameObject.layer = parent.layer;
		}
		return gameObject.AddComponent<T>();
	}

	public static  T CreateEmpty<T>() where T : MonoBehaviour {
		GameObject gameObject = new GameObject();
		Transform transform = gameObject.transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
		return gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Unity's overloaded null check treats already destroyed objects as null. Destroy is deferred
	/// to the end of the frame, so true means destruction was requested.
	/// </summary>
	public static bool DestroyObject(GameObject obj) {
		if (obj != null) {
			UnityEngine.Object.Destroy(obj);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Destroys the whole GameObject that holds the component, not just the component.
	/// </summary>
	public static bool DestroyComponentObject(MonoBehaviour component) {
		if (component != null) {
			UnityEngine.Object.Destroy(component.gameObject);
			return true;
		}
		return false;
	}

	#endregion
}

public static class FileHasher {

	/// <summary>
	/// OpenRead throws if the file is missing. The using block closes the stream even when hashing
	/// throws.
	/// </summary>
	public static string ComputeFileHash(string path) {
		using (FileStream fileStream = System.IO.File.OpenRead(path)) {
			Crc32Hash crc32Hash = new Crc32Hash();
			byte[] array = crc32Hash.ComputeHashBytes(fileStream);
			// BitConverter gives dash-separated uppercase hex such as "AB-CD-01", and removing the
			// dashes yields "ABCD01".
			return BitConverter.ToString(array, 0, array.Length).Replace("-", string.Empty);
		}
	}

}

public static class ScreenSize {

	#region Props

	private static int screenWidth;

	private static int screenHeight;

	#endregion

	#region API

	/// <summary>
	/// The getters return these cached numbers, not live ones, so call this again after a
	/// resolution change.
	/// </summary>
	public static void CacheScreenSize() {
		ScreenSize.SetScreenWidth(Screen.width);
		ScreenSize.SetScreenHeight(Screen.height);
	}

	public static int GetScreenWidth() { return screenWidth; }
	private static void SetScreenWidth(int value) { ScreenSize.screenWidth = value; }
	public static int GetScreenHeight() { return screenHeight; }
	private static void SetScreenHeight(int value) { ScreenSize.screenHeight = value; }

	#endregion

}

#region Through away classes

public struct GridPoint {
	public int X;

	public int Y;

	public GridPoint(int x, int y) {
		this.X = x;
		this.Y = y;
	}

	public float Magnitude() {
		return Mathf.Sqrt(X * X + Y * Y);
	}

	public Vector2 ToVector2() {
		return new Vector2(X, Y);
	}

	/// <summary>
	/// The larger axis wins and ties go to X. For example, (3,-5) gives (0,-1). A zero component
	/// counts as negative, so (0,0) gives (-1,0).
	/// </summary>
	public GridPoint ToCardinal() {
		return Mathf.Abs(X) < Mathf.Abs(Y)
			? new GridPoint(0, Y <= 0 ? -1 : 1)
				: new GridPoint(X <= 0 ? -1 : 1, 0);
	}

	/// <summary>
	/// Snaps to one of eight neighbours. The dominant axis gets ±1 and the minor axis gets ±1 only
	/// when its ratio to the dominant one is strictly beyond 0.5. (4,3) gives ratio 0.75 and
	/// returns (1,1), while (4,2) gives exactly 0.5 and returns (1,0). Zero stays (0,0).
	/// </summary>
	public GridPoint ToUnitDirection() {
		GridPoint result = new GridPoint(0, 0);
		if (X != 0 || Y != 0) {
			int absX = Mathf.Abs(X);
			int absY = Mathf.Abs(Y);
			if (absX >= absY) {
				result.X = ((X <= 0) ? -1 : 1);
				float ratioY = (float)Y / (float)absX;
				if (ratioY > 0.5f) {
					result.Y = 1;
				} else if (ratioY < -0.5f) {
					result.Y = -1;
				}
			} else {
				result.Y = ((Y <= 0) ? -1 : 1);
				float ratioX = (float)X / (float)absY;
				if (ratioX > 0.5f) {
					result.X = 1;
				} else if (ratioX < -0.5f) {
					result.X = -1;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The number of king moves between cells; for example, (0,0) to (3,-5) gives max(3,5) = 5.
	/// </summary>
	public static int ChebyshevDistance(GridPoint from, GridPoint to) {
		return Mathf.Max(Mathf.Abs(to.X - from.X), Mathf.Abs(to.Y - from.Y));
	}

	public static float EuclideanDistance(GridPoint from, GridPoint to) {
		GridPoint delta = to - from;
		return Mathf.Sqrt(delta.X * delta.X + delta.Y * delta.Y);
	}

	public override bool Equals(object obj) {
		GridPoint other = (GridPoint)obj;
		return X == other.X && Y == other.Y;
	}

	/// <summary>
	/// XOR of the coordinates, so mirrored points such as (1,2) and (2,1) share a hash and
	/// Dictionary falls back to equality.
	/// </summary>
	public override int GetHashCode() {
		return this.X ^ this.Y;
	}

	public override string ToString() {
		return "(" + X + ", " + this.Y + ")";
	}

	public static GridPoint operator +(GridPoint left, GridPoint right) {
		return new GridPoint(left.X + right.X, left.Y + right.Y);
	}

	public static GridPoint operator -(GridPoint left, GridPoint right) {
		return new GridPoint(left.X - right.X, left.Y - right.Y);
	}

	public static GridPoint operator -(GridPoint point) {
		return new GridPoint(-point.X, -point.Y);
	}

	public static GridPoint operator *(GridPoint point, int factor) {
		return new GridPoint(point.X * factor, point.Y * factor);
	}

	public static GridPoint operator *(int factor, GridPoint point) {
		return new GridPoint(factor * point.X, factor * point.Y);
	}

	public static bool operator ==(GridPoint left, GridPoint right) {
		return left.X == right.X && left.Y == right.Y;
	}

	public static bool operator !=(GridPoint left, GridPoint right) {
		return left.X != right.X || left.Y != right.Y;
	}

}

public struct WeightedPoint {
	public int X;

	public int Y;

	public float Weight;

	public WeightedPoint(GridPoint point, float weight) {
		this.X = point.X;
		this.Y = point.Y;
		this.Weight = weight;
	}

}

public struct GridDirection {
	public int DirectionX;

	public int DirectionY;

	public GridDirection(int directionX, int directionY) {
		this.DirectionX = directionX;
		this.DirectionY = directionY;
	}

	public GridDirection(GridPoint direction) {
		this.DirectionX = direction.X;
		this.DirectionY = direction.Y;
	}

	/// <summary>
	/// Applies the matrix [[dx,dy],[-dy,dx]]. Direction (1,0) leaves points unchanged, and
	/// direction (0,1) maps (1,0) to (0,-1).
	/// </summary>
	public GridPoint Rotate(GridPoint point) {
		return new GridPoint(
			point.X * this.DirectionX + point.Y * this.DirectionY,
			point.Y * this.DirectionX - point.X * this.DirectionY);
	}

	/// <summary>
	/// Builds the transposed axes, which reverse Rotate for unit directions. With direction (0,1),
	/// the point (0,-1) maps back to (1,0).
	/// </summary>
	public GridPoint RotateInverse(GridPoint point) {
		GridPoint axisX = new GridPoint(this.DirectionX, -this.DirectionY);
		GridPoint axisY = new GridPoint(-axisX.Y, axisX.X);
		return new GridPoint(
			point.X * axisX.X + point.Y * axisX.Y,
			point.X * axisY.X + point.Y * axisY.Y);
	}

	/// <summary>
	/// True only when one component is 0 and the other is ±1, so a diagonal such as (1,1) is false.
	/// </summary>
	public bool IsCardinal() {
		return (this.DirectionX == 0 && Mathf.Abs(this.DirectionY) == 1) ||
			(this.DirectionY == 0 && Mathf.Abs(this.DirectionX) == 1);
	}

	public override string ToString() {
		return "(Direction " + this.DirectionX + ", " + this.DirectionY + ")";
	}

}


public class ChunkedGrid<T> {

	#region Props

	/// <summary>
	/// Stored so cell lookups can find the chunk with one multiply and a floor.
	/// </summary>
	private float inverseChunkSize;

	private int chunkSize;

	private Dictionary<GridPoint, T[, ]> chunks;

	#endregion

	#region Constr

	/// <summary>
	/// The dictionary is kept by reference, so the caller and this grid see the same chunks, and
	/// Clear empties the caller's dictionary too.
	/// </summary>
	public ChunkedGrid(int chunkSize, Dictionary<GridPoint, T[, ]> chunks) {
		this.chunkSize = chunkSize;
		this.inverseChunkSize = 1f / this.chunkSize;
		this.chunks = chunks;
	}

	#endregion

	#region Getters / Setters

	public int GetChunkSize() { return chunkSize; }
	public Dictionary<GridPoint, T[, ]> GetChunks() { return chunks; }

	#endregion

	#region API

	public virtual void Clear() {
		this.chunks.Clear();
	}

	public T GetCell(int x, int y) {
		// Flooring sends negative cells to negative chunks. With chunkSize 16, x = -1 gives
		// floor(-0.0625) = -1, and the local index is -1 - (-16) = 15.
		int chunkX = Mathf.FloorToInt(x * this.inverseChunkSize);
		int chunkY = Mathf.FloorToInt(y * this.inverseChunkSize);
		T[, ] chunk;
		this.chunks.TryGetValue(new GridPoint(chunkX, chunkY), out chunk);
		// A missing chunk returns default(T) without allocating anything.
		if (chunk != null) {
			return chunk[x - chunkX * this.chunkSize, y - chunkY * this.chunkSize];
		}
		return default(T);
	}

	public void SetCell(int x, int y, T value) {
		int chunkX = Mathf.FloorToInt(x * this.inverseChunkSize);
		int chunkY = Mathf.FloorToInt(y * this.inverseChunkSize);
		T[, ] chunk;
		this.chunks.TryGetValue(new GridPoint(chunkX, chunkY), out chunk);
		// Chunks are created on first write, even when the written value is default(T).
		if (chunk == null) {
			chunk = new T[this.chunkSize, this.chunkSize];
			this.chunks[new GridPoint(chunkX, chunkY)] = chunk;
		}
		chunk[x - chunkX * this.chunkSize, y - chunkY * this.chunkSize] = value;
	}

	public T GetCellAt(GridPoint point) {
		return this.GetCell(point.X, point.Y);
	}

	public void SetCellAt(GridPoint point, T value) {
		this.SetCell(point.X, point.Y, value);
	}

	/// <summary>
	/// Yields the world position of every cell whose value differs from default(T) across all
	/// stored chunks, not the chunk keys. Within a chunk, index % size is the X offset and index /
	/// size is the Y offset. With size 4, index 6 in chunk (1,0) gives (4,0) + (2,1) = (6,1).
	/// </summary>
	public IEnumerable<GridPoint> EnumerateChunkKeys() {
		using (Dictionary<GridPoint, T[, ]>.Enumerator enumerator =
		       this.chunks.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				KeyValuePair<GridPoint, T[, ]> entry = enumerator.Current;
				int index = 0;
				while (index < this.chunkSize * this.chunkSize) {
					T value = entry.Value[index % this.chunkSize, index / this.chunkSize];
					GridPoint offset = new GridPoint(index % this.chunkSize, index / this.chunkSize);
					GridPoint position = entry.Key * this.chunkSize + offset;
					if (!Equals(value, default(T)))
						yield return position;
					index++;
				}
			}
		}
		yield break;
	}

	public T this[int x, int y] {
		get { return this.GetCell(x, y); }
		set { this.SetCell(x, y, value); }
	}

	public T this[GridPoint point] {
		get { return this.GetCellAt(point); }
		set { this.SetCellAt(point, value); }
	}

	#endregion

}

public struct Matrix2x2 {
	public int M11;

	public int M12;

	public int M21;

	public int M22;

	public Matrix2x2(int m11, int m12, int m21, int m22) {
		this.M11 = m11;
		this.M12 = m12;
		this.M21 = m21;
		this.M22 = m22;
	}

	#region API

	public GridPoint Transform(GridPoint point) {
		return new GridPoint(
			this.M11 * point.X + this.M12 * point.Y,
			this.M21 * point.X + this.M22 * point.Y);
	}

	public GridPoint InverseTransform(GridPoint point) {
		// Builds the adjugate scaled by 1/determinant in integer math. For a rotation such as
		// (0,-1,1,0), the determinant is 1 and the result is (0,1,-1,0). A zero determinant throws
		// DivideByZeroException.
		int inverseDeterminant = 1 / (this.M11 * this.M22 - this.M12 * this.M21);
		int inverse11 = this.M22 * inverseDeterminant;
		int inverse12 = -this.M12 * inverseDeterminant;
		int inverse21 = -this.M21 * inverseDeterminant;
		int inverse22 = this.M11 * inverseDeterminant;
		return new GridPoint(
			inverse11 * point.X + inverse12 * point.Y,
			inverse21 * point.X + inverse22 * point.Y);
	}

	public Vector2 Transform(Vector2 vector) {
		return new Vector2(
			this.M11 * vector.x + this.M12 * vector.y,
			this.M21 * vector.x + this.M22 * vector.y);
	}

	public Vector2 InverseTransform(Vector2 vector) {
		int inverseDeterminant = 1 / (this.M11 * this.M22 - this.M12 * this.M21);
		int inverse11 = this.M22 * inverseDeterminant;
		int inverse12 = -this.M12 * inverseDeterminant;
		int inverse21 = -this.M21 * inverseDeterminant;
		int inverse22 = this.M11 * inverseDeterminant;
		return new Vector2(
			inverse11 * vector.x + inverse12 * vector.y,
			inverse21 * vector.x + inverse22 * vector.y);
	}

	/// <summary>
	/// Works on the horizontal x/z plane; y passes through untouched.
	/// </summary>
	public Vector3 Transform(Vector3 vector) {
		return new Vector3(
			this.M11 * vector.x + this.M12 * vector.z,
			vector.y,
			this.M21 * vector.x + this.M22 * vector.z);
	}

	/// <summary>
	/// Same integer inverse as the GridPoint overload, applied to x and z with y kept.
	/// </summary>
	public Vector3 InverseTransform(Vector3 vector) {
		int inverseDeterminant = 1 / (this.M11 * this.M22 - this.M12 * this.M21);
		int inverse11 = this.M22 * inverseDeterminant;
		int inverse12 = -this.M12 * inverseDeterminant;
		int inverse21 = -this.M21 * inverseDeterminant;
		int inverse22 = this.M11 * inverseDeterminant;
		return new Vector3(
			inverse11 * vector.x + inverse12 * vector.z,
			vector.y,
			inverse21 * vector.x + inverse22 * vector.z);
	}
	#endregion

}

public class ExpiringKeySet {

	#region Props

	/// <summary>
	/// Maps each key to a UTC deadline in ticks, where 0 means the key never expires.
	/// </summary>
	private readonly Dictionary<object, long> entries = new Dictionary<object, long>();

	#endregion

	#region Getters / Setters

	/// <summary>
	/// Prunes first so expired keys never count as active.
	/// </summary>
	public bool HasActive() {
		this.RemoveExpired();
		return entries.Count > 0;
	}

	#endregion

	#region Funcs

	public void Add(object key) {
		// 1,800,000 ms is a 30-minute lifetime.
		this.AddFor(key, 1800000L);
	}

	public void AddFor(object key, long milliseconds = 0L) {
		if (key == null)
			return;
		// Re-adding a key overwrites its deadline. For example, 500 ms becomes now + 5,000,000
		// ticks, since one millisecond is 10,000 ticks.
		this.entries[key] = (milliseconds <= 0L) ? 0L : (DateTime.UtcNow.Ticks + milliseconds * TimeSpan.TicksPerMillisecond);
	}

	public void Remove(object key) {
		if (key == null)
			return;
		if (this.entries.ContainsKey(key)) {
			entries.Remove(key);
		}
	}

	private void RemoveExpired() {
		using (List<object>.Enumerator enumerator =
		       new List<object>(entries.Keys).GetEnumerator()) {
			while (enumerator.MoveNext()) {
				object key = enumerator.Current;
				if (this.entries[key] > 0L) {
					if (this.entries[key] < DateTime.UtcNow.Ticks) {
						this.entries.Remove(key);
					}
				}
			}
		}
	}

	#endregion

}

#endregion
}
