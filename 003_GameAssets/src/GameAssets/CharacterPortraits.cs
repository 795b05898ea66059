/*
 * Pairs the portrait atlas with the sprite names kept for it: Atlas() hands a fixed resource path
 * to SpriteAtlasBase.LoadAtlas, and each other method returns one string literal. Nothing is
 * stored and no call depends on another, so the methods can be called in any order.
 */
using MeshGeneration;

namespace GameAssets
{
	public class CharacterPortraits : SpriteAtlasBase
	{
		public static UIAtlas Atlas()
		{
			return SpriteAtlasBase.LoadAtlas("Atlases/Portraits");
		}

		/// <summary>
		/// Most returned strings follow char_&lt;group&gt;_&lt;role&gt;_&lt;name&gt;, with base,
		/// london, ny, tokyo or test as the group; some base entries add a variant such as _beard
		/// or _new. The text must match the sprite name exactly, since nothing here checks it.
		/// </summary>
		public static string CharBaseFighterPmc()
		{
			return "char_base_fighter_pmc";
		}

		public static string CharBaseFighterPmcBeard()
		{
			return "char_base_fighter_pmc_beard";
		}

		public static string CharBaseFighterPmcNew()
		{
			return "char_base_fighter_pmc_new";
		}

		public static string CharBaseSniperBiker()
		{
			return "char_base_sniper_biker";
		}

		public static string CharBaseSupportNurse()
		{
			return "char_base_support_nurse";
		}

		public static string CharBaseTankRedneck()
		{
			return "char_base_tank_redneck";
		}

		public static string CharLondonFighterJaneblond()
		{
			return "char_london_fighter_janeblond";
		}

		public static string CharLondonSniperAlice()
		{
			return "char_london_sniper_alice";
		}

		public static string CharLondonSupportBerrimor()
		{
			return "char_london_support_berrimor";
		}

		public static string CharLondonTankScotishman()
		{
			return "char_london_tank_scotishman";
		}

		public static string CharNyFighterRambo()
		{
			return "char_ny_fighter_rambo";
		}

		public static string CharNySniperCowgirl()
		{
			return "char_ny_sniper_cowgirl";
		}

		public static string CharNySupportCrazydoc()
		{
			return "char_ny_support_crazydoc";
		}

		public static string CharNyTankRobovegan()
		{
			return "char_ny_tank_robovegan";
		}

		/// <summary>
		/// The two test entries leave the role out of the pattern; char_test_agent has only a group
		/// and a name.
		/// </summary>
		public static string CharTestAgent()
		{
			return "char_test_agent";
		}

		public static string CharTestDoctorAlexey()
		{
			return "char_test_doctor_alexey";
		}

		public static string CharTokyoFighterYakudza()
		{
			return "char_tokyo_fighter_yakudza";
		}

		public static string CharTokyoSniperSchoolgirl()
		{
			return "char_tokyo_sniper_schoolgirl";
		}

		public static string CharTokyoSupportNinjagirl()
		{
			return "char_tokyo_support_ninjagirl";
		}

		public static string CharTokyoTankSumoman()
		{
			return "char_tokyo_tank_sumoman";
		}
	}
}
