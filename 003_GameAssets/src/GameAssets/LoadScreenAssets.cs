/*
 * Names three background sprites of the Background atlas. Atlas reloads it through LoadAtlas on
 * each read, and each string is a fixed sprite key.
 */
using MeshGeneration;

namespace GameAssets
{
	public class LoadScreenAssets : SpriteAtlasBase
	{
		public static UIAtlas Atlas
		{
			get
			{
				return SpriteAtlasBase.LoadAtlas("Atlases/Background");
			}
		}
		
		public static string BackgroundName
		{
			get
			{
				return "bg";
			}
		}
		
		public static string DarkLandeniaBackground
		{
			get
			{
				return "bg_dark_landenia";
			}
		}
		
		public static string DarkBlueBackground
		{
			get
			{
				return "dark_blue_back_32";
			}
		}
	}
}
