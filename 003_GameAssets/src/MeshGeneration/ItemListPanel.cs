/*
 * Builds an achievements screen with a title header, a list background, a clipped vertically
 * scrolling list and a scroll bar. It also adds a footer with a back button, plus a games-service
 * button when one is available. Build must run first, since it creates the items list and the
 * scroll panel that AddItems fills. AddItems replaces the list with one item per data object,
 * stacked downward. Item clicks, item changes, the back button and the services button each go to
 * their own handler list, and each FixedUpdate maps the scroll position onto the scroll bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameAssets;
using App;
using Core;
using Game;

namespace MeshGeneration
{
	public class ItemListPanel : ComponentBase<ItemListPanel>
	{
		/// <summary>
		/// Read once when the type initializes, in scaled units.
		/// </summary>
		private static readonly float ItemSpacing = DpiScale.Scale(10);

		private UISprite listBackground;

		private UISprite headerSprite;

		private UILabel titleLabel;

		private PaddedLabel backButton;

		private UIPanel scrollPanel;

		private UIScrollView scrollView;

		private List<AchievementItem> items;

		private ProgressBar scrollBar;

		private PaddedLabel servicesButton;

		private int itemWidth;

		private int viewHeight;

		private Action<AchievementItem> itemSelected;

		/// <summary>
		/// Starts as a no-op so OnItemActivated can invoke it without a null check. itemSelected
		/// and buttonSelected start null and are checked before use.
		/// </summary>
		private Action<AchievementItem> itemActivated = delegate { };

		private Action<PaddedLabel> buttonSelected;

		private Action<PaddedLabel> buttonActivated = delegate { };

		/// <summary>
		/// The Add and Remove methods are overloaded by handler type: AchievementItem handlers get
		/// item events and PaddedLabel handlers get button events. A lambda whose body fits both
		/// types needs an explicit parameter type.
		/// </summary>
		public void AddButtonSelected(Action<AchievementItem> handler)
		{
			this.itemSelected = (Action<AchievementItem>)Delegate.Combine(this.itemSelected, handler);
		}

		public void RemoveButtonSelected(Action<AchievementItem> handler)
		{
			this.itemSelected = (Action<AchievementItem>)Delegate.Remove(this.itemSelected, handler);
		}

		public void AddButtonActivated(Action<AchievementItem> handler)
		{
			this.itemActivated = (Action<AchievementItem>)Delegate.Combine(this.itemActivated, handler);
		}

		public void RemoveButtonActivated(Action<AchievementItem> handler)
		{
			this.itemActivated = (Action<AchievementItem>)Delegate.Remove(this.itemActivated, handler);
		}

		public void AddButtonSelected(Action<PaddedLabel> handler)
		{
			this.buttonSelected = (Action<PaddedLabel>)Delegate.Combine(this.buttonSelected, handler);
		}

		public void RemoveButtonSelected(Action<PaddedLabel> handler)
		{
			this.buttonSelected = (Action<PaddedLabel>)Delegate.Remove(this.buttonSelected, handler);
		}

		public void AddButtonActivated(Action<PaddedLabel> handler)
		{
			this.buttonActivated = (Action<PaddedLabel>)Delegate.Combine(this.buttonActivated, handler);
		}

		public void RemoveButtonActivated(Action<PaddedLabel> handler)
		{
			this.buttonActivated = (Action<PaddedLabel>)Delegate.Remove(this.buttonActivated, handler);
		}

		public void ForEachItem(Action<AchievementItem> action)
		{
			// items is null until Build runs.
			foreach (AchievementItem current in this.items)
			{
				action(current);
			}
		}

		public void AddItems(IEnumerable<object> data, Action<AchievementItem> onCreated)
		{
			// Replaces the list: earlier items are unsubscribed and destroyed first.
			this.ClearItems();
			float y = 0f;
			foreach (object current in data)
			{
				AchievementItem item = ComponentBase<AchievementItem>.Create(this.scrollPanel.gameObject);
				// Items hang downward from y = 0 with their left edge at −itemWidth/2, which
				// centres them on the panel. If ItemHeight were 120 and spacing 10, the third item
				// would sit at y = −260.
				item.transform.localPosition = new Vector3((float)this.itemWidth / -2f, y, 0f);
				item.transform.localScale = Vector3.one;
				item.transform.localRotation = Quaternion.identity;
				((ComponentBase<AchievementItem>)item).AddClickHandler(new Action<AchievementItem>(this.OnItemSelected));
				item.AddChangedHandler(new Action<AchievementItem>(this.OnItemActivated));
				item.TagObject = current;
				// Runs after TagObject is set, so the callback can read the item's data, and
				// before the item joins items.
				onCreated(item);
				this.items.Add(item);
				y -= (AchievementItem.ItemHeight + ItemListPanel.ItemSpacing);
			}
		}

		public override void Build()
		{
			this.items = new List<AchievementItem>();
			this.itemWidth = AchievementItem.ItemWidth;
			// Visible list height is the screen height minus 150 scaled units; both the clip
			// region and the scroll bar use it.
			this.viewHeight = ScreenSize.GetScreenHeight() - DpiScale.Scale(150);
			UISprite footerSprite = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderDark());
			footerSprite.pivot = UIWidget.Pivot.TopLeft;
			// The footer is 20 units wider than the screen and shifted 10 left, so it overhangs
			// each side by 10.
			footerSprite.transform.localPosition = new Vector3((float)(-Screen.width / 2 - DpiScale.Scale(10)), (float)(-Screen.height + DpiScale.Scale(90)));
			footerSprite.width = Screen.width + DpiScale.Scale(20);
			footerSprite.height = DpiScale.Scale(100);
			footerSprite.depth = 0;
			this.listBackground = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderBackBlue());
			this.listBackground.pivot = UIWidget.Pivot.TopLeft;
			this.listBackground.width = this.itemWidth + DpiScale.Scale(100);
			this.listBackground.height = ScreenSize.GetScreenHeight() - DpiScale.Scale(142);
			// Centred horizontally by offsetting half its width.
			this.listBackground.transform.localPosition = new Vector3((float)(-this.listBackground.width / 2), (float)(-DpiScale.Scale(53)));
			this.titleLabel = WidgetFactory.CreateWrappedLabel(base.gameObject);
			Fonts.ApplyTo(this.titleLabel, Fonts.GetLargeFont());
			this.titleLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			this.titleLabel.text = LocalizedStrings.AchievementsCaptionText();
			this.titleLabel.effectStyle = UILabel.Effect.Outline;
			this.titleLabel.effectColor = Colors.DarkBrown;
			this.titleLabel.effectDistance = DpiScale.Scale(Vector2.one);
			this.titleLabel.depth = 2;
			this.titleLabel.pivot = UIWidget.Pivot.Left;
			this.titleLabel.MakePixelPerfect();
			this.titleLabel.transform.localPosition = new Vector3((float)(-Screen.width / 2 + DpiScale.Scale(40)), (float)(-DpiScale.Scale(25)));
			this.headerSprite = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderDark());
			this.headerSprite.pivot = UIWidget.Pivot.Top;
			this.headerSprite.transform.localPosition = new Vector3(0f, (float)DpiScale.Scale(5));
			this.headerSprite.width = ScreenSize.GetScreenWidth() + DpiScale.Scale(20);
			this.headerSprite.height = DpiScale.Scale(60);
			this.headerSprite.depth = 1;
			this.scrollPanel = WidgetFactory.CreatePanel("_scrollPanel", base.transform).GetComponent<UIPanel>();
			this.scrollPanel.transform.localScale = Vector3.one;
			this.scrollPanel.transform.localRotation = Quaternion.identity;
			this.scrollPanel.transform.localPosition = new Vector3(0f, -(float)DpiScale.Scale(58), 0f);
			this.scrollPanel.depth = 1;
			this.scrollPanel.clipping = UIDrawCall.Clipping.SoftClip;
			this.scrollPanel.clipSoftness = Vector2.zero;
			// NGUI clip regions are a centre plus a size. Centring y at −viewHeight/2 shows the
			// strip from the panel origin down to −viewHeight, which is where AddItems places
			// items.
			this.scrollPanel.baseClipRegion = new Vector4(0f, -(float)this.viewHeight / 2, (float)this.itemWidth, (float)this.viewHeight);
			this.scrollBar = ComponentBase<ProgressBar>.CreateInOwnPanel(base.gameObject);
			this.scrollBar.SetWidth(DpiScale.Scale(200));
			this.scrollBar.transform.localPosition = new Vector3((float)this.itemWidth / 2f + DpiScale.Scale(10), -(float)DpiScale.Scale(58) + this.scrollBar.LeftIndent, 0f);
			// Rotated −90° so the bar runs down beside the list. Its length is then set to
			// viewHeight plus both indents, so the track matches the visible height.
			this.scrollBar.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
			this.scrollBar.SetWidth(this.viewHeight + this.scrollBar.LeftIndent + this.scrollBar.RightIndent);
			this.scrollBar.SetDepth(2);
			this.scrollView = this.scrollPanel.gameObject.AddComponent<UIScrollView>();
			this.scrollView.movement = UIScrollView.Movement.Vertical;
			this.scrollView.restrictWithinPanel = true;
			this.scrollView.RestrictWithinBounds(true);
			// Dragging is off when all items fit, and the content is kept within the panel bounds.
			this.scrollView.disableDragIfFits = true;
			this.backButton = WidgetFactory.CreateIconButton(base.gameObject);
			this.backButton.transform.localPosition = new Vector3(-ScreenSize.GetScreenWidth() / 2f, (float)(-ScreenSize.GetScreenHeight())) + WidgetFactory.topRightOffset;
			((ComponentBase<PaddedLabel>)this.backButton).AddClickHandler(new Action<PaddedLabel>(this.OnButtonSelected));
			((IDepthable)this.backButton).SetDepth(3);
			this.backButton.Tag = "back";
			// The Google Play text wins when both services are available.
			if (GamesServiceLocator.IsAvailable() || GameCenter.IsSocialAvailable)
			{
				string buttonText = "";
				if (GamesServiceLocator.IsAvailable())
				{
					buttonText = LocalizedStrings.AchievementsShowInGooglePlayText();
				}
				else
				{
					if (GameCenter.IsSocialAvailable)
					{
						buttonText = LocalizedStrings.AchievementsShowInGameCenterText();
					}
				}
				this.servicesButton = PaddedLabel.GetButton(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.ButtonRedText(), buttonText);
				this.servicesButton.GetLabel().overflowMethod = UILabel.Overflow.ResizeFreely;
				this.servicesButton.SetFont(Fonts.GetMediumFont());
				this.servicesButton.GetLabel().color = Colors.Yellow;
				this.servicesButton.SetBackground(CommonSprites.CommonAtlas(), CommonSprites.GameServicesIcon);
				this.servicesButton.SetHeight(DpiScale.Scale(57));
				this.servicesButton.GetLabel().effectStyle = UILabel.Effect.Shadow;
				this.servicesButton.GetLabel().effectDistance = DpiScale.Scale(new Vector2(0f, 3f));
				this.servicesButton.GetLabel().OutlineOffset = DpiScale.Scale(Vector2.one);
				this.servicesButton.SetPadding(DpiScale.Scale(new Vector4(0f, 15f, 0f, 10f)));
				this.servicesButton.OffsetDepth(4);
				((ComponentBase<PaddedLabel>)this.servicesButton).AddClickHandler(new Action<PaddedLabel>(this.OnButtonActivated));
				this.servicesButton.SetLocalPosition(new Vector3(0f, (float)(-ScreenSize.GetScreenHeight()) + WidgetFactory.topRightOffset.y, 0f));
				// Button width is the label's printed width plus the icon width plus 50 scaled
				// units of margin. The label then moves right by half the icon width, and the icon
				// moves left by half the text width plus 10, which separates the two.
				this.servicesButton.SetWidth((int)(DpiScale.Scale(40) + this.servicesButton.GetLabel().printedSize.x) + this.servicesButton.GetBackgroundSprite().width + DpiScale.Scale(10));
				this.servicesButton.GetLabel().transform.localPosition = new Vector3((float)this.servicesButton.GetBackgroundSprite().width / 2f, 0f, 0f);
				this.servicesButton.GetBackgroundSprite().transform.localPosition = new Vector3(-this.servicesButton.GetLabel().printedSize.x / 2f - DpiScale.Scale(10), 0f);
				this.servicesButton.GetBackgroundSprite().MakePixelPerfect();
			}
		}

		private void OnButtonActivated(PaddedLabel button)
		{
			// No null check is needed because buttonActivated starts as a no-op delegate.
			this.buttonActivated(button);
		}

		private void OnButtonSelected(PaddedLabel button)
		{
			if (this.buttonSelected != null)
			{
				this.buttonSelected(button);
			}
		}

		private void ClearItems()
		{
			foreach (AchievementItem current in this.items)
			{
				((ComponentBase<AchievementItem>)current).RemoveClickHandler(new Action<AchievementItem>(this.OnItemSelected));
				current.RemoveChangedHandler(new Action<AchievementItem>(this.OnItemActivated));
				UnityEngine.Object.Destroy(current.gameObject);
			}
			this.items.Clear();
		}

		private void OnItemActivated(AchievementItem item)
		{
			this.itemActivated(item);
		}

		private void OnItemSelected(AchievementItem item)
		{
			if (this.itemSelected != null)
			{
				this.itemSelected(item);
			}
		}

		protected void FixedUpdate()
		{
			// bounds covers the scroll view's content, so its height is the full list height.
			Bounds bounds = this.scrollView.bounds;
			float contentHeight = bounds.size.y;
			// With nothing to scroll (no items, or all of them fit) the bar is hidden.
			if (contentHeight <= (float)this.viewHeight)
			{
				this.scrollBar.Hide();
				return;
			}
			// Fraction scrolled, with a 100-unit offset.
			float position = (this.scrollPanel.transform.localPosition.y + DpiScale.Scale(100)) / (contentHeight - (float)this.viewHeight);
			// Thumb length is the visible share of the view: with viewHeight 900 and content 1800,
			// it is round(900/1800 × 900) = 450. With the scaled offset as 100, a panel y of 350
			// gives a position of (350 + 100)/900 = 0.5.
			this.scrollBar.UpdateFill(position, (float)Mathf.RoundToInt((float)this.viewHeight / contentHeight * (float)this.viewHeight));
		}
	}
}
