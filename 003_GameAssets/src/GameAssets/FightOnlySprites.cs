/*
 * Exposes the fight-only atlas, loaded on each property read, and the sprite name
 * "del_this_atlas".
 */
using MeshGeneration;

namespace GameAssets
{
	public class FightOnlySprites : SpriteAtlasBase
	{
		public static UIAtlas FightOnlyAtlas { get { return SpriteAtlasBase.LoadAtlas("Atlases/FightOnly"); } }
		public static string DeleteThisAtlasMarker { get { return "del_this_atlas"; } }
	}
}
