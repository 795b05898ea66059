using UnityEngine;

/// <summary>
/// Widget properties that ILayoutEditor reads and writes, stored as short; xy, wh and xywh cover
/// several coordinates at once.
/// </summary>
public enum LField : short
{
	x,
	y,
	w,
	h,
	depth,
	active,
	xy,
	wh,
	xywh,
	rotation,
	pivot,
	overflow,
	count,
	colliderx,
	collidery,
	colliderw,
	colliderh,
	colliderxywh
}
