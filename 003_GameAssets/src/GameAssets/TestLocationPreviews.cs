/*
 * Loads the test-location atlas through SpriteAtlasBase.LoadAtlas and returns its single preview
 * sprite name.
 */
using MeshGeneration;

namespace GameAssets
{
	public class TestLocationPreviews : SpriteAtlasBase
	{
		public static UIAtlas Atlas()
		{
			return SpriteAtlasBase.LoadAtlas("Atlases/City.Test");
		}

		public static string PreviewLocationTest()
		{
			return "preview_location_test";
		}
	}
}
