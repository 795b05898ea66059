/*
 * Builds a fixed-size badge: a background, a portrait, a divider and one value label that shows
 * either an xp number followed by an icon, or a status message. Setup creates and positions
 * everything once, sized from the static GetWidth and GetHeight. ApplyDepth dereferences the
 * widgets Setup creates, so Setup must run first.
 */
using UnityEngine;
using GameAssets;
using Game;

namespace MeshGeneration
{
	public class ValueBadge : ComponentBase<ValueBadge>
	{
		private UISprite background;

		private UISprite portrait;

		private UILabel valueLabel;

		private UISprite xpIcon;

		private UISprite divider;

		public ValueBadge Setup(string icon, bool showState, bool wounded, int xp, bool weaponUsable)
		{
			background = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderBackBlue());
			background.width = GetWidth();
			background.height = GetHeight();
			int padding = DpiScale.Scale(10);
			int portraitSize = DpiScale.Scale(128);
			portrait = NGUITools.AddChild<UISprite>(base.gameObject);
			portrait.atlas = CharacterPortraits.Atlas();
			portrait.spriteName = icon;
			// Puts the portrait near the top: half the badge height up, less half the Scale(128)
			// portrait, plus Scale(3).
			portrait.transform.localPosition = Vector3.up * (float)(GetHeight() / 2 - portraitSize / 2 + DpiScale.Scale(3));
			portrait.MakePixelPerfect();
			divider = NGUITools.AddSprite(background.gameObject, CommonSprites.CommonAtlas(), CommonSprites.DividerBackground());
			divider.width = background.width - DpiScale.Scale(10);
			divider.height = DpiScale.Scale(2);
			// The divider is a child of the background, so its y is measured from the background
			// centre: Scale(56) above the bottom edge.
			divider.transform.localPosition = new Vector3(0f, (float)(-background.height / 2 + DpiScale.Scale(56)));
			valueLabel = WidgetFactory.CreateLabel(base.gameObject);
			valueLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			// A positive value is shown only when the weapon is usable; otherwise the state message
			// or the fallback text is used.
			if (xp > 0 && weaponUsable != false)
			{
				valueLabel.text = "" + xp;
			}
			else if (showState)
			{
				if (weaponUsable)
				{
					valueLabel.text = ((!wounded) ? LocalizedStrings.MissionCompletedUnitAliveText() : LocalizedStrings.MissionCompletedUnitWoundedText());
				}
				else
				{
					valueLabel.text = LocalizedStrings.MissionCompletedWeaponObsoleteText();
				}
				valueLabel.color = ((!weaponUsable) ? Color.red : (Color)Colors.Maroon());
			}
			else
			{
				// Reached when xp is not shown and showState is false, including a positive xp
				// with an unusable weapon.
				valueLabel.text = LocalizedStrings.MissionCompletedUnitDownText();
			}
			valueLabel.MakePixelPerfect();
			// With each Scale(n) taken as n, this is -85 + 10 + (170 - 128 - 30) / 2 + 13 = -56,
			// so the label sits in the band below the divider.
			int labelY = Mathf.RoundToInt((float)(-GetHeight() / 2 + padding + (GetHeight() - portraitSize - padding * 3) / 2)) + DpiScale.Scale(13);
			if (xp > 0 && weaponUsable != false)
			{
				xpIcon = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.XpIcon);
				xpIcon.pivot = UIWidget.Pivot.Left;
				xpIcon.MakePixelPerfect();
				float labelWidth = WidgetFactory.GetPrintedWidth(valueLabel);
				valueLabel.pivot = UIWidget.Pivot.Left;
				// Centres the label, padding and icon as one group: the label's left edge is half
				// the group width left of centre, and the icon starts labelWidth + padding to its
				// right.
				valueLabel.transform.localPosition = new Vector3((float)(-(labelWidth + (float)padding + (float)xpIcon.width) / 2f), (float)labelY);
				valueLabel.MakePixelPerfect();
				xpIcon.transform.localPosition = valueLabel.transform.localPosition + Vector3.right * (labelWidth + (float)padding);
			}
			else
			{
				valueLabel.pivot = UIWidget.Pivot.Center;
				valueLabel.transform.localPosition = new Vector3(0f, (float)labelY);
			}
			// The width is set after positioning; in the xp case the icon offset already used the
			// printed width measured above.
			valueLabel.width = DpiScale.Scale(150);
			return this;
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			background.depth = GetDepth();
			portrait.depth = GetDepth() + 1;
			valueLabel.depth = GetDepth() + 1;
			// The divider draws on top at +2, over the portrait and label at +1.
			divider.depth = GetDepth() + 2;
			if (xpIcon != null)
			{
				xpIcon.depth = GetDepth() + 1;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static int GetWidth()
		{
			return DpiScale.Scale(140);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static int GetHeight()
		{
			return DpiScale.Scale(170);
		}
	}
}
