/*
 * Names sprites in the Achievements atlas. AchievementButton returns the same string as
 * CommonButtonSprites.AchievementsButton but resolves against this atlas.
 */
using MeshGeneration;

namespace GameAssets
{
	public class LockIcons : SpriteAtlasBase
	{
		public static UIAtlas Atlas
		{
			get
			{
				return SpriteAtlasBase.LoadAtlas("Atlases/Achievements");
			}
		}
		
		public static string AchievementButton
		{
			get
			{
				return "button_achievements";
			}
		}
		
		public static string LockedSymbol
		{
			get
			{
				return "symbol_locked";
			}
		}
	}
}
