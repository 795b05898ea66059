/*
 * Both helpers try a list of resolvers in order. The first non-null result wins, and null comes
 * back when none match or the array is empty.
 */
using System;

namespace Backends
{
    public abstract class ProviderBase
    {
        protected delegate Type TypeResolver(string type_name);

        protected static Type ResolveType(string typeName, TypeResolver[] resolvers)
        {
            foreach (TypeResolver resolver in resolvers)
            {
                Type res = resolver(typeName);
                if (res != null) return res;
            }

            return null;
        }

        protected static SerializableObject ResolveObject(string uid, string typeName, DataReader.ObjectFactory[] factories)
        {
            foreach (DataReader.ObjectFactory factory in factories)
            {
                SerializableObject res = factory(uid, typeName);
                if (res != null) return res;
            }
            return null;
        }

        protected ProviderBase()
        {
        }
    }
}
