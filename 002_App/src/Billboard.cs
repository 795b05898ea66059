using UnityEngine;

/// <summary>
/// Rotates to face the current camera at all times.
/// </summary>
public class Billboard : MonoBehaviour
{
    protected void Update()
    {
        // When no camera is current, the rotation is left unchanged.
        if (Camera.current != null)
        {
            transform.LookAt(Camera.current.transform);
        }
    }
}
