/*
 * Names the New York city atlas and its location preview images. Each sprite string is
 * "preview_location_newyork_", a two-digit number and a place name. As in the London class, the
 * numbers run 01 to 05 and then 07.
 */
using MeshGeneration;

namespace GameAssets
{
	public class NewYorkPreviewSprites : SpriteAtlasBase
	{
		public static UIAtlas NewYorkAtlas { get { return SpriteAtlasBase.LoadAtlas("Atlases/City.NewYork"); } }
		public static string PreviewLibertyIsland { get { return "preview_location_newyork_01_liberty_island"; } }
		public static string PreviewKrossStronghold { get { return "preview_location_newyork_02_kross_stronghold"; } }
		public static string PreviewGangstaQuarter { get { return "preview_location_newyork_03_gangsta_quarter"; } }
		public static string PreviewBroadway { get { return "preview_location_newyork_04_broadway"; } }
		public static string PreviewCentralPark { get { return "preview_location_newyork_05_central_park"; } }
		public static string PreviewEastHarlem { get { return "preview_location_newyork_07_east_harlem"; } }
	}
}
