/*
 * Draws in the scene view the grid cells under this object's footprint, with X/Z scale taken as
 * its size around its position (rotation is ignored).
 */
using UnityEngine;

using App;

public class CameraMoveObstacle : MonoBehaviour
{
	protected void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// Edges round to the nearest cell index, inclusive. For example, with x 5, scale 4 and
		// CellSize 1, cells 3 through 7 are drawn. Cubes are drawn at 80% size so gaps show
		// between them.
		int startX = Mathf.RoundToInt((base.transform.position.x - base.transform.localScale.x * 0.5f) / GridPathfinder.CellSize);
		int endX = Mathf.RoundToInt((base.transform.position.x + base.transform.localScale.x * 0.5f) / GridPathfinder.CellSize);
		int startZ = Mathf.RoundToInt((base.transform.position.z - base.transform.localScale.z * 0.5f) / GridPathfinder.CellSize);
		int endZ = Mathf.RoundToInt((base.transform.position.z + base.transform.localScale.z * 0.5f) / GridPathfinder.CellSize);
		for (int i = startX; i <= endX; i++)
		{
			for (int j = startZ; j <= endZ; j++)
			{
				Gizmos.DrawCube(new Vector3(i * GridPathfinder.CellSize, base.transform.position.y, j * GridPathfinder.CellSize), 
				                new Vector3(GridPathfinder.CellSize * 0.8f, 0.2f, GridPathfinder.CellSize * 0.8f));
			}
		}
	}
}
