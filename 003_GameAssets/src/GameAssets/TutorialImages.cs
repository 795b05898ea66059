/*
 * Pairs the tutorial atlas, loaded through SpriteAtlasBase.LoadAtlas, with the names of its
 * tutorial images, each returned as a literal.
 */
using MeshGeneration;

namespace GameAssets
{
	public class TutorialImages : SpriteAtlasBase
	{
		public static UIAtlas Atlas()
		{
			return SpriteAtlasBase.LoadAtlas("Atlases/Tutorial");
		}

		/// <summary>
		/// Returned strings end in a numeric suffix even where the method name has none, so
		/// TutorialCoverUsing yields tutorial_coverusing_1; only the selection and shot names also
		/// come in a _2 form.
		/// </summary>
		public static string TutorialCoverUsing()
		{
			return "tutorial_coverusing_1";
		}

		public static string TutorialGoodShot()
		{
			return "tutorial_goodshot_1";
		}

		public static string TutorialGrenadeUsing()
		{
			return "tutorial_grenadeusing_1";
		}

		public static string TutorialMedkit()
		{
			return "tutorial_medkit_1";
		}

		public static string TutorialMove()
		{
			return "tutorial_move_1";
		}

		public static string TutorialOverwatch()
		{
			return "tutorial_overwatch_1";
		}

		public static string TutorialSelection1()
		{
			return "tutorial_selection_1";
		}

		public static string TutorialSelection2()
		{
			return "tutorial_selection_2";
		}

		public static string TutorialShot1()
		{
			return "tutorial_shot_1";
		}

		public static string TutorialShot2()
		{
			return "tutorial_shot_2";
		}

		public static string TutorialTurnEnd()
		{
			return "tutorial_turnend_1";
		}
	}
}
