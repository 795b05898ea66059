/*
 * Draws a framed panel with a title header, a row of tabs along the bottom and a back button, and
 * switches between PageItem pages hosted in one shared container. Initialize must run before
 * anything else. AddItem then creates a tab for each page and selects the first page added.
 * Setting SelectedItem deactivates the previous page, attaches and activates the new one, and then
 * re-styles, restacks and lays out the tabs again. Each frame, Update and FixedUpdate forward to
 * the selected page while it is active, and destroying the bar deactivates every page.
 */
using System.Collections.Generic;
using GameAssets;
using UnityEngine;
using System;
using App;
using Game;

namespace MeshGeneration {

    public class PageBar : ComponentBase<PageBar> {

        List<PageItem> items;
        UISprite background;
        UISprite headerStrip;
        UISprite tabStripBackground;
        BoxCollider boxCollider;
        UILabel label;
        SpriteFrame rightButton;
        PageItem _selectedItem;
        int panelWidth, panelHeight;

        /// <summary>
        /// Starts with an empty delegate, so it can be invoked without a null check.
        /// </summary>
        public event Action BackClicked = delegate { };

        public int ContentWidth { get; private set; }

        public int ContentHeight { get; private set; }

        public GameObject Container { get; private set; }

        /// <summary>
        /// All parts use top-left pivots, and y grows negative downward, so the panel spans x from
        /// 0 to width and y from 0 to -height. Everything near the bottom is therefore placed
        /// relative to -panelHeight.
        /// </summary>
        public PageBar Initialize(int width, int height) {
            panelWidth = width;
            panelHeight = height;
            background = NGUITools.AddSprite(gameObject, LoadScreenAssets.Atlas, LoadScreenAssets.BackgroundName);
            background.type = UISprite.Type.Sliced;
            background.pivot = UIWidget.Pivot.TopLeft;
            background.width = panelWidth;
            background.height = panelHeight;
            background.transform.localPosition = new Vector3(0, 0);

            headerStrip = NGUITools.AddWidget<UISprite>(gameObject);
            headerStrip.pivot = UIWidget.Pivot.TopLeft;
            headerStrip.type = UISprite.Type.Sliced;
            headerStrip.atlas = CommonSprites.CommonAtlas();
            headerStrip.spriteName = CommonSprites.WindowHeaderDark();
            // The header extends a scaled 10 past each side of the panel and a scaled 5 above its
            // top.
            headerStrip.transform.localPosition = new Vector3(-DpiScale.Scale(10), DpiScale.Scale(5));
            headerStrip.width = panelWidth + DpiScale.Scale(20);
            headerStrip.depth = 1;
            headerStrip.height = DpiScale.Scale(60);

            label = WidgetFactory.CreateWrappedLabel(gameObject);
            label.depth = 2;
            Fonts.ApplyTo(label, Fonts.GetLargeFont());
            label.pivot = UIWidget.Pivot.Center;
            label.color = Color.white;
            label.effectStyle = UILabel.Effect.Outline;
            label.effectColor = Color.black;
            label.effectDistance = DpiScale.Scale(Vector2.one);
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
            label.transform.localPosition = headerStrip.transform.localPosition + new Vector3(headerStrip.width / 2f, -headerStrip.height / 2f);

            // bg for scroller
            tabStripBackground = NGUITools.AddWidget<UISprite>(gameObject);
            tabStripBackground.pivot = UIWidget.Pivot.TopLeft;
            tabStripBackground.type = UISprite.Type.Sliced;
            tabStripBackground.atlas = CommonSprites.CommonAtlas();
            tabStripBackground.spriteName = CommonSprites.WindowHeaderDark();
            // The tab strip's top edge is a scaled 90 above the panel's bottom. Being 100 tall, it
            // reaches 10 below the bottom.
            tabStripBackground.transform.localPosition = new Vector3(-DpiScale.Scale(10), -panelHeight + DpiScale.Scale(90));
            tabStripBackground.width = panelWidth + DpiScale.Scale(20);
            tabStripBackground.depth = 1;
            tabStripBackground.height = DpiScale.Scale(100);
            // rightButton

            rightButton = ComponentBase<SpriteFrame>.CreateInOwnPanel(gameObject).SetSprites(CommonSprites.CommonAtlas(), CommonSprites.MiniButtonBackIcon, null, null);
            rightButton.Tag = "back";
            rightButton.AddClickHandler(OnRightButtonClick);
            rightButton.transform.localPosition = new Vector3(DpiScale.Scale(20), -panelHeight + DpiScale.Scale(60));
            rightButton.SetDepth(2);
            // collider for the scroller container

            boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.size = new Vector3(panelWidth, panelHeight);
            // The collider covers the whole panel; because y points downward, its centre is at
            // (width/2, -height/2).
            boxCollider.center = new Vector3(panelWidth*0.5f, -panelHeight* 0.5f);

            items = new List<PageItem>();
            ContentWidth = panelWidth - DpiScale.Scale(20);
            // The page area is the panel height minus a scaled 55 for the header, 100 for the tab
            // strip and 20 for margins. For a 600-high panel at scale 1 this is 425. The container
            // sits a scaled 10 in and 65 down.
            ContentHeight = panelHeight - DpiScale.Scale(55) - DpiScale.Scale(100) - DpiScale.Scale(20);
            Container = GameObjectUtils.CreateChild(gameObject, null);
            Container.name = "PageContainer";
            Container.transform.localPosition = DpiScale.Scale(new Vector3(10f, -65f, 0f));
            ApplyDepth();
            return this;
        }

        void OnRightButtonClick(SpriteFrame button)
        {
            GesturesHandler.Instance.IsUnhandledTouch = false;
            BackClicked();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            foreach (var item in items)
            {
                item.Deactivate();
            }
        }

        public void AddItem(PageItem item)
        {
            // Null pages and pages already added are ignored.
            if (item == null || items.Contains(item))
            {
                return;
            }
            var menuItem = PaddedLabel.GetButtonInOwnPanel(gameObject, CommonSprites.CommonAtlas(), CommonSprites.TabUnselected, item.Title);
            menuItem.SetFont(Fonts.GetMediumFont());
            menuItem.SetWidth(DpiScale.Scale(88));
            menuItem.TagObject = item;
            menuItem.AddClickHandler(OnMenuItemClick);
            menuItem.GetComponentInChildren<UILabel>().effectColor = Color.black;
            menuItem.SetDepth(GetDepth() + 5);
            // tab must be set before Refresh, which reads it for every item.
            item.tab = menuItem;
            items.Add(item);

            Refresh();

            // The first page added becomes selected, which attaches and activates it immediately.
            if (SelectedItem == null) {
                SelectedItem = item;
            }

            LayoutTabs();
        }

        void Refresh()
        {
            // Restacks the tabs so the selected tab is on top and tabs nearer to it cover those
            // further away. Tabs to its left get +10 minus their distance, the selected tab gets
            // +20, and tabs to its right get +20 minus their distance. For four tabs with index 2
            // selected, the depths are +8, +9, +20 and +19. If no tab matches SelectedItem, only
            // colours and sprites change.
            int selectedIndex = -1;
            for (int i = 0; i < items.Count; i++)
            {
                bool isSelected = items[i] == SelectedItem;
                PaddedLabel tab = items[i].tab;
                if (isSelected)
                {
                    selectedIndex = i;
                }
                tab.SetColor(!isSelected ? Colors.Gray : Colors.Yellow);
                tab.GetFrameSprite().spriteName = !isSelected ? CommonSprites.TabUnselected : CommonSprites.TabSelected;
            }
            if (selectedIndex != -1)
            {
                for (int i = 0; i < selectedIndex; i++)
                {
                    items[i].tab.SetDepth(GetDepth() + 10 - (selectedIndex - i));
                }
                items[selectedIndex].tab.SetDepth(GetDepth() + 20);
                for (int i = selectedIndex + 1; i < items.Count; i++)
                {
                    items[i].tab.SetDepth(GetDepth() + 20 - (i - selectedIndex));
                }
            }
            LayoutTabs();
        }

        /// <summary>
        /// Every tab but the last is 158 wide, with left edges starting at 100 and stepping by 140,
        /// so neighbours overlap by 18. The last tab starts at the next step and is stretched to
        /// panelWidth minus that position plus 100. With three tabs on an 800-wide panel at scale
        /// 1, the first two start at 100 and 240, and the last starts at 380 and is 520 wide. A
        /// single tab starts at 100 and is panelWidth wide.
        /// </summary>
        void LayoutTabs()
        {
            if (items.Count < 1)
            {
                return;
            }
            int buttonOffset = DpiScale.Scale(140);
            int buttonPos = -panelHeight + DpiScale.Scale(88) / 2 + DpiScale.Scale(2);
            int totalWidth = DpiScale.Scale(100);
            int itemWidth = DpiScale.Scale(158);
            for (int i = 0; i < items.Count - 1; i++)
            {
                var item = items[i].tab;
                item.SetWidth(itemWidth);
                item.GetLabel().width = DpiScale.Scale(125);
                item.transform.localPosition = new Vector3(totalWidth + item.GetWidth() / 2, buttonPos);
                totalWidth += buttonOffset;
            }
            var lastBtnItem = items[items.Count - 1].tab;
            lastBtnItem.SetWidth(panelWidth - totalWidth + DpiScale.Scale(100));
            lastBtnItem.GetLabel().width = DpiScale.Scale(125);
            lastBtnItem.transform.localPosition = new Vector3(totalWidth + lastBtnItem.GetWidth() / 2, buttonPos);
            foreach (var item in items)
            {
                var button = item.tab;
                UILabel label = button.GetComponentInChildren<UILabel>();
                // Each label is centred over the first 158 of its tab, so the wide last tab's
                // label lines up with the others instead of centring across the stretched width.
                label.transform.localPosition = new Vector3(-button.GetWidth() / 2 + itemWidth / 2, 0, 0);
                if (item == SelectedItem)
                {
                    // The selected tab is lifted by a scaled 2.
                    button.transform.localPosition += new Vector3(0, DpiScale.Scale(2));
                }
            }
        }

        public void RemoveItem(PageItem item)
        {
            // Pages not in the list are ignored. Deactivating the removed page also stops Update
            // and FixedUpdate from forwarding to it if it was selected.
            var index = items.IndexOf(item);
            if (index != -1)
            {
                if (item.tab != null)
                {
                    UnityEngine.Object.Destroy(item.tab.gameObject);
                    item.tab = null;
                }
                items.RemoveAt(index);

                LayoutTabs();
                Refresh();
                item.Deactivate();
            }
        }

        void OnMenuItemClick(PaddedLabel item)
        {
            // A tab whose TagObject is not a PageItem gives null, which deselects the current
            // page.
            SelectedItem = item.TagObject as PageItem;
        }

        public PageItem SelectedItem {
            get {
                return _selectedItem;
            }
            set {
                // Assigning the current page does nothing. The old page is deactivated before the
                // new one is attached, so two pages are never active together. Attach captures the
                // bar's depth, sizes and container at this moment. A null page leaves the title
                // empty.
                if (_selectedItem != value)
                {
                    if (_selectedItem != null)
                    {
                        _selectedItem.Deactivate();
                    }
                    label.text = "";
                    _selectedItem = value;
                    if (_selectedItem != null)
                    {
                        label.text = LocalizedStrings.OptionsCaptionText() + " : " + _selectedItem.Title;
                        _selectedItem.Attach(this);
                        _selectedItem.Activate();
                    }
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Sets every tab to the same depth, +4, which undoes Refresh's stacking until the next
        /// Refresh.
        /// </summary>
        public override void ApplyDepth()
        {
            base.ApplyDepth();
            background.depth = GetDepth() + 2;
            tabStripBackground.depth = GetDepth() + 3;
            label.depth = GetDepth() + 4;
            headerStrip.depth = GetDepth() + 3;
            rightButton.SetDepth(GetDepth() + 4);
            foreach (var item in items)
            {
                item.tab.SetDepth(GetDepth() + 4);
            }
        }

        protected void Update()
        {
            if (SelectedItem != null && SelectedItem.IsActive)
            {
                SelectedItem.OnUpdate();
            }
        }

        protected void FixedUpdate()
        {
            if (SelectedItem != null && SelectedItem.IsActive)
            {
                SelectedItem.OnFixedUpdate();
            }
        }

    }

}
