/*
 * Marker component: CameraFS treats a hit as blocking only when the hit object carries this.
 */
using UnityEngine;

internal class CameraObstacle : MonoBehaviour
{
}
