/*
 * Pairs the atlas loaded from a fixed path through SpriteAtlasBase.LoadAtlas with four sprite-name
 * strings, each returned as a literal with no state kept.
 */
using MeshGeneration;

namespace GameAssets
{
	public class HudSprites : SpriteAtlasBase
	{
		public static UIAtlas Atlas()
		{
			return SpriteAtlasBase.LoadAtlas("Atlases/NIFPSD");
		}

		public static string BarDark()
		{
			return "bar_dark";
		}

		public static string BarWhite()
		{
			return "bar_white";
		}

		public static string BarWhiteThin()
		{
			return "bar_white_thin";
		}

		public static string Warning()
		{
			return "warning";
		}
	}
}
