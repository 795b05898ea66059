// Stand-in for UnityEngine.Object: names, Unity's "destroyed equals null" rule, Instantiate, Destroy and the scene queries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;
        private int instanceId = nextInstanceId++;
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            World.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                World.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            return World.Clone(original, null, false, default(Vector3), default(Quaternion));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return World.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object FindObjectOfType(Type type)
        {
            return World.FindObjects(type).FirstOrDefault(Network.Sees);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        /// <summary>
        /// Only the calling peer's objects are listed, while Unity's FindObjectsOfType lists every
        /// active loaded object of the type.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            // As in Unity, the array's element type is the type asked for, so callers may cast it to T[].
            Object[] found = World.FindObjects(type).Where(Network.Sees).ToArray();
            Object[] result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return World.FindObjects(typeof(T)).Where(Network.Sees).Cast<T>().ToArray();
        }

        // The clone of an object's serialized state: Instantiate copies the fields and the caller remaps references.
        internal Object CloneFields()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = nextInstanceId++;
            return copy;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }
    }

    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        /// <summary>
        /// 52 is 4 | 16 | 32 and 61 is 52 | 1 | 8, as in Unity, but 16 and 32 have no name here,
        /// where Unity calls them DontSaveInBuild and DontUnloadUnusedAsset.
        /// </summary>
        DontSave = 52,
        HideAndDontSave = 61
    }
}
