/*
 * Static helpers for plane geometry, mostly on 2D vectors or on the XZ plane of 3D vectors:
 * distances, line and segment intersection tests, signed angles, power-of-two rounding, bisection
 * search, triangle rasterization and value interpolation over a triangle. The class keeps no
 * state, so every method depends only on its arguments. A few methods build on others.
 * IntersectCircle3D drops y and delegates to IntersectCircle2D, and DistanceBetweenFlattened uses
 * FlattenToXZ. InterpolateTriangleValue finds its base point with LineIntersection, and
 * RectSegmentIntersection tests each rectangle edge with SegmentIntersection.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace App
{
	public class GeometryUtils
	{
		public GeometryUtils()
		{
		}
		/// <summary>
		/// Horizontal distance that ignores y, giving the same result as DistanceBetweenFlattened.
		/// </summary>
		public static float DistanceXZ(Vector3 from, Vector3 to)
		{
			return Mathf.Sqrt(Mathf.Pow(from.x - to.x, 2f) + Mathf.Pow(from.z - to.z, 2f));
		}
		/// <summary>
		/// Projects the line and circle centre onto XZ, solves in 2D and lifts each result back
		/// with y set to 0, so the input heights are lost; returns null when the 2D solver finds no
		/// intersection.
		/// </summary>
		public static Vector3[] IntersectCircle3D(Vector3 lineStart, Vector3 lineEnd, Vector3 center, float radius)
		{
			Vector3[] result = null;
			Vector2[] points = IntersectCircle2D(new Vector2(lineStart.x, lineStart.z), new Vector2(lineEnd.x, lineEnd.z), new Vector2(center.x, center.z), radius);
			if (points != null)
			{
				result = new Vector3[points.Length];
				for (int i = 0; i < points.Length; i++)
				{
					result[i] = new Vector3(points[i].x, 0f, points[i].y);
				}
			}
			return result;
		}
		/// <summary>
		/// Intersects the infinite line through the two points, not just the segment, with the
		/// circle. The line is written as x = slope * y + intercept, substituted into the circle
		/// equation, and the quadratic in y is solved. Example: line (0,-1)-(0,1), centre (0,0),
		/// radius 1 gives slope 0, intercept 0, quadA 1, quadB 0, discriminant 4, so y = 1 and -1,
		/// both at x = 0.
		/// </summary>
		public static Vector2[] IntersectCircle2D(Vector2 lineStart, Vector2 lineEnd, Vector2 center, float radius)
		{
			float slope = (lineStart.x - lineEnd.x) / (lineStart.y - lineEnd.y);
			float intercept = (lineEnd.x * lineStart.y - lineStart.x * lineEnd.y) / (lineStart.y - lineEnd.y);
			float quadA = 1f + slope * slope;
			float quadB = 2f * intercept * slope - 2f * center.y - 2f * center.x * slope;
			float discriminant = quadB * quadB - 4f * quadA * (-radius * radius + center.x * center.x + center.y * center.y + intercept * intercept - 2f * center.x * intercept);
			// A negative discriminant means the line misses the circle; a zero discriminant
			// (tangent) still returns two entries at the same point.
			if (discriminant < 0f)
			{
				return null;
			}
			Vector2[] result = new Vector2[2];
			result[0].y = (-quadB + Mathf.Sqrt(discriminant)) / (2f * quadA);
			result[0].x = slope * result[0].y + intercept;
			result[1].y = (-quadB - Mathf.Sqrt(discriminant)) / (2f * quadA);
			result[1].x = slope * result[1].y + intercept;
			return result;
		}
		/// <summary>
		/// Atan2 of the cross and dot products gives the angle in radians from 'from' to 'to',
		/// positive counterclockwise, in -PI..PI; for example (1,0) to (0,1) yields PI/2.
		/// </summary>
		public static float SignedAngle2D(Vector2 from, Vector2 to)
		{
			return Mathf.Atan2(from.x * to.y - to.x * from.y, from.x * to.x + from.y * to.y);
		}
		/// <summary>
		/// Rounds up to a power of two by decrementing, copying the highest set bit into every
		/// lower bit, then incrementing: 5 becomes 4 (100), smears to 7 (111) and returns 8, while
		/// an exact power such as 8 returns itself. 1 is special-cased to return 2, and 0 yields 0.
		/// </summary>
		public static int NextPowerOfTwo(int value)
		{
			if (value == 1)
			{
				return 2;
			}
			value--;
			value |= value >> 1;
			value |= value >> 2;
			value |= value >> 4;
			value |= value >> 8;
			value |= value >> 16;
			value++;
			return value;
		}
		/// <summary>
		/// Translates so the circle sits at the origin and treats squared distance minus radius
		/// squared along the segment as f(t) = lengthSquared*t^2 + linear*t + constant for t in
		/// 0..1. The segment hits the circle when the minimum of f on that range is below zero, so
		/// mere tangency returns false.
		/// </summary>
		public static bool SegmentIntersectsCircle(float centerX, float centerY, float radius, float startX, float startY, float endX, float endY)
		{
			startX -= centerX;
			endX -= centerX;
			startY -= centerY;
			endY -= centerY;
			float deltaX = endX - startX;
			float deltaY = endY - startY;
			float lengthSquared = deltaX * deltaX + deltaY * deltaY;
			float linear = 2f * (startX * deltaX + startY * deltaY);
			float constant = startX * startX + startY * startY - radius * radius;
			// The vertex t = -linear / (2 * lengthSquared) lies before the start, so the start
			// point is the closest and only its inside test matters.
			if (-linear < 0f)
			{
				return constant < 0f;
			}
			// The vertex lies inside the segment, so the minimum is constant - linear^2 / (4 *
			// lengthSquared), tested here multiplied through. Example: radius 1, segment
			// (-2,0.5)-(2,0.5) gives lengthSquared 16, linear -16, constant 3.25, and 208 - 256 <
			// 0, so true.
			if (-linear < 2f * lengthSquared)
			{
				return 4f * lengthSquared * constant - linear * linear < 0f;
			}
			// The vertex is at or past the end, so this checks f(1), the end point. A zero-length
			// segment also reaches here and reduces to the start-point test.
			return lengthSquared + linear + constant < 0f;
		}
		/// <summary>
		/// Bisection for the x in range where function(x) reaches target, assuming function is
		/// monotonic there; the direction is taken from the two endpoints. Each iteration halves
		/// the interval and the last midpoint is returned, so zero iterations return range.x.
		/// Example: x*x, target 2, range (0,2): midpoints 1, 1.5 and 1.25 move low, high and low.
		/// </summary>
		public static float BisectionSolve(Func<float, float> function, float target, Vector2 range, int iterations)
		{
			float low = range.x;
			float high = range.y;
			bool increasing = function(high) > function(low);
			float middle = low;
			for (int i = 0; i < iterations; i++)
			{
				middle = (low + high) * 0.5f;
				float value = function(middle);
				// Moves low while the midpoint is still below target for an increasing function,
				// or above it for a decreasing one.
				if (value < target == increasing)
				{
					low = middle;
				}
				else
				{
					high = middle;
				}
			}
			return middle;
		}
		public static Vector3 FlattenToXZ(Vector3 vector)
		{
			return new Vector3(vector.x, 0f, vector.z);
		}
		public static float DistanceBetweenFlattened(Vector3 from, Vector3 to)
		{
			return Vector3.Distance(FlattenToXZ(from), FlattenToXZ(to));
		}
		/// <summary>
		/// Intersects the two infinite lines by writing each as A*x + B*y + C = 0 and applying
		/// Cramer's rule. Example: (0,0)-(2,2) and (0,2)-(2,0) give determinant -8 and the point
		/// (1,1). Parallel lines make the determinant zero, so the float division yields infinite
		/// or NaN components.
		/// </summary>
		public static Vector2 LineIntersection(Vector2 firstStart, Vector2 firstEnd, Vector2 secondStart, Vector2 secondEnd)
		{
			float firstA = firstEnd.y - firstStart.y;
			float firstB = firstStart.x - firstEnd.x;
			float firstC = firstStart.x * (firstStart.y - firstEnd.y) + firstStart.y * (firstEnd.x - firstStart.x);
			float secondA = secondEnd.y - secondStart.y;
			float secondB = secondStart.x - secondEnd.x;
			float secondC = secondStart.x * (secondStart.y - secondEnd.y) + secondStart.y * (secondEnd.x - secondStart.x);
			float determinant = firstA * secondB - firstB * secondA;
			return new Vector2((-firstC * secondB + firstB * secondC) / determinant, (-firstA * secondC + firstC * secondA) / determinant);
		}
		/// <summary>
		/// Rasterizes a triangle with integer corners, lazily yielding each covered grid cell with
		/// a weight interpolated from the corner weights. Rows run along the longer axis: when the
		/// X extent is larger, X and Y are swapped here and swapped back in every yielded
		/// GridPoint.
		/// </summary>
		public static IEnumerable<WeightedPoint> EnumerateTriangleSlice(WeightedPoint vertexA, WeightedPoint vertexB, WeightedPoint vertexC)
		{
			bool swapped = false;
			if (Mathf.Max(vertexA.X, vertexB.X, vertexC.X) - Mathf.Min(vertexA.X, vertexB.X, vertexC.X) > Mathf.Max(vertexA.Y, vertexB.Y, vertexC.Y) - Mathf.Min(vertexA.Y, vertexB.Y, vertexC.Y))
			{
				swapped = true;
				int tempX = vertexA.X;
				vertexA.X = vertexA.Y;
				vertexA.Y = tempX;
				tempX = vertexB.X;
				vertexB.X = vertexB.Y;
				vertexB.Y = tempX;
				tempX = vertexC.X;
				vertexC.X = vertexC.Y;
				vertexC.Y = tempX;
			}
			// These three compare-and-swaps sort the corners by Y, so that A is the top row, B the
			// middle and C the bottom.
			if (vertexB.Y > vertexC.Y)
			{
				WeightedPoint tempVertex = vertexB;
				vertexB = vertexC;
				vertexC = tempVertex;
			}
			if (vertexA.Y > vertexB.Y)
			{
				WeightedPoint tempVertexA = vertexA;
				vertexA = vertexB;
				vertexB = tempVertexA;
			}
			if (vertexB.Y > vertexC.Y)
			{
				WeightedPoint tempVertexB = vertexB;
				vertexB = vertexC;
				vertexC = tempVertexB;
			}
			int spanAC = vertexC.Y - vertexA.Y;
			int spanAB = vertexB.Y - vertexA.Y;
			int spanBC = vertexC.Y - vertexB.Y;
			// The upper part covers rows from A up to but excluding B's row, bounded by edges AB
			// and AC; B's row is produced by the lower part. Edge X uses integer division,
			// truncating toward zero, while weights are interpolated in float.
			if (spanAB > 0)
			{
				for (int scanY = vertexA.Y; scanY < vertexB.Y; scanY++)
				{
					int edgeStartX = vertexA.X + (vertexB.X - vertexA.X) * (scanY - vertexA.Y) / spanAB;
					int edgeEndX = vertexA.X + (vertexC.X - vertexA.X) * (scanY - vertexA.Y) / spanAC;
					float edgeStartValue = vertexA.Weight + (vertexB.Weight - vertexA.Weight) * (scanY - vertexA.Y) / spanAB;
					float edgeEndValue = vertexA.Weight + (vertexC.Weight - vertexA.Weight) * (scanY - vertexA.Y) / spanAC;
					if (edgeStartX > edgeEndX)
					{
						int tempEdgeX = edgeStartX;
						edgeStartX = edgeEndX;
						edgeEndX = tempEdgeX;
						float tempEdgeValue = edgeStartValue;
						edgeStartValue = edgeEndValue;
						edgeEndValue = tempEdgeValue;
					}
					for (int scanX = edgeStartX; scanX <= edgeEndX; scanX++)
					{
						// A row one cell wide takes the larger of its two edge weights. Example:
						// corners (0,0) w0, (2,2) w1, (0,4) w0 give row 1 edges at X 1 and 0 with
						// weights 0.5 and 0, swapped so cell (0,1) gets 0 and (1,1) gets 0.5.
						float scanValue = (edgeEndX - edgeStartX <= 0) ? Mathf.Max(edgeStartValue, edgeEndValue) : (edgeStartValue + (edgeEndValue - edgeStartValue) * (scanX - edgeStartX) / (edgeEndX - edgeStartX));
						yield return new WeightedPoint(swapped ? new GridPoint(scanY, scanX) : new GridPoint(scanX, scanY), scanValue);
					}
				}
			}
			// When B and C share a row (flat bottom), only the B-to-C span of that row is emitted
			// instead of interpolating along BC, which would divide by zero.
			if (spanBC == 0)
			{
				int midY = vertexB.Y;
				int startX = vertexB.X;
				int endX = vertexC.X;
				float startValue = vertexB.Weight;
				float endValue = vertexC.Weight;
				if (startX > endX)
				{
					int tempStartX = startX;
					startX = endX;
					endX = tempStartX;
					float tempStartValue = startValue;
					startValue = endValue;
					endValue = tempStartValue;
				}
				for (int flatRowX = startX; flatRowX <= endX; flatRowX++)
				{
					float flatRowValue = (endX - startX <= 0) ? Mathf.Max(startValue, endValue) : (startValue + (endValue - startValue) * (flatRowX - startX) / (endX - startX));
					yield return new WeightedPoint(swapped ? new GridPoint(midY, flatRowX) : new GridPoint(flatRowX, midY), flatRowValue);
				}
			}
			else
			{
				// The lower part covers rows from B through C inclusive, bounded by edges BC and
				// AC.
				for (int lowerHalfY = vertexB.Y; lowerHalfY <= vertexC.Y; lowerHalfY++)
				{
					int lowerEdgeX = vertexB.X + (vertexC.X - vertexB.X) * (lowerHalfY - vertexB.Y) / spanBC;
					int upperEdgeX = vertexA.X + (vertexC.X - vertexA.X) * (lowerHalfY - vertexA.Y) / spanAC;
					float lowerEdgeValue = vertexB.Weight + (vertexC.Weight - vertexB.Weight) * (lowerHalfY - vertexB.Y) / spanBC;
					float upperEdgeValue = vertexA.Weight + (vertexC.Weight - vertexA.Weight) * (lowerHalfY - vertexA.Y) / spanAC;
					if (lowerEdgeX > upperEdgeX)
					{
						int tempLowerEdgeX = lowerEdgeX;
						lowerEdgeX = upperEdgeX;
						upperEdgeX = tempLowerEdgeX;
						float tempLowerEdgeValue = lowerEdgeValue;
						lowerEdgeValue = upperEdgeValue;
						upperEdgeValue = tempLowerEdgeValue;
					}
					for (int lowerHalfX = lowerEdgeX; lowerHalfX <= upperEdgeX; lowerHalfX++)
					{
						float lowerHalfValue = (upperEdgeX - lowerEdgeX <= 0) ? Mathf.Max(lowerEdgeValue, upperEdgeValue) : (lowerEdgeValue + (upperEdgeValue - lowerEdgeValue) * (lowerHalfX - lowerEdgeX) / (upperEdgeX - lowerEdgeX));
						yield return new WeightedPoint(swapped ? new GridPoint(lowerHalfY, lowerHalfX) : new GridPoint(lowerHalfX, lowerHalfY), lowerHalfValue);
					}
				}
			}
		}
		/// <summary>
		/// Estimates the value at point inside triangle ABC. Points within 0.5 of a corner take
		/// that corner's value. Otherwise the longest side becomes the base, and the line from the
		/// opposite corner through point is cut by the base line. The value there is interpolated
		/// along the base, then interpolated from the opposite corner toward that base point by
		/// distance.
		/// </summary>
		public static float InterpolateTriangleValue(Vector2 pointA, Vector2 pointB, Vector2 pointC, float valueA, float valueB, float valueC, Vector2 point)
		{
			if ((point - pointA).magnitude < 0.5f)
			{
				return valueA;
			}
			if ((point - pointB).magnitude < 0.5f)
			{
				return valueB;
			}
			if ((point - pointC).magnitude < 0.5f)
			{
				return valueC;
			}
			float lengthAB = (pointB - pointA).magnitude;
			float lengthBC = (pointC - pointB).magnitude;
			float lengthCA = (pointA - pointC).magnitude;
			Vector2 baseStart;
			Vector2 baseEnd;
			Vector2 opposite;
			float baseStartValue;
			float baseEndValue;
			float oppositeValue;
			float baseLength;
			// Strict comparisons send ties for the longest side to the CA branch.
			if (lengthAB > lengthBC && lengthAB > lengthCA)
			{
				baseStart = pointA;
				baseEnd = pointB;
				opposite = pointC;
				baseStartValue = valueA;
				baseEndValue = valueB;
				oppositeValue = valueC;
				baseLength = lengthAB;
			}
			else if (lengthBC > lengthAB && lengthBC > lengthCA)
			{
				baseStart = pointB;
				baseEnd = pointC;
				opposite = pointA;
				baseStartValue = valueB;
				baseEndValue = valueC;
				oppositeValue = valueA;
				baseLength = lengthBC;
			}
			else
			{
				baseStart = pointC;
				baseEnd = pointA;
				opposite = pointB;
				baseStartValue = valueC;
				baseEndValue = valueA;
				oppositeValue = valueB;
				baseLength = lengthCA;
			}
			Vector2 baseVector = baseEnd - baseStart;
			Vector2 oppositeVector = opposite - baseStart;
			// Distance of the opposite corner from the base line, from the cross product divided
			// by base length; a value of 0.5 or less treats the triangle as flat.
			float height = Mathf.Abs(oppositeVector.x * baseVector.y - oppositeVector.y * baseVector.x) / baseVector.magnitude;
			float result;
			if (height > 0.5f)
			{
				// Example: A(0,0)=0, B(10,0)=10, C(0,10)=20, point (2,2). The base is BC and the
				// line from A meets it at (5,5), halfway along, so its value is 15. (2,2) is 0.4
				// of the way from A, giving 6.
				Vector2 basePoint = LineIntersection(point, opposite, baseStart, baseEnd);
				Vector2 baseOffset = basePoint - baseStart;
				float projection = Vector2.Dot(baseVector / baseVector.magnitude, baseOffset);
				// A base point off the segment is snapped to the nearer end of the base.
				if (projection < 0f)
				{
					basePoint = baseStart;
				}
				else if (projection > baseVector.magnitude)
				{
					basePoint = baseEnd;
				}
				float baseValue = baseStartValue + (baseEndValue - baseStartValue) * ((basePoint - baseStart).magnitude / baseLength);
				result = oppositeValue + (baseValue - oppositeValue) * ((point - opposite).magnitude / (basePoint - opposite).magnitude);
			}
			else
			{
				// For a flat triangle the value is interpolated along the base only, by distance
				// from its start.
				result = baseStartValue + (baseEndValue - baseStartValue) * ((point - baseStart).magnitude / baseVector.magnitude);
			}
			// Clamping keeps points outside the triangle, or ratios above 1, within the range of
			// the corner values.
			float minValue = Mathf.Min(valueA, valueB, valueC);
			float maxValue = Mathf.Max(valueA, valueB, valueC);
			return Mathf.Clamp(result, minValue, maxValue);
		}
		/// <summary>
		/// Tests the segment against the bottom, top, left and right edges in that order, stored as
		/// consecutive pairs in edges. It returns the first hit found, which is not necessarily the
		/// one nearest start, and intersection stays zero when nothing is hit.
		/// </summary>
		public static bool RectSegmentIntersection(Rect rect, Vector2 start, Vector2 end, out Vector2 intersection)
		{
			intersection = Vector2.zero;
			Vector2[] edges = new Vector2[8]
			{
				new Vector2(rect.xMin, rect.yMin),
				new Vector2(rect.xMax, rect.yMin),
				new Vector2(rect.xMin, rect.yMax),
				new Vector2(rect.xMax, rect.yMax),
				new Vector2(rect.xMin, rect.yMin),
				new Vector2(rect.xMin, rect.yMax),
				new Vector2(rect.xMax, rect.yMin),
				new Vector2(rect.xMax, rect.yMax)
			};
			for (int i = 0; i < 8; i += 2)
			{
				if (SegmentIntersection(start, end, edges[i], edges[i + 1], out intersection))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Each segment becomes an implicit line n·p + offset = 0 with n perpendicular to its
		/// direction. The segments cross when each one's endpoints give side values of opposite
		/// sign on the other's line.
		/// </summary>
		public static bool SegmentIntersection(Vector2 firstStart, Vector2 firstEnd, Vector2 secondStart, Vector2 secondEnd, out Vector2 intersection)
		{
			intersection = Vector2.zero;
			Vector2 firstDirection = firstEnd - firstStart;
			Vector2 secondDirection = secondEnd - secondStart;
			float firstNormalX = -firstDirection.y;
			float firstNormalY = firstDirection.x;
			float firstOffset = -(firstNormalX * firstStart.x + firstNormalY * firstStart.y);
			float secondNormalX = -secondDirection.y;
			float secondNormalY = secondDirection.x;
			float secondOffset = -(secondNormalX * secondStart.x + secondNormalY * secondStart.y);
			float firstStartSide = secondNormalX * firstStart.x + secondNormalY * firstStart.y + secondOffset;
			float firstEndSide = secondNormalX * firstEnd.x + secondNormalY * firstEnd.y + secondOffset;
			float secondStartSide = firstNormalX * secondStart.x + firstNormalY * secondStart.y + firstOffset;
			float secondEndSide = firstNormalX * secondEnd.x + firstNormalY * secondEnd.y + firstOffset;
			// A zero product means an endpoint lies on the other line, or the segments are
			// collinear, and counts as no intersection.
			if (firstStartSide * firstEndSide >= 0f || secondStartSide * secondEndSide >= 0f)
			{
				return false;
			}
			// t is where the side value along the first segment reaches zero. Example: (0,0)-(2,0)
			// against (1,-1)-(1,1) gives sides 2 and -2, t = 0.5, point (1,0).
			float t = firstStartSide / (firstStartSide - firstEndSide);
			intersection = firstStart + t * firstDirection;
			return true;
		}
		/// <summary>
		/// Distance from point to the closest point of the segment, found by projecting onto the
		/// segment and clamping to its ends. Example: segment (0,0,0)-(4,0,0), point (1,3,0):
		/// projection 4, length squared 16, ratio 0.25, closest point (1,0,0), distance 3.
		/// </summary>
		public static float PointSegmentDistance(Vector3 segmentStart, Vector3 segmentEnd, Vector3 point)
		{
			Func<Vector3, Vector3, float> dotProductFunc = Vector3.Dot;
			Func<Vector3, float> magnitudeFunc = (Vector3 u) => Mathf.Sqrt(dotProductFunc(u, u));
			Func<Vector3, Vector3, float> distanceTo = (Vector3 w, Vector3 v) => magnitudeFunc(w - v);
			Vector3 segment = segmentEnd - segmentStart;
			Vector3 toPoint = point - segmentStart;
			float projection = dotProductFunc(toPoint, segment);
			// A projection at or before the start, which also covers a zero-length segment, makes
			// the start the closest point.
			if (projection <= 0f)
			{
				return distanceTo(point, segmentStart);
			}
			float segmentLengthSquared = dotProductFunc(segment, segment);
			if (segmentLengthSquared <= projection)
			{
				return distanceTo(point, segmentEnd);
			}
			float ratio = projection / segmentLengthSquared;
			Vector3 closest = segmentStart + ratio * segment;
			return distanceTo(point, closest);
		}
	}
}
