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

        public static SerializableObject Create(string uid, string typeName)
        {
            return ProviderBase.ResolveObject(uid, typeName, factories);
        }

        public static Type FindType(string type_name)
        {
            return Type.GetType(type_name);
        }

        /// <summary>
        /// The type is looked up from typeName, not uid. It must derive from SerializableObject,
        /// and Activator.CreateInstance throws if it has no parameterless constructor. Unknown
        /// types give null.
        /// </summary>
        public static SerializableObject CreateInstance(string uid, string typeName)
        {
            Type type = Type.GetType(typeName);
            if (type == null || !typeof(SerializableObject).IsAssignableFrom(type))
            {
                return null;
            }
            return (SerializableObject)Activator.CreateInstance(type);
        }
    }
}
