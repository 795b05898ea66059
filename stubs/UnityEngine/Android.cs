// Stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNIHelper). The Java side
// of each plug-in is a C# stand-in whose full type name is the Java class name ("com.x.Y" or "java/util/Locale" is
// the C# type com.x.Y or java.util.Locale); calls, fields and constructors reach it by reflection.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;
        internal readonly Type javaClass;
        internal readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaClass = FindClass(className);
            instance = Activator.CreateInstance(javaClass, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Unwrap(args), null);
        }

        internal AndroidJavaObject(Type javaClass, object instance)
        {
            this.javaClass = javaClass;
            this.instance = instance;
        }

        internal static Type FindClass(string className)
        {
            // Only an Android device has a Java VM to find the class in.
            if (Application.platform != RuntimePlatform.Android)
            {
                throw new AndroidJavaException("No Java VM on " + Application.platform + ": " + className);
            }
            Type type = AssetFiles.FindType(className.Replace('/', '.'), false);
            if (type == null)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            return type;
        }

        private static object[] Unwrap(object[] args)
        {
            return (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.instance : a).ToArray();
        }

        internal static object Wrap(object value, Type wanted)
        {
            if (value == null || wanted.IsInstanceOfType(value) && !(wanted == typeof(object)))
            {
                return value;
            }
            if (wanted == typeof(AndroidJavaObject))
            {
                return new AndroidJavaObject(value.GetType(), value);
            }
            return Convert.ChangeType(value, wanted);
        }

        internal object Invoke(object target, string methodName, object[] args)
        {
            object[] values = Unwrap(args);
            BindingFlags flags = Members | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            // A method is chosen by name and argument count alone, and the first match wins, where
            // Unity's bridge looks one up by a JNI signature built from the argument types.
            MethodInfo method = javaClass.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == values.Length);
            if (method == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            }
            try
            {
                ParameterInfo[] parameters = method.GetParameters();
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] != null && !parameters[i].ParameterType.IsInstanceOfType(values[i]))
                    {
                        values[i] = Convert.ChangeType(values[i], parameters[i].ParameterType);
                    }
                }
                return method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        internal object Field(object target, string fieldName)
        {
            BindingFlags flags = Members | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            FieldInfo field = javaClass.GetField(fieldName, flags);
            if (field != null)
            {
                return field.GetValue(target);
            }
            PropertyInfo property = javaClass.GetProperty(fieldName, flags);
            if (property == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            }
            return property.GetValue(target);
        }

        public void Call(string methodName, params object[] args) { Invoke(instance, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)Wrap(Invoke(instance, methodName, args), typeof(T)); }
        public T Get<T>(string fieldName) { return (T)Wrap(Field(instance, fieldName), typeof(T)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Wrap(Invoke(null, methodName, args), typeof(T)); }
        public T GetStatic<T>(string fieldName) { return (T)Wrap(Field(null, fieldName), typeof(T)); }

        // A handle to the Java object, zero for none, as a JNI reference would be.
        public IntPtr GetRawObject()
        {
            // Here this is a GCHandle to the C# object rather than a JNI reference, and
            // ConvertFromJNIArray reads arrays back through the same kind of handle.
            return instance == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(instance));
        }

        /// <summary>
        /// Does nothing here, where Unity's Dispose releases the Java object's global reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }

    public static class AndroidJNIHelper
    {
        public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array)
        {
            Array source = (Array)GCHandle.FromIntPtr(array).Target;
            Type element = typeof(ArrayType).GetElementType();
            Array result = Array.CreateInstance(element, source.Length);
            for (int i = 0; i < source.Length; i++)
            {
                result.SetValue(AndroidJavaObject.Wrap(source.GetValue(i), element), i);
            }
            return (ArrayType)(object)result;
        }
    }
}
