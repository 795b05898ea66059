// Stand-in for the engine's own state, behind the public API: the scene's objects, the lifecycle
// messages, destruction, cloning (Instantiate), scene loading and one frame of the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the scene state in static collections: the live GameObjects, pending Invoke calls,
    /// timed destroys, queued scene loads and the registered scenes with the actions that build
    /// them. Lifecycle messages are found by reflection on the behaviour's own types, stopping
    /// before the engine assembly, and are cached by type, name and argument count. RunFrame drives
    /// one frame in a fixed order: time, queued loads, network delivery, fixed steps, Start,
    /// Update, invokes, coroutines, LateUpdate, camera callbacks, OnGUI, end-of-frame coroutines
    /// and due destroys. Activity changes, destruction and cloning send their messages through the
    /// same Invoke.
    /// </summary>
    internal static class World
    {
        internal enum Phase { FixedUpdate, Update, EndOfFrame }

        internal struct PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        internal static bool CreatingAsset;

        internal static readonly List<string> scenes = new List<string>();
        internal static readonly Dictionary<string, Action> sceneContents = new Dictionary<string, Action>();
        private static readonly Queue<KeyValuePair<string, AsyncOperation>> pendingLoads = new Queue<KeyValuePair<string, AsyncOperation>>();
        internal static string loadedLevelName = string.Empty;
        internal static int loadedLevel = -1;
        internal static bool quitRequested;
        private static float fixedTimeAccumulator;

        internal static string PathOf(GameObject g)
        {
            string path = string.Empty;
            for (Transform t = g.transform; t != null; t = t.parentTransform)
            {
                path = "/" + t.go.name + path;
            }
            return path;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(g))
                {
                    yield return g;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        // Messages ------------------------------------------------------------------------------------------

        private static MethodInfo FindMessage(Type type, string name, int arguments)
        {
            string key = type.FullName + ":" + name + ":" + arguments;
            MethodInfo method;
            if (!messageCache.TryGetValue(key, out method))
            {
                for (Type t = type; t != null && method == null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments && !m.IsGenericMethodDefinition);
                }
                messageCache[key] = method;
            }
            return method;
        }

        // Calls a message on a behaviour if it has one; an exception is logged, as the engine does.
        internal static bool Invoke(Object target, string name, object argument)
        {
            MethodInfo method = FindMessage(target.GetType(), name, 1);
            object[] args = new object[] { argument };
            if (method == null || (argument != null && !method.GetParameters()[0].ParameterType.IsInstanceOfType(argument)))
            {
                method = FindMessage(target.GetType(), name, 0);
                args = null;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static object Call(Object target, string name, object argument)
        {
            MethodInfo method = FindMessage(target.GetType(), name, argument == null ? 0 : 1);
            return method == null ? null : method.Invoke(target, argument == null ? null : new object[] { argument });
        }

        internal static void Awaken(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour == null || behaviour.awoken || behaviour.destroyed)
            {
                return;
            }
            behaviour.awoken = true;
            Invoke(behaviour, "Awake", null);
            if (behaviour.enabled && !behaviour.destroyed && behaviour.go.activeInHierarchy)
            {
                Invoke(behaviour, "OnEnable", null);
            }
        }

        // Applies a change that may switch objects in and out of the hierarchy's active state, then sends
        // Awake/OnEnable to those that became active and OnDisable to those that stopped being so.
        internal static void ChangeActivity(GameObject root, Action change)
        {
            List<GameObject> tree = root.Descendants(true).ToList();
            List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
            change();
            if (root.isAsset)
            {
                return;
            }
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i])
                {
                    continue;
                }
                foreach (Component component in tree[i].components.ToArray())
                {
                    Behaviour behaviour = component as Behaviour;
                    if (behaviour == null)
                    {
                        continue;
                    }
                    if (now)
                    {
                        if (!behaviour.awoken)
                        {
                            Awaken(behaviour);
                        }
                        else if (behaviour.enabled)
                        {
                            Invoke(behaviour, "OnEnable", null);
                        }
                    }
                    else
                    {
                        if (behaviour.awoken && behaviour.enabled)
                        {
                            Invoke(behaviour, "OnDisable", null);
                        }
                        (behaviour as MonoBehaviour)?.StopAllCoroutines();
                    }
                }
            }
        }

        // Destruction ---------------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object target, float time)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(target, time));
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            GameObject g = target as GameObject;
            if (g != null)
            {
                foreach (Transform child in g.transform.children.ToArray())
                {
                    DestroyNow(child.go);
                }
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray())
                {
                    DestroyComponent(c, active);
                }
                g.transform.DetachFromParent();
                g.destroyed = true;
                objects.Remove(g);
                return;
            }
            Component component = target as Component;
            if (component != null)
            {
                DestroyComponent(component, component.go.activeInHierarchy);
                component.go.components.Remove(component);
                return;
            }
            target.destroyed = true;
        }

        private static void DestroyComponent(Component component, bool active)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.awoken)
            {
                if (active && behaviour.enabled)
                {
                    Invoke(behaviour, "OnDisable", null);
                }
                (behaviour as MonoBehaviour)?.StopAllCoroutines();
                Invoke(behaviour, "OnDestroy", null);
            }
            invokes.RemoveAll(i => i.target == component);
            component.destroyed = true;
        }

        private static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        // Instantiate ---------------------------------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
            {
                Object copy = original.CloneFields();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneTree(source, map);
            foreach (Component c in map.Values.OfType<Component>())
            {
                if (!(c is Transform))
                {
                    SerializedFields.Remap(c, map);
                }
            }
            clone.name = source.name + "(Clone)";
            if (place)
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            foreach (GameObject g in clone.Descendants(false).ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    Awaken(c);
                }
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone.activeFlag = source.activeFlag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Skip(1))
            {
                Component copy = SerializedFields.Copy(component);
                copy.go = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.go, map);
                childClone.transform.AttachTo(clone.transform);
            }
            return clone;
        }

        // Scenes --------------------------------------------------------------------------------------------

        internal static AsyncOperation RequestLoad(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            pendingLoads.Enqueue(new KeyValuePair<string, AsyncOperation>(name, operation));
            return operation;
        }

        internal static void LoadScene(string name)
        {
            int index = scenes.IndexOf(name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parentTransform == null && !g.keepOnLoad && !g.destroyed)
                {
                    DestroyNow(g);
                }
            }
            loadedLevelName = name;
            loadedLevel = index;
            Action content;
            if (sceneContents.TryGetValue(name, out content) && content != null)
            {
                content();
            }
            foreach (Behaviour behaviour in FindObjects(typeof(MonoBehaviour)).Cast<Behaviour>().ToArray())
            {
                if (!behaviour.destroyed)
                {
                    Invoke(behaviour, "OnLevelWasLoaded", index);
                }
            }
        }

        // The frame -----------------------------------------------------------------------------------------

        internal static IEnumerable<Coroutine> AllCoroutines()
        {
            return FindBehaviours().OfType<MonoBehaviour>().SelectMany(b => b.coroutines).ToArray();
        }

        private static Behaviour[] FindBehaviours()
        {
            return objects.ToArray().Where(g => !g.destroyed).SelectMany(g => g.components.OfType<Behaviour>()).ToArray();
        }

        private static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine coroutine in AllCoroutines())
            {
                if (coroutine.Ready(phase) && !coroutine.owner.destroyed)
                {
                    coroutine.Step();
                }
            }
        }

        private static void SendToActive(string message)
        {
            foreach (Behaviour behaviour in FindBehaviours())
            {
                if (!behaviour.destroyed && behaviour.awoken && behaviour.enabled && behaviour.go.activeInHierarchy && RunsNow(behaviour))
                {
                    Invoke(behaviour, message, null);
                }
            }
        }

        // Out of play mode only the scripts marked [ExecuteInEditMode] run.
        private static bool RunsNow(Behaviour behaviour)
        {
            return Application.playing || behaviour.GetType().IsDefined(typeof(ExecuteInEditMode), true);
        }

        /// <summary>
        /// FixedUpdate steps run before the Start pass here, so a new behaviour can get FixedUpdate
        /// in a frame before its Start, unlike Unity, which always calls Start before a script's
        /// first FixedUpdate.
        /// </summary>
        internal static void RunFrame()
        {
            Time.Advance();
            // A queued asynchronous load finishes whole at the start of the next frame and its
            // progress jumps to 1, unlike Unity, where progress rises while the load runs over
            // several frames.
            while (pendingLoads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = pendingLoads.Dequeue();
                LoadScene(load.Key);
                load.Value.progress = 1f;
                load.Value.isDone = true;
            }
            Network.Deliver();
            fixedTimeAccumulator += Time.deltaTime;
            while (fixedTimeAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedTimeAccumulator -= Time.fixedDeltaTime;
                SendToActive("FixedUpdate");
                ResumeCoroutines(Phase.FixedUpdate);
            }
            foreach (Behaviour behaviour in FindBehaviours())
            {
                if (!behaviour.started && !behaviour.destroyed && behaviour.awoken && behaviour.enabled && behaviour.go.activeInHierarchy && RunsNow(behaviour))
                {
                    behaviour.started = true;
                    Invoke(behaviour, "Start", null);
                }
            }
            SendToActive("Update");
            RunInvokes();
            ResumeCoroutines(Phase.Update);
            SendToActive("LateUpdate");
            foreach (Camera camera in FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray())
            {
                foreach (Behaviour behaviour in camera.go.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray())
                {
                    // OnPreRender and OnPostRender come back to back with nothing drawn between
                    // them, unlike Unity, which renders the camera between the two calls.
                    Invoke(behaviour, "OnPreRender", null);
                    Invoke(behaviour, "OnPostRender", null);
                }
            }
            GUI.RunFrame(() => SendToActive("OnGUI"));
            ResumeCoroutines(Phase.EndOfFrame);
            // Due destroys take effect only after OnGUI and end-of-frame coroutines here, unlike
            // Unity, which finishes destruction after the update loop and before rendering.
            ProcessDestroys();
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke pending in invokes.ToArray())
            {
                if (pending.time > Time.time || pending.target.destroyed)
                {
                    continue;
                }
                invokes.Remove(pending);
                if (pending.repeat > 0f)
                {
                    PendingInvoke next = pending;
                    next.time = pending.time + pending.repeat;
                    invokes.Add(next);
                }
                Invoke(pending.target, pending.method, null);
            }
        }

        // A fresh world: every object destroyed, no scenes, time at zero.
        internal static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parentTransform == null)
                {
                    DestroyNow(g);
                }
            }
            objects.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            scenes.Clear();
            sceneContents.Clear();
            loadedLevelName = string.Empty;
            loadedLevel = -1;
            quitRequested = false;
            fixedTimeAccumulator = 0f;
            Time.Reset();
        }
    }
}
