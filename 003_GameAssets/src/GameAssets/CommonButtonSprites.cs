/*
 * Names the button and sound-toggle sprites of one UI atlas. Atlas loads the atlas from its
 * resource path, and each string property returns a fixed sprite name that callers look up in that
 * atlas, so every string must match a sprite name stored there exactly.
 */
using MeshGeneration;

namespace GameAssets
{
	public class CommonButtonSprites : SpriteAtlasBase
	{
		/// <summary>
		/// Each read calls LoadAtlas again; this class keeps no reference to the result.
		/// </summary>
		public static UIAtlas Atlas
		{
			get
			{
				return SpriteAtlasBase.LoadAtlas("Atlases/CommonButtonIcons");
			}
		}
		
		public static string AchievementsButton
		{
			get
			{
				return "button_achievements";
			}
		}
		
		public static string GoButtonIcon
		{
			get
			{
				return "button_go_icon";
			}
		}
		
		public static string MarketButton
		{
			get
			{
				return "button_market";
			}
		}
		
		public static string PauseButton
		{
			get
			{
				return "button_pause";
			}
		}
		
		public static string ShopSetsButton
		{
			get
			{
				return "button_shop_sets";
			}
		}
		
		public static string ShopUnitButton
		{
			get
			{
				return "button_shop_unit";
			}
		}
		
		public static string StopButton
		{
			get
			{
				return "button_stop";
			}
		}
		
		public static string TutorialHelpButton
		{
			get
			{
				return "button_tutorial_help";
			}
		}
		
		public static string SoundOffIcon
		{
			get
			{
				return "sound_off";
			}
		}
		
		public static string SoundOnIcon
		{
			get
			{
				return "sound_on";
			}
		}
	}
}
