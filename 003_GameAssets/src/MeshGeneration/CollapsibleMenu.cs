/*
 * Shows a horizontal strip of icon buttons that slides up when a corner button is pressed and
 * slides back down when the dark full-screen overlay behind it is tapped. Build must run first. It
 * creates the container that the tweens move, the nested ScrollPanel that lays out and scrolls the
 * MenuItem buttons, the overlay and the corner button. ToggleUI flips the open state, swaps which
 * of the overlay and the corner button is visible, and starts a tween whose updates write the
 * container's vertical offset. Close does the same without animating or raising Toggled.
 */
using System;
using System.Collections.Generic;
using GameAssets;
using UnityEngine;
using App;
using Game;

namespace MeshGeneration {

    public class CollapsibleMenu : ComponentBase<CollapsibleMenu>  {

        const float TWEEN_TIME = 0.2f;
        static readonly float Buffer = 10f;

        /// <summary>
        /// This is the distance the container rises when open: one item height plus a scaled 20.
        /// The strip background hangs this far below the container's origin, so raising the
        /// container by the same amount brings the background's bottom edge back to the origin.
        /// </summary>
        public int ContentOffset { get { return MenuItem.DefaultHeight + DpiScale.Scale(20);} }

        /// <summary>
        /// The size comes from the scroll panel, which is the screen width by one item height. Both
        /// setters ignore assigned values.
        /// </summary>
        public override int Width { get { return _scrollPanel.GetWidth(); } set {} }

        public override int Height { get { return _scrollPanel.GetHeight(); } set {} }

        ScrollPanel _scrollPanel;

        GameObject _container;
        PaddedLabel _activeToggleButton, _bgClear;
        bool _isActive;
        /// <summary>
        /// Current vertical offset of the container. It is 0 when closed and ContentOffset when
        /// open, and it is read back as the start point when a new tween begins mid-flight.
        /// </summary>
        float _containerY = 0f;
        float _tweenFrom = 0f;

        public event Action Toggled;

        public bool IsOpen { get { return _isActive; } }

        public override void Build() {
            _container = GameObjectUtils.CreateChild(gameObject, "_menuContainer");
            _container.transform.localPosition = new Vector3(0, 0, 0);

            // Clicks from every MenuItem go to the static OnItemClicked, which runs the Action
            // stored in that item's TagObject.
            _scrollPanel = new ScrollPanel(_container, "_scrollPanel", OnItemClicked);

            // Full-screen dark button that stays hidden while the menu is closed. When the menu is
            // open it takes taps outside the strip and passes them to OnBgClick, which closes the
            // menu.
            _activeToggleButton = PaddedLabel.GetButtonInOwnPanel(gameObject, CommonSprites.CommonAtlas(), CommonSprites.DarkBackground, "");
            _activeToggleButton.SetWidth(Screen.width);
            _activeToggleButton.SetHeight(Screen.height);
            _activeToggleButton.transform.localPosition = new Vector3(Screen.width / 2, Screen.height / 2);
            _activeToggleButton.AddClickHandler(OnBgClick);
            _activeToggleButton.SetDepth(160);
            NGUITools.SetActive(_activeToggleButton.gameObject, false);

			// Strip background, anchored by its bottom-left corner at ContentOffset below the
			// container's origin.
			UISprite bg = NGUITools.AddSprite(_container, CommonSprites.CommonAtlas(), CommonSprites.DarkBackground);
			bg.width = Screen.width;
            bg.height = MenuItem.DefaultHeight - DpiScale.Scale(20);
			bg.pivot = UIWidget.Pivot.BottomLeft;
			bg.transform.localPosition = Vector3.down * ContentOffset;
			bg.depth = 10;

            // Corner button that opens the menu, hidden whenever the menu is open. Its centre is
            // placed so that its right edge is Buffer short of Screen.width and its bottom edge is
            // a scaled 5 above the parent's origin.
            _bgClear = PaddedLabel.GetButton(gameObject, CommonSprites.CommonAtlas(), CommonSprites.ButtonBigRed, LocalizedStrings.MapMenuButtonText()).SetBackground(MainMenuIconSprites.MainMenuIconAtlas, MainMenuIconSprites.BigButtonIconMenu);
            _bgClear.GetBackgroundSprite().transform.localPosition = DpiScale.Scale(new Vector3(-3f, 6f));
            _bgClear.SetWidth(DpiScale.Scale(130));
            _bgClear.SetHeight(DpiScale.Scale(130));
            _bgClear.GetLabel().color = Colors.Yellow;
            _bgClear.GetLabel().effectStyle = UILabel.Effect.Shadow;
            _bgClear.GetLabel().effectDistance = DpiScale.Scale(new Vector2(0f, 3f));
            _bgClear.GetLabel().OutlineOffset = DpiScale.Scale(Vector2.one);
            _bgClear.GetLabel().effectColor = Color.black;
            // Places the caption's centre a scaled 10 above the button's bottom edge.
            _bgClear.GetLabel().transform.localPosition = new Vector3(0, -_bgClear.GetHeight() / 2 + DpiScale.Scale(10));
            _bgClear.SetDepth(GetDepth() + 1);
            _bgClear.AddClickHandler(OnBgClearClick);
            _bgClear.transform.localPosition = new Vector3(Screen.width - _bgClear.GetWidth() / 2f - Buffer, _bgClear.GetHeight() / 2 + DpiScale.Scale(5), 0);

			// Sets the scroll panel's base depth to one above this component, so the items draw
			// over the strip background.
			ApplyDepth();
		}

        /// <summary>
        /// The active value is passed on as the item's selected state. The isNew parameter is not
        /// used.
        /// </summary>
        public MenuItem AddItem(bool active, UIAtlas atlas, string spriteName, string label, Action handler, bool isNew, string mark = null) {
            // The mark becomes the MenuItem's rotated red label, which shows only while the item
            // is not selected. spriteName becomes the icon sprite and label becomes the button
            // text.
            return _scrollPanel.AddItem(atlas, spriteName, label, handler, active, mark);
		}

		public override void ApplyDepth()
        {
            base.ApplyDepth();
            // Assigning BaseDepth re-applies depth to the panel and to every item, but only when
            // the value actually changes.
            _scrollPanel.BaseDepth = GetDepth() + 1;
        }

		public void ClearItems() {
			_scrollPanel.ClearItems();
        }

        void LayoutItems() {
            _scrollPanel.LayoutItems();
        }

        /// <summary>
        /// This can be static because the handler travels with the item: ScrollPanel.AddItem stores
        /// it in TagObject. TagObject must therefore hold an Action or null, and a null handler
        /// makes the click a no-op.
        /// </summary>
        static void OnItemClicked(MenuItem item) {
            Action handler = (Action)item.TagObject;
            if (handler != null) {
				handler();
			}
        }

        void OnBgClearClick(PaddedLabel button)
        {
            // Clearing IsUnhandledTouch marks this touch as handled in GesturesHandler.
            ToggleUI();
            GesturesHandler.Instance.IsUnhandledTouch = false;
        }

        /// <summary>
        /// The overlay and the corner button are always set to opposite visibility, both following
        /// _isActive. Toggled fires as soon as the tween starts, not when it ends.
        /// </summary>
        void ToggleUI()
        {
            _isActive = !_isActive;
            NGUITools.SetActive(_activeToggleButton.gameObject, _isActive);
            NGUITools.SetActive(_bgClear.gameObject, !_isActive);
            UpdateToggleY();
            if (Toggled != null) {
                Toggled();
            }
        }

        /// <summary>
        /// Any running tween is killed first so that only one tween writes _containerY. The new
        /// tween starts from the current offset, and its 0.2 s duration is scaled by the share of
        /// the distance left. For example, with ContentOffset 238 and a menu halfway open at 119,
        /// closing takes 0.2 × 119 / 238 = 0.1 s. If the container is already at its target, no
        /// tween starts.
        /// </summary>
        void UpdateToggleY() {
            Tween.Kill(this, false);
            _tweenFrom = _containerY;
            if (!_isActive && _containerY != 0f) {
                Tween.Create(this, TWEEN_TIME * _containerY / ContentOffset, _tweenFrom, 0f).OnUpdate(OnTweenUpdate);
            }
            else if (_isActive && _containerY != ContentOffset) {
                Tween.Create(this, TWEEN_TIME * (ContentOffset - _containerY) / ContentOffset, _tweenFrom, ContentOffset).OnUpdate(OnTweenUpdate);
            }
        }

        void OnTweenUpdate(Tween tween) {
            // A null tween snaps the container back to 0; Close uses this to force the closed
            // position at once.
            _containerY = tween != null ? tween.CurrentValue : 0f;
            _container.transform.localPosition = Vector3.up * _containerY;
        }

        /// <summary>
        /// Closes immediately with no animation and no Toggled event, and scrolls the strip back to
        /// its start.
        /// </summary>
        public void Close() {
            _isActive = false;
            NGUITools.SetActive(_activeToggleButton.gameObject, false);
            NGUITools.SetActive(_bgClear.gameObject, true);
            Tween.Kill(this, false);
            OnTweenUpdate(null);
            _scrollPanel.ResetScroll();
        }

		void OnBgClick(PaddedLabel button) {
            // Only closes the menu; a tap while it is closed does nothing.
            if (_isActive) {
                GesturesHandler.Instance.IsUnhandledTouch = false;
                ToggleUI();
            }
		}

        /// <summary>
        /// Wraps an NGUI panel with a horizontal UIScrollView that holds the MenuItems in one row.
        /// A drag widget carries a BoxCollider, which LayoutItems resizes to span every item, so a
        /// drag anywhere along the row scrolls it.
        /// </summary>
        public class ScrollPanel {

            UIPanel _panel;
            GameObject _container;
            UIScrollView _scrollView;
            BoxCollider _boxCollider;
            Action<MenuItem> clickHandler;
            readonly List<MenuItem> _elements = new List<MenuItem>();
            int _baseDepth = 0;

            public ScrollPanel(GameObject parent, string panelName, Action<MenuItem> clickHandler) {
                this.clickHandler = clickHandler;
                _panel = NGUITools.AddChild<UIPanel>(parent);
                _scrollView = _panel.gameObject.AddComponent<UIScrollView>();
                _scrollView.movement = UIScrollView.Movement.Horizontal;
                _scrollView.restrictWithinPanel = true;
                _scrollView.RestrictWithinBounds(true);
                _scrollView.disableDragIfFits = true;
                _scrollView.iOSDragEmulation = false;
                _panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
                // The offset and region together span from the panel's origin rightwards across
                // the full screen width, and downwards one item height plus a scaled 40. This
                // matches items laid out below and to the right of the origin.
                _panel.clipOffset = new Vector2(Screen.width / 2, -MenuItem.DefaultHeight / 2 - DpiScale.Scale(20));
                _panel.baseClipRegion = new Vector4(0, 0, Screen.width, MenuItem.DefaultHeight + DpiScale.Scale(40));
                _scrollView.ResetPosition();
                _container = _panel.gameObject;
                _container.transform.localPosition = Vector3.zero;
                _container.transform.localRotation = Quaternion.identity;
                _container.transform.localScale = Vector3.one;
                _container.name = panelName;

                GameObject dragArea = NGUITools.AddChild(_container);
                var bgWidget = dragArea.AddComponent<UIWidget>();
                // The drag widget is only 1 pixel wide; drags are caught by the BoxCollider that
                // LayoutItems sizes.
                bgWidget.width = 1;
                dragArea.AddComponent<UIDragScrollView>();
                _boxCollider = dragArea.AddComponent<BoxCollider>();
            }

            public int GetWidth() {
                return Screen.width;
            }

            public int GetHeight() {
                return MenuItem.DefaultHeight;
            }

            public int BaseDepth {
                get {
                    return _baseDepth;
                }
                set {
                    if (_baseDepth != value) {
                        _baseDepth = value;
                        ApplyDepth();
                    }
                }
            }

            public void ApplyDepth() {
                // The panel draws at BaseDepth + 150, and every item is set to BaseDepth + 2.
                _panel.depth = BaseDepth + 150;
                for (int idx = 0; idx < _elements.Count; idx++) {
                    _elements[idx].SetDepth(BaseDepth + 2);
                }
            }

            public MenuItem AddItem(UIAtlas atlas, string spriteName, string label, Action handler, bool selected, string badge)
            {
                // Each new item stores its handler as TagObject for CollapsibleMenu.OnItemClicked,
                // and the whole row is laid out again after every add.
                var elem = ComponentBase<MenuItem>.Create(_container).Create(atlas, spriteName, label, selected, badge);
                elem.SetDepth(BaseDepth + 1);
                elem.TagObject = handler;
                elem.AddClickHandler(clickHandler);
                _elements.Add(elem);
                LayoutItems();
                return elem;
            }

            /// <summary>
            /// Entries that are already destroyed are skipped. The drag collider is not resized
            /// here; it keeps its last size until LayoutItems runs again.
            /// </summary>
            public void ClearItems() {
                foreach (MenuItem elem in _elements) {
                    if (elem != null) {
                        elem.RemoveClickHandler(clickHandler);
                        UnityEngine.Object.Destroy(elem.gameObject);
                    }
                }
                _elements.Clear();
            }

            public void LayoutItems() {
                // A cursor starts Buffer in from the top-left corner and moves right by each
                // item's width plus Buffer; each item is centred half its size past the cursor.
                // For example, two items 226 wide with Buffer 10 get centres at x 123 and 359. The
                // cursor ends at 482, so the collider is 482 wide and centred at x 241.
                Vector2 position = new Vector2(Buffer, -Buffer);
                foreach (var item in _elements)
                {
                    item.transform.localPosition = new Vector3(position.x + item.Width / 2f, position.y - item.Height / 2f, 0f);
                    position.x += item.Width + Buffer;
                }
                _boxCollider.size = new Vector3(position.x, MenuItem.DefaultHeight + Buffer, 0f);
                _boxCollider.center = new Vector3(position.x / 2f, -(MenuItem.DefaultHeight + Buffer) / 2f, 0f);
            }

            public Transform Root {
                get {
                    return _container.transform;
                }
            }

            public void ResetScroll() {
                _scrollView.ResetPosition();
            }
        }

	}
}
