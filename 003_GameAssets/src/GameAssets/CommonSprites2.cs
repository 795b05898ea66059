/*
 * Pairs the Common atlas path with one sprite name, the same string that CommonOnlySprites uses.
 */
using MeshGeneration;

namespace GameAssets
{
	public class CommonSprites2 : SpriteAtlasBase
	{
		public static UIAtlas Atlas
		{
			get
			{
				return SpriteAtlasBase.LoadAtlas("Atlases/Common");
			}
		}
		
		public static string DeleteThisAtlas
		{
			get
			{
				return "del_this_atlas";
			}
		}
	}
}
