using System;

namespace Backends
{
    public abstract class ProviderBase
    {
        protected delegate Type TypeResolver(string type_name);

        /// <summary>
        /// Resolvers are tried in array order and the first non-null result wins. Null comes back
        /// if none match or the array is empty.
        /// </summary>
        protected static Type ResolveType(string type_name, TypeResolver[] p)
        {
            foreach (TypeResolver l in p)
            {
                Type res = l(type_name);
                if (res != null) return res;
            }

            return null;
        }

        protected static SerializableObject ResolveObject(string type_name, string param, DataReader.ObjectFactory[] p)
        {
            foreach (DataReader.ObjectFactory l in p)
            {
                SerializableObject res = l(type_name, param);
                if (res != null) return res;
            }
            return null;
        }

        protected ProviderBase()
        {
        }
    }
}
