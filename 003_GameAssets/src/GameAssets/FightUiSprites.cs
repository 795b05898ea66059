/*
 * Names the in-battle interface atlas and the sprites it holds: unit panels, health bars, turn and
 * option buttons, shield markers and damage splashes. FightUiAtlas() is a method, so each call
 * reaches the loader. Callers pair its result with one of these strings to pick a sprite. All
 * members are static and return constant literals.
 */
using MeshGeneration;

namespace GameAssets
{
	public class FightUiSprites : SpriteAtlasBase
	{
		/// <summary>
		/// The path ends in "FightUIv", which differs from the class name; the string, not the
		/// name, decides which asset loads.
		/// </summary>
		public static UIAtlas FightUiAtlas() { return SpriteAtlasBase.LoadAtlas("Atlases/FightUIv"); }
		public static string BulletIcons { get { return "bullet_icons"; } }
		public static string ButtonDisabledBack { get { return "button_disabled_back"; } }
		public static string ButtonNextTurnHighlight { get { return "button_next_turn_highlight"; } }
		public static string ButtonNextTurnNormal { get { return "button_next_turn_normal"; } }
		public static string ButtonOptionsIcon { get { return "button_options_icon"; } }
		/// <summary>
		/// ButtonSelectedBack, ButtonUnselectedBack and HealthIconSmall are methods while the rest
		/// are properties, so those three need call parentheses.
		/// </summary>
		public static string ButtonSelectedBack() { return "button_selected_back"; }
		public static string ButtonUnselectedBack() { return "button_unselected_back"; }
		public static string CountersPanel { get { return "counters_panel"; } }
		public static string CriticalDamageSplash { get { return "critical_damage_splash"; } }
		/// <summary>
		/// "damage_icon" also appears in CommonSprites; here it names the sprite in this atlas, so
		/// draw it with FightUiAtlas(), not the common atlas.
		/// </summary>
		public static string DamageIcon { get { return "damage_icon"; } }
		public static string DamageIconShield { get { return "damage_icon_shield"; } }
		public static string EnemyUnitBack { get { return "enemy_unit_back"; } }
		public static string EnemyUnitBackBlue { get { return "enemy_unit_back_blue"; } }
		public static string HealthbarEmpty { get { return "healthbar_empty"; } }
		public static string HealthbarFull { get { return "healthbar_full"; } }
		public static string HealthIconBig { get { return "health_icon_big"; } }
		public static string HealthIconSmall() { return "health_icon_small"; }
		public static string InfinityText { get { return "infinity_text"; } }
		public static string InfoBack { get { return "info_back"; } }
		public static string OptionsSmallBack { get { return "options_small_back"; } }
		public static string SelectedUnitBack { get { return "selected_unit_back"; } }
		/// <summary>
		/// The three shield entries are separate sprite names sharing the prefix "shield_block".
		/// </summary>
		public static string ShieldBlock { get { return "shield_block"; } }
		public static string ShieldBlockCollider { get { return "shield_block_collider"; } }
		public static string ShieldBlockUnit { get { return "shield_block_unit"; } }
		public static string StatusOverwatchIcon { get { return "status_overwatch_icon"; } }
		public static string Timer { get { return "timer"; } }
		public static string UnitOffscreenArrow { get { return "unit_offscreen_arrow"; } }
		public static string UnselectedUnitBack { get { return "unselected_unit_back"; } }
		public static string UnselectedUnitBackDead { get { return "unselected_unit_back_dead"; } }
	}
}
