/*
 * Pairs the Tokyo location atlas, loaded through SpriteAtlasBase.LoadAtlas, with six preview
 * sprite names returned as literals.
 */
using MeshGeneration;

namespace GameAssets
{
	public class TokyoLocationPreviews : SpriteAtlasBase
	{
		public static UIAtlas Atlas()
		{
			return SpriteAtlasBase.LoadAtlas("Atlases/City.Tokyo");
		}

		/// <summary>
		/// Returned strings carry a two-digit number, 01 to 06 in declaration order, that the
		/// method names leave out; a sprite renumbered in the atlas must be renumbered here too.
		/// </summary>
		public static string PreviewLocationTokyoTower()
		{
			return "preview_location_tokyo_01_tokyo_tower";
		}

		public static string PreviewLocationKabukiCho()
		{
			return "preview_location_tokyo_02_kabuki_cho";
		}

		public static string PreviewLocationUenoPark()
		{
			return "preview_location_tokyo_03_ueno_park";
		}

		public static string PreviewLocationAsakusaSensojiTemple()
		{
			return "preview_location_tokyo_04_asakusa_sensoji_temple";
		}

		public static string PreviewLocationTsukijiMarket()
		{
			return "preview_location_tokyo_05_tsukiji_market";
		}

		public static string PreviewLocationImperialPalace()
		{
			return "preview_location_tokyo_06_imperial_palace";
		}
	}
}
