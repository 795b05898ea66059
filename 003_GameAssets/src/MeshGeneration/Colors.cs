/*
 * Supplies the UI palette as Color32 values. Each member builds a new Color32 from fixed byte
 * components on every read, so callers get an independent struct copy, and changing it never
 * alters the palette. Alpha is 255, fully opaque, everywhere except the two translucent entries.
 */
using UnityEngine;

namespace MeshGeneration
{
	public static class Colors
	{
		public static Color32 DarkTeal
		{
			get
			{
				return new Color32(7, 67, 87, 255);
			}
		}
		
		public static Color32 Teal
		{
			get
			{
				return new Color32(24, 108, 135, 255);
			}
		}
		
		public static Color32 PaleCyan
		{
			get
			{
				return new Color32(217, 248, 255, 255);
			}
		}
		
		public static Color32 Gold
		{
			get
			{
				return new Color32(255, 207, 16, 255);
			}
		}
		
		public static Color32 Yellow
		{
			get
			{
				return new Color32(255, 252, 0, 255);
			}
		}
		
		public static Color32 Sand
		{
			get
			{
				return new Color32(239, 224, 188, 255);
			}
		}
		
		public static Color32 Red
		{
			get
			{
				return new Color32(255, 37, 0, 255);
			}
		}
		
		public static Color32 Orange
		{
			get
			{
				return new Color32(217, 126, 31, 255);
			}
		}
		
		public static Color32 Rust
		{
			get
			{
				return new Color32(114, 41, 10, 255);
			}
		}
		
		public static Color32 White
		{
			get
			{
				return new Color32(255, 255, 255, 255);
			}
		}
		
		public static Color32 Gray
		{
			get
			{
				// Converts Unity's Color.gray implicitly to Color32 instead of listing bytes.
				return Color.gray;
			}
		}
		
		/// <summary>
		/// This is a method, not a property, so callers must write Maroon() with parentheses.
		/// </summary>
		public static Color32 Maroon()
		{
			return new Color32(54, 13, 13, 255);
		}
		
		public static Color32 NearBlack
		{
			get
			{
				return new Color32(20, 20, 20, 255);
			}
		}
		
		public static Color32 TranslucentMist
		{
			get
			{
				// Alpha 124 of 255 gives about 49 percent opacity; TranslucentSilver uses the same
				// alpha.
				return new Color32(236, 219, 219, 124);
			}
		}
		
		public static Color32 TranslucentSilver
		{
			get
			{
				return new Color32(220, 220, 220, 124);
			}
		}
		
		public static Color32 DarkBrown
		{
			get
			{
				return new Color32(32, 26, 18, 255);
			}
		}
		
		public static Color32 Cream
		{
			get
			{
				return new Color32(255, 240, 225, 255);
			}
		}
		
		public static Color32 Blue
		{
			get
			{
				return new Color32(31, 66, 234, 255);
			}
		}

		public static Color32 Crimson
		{
			get
			{
				return new Color32(244, 16, 16, 255);
			}
		}

		public static Color32 PaleCyanAlt
		{
			get
			{
				// Same components as PaleCyan, so both return equal colors.
				return new Color32(217, 248, 255, 255);
			}
		}
	}
}
