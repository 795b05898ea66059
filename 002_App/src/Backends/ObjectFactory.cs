using System;

namespace Backends
{
    public class ObjectFactory : ProviderBase
    {
        static readonly DataReader.ObjectFactory[] factories = { new DataReader.ObjectFactory(CreateInstance) };

        public ObjectFactory()
            : base()
        {
        }

        public static SerializableObject Create(string type_name, string param)
        {
            return ProviderBase.ResolveObject(type_name, param, factories);
        }

        public static Type FindType(string type_name)
        {
            return Type.GetType(type_name);
        }

        /// <summary>
        /// The type is looked up from param, not type_name. It must derive from SerializableObject,
        /// and Activator.CreateInstance throws if it has no parameterless constructor. Unknown
        /// types give null.
        /// </summary>
        public static SerializableObject CreateInstance(string type_name, string param)
        {
            Type type = Type.GetType(param);
            if (type == null || !typeof(SerializableObject).IsAssignableFrom(type))
            {
                return null;
            }
            return (SerializableObject)Activator.CreateInstance(type);
        }
    }
}
