/*
 * Builds font settings for UILabel. The font asset is loaded once from Resources and cached. A
 * pixel size comes from GameConfig for each CustomFontSize and is DPI-scaled. ApplyTo copies the
 * result onto a label, with Style left at its default.
 */
using App;
using Game;
using UnityEngine;

namespace MeshGeneration
{
	public static class Fonts
	{
		private static Font font;
		
		public struct FontData
		{
			public Font FontAsset;
			public int Size;
			public FontStyle Style;
		}
		
		public static FontData GetSmallFont
		{
			get
			{
				return CreateFontData(CustomFontSize.Normal);
			}
		}
		
		public static FontData GetMediumFont()
		{
			return CreateFontData(CustomFontSize.Small);
		}
		
		public static FontData GetLargeFont()
		{
			return CreateFontData(CustomFontSize.Big);
		}
		
		public static FontData GetHugeFont
		{
			get
			{
				return CreateFontData(CustomFontSize.Bigger);
			}
		}
		
		public static Font GetFont
		{
			get
			{
				// If loading returns null, the field stays null and the next read tries again.
				if (font == null)
				{
					font = Resources.Load<Font>("Fonts/" + GameConfig.Font());
				}
				
				return font;
			}
		}
		
		private static FontData CreateFontData(CustomFontSize size)
		{
			var data = new FontData
			{
				FontAsset = GetFont, 
				Size = GetFontSize(size)
			};
			
			return data;
		}
		
		private static int GetFontSize(CustomFontSize size)
		{
			// The enum name is the config key; for example, CustomFontSize.Big looks up "Big".
			var value = GameConfig.GetFontSize(size.ToString());
			
			return DpiScale.Scale(value);
		}
		
		public static FontData ForSize(CustomFontSize size)
		{
			// Any value other than Normal, Big and Bigger, Small included, falls through to
			// GetMediumFont, which itself uses Small.
			switch (size)
			{
				case CustomFontSize.Normal:
					return GetSmallFont;
					
				case CustomFontSize.Big:
					return GetLargeFont();
					
				case CustomFontSize.Bigger:
					return GetHugeFont;
			}
			
			return GetMediumFont();
		}
		
		public static void ApplyTo(this UILabel label, FontData data)
		{
			label.trueTypeFont = data.FontAsset;
			label.fontStyle = data.Style;
			label.fontSize = data.Size;
		}
	}
}
