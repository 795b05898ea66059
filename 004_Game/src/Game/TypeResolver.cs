/*
 * Builds a Resolver: first by instantiating the named type through reflection, then through
 * DefaultResolverStep.a, combined by ResolverBase.A.
 */
using System;

namespace Game
{
	public class TypeResolver : ResolverBase
	{
		public TypeResolver()
			: base()
		{
		}

		public static Resolver Create(string key, string typeName)
		{
			ResolverStep[] steps = new ResolverStep[]
			{
				new ResolverStep(CreateByName), 
				new ResolverStep(DefaultResolverStep.a)
			};

			return ResolverBase.A(key, typeName, steps);
		}

		public static Type FindType(string typeName)
		{
			return Type.GetType(typeName);
		}

		public static Resolver CreateByName(string key, string typeName)
		{
			// The instance needs a public parameterless constructor; a type that is not a Resolver
			// fails the cast.
			Type type = Type.GetType(typeName);

			if (type != null)
			{
				return (Resolver)Activator.CreateInstance(type);
			}

			return null;
		}
	}
}
