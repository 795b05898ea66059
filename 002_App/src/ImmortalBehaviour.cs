/*
 * Returns one component per type T, hosted on a GameObject under the immortal root that survives
 * scene loads. Lookup tries the static cache first, then searches the scene, then creates a new
 * object.
 */
using UnityEngine;

public class ImmortalBehaviour : MonoBehaviour
{

    private readonly static System.Collections.Generic.Dictionary<System.Type, ImmortalBehaviour> _sInstances = new System.Collections.Generic.Dictionary<System.Type, ImmortalBehaviour>();

    protected static T GetInstance<T>() where T : ImmortalBehaviour
    {
        System.Type type = typeof(T);
        // Only newly created components are cached. A component found by FindObjectOfType is
        // returned without being stored, so later calls search the scene again.
        T component = _sInstances.ContainsKey(type) ? ((T)_sInstances[type]) : ((T)FindObjectOfType(typeof(T)));
        if (component == null)
        {
            GameObject gameObject = new GameObject(typeof(T).ToString());
            gameObject.transform.parent = App.SceneRoots.GetImmortalRoot();
            DontDestroyOnLoad(gameObject);
            component = gameObject.AddComponent<T>();
            _sInstances[type] = component as ImmortalBehaviour;
        }
        return component;
    }
}
