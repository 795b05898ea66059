using B;

namespace MeshGeneration
{
	public class SpriteAtlasBase
	{
		/// <summary>
		/// LoadAtlas and LoadAtlasFromBundle use different loaders. SpriteLibrary uses the second
		/// one.
		/// </summary>
		protected static UIAtlas LoadAtlas(string path)
		{
			return AssetLoader.A<UIAtlas>(path, false);
		}
		
		protected static UIAtlas LoadAtlasFromBundle(string path)
		{
			return ResourceLoader.A<UIAtlas>(path, false);
		}
	}
}
