/*
 * Names the item atlas and the icon strings for bonuses, currencies, stamps, location and unit
 * tokens, unlocks and totems. ItemAtlas() is a method and loads the atlas on each call. Each
 * property returns a fixed sprite name for use with that atlas. The string, not the property name,
 * is what must match the atlas asset, so search by the string when tracing an icon.
 */
using MeshGeneration;

namespace GameAssets
{
	public class ItemSprites : SpriteAtlasBase
	{
		public static UIAtlas ItemAtlas() { return SpriteAtlasBase.LoadAtlas("Atlases/Items"); }
		/// <summary>
		/// Entries follow string order, so the 100 variant sorts before 20 and 50. The three damage
		/// bonuses carry a "bonus_bonus_" prefix in the string, while the health bonuses use a
		/// single "bonus_".
		/// </summary>
		public static string BonusMoreDamage100 { get { return "bonus_bonus_more_damage_100"; } }
		public static string BonusMoreDamage20 { get { return "bonus_bonus_more_damage_20"; } }
		public static string BonusMoreDamage50 { get { return "bonus_bonus_more_damage_50"; } }
		public static string BonusFreeWeapons { get { return "bonus_free_weapons"; } }
		public static string BonusMoreHealth10 { get { return "bonus_more_health_10"; } }
		public static string BonusMoreHealth100 { get { return "bonus_more_health_100"; } }
		public static string BonusMoreHealth25 { get { return "bonus_more_health_25"; } }
		public static string BonusMoreHealth50 { get { return "bonus_more_health_50"; } }
		public static string DollarItem { get { return "dollar"; } }
		public static string DonateItem { get { return "donate"; } }
		/// <summary>
		/// The five stamp sprites share the prefix "items_stamps_" with a plural "items", unlike
		/// the "item_" prefix of the tokens below.
		/// </summary>
		public static string StampsFranklin { get { return "items_stamps_franclin"; } }
		public static string StampsKennedy { get { return "items_stamps_kennedy"; } }
		public static string StampsLincoln { get { return "items_stamps_lincoln"; } }
		public static string StampsMonro { get { return "items_stamps_monro"; } }
		public static string StampsReagan { get { return "items_stamps_reigan"; } }
		public static string BonusLuckItem { get { return "item_bonus_luck"; } }
		/// <summary>
		/// Location tokens are "item_loc_token_" plus a place name; unit tokens further down are
		/// "item_unit_token_" plus a unit name.
		/// </summary>
		public static string LocTokenBakerStreet { get { return "item_loc_token_baker_street"; } }
		public static string LocTokenBroadvey { get { return "item_loc_token_broadvey"; } }
		public static string LocTokenGangsta { get { return "item_loc_token_gangsta"; } }
		public static string LocTokenHydePark { get { return "item_loc_token_hade_park"; } }
		public static string LocTokenPikadilli { get { return "item_loc_token_pikadilli"; } }
		public static string LocTokenRegents { get { return "item_loc_token_regents"; } }
		public static string MoreXpItem { get { return "item_more_xp"; } }
		public static string SetBonusesItem { get { return "item_set_bonuses"; } }
		public static string TokenLondonItem { get { return "item_token_london"; } }
		public static string TreasureBoxItem { get { return "item_treasure_box"; } }
		public static string UnitTokenAlice { get { return "item_unit_token_alice"; } }
		public static string UnitTokenBiker { get { return "item_unit_token_biker"; } }
		public static string UnitTokenCowgirl { get { return "item_unit_token_cowgirle"; } }
		public static string UnitTokenCrazyDoc { get { return "item_unit_token_crazydoc"; } }
		public static string UnitTokenLara { get { return "item_unit_token_lara"; } }
		public static string UnitTokenMedicGirl { get { return "item_unit_token_medicgirle"; } }
		public static string UnitTokenRambo { get { return "item_unit_token_rambo"; } }
		public static string UnitTokenRoboVegan { get { return "item_unit_token_robovegan"; } }
		public static string UnitTokenScotishman { get { return "item_unit_token_scotishman"; } }
		public static string UnlockLondon { get { return "item_unlock_london"; } }
		public static string UnlockTokyo { get { return "item_unlock_tokyo"; } }
		public static string XpItem { get { return "item_xp"; } }
		public static string SetForNewbie { get { return "set_for_newbie"; } }
		/// <summary>
		/// The totems use the same four role names as the speciality icons in CommonSprites:
		/// fighter, sniper, support and tank.
		/// </summary>
		public static string TotemFighter { get { return "totem_fighter"; } }
		public static string TotemSniper { get { return "totem_sniper"; } }
		public static string TotemSupport { get { return "totem_support"; } }
		public static string TotemTank { get { return "totem_tank"; } }
	}
}
