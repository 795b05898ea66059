// Stand-in for UnityEngine.GameObject: components, activity, layers, tags and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keepOnLoad;
        internal bool isAsset;
        internal readonly int peer = Network.current;

        /// <summary>
        /// Any int is stored here; Unity rejects a layer outside 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is accepted, where Unity throws when a tag that the project does not define
        /// is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, World.CreatingAsset)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            Transform t = new Transform();
            t.go = this;
            components.Add(t);
            if (!asset)
            {
                World.objects.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentTransform)
                {
                    if (!t.go.activeFlag)
                    {
                        return false;
                    }
                }
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            World.ChangeActivity(this, () => activeFlag = value);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            SerializedFields.Fill(component);
            component.go = this;
            components.Add(component);
            if (!isAsset && activeInHierarchy)
            {
                World.Awaken(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type)
        {
            return Descendants(false).SelectMany(g => g.GetComponents(type)).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                T found = t.go.GetComponent<T>();
                if (found != null && t.go.activeInHierarchy)
                {
                    return found;
                }
            }
            return default(T);
        }

        // This object and its children, depth first; inactive ones only when asked for.
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (GameObject g in child.go.Descendants(includeInactive))
                {
                    yield return g;
                }
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= World.Invoke(behaviour, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (GameObject g in Descendants(false).ToArray())
            {
                // The options argument is ignored and every object gets the message with
                // DontRequireReceiver, so this stub logs no error when nothing answers, while
                // Unity does under RequireReceiver.
                g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in World.objects.ToArray())
            {
                // A leading slash is trimmed before the suffix test, so "/A" is matched by the
                // same path suffix as "A", whereas in Unity a leading slash limits the match to
                // root objects.
                if (!g.destroyed && g.activeInHierarchy && (g.name == name || World.PathOf(g).EndsWith("/" + name.TrimStart('/'))))
                {
                    return g;
                }
            }
            return null;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
