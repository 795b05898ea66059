/*
 * Maps skill and action icons to sprite names in the Actions atlas. Atlas loads that atlas through
 * SpriteAtlasBase.LoadAtlas on every read, and each string property returns one constant name. A
 * caller reads both and resolves the name against the atlas. The strings are lookup keys, so each
 * must equal a sprite name stored in the atlas character for character. Renaming a sprite in the
 * atlas means changing its string here too.
 */
using MeshGeneration;

namespace GameAssets
{
	public class IconAtlas : SpriteAtlasBase
	{
		public static UIAtlas Atlas
		{
			get
			{
				return SpriteAtlasBase.LoadAtlas("Atlases/Actions");
			}
		}
		
		/// <summary>
		/// Every property in this class returns a name that starts with skill_icon_.
		/// </summary>
		public static string CloakingIcon
		{
			get
			{
				return "skill_icon_cloacking";
			}
		}
		
		public static string CountershockerIcon
		{
			get
			{
				return "skill_icon_countershocker";
			}
		}
		
		public static string DetectIcon
		{
			get
			{
				return "skill_icon_detect";
			}
		}
		
		public static string DualWieldShotIcon
		{
			get
			{
				return "skill_icon_dual_wield_shot";
			}
		}
		
		public static string FireExtinguisherIcon
		{
			get
			{
				return "skill_icon_fire_extinguisher";
			}
		}
		
		public static string FlamethrowerIcon
		{
			get
			{
				return "skill_icon_flamethrower";
			}
		}
		
		/// <summary>
		/// Unlike the other grenade icons, this returns the sprite with a _small suffix.
		/// </summary>
		public static string FourWayGrenadeIcon
		{
			get
			{
				return "skill_icon_four_way_grenade_small";
			}
		}
		
		public static string GasGrenadeIcon
		{
			get
			{
				return "skill_icon_gas_grenade";
			}
		}
		
		public static string GrenadeIcon
		{
			get
			{
				return "skill_icon_grenade";
			}
		}
		
		public static string HealingAuraIcon
		{
			get
			{
				return "skill_icon_healing_aura";
			}
		}
		
		public static string LandMineIcon
		{
			get
			{
				return "skill_icon_land_mine";
			}
		}
		
		public static string LeapfrogGrenadeIcon
		{
			get
			{
				return "skill_icon_leapfrog_greande";
			}
		}
		
		/// <summary>
		/// A second, separate sprite, told apart from LeapfrogGrenadeIcon only by the trailing 2 in
		/// its name.
		/// </summary>
		public static string LeapfrogGrenadeIcon2
		{
			get
			{
				return "skill_icon_leapfrog_greande2";
			}
		}
		
		public static string LootIcon
		{
			get
			{
				return "skill_icon_loot";
			}
		}
		
		public static string MedkitIcon
		{
			get
			{
				return "skill_icon_medkit";
			}
		}
		
		public static string NapalmGrenadeIcon
		{
			get
			{
				return "skill_icon_napalm_grenade";
			}
		}
		
		/// <summary>
		/// This and UnmovableIcon point at sprites whose names carry a passive_ segment after
		/// skill_icon_.
		/// </summary>
		public static string UndefiladedShootingIcon
		{
			get
			{
				return "skill_icon_passive_undefiladed_shooting";
			}
		}
		
		public static string UnmovableIcon
		{
			get
			{
				return "skill_icon_passive_unmovable";
			}
		}
		
		public static string PointingIcon
		{
			get
			{
				return "skill_icon_pointing";
			}
		}
		
		public static string ReliefAidIcon
		{
			get
			{
				return "skill_icon_relief_aid";
			}
		}
		
		/// <summary>
		/// Activating and setting the remote mine use two different sprites.
		/// </summary>
		public static string RemoteMineActivateIcon
		{
			get
			{
				return "skill_icon_remote_mine_activate";
			}
		}
		
		public static string RemoteMineSetIcon
		{
			get
			{
				return "skill_icon_remote_mine_set";
			}
		}
		
		public static string ReturnFireOverwatchIcon
		{
			get
			{
				return "skill_icon_return_fire_overwatch";
			}
		}
		
		public static string ShotIcon
		{
			get
			{
				return "skill_icon_shot";
			}
		}
		
		public static string StickyGrenadeIcon
		{
			get
			{
				return "skill_icon_sticky_grenade";
			}
		}
		
		public static string StunningGrenadeIcon
		{
			get
			{
				return "skill_icon_stunning_grenade";
			}
		}
		
		public static string ThrowBackShotIcon
		{
			get
			{
				return "skill_icon_throw_back_shot";
			}
		}
		
		/// <summary>
		/// The wild variants have their own sprites, separate from ReliefAidIcon.
		/// </summary>
		public static string WildReliefAidIcon
		{
			get
			{
				return "skill_icon_wild_relief_aid";
			}
		}
		
		public static string WildTeleportationIcon
		{
			get
			{
				return "skill_icon_wild_teleportation";
			}
		}
		
		public static string WindSprintIcon
		{
			get
			{
				return "skill_icon_wind_sprint";
			}
		}
	}
}
