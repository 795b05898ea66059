/*
 * Exposes the main screen atlas, loaded on each property read, and the sprite names of the two
 * logos it holds.
 */
using MeshGeneration;

namespace GameAssets
{
	public class MainscreenSprites : SpriteAtlasBase
	{
		public static UIAtlas MainscreenAtlas { get { return SpriteAtlasBase.LoadAtlas("Atlases/Mainscreen"); } }
		public static string DorlevikGamesLogo { get { return "dorlevikgames_logo"; } }
		public static string BridatiaLogo { get { return "bridatia_logo"; } }
	}
}
