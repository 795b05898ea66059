/*
 * Names the emoticon atlas and the sprites inside it. EmoticonAtlas is a property, so each read
 * calls the loader again; code that draws many emoticons can keep one reference. Every sprite
 * string shares the prefix "emoticon_", and each property returns a fixed literal.
 */
using MeshGeneration;

namespace GameAssets
{
	public class EmoticonSprites : SpriteAtlasBase
	{
		public static UIAtlas EmoticonAtlas { get { return SpriteAtlasBase.LoadAtlas("Atlases/Emoticons"); } }
		/// <summary>
		/// Entries follow the alphabetical order of their sprite strings. Numbered pairs such as
		/// "emoticon_hehe" and "emoticon_hehe2" are two distinct sprite names.
		/// </summary>
		public static string AngryEmoticon { get { return "emoticon_angry"; } }
		public static string BigEyesEmoticon { get { return "emoticon_bigeyes"; } }
		public static string CryEmoticon { get { return "emoticon_cry"; } }
		public static string GigglingEmoticon { get { return "emoticon_giggling"; } }
		public static string HeadBobbingEmoticon { get { return "emoticon_head_bobbing"; } }
		public static string HealMeEmoticon { get { return "emoticon_healme"; } }
		public static string HeheEmoticon { get { return "emoticon_hehe"; } }
		public static string Hehe2Emoticon { get { return "emoticon_hehe2"; } }
		public static string InLoveEmoticon { get { return "emoticon_inlove"; } }
		public static string KamikadzeEmoticon { get { return "emoticon_kamikadze"; } }
		public static string MusicEmoticon { get { return "emoticon_music"; } }
		public static string OgoEmoticon { get { return "emoticon_ogo"; } }
		public static string Ogo2Emoticon { get { return "emoticon_ogo2"; } }
		public static string PainEmoticon { get { return "emoticon_pain"; } }
		public static string ScarryEmoticon { get { return "emoticon_scarry"; } }
		public static string ShockEmoticon { get { return "emoticon_shock"; } }
		public static string ShyEmoticon { get { return "emoticon_shy"; } }
		public static string SilenceEmoticon { get { return "emoticon_silence"; } }
		public static string TargetEmoticon { get { return "emoticon_target"; } }
		public static string ThumbUpEmoticon { get { return "emoticon_thumbup"; } }
		public static string TongueEmoticon { get { return "emoticon_tongue"; } }
		public static string WhatEmoticon { get { return "emoticon_what"; } }
	}
}
