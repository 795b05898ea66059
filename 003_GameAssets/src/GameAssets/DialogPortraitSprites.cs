/*
 * Exposes the dialog portrait atlas, loaded on each property read, and the sprite name
 * "del_this_atlas".
 */
using MeshGeneration;

namespace GameAssets
{
	public class DialogPortraitSprites : SpriteAtlasBase
	{
		public static UIAtlas DialogPortraitAtlas { get { return SpriteAtlasBase.LoadAtlas("Atlases/DialogPortraits"); } }
		public static string DeleteThisAtlasMarker { get { return "del_this_atlas"; } }
	}
}
