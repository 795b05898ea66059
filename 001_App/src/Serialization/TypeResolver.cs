/*
 * Creates resolved objects from a type name string. Create passes two resolvers to the shared base
 * routine, creating from the type name first and falling back to the default resolver second.
 */
using System;

namespace Serialization
{
    public class TypeResolver : ResolverBase
    {
        public static ResolvedObject Create(string name, string str)
        {
            Resolver.ResolverEntry[] resolvers = new Resolver.ResolverEntry [2] {
                new Resolver.ResolverEntry(CreateFromType),
                new Resolver.ResolverEntry(DefaultResolvers.CreateDefault)
            };
            return ResolverBase.Create(name, str, resolvers);
        }

        public static Type ResolveType(string str)
        {
            // Type.GetType returns null when the name cannot be resolved, so callers must check
            // the result.
            return Type.GetType(str);
        }

        public static ResolvedObject CreateFromType(string name, string str)
        {
            Type type = Type.GetType(str);
            if (type != null)
            {
                // The type needs a public parameterless constructor. If the created object is not
                // a ResolvedObject, the cast throws.
                return (ResolvedObject) Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
