/*
 * Gives the atlas classes two loaders: a DPI-aware component load, or a bundle load.
 */
using Game;

namespace MeshGeneration
{
	public class SpriteAtlasBase
	{
		protected static UIAtlas LoadAtlas(string path)
		{
			return DpiAssets.LoadComponent<UIAtlas>(path, false);
		}
		
		protected static UIAtlas LoadAtlasFromBundle(string path)
		{
			return BundleLoader.Load<UIAtlas>(path, false);
		}
	}
}
