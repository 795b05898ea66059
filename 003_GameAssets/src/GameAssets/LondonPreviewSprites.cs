/*
 * Names the London city atlas and its location preview images. Each sprite string is
 * "preview_location_london_", a two-digit number and a place name. The numbers run 01 to 05 and
 * then 07, and the properties follow that order.
 */
using MeshGeneration;

namespace GameAssets
{
	public class LondonPreviewSprites : SpriteAtlasBase
	{
		public static UIAtlas LondonAtlas { get { return SpriteAtlasBase.LoadAtlas("Atlases/City.London"); } }
		public static string PreviewTowerBridge { get { return "preview_location_london_01_tower_bridge"; } }
		public static string PreviewBigBen { get { return "preview_location_london_02_bigben"; } }
		public static string PreviewPiccadilly { get { return "preview_location_london_03_piccadilly"; } }
		public static string PreviewBakerStreet { get { return "preview_location_london_04_baker_street"; } }
		public static string PreviewHydePark { get { return "preview_location_london_05_hyde_park"; } }
		public static string PreviewRegentsPark { get { return "preview_location_london_07_regents_park"; } }
	}
}
