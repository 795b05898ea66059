using UnityEngine;

namespace Tools.CloudSave
{
    /// <summary>
    /// Runs the cloud providers' routines: CloudProvider starts them on this component, kept on
    /// an object that survives scene loads.
    /// </summary>
    public class CoroutineUpdater : MonoBehaviour
    {
    }
}
