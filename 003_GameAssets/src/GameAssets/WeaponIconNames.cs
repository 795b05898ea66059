/*
 * Pairs the weapon icon atlas, loaded through SpriteAtlasBase.LoadAtlas, with the icon names
 * returned by the remaining methods, each a fixed literal. No method keeps state, and a method
 * name is not always a mechanical conversion of its string, so look up the literal rather than
 * deriving it from the name.
 */
using MeshGeneration;

namespace GameAssets
{
	public class WeaponIconNames : SpriteAtlasBase
	{
		public static UIAtlas Atlas()
		{
			return SpriteAtlasBase.LoadAtlas("Atlases/WeaponIcons");
		}

		public static string WeaponAssaultAkm()
		{
			return "weapon_assault_akm";
		}

		/// <summary>
		/// The literal adds an underscore that the method name hides, hk_1 here; WeaponSmgHkmp5K
		/// and WeaponSniperRifleV1 do the same with hkmp5_k and v_1.
		/// </summary>
		public static string WeaponAssaultRifleHk1()
		{
			return "weapon_assault_rifle_hk_1";
		}

		/// <summary>
		/// WeaponBatBig1 to WeaponBatBig6 map one-to-one onto weapon_bat_big_1 to weapon_bat_big_6,
		/// with the number at the end in both forms.
		/// </summary>
		public static string WeaponBatBig1()
		{
			return "weapon_bat_big_1";
		}

		public static string WeaponBatBig2()
		{
			return "weapon_bat_big_2";
		}

		public static string WeaponBatBig3()
		{
			return "weapon_bat_big_3";
		}

		public static string WeaponBatBig4()
		{
			return "weapon_bat_big_4";
		}

		public static string WeaponBatBig5()
		{
			return "weapon_bat_big_5";
		}

		public static string WeaponBatBig6()
		{
			return "weapon_bat_big_6";
		}

		/// <summary>
		/// In the bite club names the number moves: WeaponBiteClub10 returns weapon_bite_10_club,
		/// digits before club, while the method name puts them after. The list runs 10, 2, 3 up to
		/// 9 in text order rather than numeric order, and the unnumbered WeaponBiteClub returns
		/// weapon_bite_club.
		/// </summary>
		public static string WeaponBiteClub10()
		{
			return "weapon_bite_10_club";
		}

		public static string WeaponBiteClub2()
		{
			return "weapon_bite_2_club";
		}

		public static string WeaponBiteClub3()
		{
			return "weapon_bite_3_club";
		}

		public static string WeaponBiteClub4()
		{
			return "weapon_bite_4_club";
		}

		public static string WeaponBiteClub5()
		{
			return "weapon_bite_5_club";
		}

		public static string WeaponBiteClub6()
		{
			return "weapon_bite_6_club";
		}

		public static string WeaponBiteClub7()
		{
			return "weapon_bite_7_club";
		}

		public static string WeaponBiteClub8()
		{
			return "weapon_bite_8_club";
		}

		public static string WeaponBiteClub9()
		{
			return "weapon_bite_9_club";
		}

		public static string WeaponBiteClub()
		{
			return "weapon_bite_club";
		}

		public static string WeaponDesertEagle()
		{
			return "weapon_desert_eagle";
		}

		/// <summary>
		/// The gold variants, this one and WeaponRevolverMagnumGold, append _gold to the base
		/// literal, just as WeaponRevolverMagnumSniper appends _sniper.
		/// </summary>
		public static string WeaponDesertEagleGold()
		{
			return "weapon_desert_eagle_gold";
		}

		public static string WeaponKnifeOld()
		{
			return "weapon_knife_old";
		}

		public static string WeaponKnifeRambo()
		{
			return "weapon_knife_rambo";
		}

		public static string WeaponKnifeReconTanto()
		{
			return "weapon_knife_recon_tanto";
		}

		public static string WeaponKnifeSpydercoEndura()
		{
			return "weapon_knife_spyderco_endura";
		}

		public static string WeaponMachinegun1()
		{
			return "weapon_machinegun_1";
		}

		public static string WeaponMachinegunM249()
		{
			return "weapon_machinegun_m249";
		}

		public static string WeaponPistol1()
		{
			return "weapon_pistol_1";
		}

		public static string WeaponRevolverMagnum()
		{
			return "weapon_revolver_magnum";
		}

		public static string WeaponRevolverMagnumGold()
		{
			return "weapon_revolver_magnum_gold";
		}

		public static string WeaponRevolverMagnumSniper()
		{
			return "weapon_revolver_magnum_sniper";
		}

		public static string WeaponRifleRemington()
		{
			return "weapon_rifle_remington";
		}

		public static string WeaponShotgunDoubleBarreled()
		{
			return "weapon_shotgun_double_barreled";
		}

		public static string WeaponShotgunSpas()
		{
			return "weapon_shotgun_spas";
		}

		public static string WeaponShotgunStriker()
		{
			return "weapon_shotgun_striker";
		}

		public static string WeaponSmgHkmp5K()
		{
			return "weapon_smg_hkmp5_k";
		}

		public static string WeaponSmgUzi()
		{
			return "weapon_smg_uzi";
		}

		public static string WeaponSniperRifleVks()
		{
			return "weapon_sniper_rifle_vks";
		}

		public static string WeaponSniperRifleV1()
		{
			return "weapon_sniper_rifle_v_1";
		}

		public static string WeaponSwordChisaKatana()
		{
			return "weapon_sword_chisa_katana";
		}

		public static string WeaponSwordKatana()
		{
			return "weapon_sword_katana";
		}

		public static string WeaponSwordOkatana()
		{
			return "weapon_sword_okatana";
		}

		public static string WeaponSwordWakizashi()
		{
			return "weapon_sword_wakizashi";
		}
	}
}
