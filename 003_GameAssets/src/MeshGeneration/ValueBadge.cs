using UnityEngine;
using GameAssets;
using B;

namespace MeshGeneration
{
	public class ValueBadge : ComponentBase<ValueBadge>
	{
		private UISprite background;

		private UISprite portrait;

		private UILabel valueLabel;

		private UISprite xpIcon;

		private UISprite divider;

		/// <summary>
		/// Builds all children on each call, so calling it twice on one badge adds a second set of
		/// widgets.
		/// </summary>
		public ValueBadge Setup(string icon, bool show_ap_small, bool is_enemy, int health, bool has_enough_ap)
		{
			background = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderBackBlue());
			background.width = GetWidth();
			background.height = GetHeight();
			int num = UiScale.A(10);
			int num2 = UiScale.A(128);
			portrait = NGUITools.AddChild<UISprite>(base.gameObject);
			portrait.atlas = CharacterPortraits.Atlas();
			portrait.spriteName = icon;
			portrait.transform.localPosition = Vector3.up * (float)(GetHeight() / 2 - num2 / 2 + UiScale.A(3));
			portrait.MakePixelPerfect();
			divider = NGUITools.AddSprite(background.gameObject, CommonSprites.CommonAtlas(), CommonSprites.DividerBackground());
			divider.width = background.width - UiScale.A(10);
			divider.height = UiScale.A(2);
			divider.transform.localPosition = new Vector3(0f, (float)(-background.height / 2 + UiScale.A(56)));
			valueLabel = WidgetFactory.CreateLabel(base.gameObject);
			valueLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			// A positive value is shown only when enough AP is available; otherwise the AP message
			// or the fallback text is used.
			if (health > 0 && has_enough_ap != false)
			{
				valueLabel.text = "" + health;
			}
			else if (show_ap_small)
			{
				if (has_enough_ap)
				{
					valueLabel.text = ((!is_enemy) ? Strings.cj() : Strings.cJ());
				}
				else
				{
					valueLabel.text = Strings.DI();
				}
				valueLabel.color = ((!has_enough_ap) ? Color.red : (Color)Colors.f());
			}
			else
			{
				valueLabel.text = Strings.BQ();
			}
			valueLabel.MakePixelPerfect();
			// Centres the label in the space under the 128-unit portrait and padding, then shifts
			// it down by 13 scaled units.
			int num3 = Mathf.RoundToInt((float)(-GetHeight() / 2 + num + (GetHeight() - num2 - num * 3) / 2)) + UiScale.A(13);
			if (health > 0 && has_enough_ap != false)
			{
				xpIcon = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.XpIcon());
				xpIcon.pivot = UIWidget.Pivot.Left;
				xpIcon.MakePixelPerfect();
				float num4 = WidgetFactory.GetPrintedWidth(valueLabel);
				valueLabel.pivot = UIWidget.Pivot.Left;
				// Label and icon are centred together: the pair's total width is halved and the
				// label starts left of centre by that amount.
				valueLabel.transform.localPosition = new Vector3((float)(-(num4 + (float)num + (float)xpIcon.width) / 2f), (float)num3);
				valueLabel.MakePixelPerfect();
				xpIcon.transform.localPosition = valueLabel.transform.localPosition + Vector3.right * (num4 + (float)num);
			}
			else
			{
				valueLabel.pivot = UIWidget.Pivot.Center;
				valueLabel.transform.localPosition = new Vector3(0f, (float)num3);
			}
			valueLabel.width = UiScale.A(150);
			return this;
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			background.depth = base.f();
			portrait.depth = base.f() + 1;
			valueLabel.depth = base.f() + 1;
			divider.depth = base.f() + 2;
			if (xpIcon != null)
			{
				xpIcon.depth = base.f() + 1;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static int GetWidth()
		{
			return UiScale.A(140);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static int GetHeight()
		{
			return UiScale.A(170);
		}
	}
}
