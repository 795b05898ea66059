using System;
using UnityEngine;
using GameAssets;
using B;

namespace MeshGeneration
{
	/// <summary>
	/// A card for either an action or a perk; the last Show call's non-null record decides which
	/// stats and cost rules apply.
	/// </summary>
	public class SkillCard : ComponentBase<SkillCard>
	{
		private UISprite lockedBackground;

		private UISprite divider;

		private UISprite icon;

		private UILabel titleLabel;

		private UILabel descriptionLabel;

		private StatsTable stats;

		private UILabel costLabel;

		private BoxCollider boxCollider;

		/// <summary>
		/// Field initializers run per instance, so each card starts at the default height of 140
		/// scaled units.
		/// </summary>
		private int height = GetDefaultHeight();

		private int width = UiScale.A(345);

		private bool centeredLayout = true;

		private bool locked = false;

		private ActionInfo action;

		private PerkInfo perk;

		private bool hideDivider;

		[System.Runtime.CompilerServices.SpecialName]
		public static int GetDefaultHeight()
		{
			return UiScale.A(140);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override int GetHeight()
		{
			// A locked card collapses to 50 scaled units whatever height was set, and the collider
			// follows through UpdateCollider.
			return (!locked) ? height : UiScale.A(50);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetHeight(int value)
		{
			height = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override int GetWidth()
		{
			return width;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetWidth(int value)
		{
			width = value;
			UpdateLayout();
		}

		/// <summary>
		/// Layout, depth and collider are applied last because each reads widgets created above.
		/// </summary>
		public override void BuildChildren()
		{
			lockedBackground = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.ButtonTextUnselectedBack());
			lockedBackground.type = UISprite.Type.Sliced;
			lockedBackground.width = UiScale.A(340);
			lockedBackground.height = UiScale.A(50);
			NGUITools.SetActive(lockedBackground.gameObject, false);
			divider = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.DividerBackground());
			divider.height = UiScale.A(2);
			divider.pivot = UIWidget.Pivot.TopLeft;
			divider.MakePixelPerfect();
			icon = NGUITools.AddSprite(base.gameObject, IconAtlas.A(), null);
			titleLabel = WidgetFactory.CreateLabel(base.gameObject);
			titleLabel.pivot = UIWidget.Pivot.Left;
			descriptionLabel = WidgetFactory.CreateLabel(base.gameObject);
			Fonts.A(descriptionLabel, Fonts.A());
			descriptionLabel.pivot = UIWidget.Pivot.Left;
			descriptionLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			stats = ComponentBase<StatsTable>.a(base.gameObject);
			stats.gameObject.name = "_stats";
			costLabel = WidgetFactory.CreateWrappedLabel(base.gameObject);
			costLabel.pivot = UIWidget.Pivot.Right;
			costLabel.color = Colors.f();
			Fonts.A(costLabel, Fonts.a());
			costLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			costLabel.MakePixelPerfect();
			boxCollider = base.gameObject.AddComponent<BoxCollider>();
			UpdateLayout();
			ApplyDepth();
			UpdateCollider();
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			lockedBackground.depth = base.f() + 1;
			divider.depth = base.f() + 1;
			icon.depth = base.f() + 2;
			titleLabel.depth = base.f() + 2;
			descriptionLabel.depth = base.f() + 2;
			((IDepthable)stats).C(base.f() + 1);
			costLabel.depth = base.f() + 1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsCenteredLayout()
		{
			return centeredLayout;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetCenteredLayout(bool value)
		{
			centeredLayout = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsLocked()
		{
			return locked;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetLocked(bool value)
		{
			// Skips work when the value is unchanged; otherwise toggles content against the locked
			// background and refits the divider and collider.
			if (locked != value)
			{
				locked = value;
				NGUITools.SetActive(descriptionLabel.gameObject, !locked);
				NGUITools.SetActive(stats.gameObject, !locked);
				NGUITools.SetActive(icon.gameObject, !locked);
				NGUITools.SetActive(lockedBackground.gameObject, locked);
				UpdateDividerVisibility();
				UpdateCollider();
			}
		}

		private void UpdateCollider()
		{
			// The collider is centred at half width and minus half height because the card extends
			// right and down from its origin.
			boxCollider.center = new Vector3((float)(GetWidth() / 2), (float)(-GetHeight() / 2));
			boxCollider.size = new Vector3((float)GetWidth(), (float)GetHeight());
		}

		/// <summary>
		/// ignore_hitpoints is kept as hideDivider before the lookup, so it takes effect even if
		/// the action is not found.
		/// </summary>
		public void ShowAction(ActionType type, float dist, bool ignore_hitpoints, int currentHitpoints, bool ignore_action_points)
		{
			hideDivider = ignore_hitpoints;
			action = SkillBook.A(type);
			if (action == null)
			{
				return;
			}
			icon.spriteName = action.Icon;
			icon.MakePixelPerfect();
			titleLabel.text = global::A.AchievementText.C(action.A());
			UpdateStats(dist, currentHitpoints, ignore_action_points);
			UpdateDividerVisibility();
		}

		public void ShowPerk(PerkType type, float target_dist, int current_hitpoints, bool ignore_action_points)
		{
			perk = SkillBook.A().A(type);
			if (perk == null)
			{
				return;
			}
			icon.spriteName = perk.Icon;
			icon.MakePixelPerfect();
			titleLabel.text = global::A.AchievementText.C(perk.A());
			descriptionLabel.text = global::A.AchievementText.C(perk.a());
			UpdateStats(target_dist, current_hitpoints, ignore_action_points);
		}

		public void UpdateStats(float distance, int current_hitpoints, bool ignore_action_points)
		{
			// With neither record found only the layout is refreshed and the cost label keeps its
			// old text.
			if (action == null && perk == null)
			{
				Debug.Log("NULL");
				UpdateLayout();
				return;
			}
			bool flag = true;
			if (action != null)
			{
				if (action.ShowStats)
				{
					stats.C(2);
					if (action.Type == ActionType.SELF_SOLDIER_REPAIR)
					{
						stats.A(CommonSprites.HpIcon(), "" + action.RecoverHitpoints, true);
						stats.A(CommonSprites.MaxDistanceIcon(), "" + action.MaxDistance, true);
					}
					else
					{
						// Damage is scaled by distance and rounded up, e.g. damage 12 at factor
						// 0.55 shows 7.
						string value = "" + Mathf.CeilToInt(action.Damage * distance);
						// The red tags are NGUI colour markup; [-] ends the colour so later text
						// is unaffected.
						stats.A(CommonSprites.DamageIcon(), (!ignore_action_points) ? value : ("[FF0000]" + value + "[-]"), true);
						stats.A(CommonSprites.MaxDistanceIcon(), "" + action.MaxDistance, true);
						if (action.DamageRadius > 0f)
						{
							stats.A(CommonSprites.SplashDamageIcon(), "" + action.DamageRadius, true);
						}
						if (!string.IsNullOrEmpty(action.EffectIcon))
						{
							// Later type checks override earlier choices, so a matching type's
							// special value wins over the turn damage or turn count.
							string value2 = "" + action.TurnMaxCount;
							if (action.EffectTurnDamage > 0)
							{
								value2 = "" + action.EffectTurnDamage;
							}
							if (action.Type == ActionType.SELF_ENEMY_FREEZE)
							{
								value2 = "" + action.EffectAPPercents + "%";
							}
							if (action.Type == ActionType.TARGET_SOLDIER_SLOW_DOWN)
							{
								value2 = "" + action.SlowDownFactor;
							}
							if (action.Type == ActionType.TARGET_BARRICADE_DAMAGE)
							{
								value2 = "" + action.Damage;
							}
							stats.A(action.EffectIcon, value2, true);
						}
					}
					descriptionLabel.text = "";
					UpdateLayout();
				}
				else
				{
					descriptionLabel.text = global::A.AchievementText.C(action.a());
				}
				flag = action.FreeWorkLevel;
			}
			else if (perk != null)
			{
				flag = perk.FreeWorkLevel;
			}
			costLabel.color = ((!ignore_action_points) ? (Color)Colors.f() : Color.red);
			// A cost appears only for a non-zero value on records not marked FreeWorkLevel; with
			// no record found earlier, flag stays true and the cost is cleared.
			if (current_hitpoints != 0 && !flag)
			{
				costLabel.text = Strings.aG("" + current_hitpoints);
			}
			else
			{
				costLabel.text = "";
			}
			UpdateLayout();
		}

		private void UpdateDividerVisibility()
		{
			NGUITools.SetActive(divider.gameObject, !locked && !hideDivider);
		}

		private void UpdateLayout()
		{
			int num = UiScale.A(50);
			divider.transform.localPosition = new Vector3(0f, 0f);
			lockedBackground.transform.localPosition = new Vector3((float)(GetWidth() / 2), (float)(-UiScale.A(15)));
			divider.width = GetWidth();
			if (centeredLayout)
			{
				// The centred layout puts the icon in the middle of the area below a 30-unit title
				// strip, e.g. height 140 gives y = -30 - 55 = -85 scaled units.
				icon.transform.localPosition = new Vector3((float)(UiScale.A(5) + num), (float)(-UiScale.A(30) - (height - UiScale.A(30)) / 2));
				titleLabel.transform.localPosition = new Vector3((float)UiScale.A(15), (float)(-UiScale.A(15)));
				stats.transform.localPosition = new Vector3((float)(num * 2 + UiScale.A(15)), (float)(-UiScale.A(30) - (height - UiScale.A(30)) / 2 + UiScale.A(50)));
			}
			else
			{
				icon.transform.localPosition = new Vector3((float)(UiScale.A(5) + num), (float)(-height / 2));
				titleLabel.transform.localPosition = new Vector3((float)(num * 2 + UiScale.A(15)), (float)(-UiScale.A(15)));
				// Stats are centred between the icon column and the right edge using the table's
				// own width.
				stats.transform.localPosition = new Vector3((float)((num * 2 + GetWidth()) / 2 - stats.C() / 2), (float)(-UiScale.A(30) - (height - UiScale.A(30)) / 2 + UiScale.A(50)));
			}
			descriptionLabel.transform.localPosition = new Vector3((float)(num * 2 + UiScale.A(15)), (float)(-UiScale.A(30) - (height - UiScale.A(30)) / 2));
			descriptionLabel.width = GetWidth() - num * 2 - UiScale.A(30);
			costLabel.transform.localPosition = new Vector3((float)(GetWidth() - UiScale.A(15)), (float)(-UiScale.A(15)));
		}
	}
}
