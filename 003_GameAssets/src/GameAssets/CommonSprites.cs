/*
 * Maps readable C# names to sprite name strings in the shared common UI atlas, and gives an
 * accessor for that atlas. Callers get the atlas from CommonAtlas() and pair it with one of these
 * strings to pick a sprite, so a name only means something together with this atlas. Every member
 * is static and returns a literal. Renaming a sprite in the atlas asset means editing the matching
 * string here, and the compiler cannot catch a mismatch.
 */
using MeshGeneration;

namespace GameAssets
{
	/// <summary>
	/// Holds only static members; nothing shown here touches instance state, so callers use it
	/// without creating an instance.
	/// </summary>
	public class CommonSprites : SpriteAtlasBase
	{
		/// <summary>
		/// The atlas path is resolved through SpriteAtlasBase.LoadAtlas on every call;
		/// the path is relative to the asset loading root.
		/// </summary>
		public static UIAtlas CommonAtlas() { return SpriteAtlasBase.LoadAtlas("Atlases/CommonWv"); }
		/// <summary>
		/// Each property returns the same constant on every read; the string must match the
		/// sprite's name in the atlas exactly, including case and underscores.
		/// </summary>
		public static string AntifireIcon { get { return "antifire"; } }
		public static string ApIcon { get { return "ap_icon"; } }
		public static string BlueDiamond { get { return "blue_diamond"; } }
		public static string ButtonBigRed { get { return "button_big_red"; } }
		/// <summary>
		/// A few entries, like this one, are methods instead of properties and need call
		/// parentheses; switching an entry between the two forms changes every call site.
		/// </summary>
		public static string ButtonRedText() { return "button_red_text"; }
		public static string ButtonTextSelectedBack { get { return "button_text_selected_back"; } }
		public static string ButtonTextUnselectedBack { get { return "button_text_unselected_back"; } }
		public static string ButtonWhiteSmall { get { return "button_white_small"; } }
		public static string Checkbox { get { return "checkbox"; } }
		public static string CheckboxSelected { get { return "checkbox_selected"; } }
		/// <summary>
		/// "damage_icon" also appears in FightUiSprites, and each refers to a sprite in its own
		/// atlas, so the string alone does not say which atlas to draw from.
		/// </summary>
		public static string DamageIcon { get { return "damage_icon"; } }
		public static string DarkBackground { get { return "dark_background"; } }
		public static string DividerBackground() { return "divider_background"; }
		public static string DividerDark { get { return "divider_dark"; } }
		public static string DonateBack { get { return "donate_back"; } }
		public static string FlameableIcon { get { return "flameable_icon"; } }
		public static string GiftOpen { get { return "gift_open"; } }
		public static string GiftSend { get { return "gift_send"; } }
		public static string GiftTake { get { return "gift_take"; } }
		public static string HpIcon { get { return "hp_icon"; } }
		public static string GameServicesIcon { get { return "icon_gamesrvices"; } }
		/// <summary>
		/// The six mission-type icons share the prefix "icon_missiontype_", followed by the mode
		/// name in lowercase without separators.
		/// </summary>
		public static string MissionBombChainIcon { get { return "icon_missiontype_bombchain"; } }
		public static string MissionChaserLimitIcon { get { return "icon_missiontype_chaserlimit"; } }
		public static string MissionCheckpointsIcon { get { return "icon_missiontype_checkpoints"; } }
		public static string MissionEnemyWavesIcon { get { return "icon_missiontype_enemywaves"; } }
		public static string MissionKillThemAllIcon { get { return "icon_missiontype_killthemall"; } }
		public static string MissionKingOfTheCastleIcon { get { return "icon_missiontype_kingofthecastle"; } }
		public static string KnockbackIcon { get { return "knockback_icon"; } }
		public static string MaxDistanceIcon() { return "max_distance_icon"; }
		/// <summary>
		/// These mini-button icons share the prefix "mini_button_icon_"; MiniButtonNextWIcon
		/// differs from MiniButtonNextIcon only by the trailing "_w".
		/// </summary>
		public static string MiniButtonBackIcon { get { return "mini_button_icon_back"; } }
		public static string MiniButtonGoIcon { get { return "mini_button_icon_go"; } }
		public static string MiniButtonNextIcon { get { return "mini_button_icon_next"; } }
		public static string MiniButtonNextWIcon { get { return "mini_button_icon_next_w"; } }
		public static string MiniButtonPrevIcon { get { return "mini_button_icon_prev"; } }
		public static string MinDistanceIcon { get { return "min_distance_icon"; } }
		public static string NotifyBack { get { return "notify_back"; } }
		public static string OptDistanceIcon { get { return "opt_distance_icon"; } }
		public static string PaginatorOff { get { return "paginator_off"; } }
		public static string PaginatorOn { get { return "paginator_on"; } }
		/// <summary>
		/// PayBigDonateIcon is a method while the other three pay icons are properties, so the four
		/// are not accessed the same way.
		/// </summary>
		public static string PayBigDonateIcon() { return "pay_icon_big_donate"; }
		public static string PayBigMoneyIcon { get { return "pay_icon_big_money"; } }
		public static string PayDonateIcon { get { return "pay_icon_donate"; } }
		public static string PayMoneyIcon { get { return "pay_icon_money"; } }
		public static string PlusDonate { get { return "plus_donate"; } }
		public static string PoisonDamageIcon { get { return "poison_damage_icon"; } }
		/// <summary>
		/// RedDiamond is a method but BlueDiamond is a property, so the two diamonds use different
		/// call syntax.
		/// </summary>
		public static string RedDiamond() { return "red_diamond"; }
		public static string ScrollBarEmpty() { return "scroll_bar_empty"; }
		public static string ScrollBarSlider() { return "scroll_bar_slider"; }
		public static string SliderIcon { get { return "slider_icon"; } }
		public static string SpecialityFighter { get { return "speciality_fighter"; } }
		public static string SpecialitySniper { get { return "speciality_sniper"; } }
		public static string SpecialitySupport { get { return "speciality_support"; } }
		public static string SpecialityTank { get { return "speciality_tank"; } }
		public static string SplashDamageIcon { get { return "splash_damage_icon"; } }
		public static string StepCostIcon { get { return "step_cost_icon"; } }
		public static string StunIcon { get { return "stun_icon"; } }
		public static string SymbolExclamation { get { return "symbol_exclamation"; } }
		public static string SymbolLocked { get { return "symbol_locked"; } }
		public static string SymbolNo { get { return "symbol_no"; } }
		public static string SymbolYes { get { return "symbol_yes"; } }
		public static string TabSelected { get { return "tab_selected"; } }
		public static string TabUnselected { get { return "tab_unselected"; } }
		public static string WeatherIconDawn { get { return "weathericon_dawn"; } }
		public static string WeatherIconDay { get { return "weathericon_day"; } }
		public static string WeatherIconDusk { get { return "weathericon_dusk"; } }
		public static string WeatherIconNight { get { return "weathericon_night"; } }
		public static string WeatherIconRain { get { return "weathericon_rain"; } }
		/// <summary>
		/// The four window backgrounds from here on are methods, while WindowItemBack after them is
		/// a property.
		/// </summary>
		public static string WindowBegeBack() { return "window_bege_back"; }
		public static string WindowHeaderBack() { return "window_header_back"; }
		public static string WindowHeaderBackBlue() { return "window_header_back_blue"; }
		public static string WindowHeaderDark() { return "window_header_dark"; }
		public static string WindowItemBack { get { return "window_item_back"; } }
		public static string XpIcon { get { return "xp_icon"; } }
	}
}
