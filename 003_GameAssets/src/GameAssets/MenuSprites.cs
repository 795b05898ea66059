/*
 * Names the menu atlas and the sprites for map location buttons and frames, mini buttons, shop tab
 * icons, danger dots, sign-in buttons and the upper team panels. MenuAtlas() is a method and loads
 * the atlas on each call, while every sprite name is a static property returning a fixed literal.
 * A name is only valid together with this atlas.
 */
using MeshGeneration;

namespace GameAssets
{
	public class MenuSprites : SpriteAtlasBase
	{
		public static UIAtlas MenuAtlas() { return SpriteAtlasBase.LoadAtlas("Atlases/Menu"); }
		/// <summary>
		/// FightUiSprites.ButtonOptionsIcon returns the same string, but the two refer to sprites
		/// in different atlases.
		/// </summary>
		public static string ButtonOptionsIcon { get { return "button_options_icon"; } }
		public static string DeleteThisAtlasMarker { get { return "del_this_atlas"; } }
		/// <summary>
		/// The danger dots come in two filled levels, 1 and 2, plus an empty state.
		/// </summary>
		public static string DotsDanger1 { get { return "dots_danger_1"; } }
		public static string DotsDanger2 { get { return "dots_danger_2"; } }
		public static string DotsDangerEmpty { get { return "dots_danger_empty"; } }
		/// <summary>
		/// This entry, the next one and IosGameCenterButton each name a button sprite for an
		/// external sign-in service.
		/// </summary>
		public static string FacebookConnectButton { get { return "facebook_connect_button"; } }
		public static string GooglePlusButton { get { return "google_plus_button"; } }
		public static string IconArena { get { return "icon_arena"; } }
		public static string IconExclamation { get { return "icon_exclamation"; } }
		public static string IconShop { get { return "icon_shop"; } }
		public static string IosGameCenterButton { get { return "ios_game_center_button"; } }
		/// <summary>
		/// Location buttons and location names each come in blue, red and disabled forms with
		/// matching suffixes, so code choosing a state picks one of three strings from each group.
		/// </summary>
		public static string LocationButtonBlue { get { return "location_button_blue"; } }
		public static string LocationButtonDisabled { get { return "location_button_disabled"; } }
		public static string LocationButtonRed { get { return "location_button_red"; } }
		public static string LocationFrame { get { return "location_frame"; } }
		public static string LocationFrameBack { get { return "location_frame_back"; } }
		public static string LocationNameBlue { get { return "location_name_blue"; } }
		public static string LocationNameDisabled { get { return "location_name_disabled"; } }
		public static string LocationNameRed { get { return "location_name_red"; } }
		public static string MiniButtonAchievements { get { return "mini_button_achievements"; } }
		public static string MiniButtonCities { get { return "mini_button_cities"; } }
		public static string MiniButtonGo { get { return "mini_button_go"; } }
		public static string MiniButtonOptions { get { return "mini_button_options"; } }
		public static string MiniButtonPvp { get { return "mini_button_pvp"; } }
		public static string MiniButtonQuests { get { return "mini_button_quests"; } }
		public static string MiniButtonTutorial { get { return "mini_button_tutorial"; } }
		public static string MiniButtonUnits { get { return "mini_button_units"; } }
		/// <summary>
		/// The six shop tab icons share the prefix "tabicon_shop_".
		/// </summary>
		public static string TabIconShopBonuses { get { return "tabicon_shop_bonuses"; } }
		public static string TabIconShopDonate { get { return "tabicon_shop_donate"; } }
		public static string TabIconShopSets { get { return "tabicon_shop_sets"; } }
		public static string TabIconShopSpecial { get { return "tabicon_shop_special"; } }
		public static string TabIconShopUnits { get { return "tabicon_shop_units"; } }
		public static string TabIconShopWeapons { get { return "tabicon_shop_weapons"; } }
		public static string TeamLevelBack { get { return "team_level_back"; } }
		/// <summary>
		/// The upper panel has a blue and a red command version.
		/// </summary>
		public static string UpperPanelBlueCommand { get { return "upper_panel_blue_command"; } }
		public static string UpperPanelRedCommand { get { return "upper_panel_red_command"; } }
	}
}
