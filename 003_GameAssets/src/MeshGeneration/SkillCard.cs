/*
 * Shows one action or perk as a card: an icon, a title, a description or stats table, and a cost
 * label. Build creates every widget, lays them out, applies depth and sizes the collider, so it
 * must run before the other members. ShowAction or ShowPerk looks up a record in SkillBook and
 * passes the display arguments to UpdateStats, which fills the stats or description and the cost,
 * then re-lays out. SetLocked hides the detail widgets and shrinks the reported height, resizing
 * the collider to match.
 */
using System;
using UnityEngine;
using GameAssets;
using App.Data;
using Game;

namespace MeshGeneration
{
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
		/// Full card height used by UpdateLayout. GetHeight reports Scale(50) instead while the
		/// card is locked.
		/// </summary>
		private int height = GetDefaultHeight();

		private int width = DpiScale.Scale(345);

		/// <summary>
		/// Changing this does not relayout; it takes effect on the next UpdateLayout, from SetWidth
		/// or UpdateStats.
		/// </summary>
		private bool centeredLayout = true;

		private bool locked = false;

		/// <summary>
		/// At most one of action and perk is non-null: a successful ShowAction clears perk, and a
		/// successful ShowPerk clears action.
		/// </summary>
		private ActionInfo action;

		private PerkInfo perk;

		/// <summary>
		/// Set from ShowAction's ignore_hitpoints argument and combined with locked in
		/// UpdateDividerVisibility.
		/// </summary>
		private bool hideDivider;

		[System.Runtime.CompilerServices.SpecialName]
		public static int GetDefaultHeight()
		{
			return DpiScale.Scale(140);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override int GetHeight()
		{
			return (!locked) ? height : DpiScale.Scale(50);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetHeight(int value)
		{
			// Only stored here. Layout and collider change on the next UpdateLayout or
			// UpdateCollider call.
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
			// Relayouts immediately but leaves the collider at its old size until UpdateCollider
			// runs through SetLocked.
			width = value;
			UpdateLayout();
		}

		public override void Build()
		{
			lockedBackground = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.ButtonTextUnselectedBack);
			lockedBackground.type = UISprite.Type.Sliced;
			lockedBackground.width = DpiScale.Scale(340);
			lockedBackground.height = DpiScale.Scale(50);
			// Starts hidden, since cards begin unlocked.
			NGUITools.SetActive(lockedBackground.gameObject, false);
			divider = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.DividerBackground());
			divider.height = DpiScale.Scale(2);
			divider.pivot = UIWidget.Pivot.TopLeft;
			divider.MakePixelPerfect();
			// No sprite is set until ShowAction or ShowPerk assigns one.
			icon = NGUITools.AddSprite(base.gameObject, IconAtlas.Atlas, null);
			titleLabel = WidgetFactory.CreateLabel(base.gameObject);
			titleLabel.pivot = UIWidget.Pivot.Left;
			descriptionLabel = WidgetFactory.CreateLabel(base.gameObject);
			Fonts.ApplyTo(descriptionLabel, Fonts.GetSmallFont);
			descriptionLabel.pivot = UIWidget.Pivot.Left;
			descriptionLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			stats = ComponentBase<StatsTable>.CreateInOwnPanel(base.gameObject);
			stats.gameObject.name = "_stats";
			costLabel = WidgetFactory.CreateWrappedLabel(base.gameObject);
			costLabel.pivot = UIWidget.Pivot.Right;
			costLabel.color = Colors.Maroon();
			Fonts.ApplyTo(costLabel, Fonts.GetMediumFont());
			costLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			costLabel.MakePixelPerfect();
			boxCollider = base.gameObject.AddComponent<BoxCollider>();
			// Order matters: positions first, then depths, then the collider, which reads the
			// current width and height.
			UpdateLayout();
			ApplyDepth();
			UpdateCollider();
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			lockedBackground.depth = GetDepth() + 1;
			divider.depth = GetDepth() + 1;
			// Icon and text sit at +2 so they draw above the divider and locked background at +1.
			icon.depth = GetDepth() + 2;
			titleLabel.depth = GetDepth() + 2;
			descriptionLabel.depth = GetDepth() + 2;
			stats.SetDepth(GetDepth() + 1);
			costLabel.depth = GetDepth() + 1;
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
			// No-op when unchanged. The title and cost stay visible while locked, and the
			// positions are not recomputed.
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
			// The card extends right and down from its origin, so the centre is half the width
			// right and half the height down. For example, width 345 and height 140 give centre
			// (172, -70), using integer halves.
			boxCollider.center = new Vector3((float)(GetWidth() / 2), (float)(-GetHeight() / 2));
			boxCollider.size = new Vector3((float)GetWidth(), (float)GetHeight());
		}

		public void ShowAction(ActionType type, float dist, bool ignore_hitpoints, int currentHitpoints, bool ignore_action_points)
		{
			// Stored before the lookup, so it takes effect even when no action is found. In that
			// case the divider is not refreshed until the next SetLocked or ShowAction.
			hideDivider = ignore_hitpoints;
			action = SkillBook.FindAction(type);
			if (action == null)
			{
				// A missing action leaves the previous icon, title and stats on screen.
				return;
			}
			perk = null;
			icon.spriteName = action.Icon;
			icon.MakePixelPerfect();
			titleLabel.text = LocalizationManager.Translate(action.GetNameKey());
			UpdateStats(dist, currentHitpoints, ignore_action_points);
			UpdateDividerVisibility();
		}

		public void ShowPerk(PerkType type, float target_dist, int current_hitpoints, bool ignore_action_points)
		{
			perk = SkillBook.GetInstance().FindPerk(type);
			if (perk == null)
			{
				return;
			}
			action = null;
			icon.spriteName = perk.Icon;
			icon.MakePixelPerfect();
			titleLabel.text = LocalizationManager.Translate(perk.GetNameKey());
			// The perk description is set here, because UpdateStats only writes the description
			// for actions.
			descriptionLabel.text = LocalizationManager.Translate(perk.GetDescriptionKey());
			UpdateStats(target_dist, current_hitpoints, ignore_action_points);
		}

		public void UpdateStats(float distance, int current_hitpoints, bool ignore_action_points)
		{
			// With no record there is nothing to fill, so only the positions are refreshed.
			if (action == null && perk == null)
			{
				Debug.Log("NULL");
				UpdateLayout();
				return;
			}
			bool freeWorkLevel = true;
			if (action != null)
			{
				if (action.ShowStats)
				{
					// Stats are rebuilt only for actions that show them. Otherwise the action's
					// description text is shown instead.
					stats.Clear(2);
					if (action.Type == ActionType.Medkit)
					{
						stats.AddCell(CommonSprites.HpIcon, "" + action.RecoverHitpoints, true);
						stats.AddCell(CommonSprites.MaxDistanceIcon(), "" + action.MaxDistance, true);
					}
					else
					{
						// Damage is scaled by the distance factor and rounded up. For example,
						// Damage 12 at distance 0.7 is 8.4, shown as 9.
						string value = "" + Mathf.CeilToInt(action.Damage * distance);
						// The bracketed hex tag colours the value red in the label markup, then
						// the trailing tag closes the colour.
						stats.AddCell(CommonSprites.DamageIcon, (!ignore_action_points) ? value : ("[FF0000]" + value + "[-]"), true);
						stats.AddCell(CommonSprites.MaxDistanceIcon(), "" + action.MaxDistance, true);
						if (action.DamageRadius > 0f)
						{
							stats.AddCell(CommonSprites.SplashDamageIcon, "" + action.DamageRadius, true);
						}
						if (!string.IsNullOrEmpty(action.EffectIcon))
						{
							// Later checks override earlier ones. For example, a StunningGrenade
							// shows EffectAPPercents with "%" even when EffectTurnDamage is
							// positive.
							string effectValue = "" + action.TurnMaxCount;
							if (action.EffectTurnDamage > 0)
							{
								effectValue = "" + action.EffectTurnDamage;
							}
							if (action.Type == ActionType.StunningGrenade)
							{
								effectValue = "" + action.EffectAPPercents + "%";
							}
							if (action.Type == ActionType.GasGrenade)
							{
								effectValue = "" + action.SlowDownFactor;
							}
							if (action.Type == ActionType.OilDrum)
							{
								effectValue = "" + action.Damage;
							}
							stats.AddCell(action.EffectIcon, effectValue, true);
						}
					}
					// Description and stats share the area beside the icon, so the description is
					// cleared whenever stats are shown.
					descriptionLabel.text = "";
					UpdateLayout();
				}
				else
				{
					descriptionLabel.text = LocalizationManager.Translate(action.GetDescriptionKey());
				}
				freeWorkLevel = action.FreeWorkLevel;
			}
			else if (perk != null)
			{
				freeWorkLevel = perk.FreeWorkLevel;
			}
			// Red marks the cost when ignore_action_points is set; otherwise the card's normal
			// maroon is used.
			costLabel.color = ((!ignore_action_points) ? (Color)Colors.Maroon() : Color.red);
			// A cost appears only for a non-zero value on records not marked FreeWorkLevel; with
			// no record found earlier, freeWorkLevel stays true and the cost is cleared.
			if (current_hitpoints != 0 && !freeWorkLevel)
			{
				costLabel.text = LocalizedStrings.SkillsIncreaseSkillLevelShortText("" + current_hitpoints);
			}
			else
			{
				costLabel.text = "";
			}
			UpdateLayout();
		}

		private void UpdateDividerVisibility()
		{
			// Shown only when neither locked nor hidden by ShowAction's flag.
			NGUITools.SetActive(divider.gameObject, !locked && !hideDivider);
		}

		private void UpdateLayout()
		{
			// The icon column is twice this wide, and titles, stats and the description start
			// Scale(15) past it.
			int iconHalfColumn = DpiScale.Scale(50);
			divider.transform.localPosition = new Vector3(0f, 0f);
			lockedBackground.transform.localPosition = new Vector3((float)(GetWidth() / 2), (float)(-DpiScale.Scale(15)));
			divider.width = GetWidth();
			if (centeredLayout)
			{
				// -Scale(30) - (height - Scale(30)) / 2 is the midpoint between -Scale(30) and
				// -height, i.e. the centre of the space under the title strip. The stats sit
				// Scale(50) above that point.
				icon.transform.localPosition = new Vector3((float)(DpiScale.Scale(5) + iconHalfColumn), (float)(-DpiScale.Scale(30) - (height - DpiScale.Scale(30)) / 2));
				titleLabel.transform.localPosition = new Vector3((float)DpiScale.Scale(15), (float)(-DpiScale.Scale(15)));
				stats.transform.localPosition = new Vector3((float)(iconHalfColumn * 2 + DpiScale.Scale(15)), (float)(-DpiScale.Scale(30) - (height - DpiScale.Scale(30)) / 2 + DpiScale.Scale(50)));
			}
			else
			{
				icon.transform.localPosition = new Vector3((float)(DpiScale.Scale(5) + iconHalfColumn), (float)(-height / 2));
				titleLabel.transform.localPosition = new Vector3((float)(iconHalfColumn * 2 + DpiScale.Scale(15)), (float)(-DpiScale.Scale(15)));
				// In the side layout the stats table is centred in the space between the icon
				// column and the right edge.
				stats.transform.localPosition = new Vector3((float)((iconHalfColumn * 2 + GetWidth()) / 2 - stats.GetWidth() / 2), (float)(-DpiScale.Scale(30) - (height - DpiScale.Scale(30)) / 2 + DpiScale.Scale(50)));
			}
			descriptionLabel.transform.localPosition = new Vector3((float)(iconHalfColumn * 2 + DpiScale.Scale(15)), (float)(-DpiScale.Scale(30) - (height - DpiScale.Scale(30)) / 2));
			// The description fills the width after the icon column, minus Scale(30) of margins.
			descriptionLabel.width = GetWidth() - iconHalfColumn * 2 - DpiScale.Scale(30);
			costLabel.transform.localPosition = new Vector3((float)(GetWidth() - DpiScale.Scale(15)), (float)(-DpiScale.Scale(15)));
		}
	}
}
