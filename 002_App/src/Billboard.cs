using UnityEngine;

/// <summary>
/// Rotates to face the main camera at all times.
/// </summary>
public class Billboard : MonoBehaviour
{
    protected void Update()
    {
        // When there is no main camera, the rotation is left unchanged.
        if (Camera.main != null)
        {
            transform.LookAt(Camera.main.transform);
        }
    }
}
