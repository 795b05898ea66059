/*
 * Creates services from type names, offering CreateInstanceOf alongside two other loader
 * delegates.
 */
using System;
using a;
using B;

namespace MeshGeneration
{
	public class TypeLoader : ServiceLocator
	{
		public static Service CreateWithLoaders(string key, string typeName)
		{
			var loaders = new[]
			{
				new LoaderList.LoaderEntry(CreateInstanceOf), 
				new LoaderList.LoaderEntry(ModuleLoader.a), 
				new LoaderList.LoaderEntry(ServiceLoader.a)
			};
			
			return A(key, typeName, loaders);
		}
		
		public static Type FindType(string typeName)
		{
			return Type.GetType(typeName);
		}
		
		public static Service CreateInstanceOf(string key, string typeName)
		{
			// Type.GetType yields null for an unknown name, so this returns null; a type that is
			// not a Service throws InvalidCastException.
			var type = Type.GetType(typeName);
			
			if (type != null)
			{
				return (Service)Activator.CreateInstance(type);
			}
			
			return null;
		}
	}
}
