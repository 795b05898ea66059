/*
 * Exposes the shared fight atlas, loaded on each property read, and the sprite name
 * "del_this_atlas".
 */
using MeshGeneration;

namespace GameAssets
{
	public class FightCommonSprites : SpriteAtlasBase
	{
		public static UIAtlas FightCommonAtlas { get { return SpriteAtlasBase.LoadAtlas("Atlases/FightCommon"); } }
		public static string DeleteThisAtlasMarker { get { return "del_this_atlas"; } }
	}
}
