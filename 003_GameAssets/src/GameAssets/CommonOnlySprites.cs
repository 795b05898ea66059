/*
 * Pairs the CommonOnly atlas path with one sprite name that is looked up in that atlas.
 */
using MeshGeneration;

namespace GameAssets
{
	public class CommonOnlySprites : SpriteAtlasBase
	{
		public static UIAtlas Atlas
		{
			get
			{
				return SpriteAtlasBase.LoadAtlas("Atlases/CommonOnly");
			}
		}
		
		public static string DeleteThisAtlasOnly
		{
			get
			{
				return "del_this_atlas";
			}
		}
	}
}
