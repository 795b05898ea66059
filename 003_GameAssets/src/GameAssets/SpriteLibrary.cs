/*
 * Names two fight-UI sprites. Unlike the other atlas classes, Atlas goes through
 * LoadAtlasFromBundle, so this atlas comes from BundleLoader.
 */
using MeshGeneration;

namespace GameAssets
{
	public class SpriteLibrary : SpriteAtlasBase
	{
		public static UIAtlas Atlas
		{
			get
			{
				return SpriteAtlasBase.LoadAtlasFromBundle("Atlases/CommonFightUI");
			}
		}
		
		public static string PointingRoundIcon
		{
			get
			{
				return "pointing_round";
			}
		}
		
		public static string WhiteGradient
		{
			get
			{
				return "white_gradient";
			}
		}
	}
}
