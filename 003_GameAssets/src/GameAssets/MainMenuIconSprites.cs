/*
 * Names the main menu icon atlas and its sprites: one big menu icon, a big white button and ten
 * menu button images, each a fixed string from a static property. The atlas property calls the
 * loader on each read.
 */
using MeshGeneration;

namespace GameAssets
{
	public class MainMenuIconSprites : SpriteAtlasBase
	{
		public static UIAtlas MainMenuIconAtlas { get { return SpriteAtlasBase.LoadAtlas("Atlases/MainMenuIcons"); } }
		public static string BigButtonIconMenu { get { return "big_button_icon_menu"; } }
        /// <summary>
        /// The small white button, "button_white_small", lives in CommonSprites, so the two sizes
        /// come from different atlases.
        /// </summary>
        public static string ButtonWhiteBig { get { return "button_white_big"; } }
		public static string MenuButtonAchievements { get { return "menu_button_achievements"; } }
		public static string MenuButtonFriends { get { return "menu_button_friends"; } }
		public static string MenuButtonInventory { get { return "menu_button_inventory"; } }
		public static string MenuButtonOptions { get { return "menu_button_options"; } }
		public static string MenuButtonPvp { get { return "menu_button_pvp"; } }
		public static string MenuButtonQuests { get { return "menu_button_quests"; } }
		public static string MenuButtonShop { get { return "menu_button_shop"; } }
		public static string MenuButtonTutorial { get { return "menu_button_tutorial"; } }
		public static string MenuButtonUnits { get { return "menu_button_units"; } }
		public static string MenuButtonWorld { get { return "menu_button_world"; } }
	}
}
