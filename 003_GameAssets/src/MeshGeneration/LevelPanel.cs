/*
 * Builds a reward panel: a base row, up to three optional service rows, and a divider with a total
 * row whenever any optional row is shown. Each row has a title, a count and a diamond icon. Build
 * must run first: it records which rows exist and the layout size, creates the widgets and
 * positions them through UpdateLayout. UpdateValues and SetWidth both touch those widgets, so they
 * need Build to have run. UpdateValues writes each row's 0 or 1 and the total. In the large layout
 * each optional row also gets a sign-in button whose click raises one of three delegates managed
 * by the Add/Remove methods.
 */
using System;
using UnityEngine;
using GameAssets;
using Game;

namespace MeshGeneration
{
	public class LevelPanel : ComponentBase<LevelPanel>
	{
		/// <summary>
		/// Base row widgets are always created by Build, so UpdateLayout uses them without null
		/// checks.
		/// </summary>
		private UILabel baseTitle;

		private UILabel baseValue;

		private UISprite baseIcon;

		private UILabel facebookTitle;

		private UILabel facebookValue;

		private UISprite facebookIcon;

		/// <summary>
		/// Only created in the large layout and otherwise null. UpdateValues tests it to choose
		/// between swapping button and status visibility or rewriting the status text.
		/// </summary>
		private PaddedLabel facebookButton;

		private UILabel facebookStatus;

		private UILabel gameCenterTitle;

		private UILabel gameCenterValue;

		private PaddedLabel gameCenterButton;

		private UILabel gameCenterStatus;

		private UISprite gameCenterIcon;

		private UILabel googlePlusTitle;

		private UILabel googlePlusValue;

		private PaddedLabel googlePlusButton;

		private UILabel googlePlusStatus;

		private UISprite googlePlusIcon;

		private UISprite divider;

		private UILabel totalTitle;

		private UILabel totalValue;

		private UISprite totalIcon;

		/// <summary>
		/// The show flags are set once in Build and decide which rows exist. UpdateLayout,
		/// UpdateValues and GetHeight test these flags rather than the row widgets for null.
		/// </summary>
		private bool showGameCenter;

		private bool showGooglePlus;

		private bool showFacebook;

		private bool large;

		/// <summary>
		/// Vertical step between rows in UpdateLayout and the per-row unit in GetHeight: Scale(40)
		/// in the small layout, Scale(100) in the large one.
		/// </summary>
		private int rowHeight;

		private int width;

		/// <summary>
		/// The click delegates do not follow name order: thirdToggled is raised by facebookButton,
		/// secondToggled by gameCenterButton and firstToggled by googlePlusButton.
		/// </summary>
		private System.Action thirdToggled;

		private System.Action secondToggled;

		private System.Action firstToggled;

		public LevelPanel()
		{
		}

		/// <summary>
		/// Each Add/Remove pair locks on the instance and rebuilds the delegate. Combine appends,
		/// so a handler added twice runs twice. Remove drops the last matching entry and leaves
		/// null once none are left.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		[System.Runtime.CompilerServices.SpecialName]
		public void AddThirdToggled(System.Action value)
		{
			thirdToggled = (System.Action)System.Delegate.Combine(thirdToggled, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		[System.Runtime.CompilerServices.SpecialName]
		public void RemoveThirdToggled(System.Action value)
		{
			thirdToggled = (System.Action)System.Delegate.Remove(thirdToggled, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		[System.Runtime.CompilerServices.SpecialName]
		public void AddSecondToggled(System.Action value)
		{
			secondToggled = (System.Action)System.Delegate.Combine(secondToggled, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		[System.Runtime.CompilerServices.SpecialName]
		public void RemoveSecondToggled(System.Action value)
		{
			secondToggled = (System.Action)System.Delegate.Remove(secondToggled, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		[System.Runtime.CompilerServices.SpecialName]
		public void AddFirstToggled(System.Action value)
		{
			firstToggled = (System.Action)System.Delegate.Combine(firstToggled, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		[System.Runtime.CompilerServices.SpecialName]
		public void RemoveFirstToggled(System.Action value)
		{
			firstToggled = (System.Action)System.Delegate.Remove(firstToggled, value);
		}

		/// <summary>
		/// Returns this so creation and Build can be chained. Calling it again creates a fresh set
		/// of widgets without removing the earlier ones.
		/// </summary>
		public LevelPanel Build(bool gameCenter, bool googlePlus, bool facebook, bool largeLayout)
		{
			showGameCenter = gameCenter;
			showGooglePlus = googlePlus;
			showFacebook = facebook;
			// CreateRowLabel reads large, so this must be set before any label is created below.
			large = largeLayout;
			if (!large)
			{
				rowHeight = DpiScale.Scale(40);
				width = DpiScale.Scale(620);
			}
			else
			{
				rowHeight = DpiScale.Scale(100);
				width = DpiScale.Scale(800);
			}
			baseTitle = CreateRowLabel();
			baseTitle.text = LocalizedStrings.ArenaFightRewardWinText();
			baseValue = CreateRowLabel();
			// The base reward is fixed at 1, matching the constant 1 that UpdateValues adds to the
			// total.
			baseValue.text = "1";
			baseIcon = WidgetFactory.AddSpriteAt(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.RedDiamond(), 1, 1, 10, Vector3.zero);
			if (showFacebook)
			{
				facebookTitle = CreateRowLabel();
				facebookTitle.text = LocalizedStrings.ArenaFightRewardFacebookText();
				facebookValue = CreateRowLabel();
				facebookIcon = WidgetFactory.AddSpriteAt(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.RedDiamond(), 1, 1, 10, Vector3.zero);
				// Sign-in buttons exist only in the large layout. In the small layout the status
				// label alone reports the state.
				if (large)
				{
					facebookButton = PaddedLabel.GetButtonInOwnPanel(base.gameObject, MenuSprites.MenuAtlas(), MenuSprites.FacebookConnectButton, LocalizedStrings.ArenaFightFacebookSignInButtonText());
					facebookButton.GetLabel().effectStyle = UILabel.Effect.None;
					facebookButton.GetLabel().overflowMethod = UILabel.Overflow.ResizeFreely;
					Fonts.ApplyTo(facebookButton.GetLabel(), Fonts.GetLargeFont());
					facebookButton.FitToSprite();
					// The clicked PaddedLabel is passed in but ignored; the handler only raises
					// thirdToggled.
					facebookButton.AddClickHandler(new System.Action<PaddedLabel>(OnThirdToggled));
				}
				// Created in both layouts. Its initial text is the "on" wording; UpdateValues
				// later either hides it or rewrites it.
				facebookStatus = CreateRowLabel();
				facebookStatus.text = LocalizedStrings.ArenaFightFacebookStatusOnText();
				facebookStatus.pivot = UIWidget.Pivot.Top;
			}
			if (showGameCenter)
			{
				gameCenterTitle = CreateRowLabel();
				gameCenterTitle.text = LocalizedStrings.ArenaFightRewardIosGameCenterText();
				gameCenterValue = CreateRowLabel();
				gameCenterIcon = WidgetFactory.AddSpriteAt(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.RedDiamond(), 1, 1, 10, Vector3.zero);
				if (large)
				{
					gameCenterButton = PaddedLabel.GetButtonInOwnPanel(base.gameObject, MenuSprites.MenuAtlas(), MenuSprites.IosGameCenterButton, LocalizedStrings.ArenaFightIosGameCenterSignInButtonText());
					gameCenterButton.GetLabel().effectStyle = UILabel.Effect.None;
					Fonts.ApplyTo(gameCenterButton.GetLabel(), Fonts.GetLargeFont());
					gameCenterButton.GetLabel().overflowMethod = UILabel.Overflow.ResizeFreely;
					gameCenterButton.FitToSprite();
					// Only the gameCenterButton label gets this colour; the other two buttons keep
					// their default label colour.
					gameCenterButton.GetLabel().color = Colors.Teal;
					gameCenterButton.AddClickHandler(new System.Action<PaddedLabel>(OnSecondToggled));
				}
				gameCenterStatus = CreateRowLabel();
				gameCenterStatus.text = LocalizedStrings.ArenaFightIosGameCenterStatusOnText();
				gameCenterStatus.pivot = UIWidget.Pivot.Top;
			}
			if (showGooglePlus)
			{
				googlePlusTitle = CreateRowLabel();
				googlePlusTitle.text = LocalizedStrings.ArenaFightRewardGooglePlusText();
				googlePlusValue = CreateRowLabel();
				googlePlusIcon = WidgetFactory.AddSpriteAt(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.RedDiamond(), 1, 1, 10, Vector3.zero);
				if (large)
				{
					googlePlusButton = PaddedLabel.GetButtonInOwnPanel(base.gameObject, MenuSprites.MenuAtlas(), MenuSprites.GooglePlusButton, LocalizedStrings.ArenaFightGooglePlusSignInButtonText());
					googlePlusButton.GetLabel().effectStyle = UILabel.Effect.None;
					Fonts.ApplyTo(googlePlusButton.GetLabel(), Fonts.GetLargeFont());
					googlePlusButton.GetLabel().overflowMethod = UILabel.Overflow.ResizeFreely;
					googlePlusButton.FitToSprite();
					googlePlusButton.AddClickHandler(new System.Action<PaddedLabel>(OnFirstToggled));
				}
				googlePlusStatus = CreateRowLabel();
				googlePlusStatus.text = LocalizedStrings.ArenaFightGooglePlusStatusOnText();
				googlePlusStatus.pivot = UIWidget.Pivot.Top;
			}
			// The divider and total row appear only when there is something to add to the base
			// row. With no optional rows the panel is just the base row.
			if (showGameCenter || showGooglePlus || showFacebook)
			{
				divider = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.DividerBackground());
				divider.height = DpiScale.Scale(2);
				divider.pivot = UIWidget.Pivot.TopLeft;
				totalTitle = CreateRowLabel();
				totalTitle.text = LocalizedStrings.ArenaFightTotalText();
				totalValue = CreateRowLabel();
				totalIcon = WidgetFactory.AddSpriteAt(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.RedDiamond(), 1, 1, 10, Vector3.zero);
			}
			// Runs after every widget is created, because UpdateLayout positions whatever the show
			// flags say exists.
			UpdateLayout();
			return this;
		}

		private UILabel CreateRowLabel()
		{
			// Every row label starts at the origin. UpdateLayout moves it into place, and the font
			// follows the layout size.
			return WidgetFactory.CreateStyledLabelAt(base.gameObject, Vector3.zero, (!large) ? Fonts.GetMediumFont() : Fonts.GetLargeFont());
		}

		private void OnThirdToggled(PaddedLabel item)
		{
			// The null check covers the case where nothing has subscribed, or every handler has
			// been removed.
			if (thirdToggled != null)
			{
				thirdToggled();
			}
		}

		private void OnSecondToggled(PaddedLabel item)
		{
			if (secondToggled != null)
			{
				secondToggled();
			}
		}

		private void OnFirstToggled(PaddedLabel item)
		{
			if (firstToggled != null)
			{
				firstToggled();
			}
		}

		/// <summary>
		/// Each shown row displays "1" when its service is enabled and "0" otherwise. Flags for
		/// rows that were not built are not displayed, but they still count toward the total below.
		/// </summary>
		public void UpdateValues(bool facebookEnabled, bool gameCenterEnabled, bool googlePlusEnabled)
		{
			if (showFacebook)
			{
				facebookValue.text = ((!facebookEnabled) ? "0" : "1");
				// In the large layout an enabled service hides its button and shows the status
				// label; a disabled one shows the button instead. In the small layout the status
				// label stays visible and only its wording changes.
				if (facebookButton != null)
				{
					NGUITools.SetActive(facebookButton.gameObject, !facebookEnabled);
					NGUITools.SetActive(facebookStatus.gameObject, facebookEnabled);
				}
				else
				{
					facebookStatus.text = ((!facebookEnabled) ? LocalizedStrings.ArenaFightFacebookStatusOffText() : LocalizedStrings.ArenaFightFacebookStatusOnText());
				}
			}
			if (showGameCenter)
			{
				gameCenterValue.text = ((!gameCenterEnabled) ? "0" : "1");
				if (gameCenterButton != null)
				{
					NGUITools.SetActive(gameCenterButton.gameObject, !gameCenterEnabled);
					NGUITools.SetActive(gameCenterStatus.gameObject, gameCenterEnabled);
				}
				else
				{
					gameCenterStatus.text = ((!gameCenterEnabled) ? LocalizedStrings.ArenaFightIosGameCenterStatusOffText() : LocalizedStrings.ArenaFightIosGameCenterStatusOnText());
				}
			}
			if (showGooglePlus)
			{
				googlePlusValue.text = ((!googlePlusEnabled) ? "0" : "1");
				if (googlePlusButton != null)
				{
					NGUITools.SetActive(googlePlusButton.gameObject, !googlePlusEnabled);
					NGUITools.SetActive(googlePlusStatus.gameObject, googlePlusEnabled);
				}
				else
				{
					googlePlusStatus.text = ((!googlePlusEnabled) ? LocalizedStrings.ArenaFightGooglePlusStatusOffText() : LocalizedStrings.ArenaFightGooglePlusStatusOnText());
				}
			}
			// Base 1 plus one per enabled flag. For example, facebookEnabled and googlePlusEnabled
			// true with gameCenterEnabled false gives 1 + 1 + 0 + 1 = 3.
			int total = 1 + ((!facebookEnabled) ? 0 : 1) + ((!gameCenterEnabled) ? 0 : 1) + ((!googlePlusEnabled) ? 0 : 1);
			// totalValue exists only when Build created the total row.
			if (showGameCenter || showGooglePlus || showFacebook)
			{
				totalValue.text = total.ToString();
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override int GetWidth()
		{
			return width;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetWidth(int value)
		{
			// Relayout happens only on an actual change, so setting the same width costs nothing.
			if (width != value)
			{
				width = value;
				UpdateLayout();
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override int GetHeight()
		{
			// One rowHeight per shown optional row, plus one for the total row when any is shown,
			// plus Scale(80). For example, all three rows give (3 + 1) * rowHeight + Scale(80);
			// none gives Scale(80) alone.
			return (((!showGameCenter) ? 0 : 1) + ((!showGooglePlus) ? 0 : 1) + ((!showFacebook) ? 0 : 1) + ((!showGameCenter && !showGooglePlus && !showFacebook) ? 0 : 1)) * rowHeight + DpiScale.Scale(80);
		}

		/// <summary>
		/// The height is derived from the rows in GetHeight, so a set value is discarded.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override void SetHeight(int value)
		{
		}

		/// <summary>
		/// valueX is the value column at half the width and iconX places the icon 20 scaled units right
		/// of it; rowY walks down one rowHeight per row from 0.
		/// </summary>
		private void UpdateLayout()
		{
			int valueX = width / 2;
			int iconX = valueX + DpiScale.Scale(20);
			// Rows stack downward from y = 0, with rowY decreasing by rowHeight after each one.
			// For example, with only facebook and googlePlus shown they sit at -rowHeight and -2 *
			// rowHeight, and the total row at -3 * rowHeight.
			int rowY = 0;
			// Icons sit Scale(5) above their row's label baseline.
			int iconYOffset = DpiScale.Scale(5);
			baseTitle.transform.localPosition = new Vector3(DpiScale.Scale(0), rowY);
			baseValue.transform.localPosition = new Vector3(valueX, rowY);
			baseIcon.transform.localPosition = new Vector3(iconX, rowY + iconYOffset);
			rowY -= rowHeight;
			if (showFacebook)
			{
				facebookTitle.transform.localPosition = new Vector3(DpiScale.Scale(0), rowY);
				facebookValue.transform.localPosition = new Vector3(valueX, rowY);
				facebookIcon.transform.localPosition = new Vector3(iconX, rowY + iconYOffset);
				if (facebookButton != null)
				{
					// The button and status share an x of Scale(110) left of the right edge. The
					// button is dropped Scale(10) below the row line, while the status pivot is
					// Top.
					facebookButton.transform.localPosition = new Vector3(width - DpiScale.Scale(110), rowY - DpiScale.Scale(10));
				}
				facebookStatus.transform.localPosition = new Vector3(width - DpiScale.Scale(110), rowY);
				rowY -= rowHeight;
			}
			if (showGameCenter)
			{
				gameCenterTitle.transform.localPosition = new Vector3(DpiScale.Scale(0), rowY);
				gameCenterValue.transform.localPosition = new Vector3(valueX, rowY);
				gameCenterIcon.transform.localPosition = new Vector3(iconX, rowY + iconYOffset);
				if (gameCenterButton != null)
				{
					gameCenterButton.transform.localPosition = new Vector3(width - DpiScale.Scale(110), rowY - DpiScale.Scale(10));
				}
				gameCenterStatus.transform.localPosition = new Vector3(width - DpiScale.Scale(110), rowY);
				rowY -= rowHeight;
			}
			if (showGooglePlus)
			{
				googlePlusTitle.transform.localPosition = new Vector3(DpiScale.Scale(0), rowY);
				googlePlusValue.transform.localPosition = new Vector3(valueX, rowY);
				googlePlusIcon.transform.localPosition = new Vector3(iconX, rowY + iconYOffset);
				if (googlePlusButton != null)
				{
					googlePlusButton.transform.localPosition = new Vector3(width - DpiScale.Scale(110), rowY - DpiScale.Scale(10));
				}
				googlePlusStatus.transform.localPosition = new Vector3(width - DpiScale.Scale(110), rowY);
				rowY -= rowHeight;
			}
			if (showGameCenter || showGooglePlus || showFacebook)
			{
				// rowY is already at the total row here, so adding Scale(10) or Scale(20) lifts
				// the divider into the gap above the total.
				divider.transform.localPosition = new Vector3(DpiScale.Scale(0), rowY + ((!large) ? DpiScale.Scale(10) : DpiScale.Scale(20)));
				divider.width = width;
				totalIcon.transform.localPosition = new Vector3(iconX, rowY + iconYOffset);
				totalTitle.transform.localPosition = new Vector3(DpiScale.Scale(0), rowY);
				totalValue.transform.localPosition = new Vector3(valueX, rowY);
				rowY -= DpiScale.Scale(20);
			}
		}

		public override void ApplyDepth()
		{
			// The base depth is applied first, because every child depth below is computed from
			// GetDepth().
			base.ApplyDepth();
			// Each widget goes one level above the panel. The null checks are needed because
			// optional rows, and the buttons in the small layout, were never created.
			if (baseTitle != null)
			{
				baseTitle.depth = GetDepth() + 1;
			}
			if (baseValue != null)
			{
				baseValue.depth = GetDepth() + 1;
			}
			if (baseIcon != null)
			{
				baseIcon.depth = GetDepth() + 1;
			}
			if (facebookTitle != null)
			{
				facebookTitle.depth = GetDepth() + 1;
			}
			if (facebookValue != null)
			{
				facebookValue.depth = GetDepth() + 1;
			}
			if (facebookIcon != null)
			{
				facebookIcon.depth = GetDepth() + 1;
			}
			// Buttons live in their own panel, so their depth is set through IDepthable rather
			// than a widget depth field.
			if (facebookButton != null)
			{
				((IDepthable)facebookButton).SetDepth(GetDepth() + 1);
			}
			if (facebookStatus != null)
			{
				facebookStatus.depth = GetDepth() + 1;
			}
			if (gameCenterTitle != null)
			{
				gameCenterTitle.depth = GetDepth() + 1;
			}
			if (gameCenterValue != null)
			{
				gameCenterValue.depth = GetDepth() + 1;
			}
			if (gameCenterButton != null)
			{
				((IDepthable)gameCenterButton).SetDepth(GetDepth() + 1);
			}
			if (gameCenterStatus != null)
			{
				gameCenterStatus.depth = GetDepth() + 1;
			}
			if (gameCenterIcon != null)
			{
				gameCenterIcon.depth = GetDepth() + 1;
			}
			if (googlePlusTitle != null)
			{
				googlePlusTitle.depth = GetDepth() + 1;
			}
			if (googlePlusValue != null)
			{
				googlePlusValue.depth = GetDepth() + 1;
			}
			if (googlePlusButton != null)
			{
				((IDepthable)googlePlusButton).SetDepth(GetDepth() + 1);
			}
			if (googlePlusStatus != null)
			{
				googlePlusStatus.depth = GetDepth() + 1;
			}
			if (googlePlusIcon != null)
			{
				googlePlusIcon.depth = GetDepth() + 1;
			}
			if (divider != null)
			{
				divider.depth = GetDepth() + 1;
			}
			if (totalTitle != null)
			{
				totalTitle.depth = GetDepth() + 1;
			}
			if (totalValue != null)
			{
				totalValue.depth = GetDepth() + 1;
			}
			if (totalIcon != null)
			{
				totalIcon.depth = GetDepth() + 1;
			}
		}
	}
}
