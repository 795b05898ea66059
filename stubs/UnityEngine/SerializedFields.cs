// Stand-in for Unity's serialization rules: which fields of a script are serialized (public ones and
// [SerializeField] ones), how a new script's lists start, how Instantiate copies them and how asset files fill them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Picks the fields Unity would serialize on a script type, walking base types up to the engine
    /// assembly and skipping readonly, const, [NonSerialized] and delegate fields. These fields are
    /// used to give new components empty lists and arrays, and to copy a component for cloning with
    /// its awake and start flags reset. For MonoBehaviours, they are also used to deep-copy lists,
    /// arrays and serializable objects while pointing references through a clone map.
    /// </summary>
    internal static class SerializedFields
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<FieldInfo> Of(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (!field.IsInitOnly && !field.IsLiteral && !field.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(field.FieldType)
                        && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        yield return field;
                    }
                }
            }
        }

        // Gives a new component's null serialized lists and arrays empty ones, as Unity's serializer does.
        internal static void Fill(Component component)
        {
            foreach (FieldInfo field in Of(component.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(component) == null && (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    field.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
                }
            }
        }

        internal static Component Copy(Component source)
        {
            Component copy;
            if (source is MonoBehaviour)
            {
                copy = (Component)Activator.CreateInstance(source.GetType(), true);
                foreach (FieldInfo field in Of(source.GetType()))
                {
                    field.SetValue(copy, field.GetValue(source));
                }
                ((Behaviour)copy).enabled = ((Behaviour)source).enabled;
            }
            else
            {
                copy = (Component)source.CloneFields();
            }
            copy.awoken = false;
            copy.started = false;
            return copy;
        }

        // Gives the copy its own lists and serializable objects, and points references into the cloned
        // hierarchy at their clones.
        internal static void Remap(Component copy, Dictionary<object, object> map)
        {
            if (!(copy is MonoBehaviour))
            {
                return;
            }
            foreach (FieldInfo field in Of(copy.GetType()))
            {
                field.SetValue(copy, DeepCopy(field.GetValue(copy), map));
            }
        }

        private static object DeepCopy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(DeepCopy(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(DeepCopy(item, map));
                }
                return copy;
            }
            if (type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null && !(value is IEnumerable))
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    field.SetValue(copy, DeepCopy(field.GetValue(value), map));
                }
                return copy;
            }
            return value;
        }
    }
}
