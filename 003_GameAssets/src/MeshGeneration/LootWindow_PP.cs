/*
 * Item reward visuals made of NGUI sprites and labels: a popup that flies an item towards the
 * point passed to Show and then destroys itself, a slot showing an item icon with optional count
 * and name, a bar whose tiled fill snaps to whole tiles, and a row for one loot rule. LootPopup
 * and ItemSlot build everything inside Show(); TiledBar and LootRuleRow build in Build(), which
 * their other members rely on.
 */
using System;
using GameAssets;
using UnityEngine;
using App;
using App.Data;
using Game;

namespace MeshGeneration
{
	public class LootPopup : ComponentBase<LootPopup>
	{
		/// <summary>
		/// Everything is created here, so a second call would add a second set. Card height is 114
		/// + 30 + 90 = 234 scaled units, raised by 15 + 15 = 30, so the name at 30 + 57 + 15 = 102
		/// sits inside it.
		/// </summary>
		public LootPopup Show(Vector3 start, ItemInfo item, int count, Action onEnd)
		{
			_target = start;
			_onEnd = onEnd;
			int topMargin = DpiScale.Scale(30);
			int sideMargin = DpiScale.Scale(30);
			int iconBox = DpiScale.Scale(114);
			_background = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowBegeBack());
			_background.height = iconBox + topMargin + sideMargin * 3;
			_background.transform.localPosition = Vector3.up * (float)(sideMargin / 2 + topMargin / 2);
			_icon = NGUITools.AddSprite(base.gameObject, ItemSprites.ItemAtlas(), item.Icon);
			_icon.MakePixelPerfect();
			_nameLabel = WidgetFactory.CreateLabel(base.gameObject);
			Fonts.ApplyTo(_nameLabel, Fonts.GetLargeFont());
			_nameLabel.pivot = UIWidget.Pivot.Center;
			_nameLabel.transform.localPosition = new Vector3(0f, (float)(sideMargin + iconBox / 2 + topMargin / 2), 0f);
			_nameLabel.text = LocalizationManager.Translate(item.GetNameKey());
			_nameLabel.MakePixelPerfect();
			// Width is the wider of icon box and printed name plus 30 per side, so a 200-unit name
			// gives 260; the collider then copies this size and offset so a tap anywhere on the
			// card counts.
			_background.width = Mathf.RoundToInt(Mathf.Max((float)iconBox, WidgetFactory.GetPrintedWidth(_nameLabel)) + (float)sideMargin * 2f);
			_collider = base.gameObject.AddComponent<BoxCollider>();
			_collider.size = new Vector3((float)_background.width, (float)_background.height, 1f);
			_collider.center = _background.transform.localPosition;
			if (count > 1)
			{
				_countLabel = WidgetFactory.CreateLabel(base.gameObject);
				Fonts.ApplyTo(_countLabel, Fonts.GetLargeFont());
				_countLabel.pivot = UIWidget.Pivot.BottomRight;
				_countLabel.transform.localPosition = new Vector3((float)DpiScale.Scale(55), -(float)DpiScale.Scale(55), 0f);
				_countLabel.text = count.ToString();
			}
			// Runs 0 to 1 over _moveTime * 2 + _pauseTime, two seconds with the field defaults;
			// OnTweenEnd fires when it completes.
			Tween.Create(this, this._moveTime * 2f + this._pauseTime, 0f, 1f).OnUpdate(new Action<Tween>(this.OnTweenUpdate)).OnComplete(new Action(this.OnTweenEnd));
			base.AddClickHandler(new Action<LootPopup>(this.OnClick));
			return this;
		}

		private void OnTweenUpdate(Tween tween)
		{
			// Unity's overloaded equality reports a destroyed component as null, so an update
			// arriving after the popup is gone does nothing.
			if (this == null)
			{
				return;
			}
			float progress = ParametersBook.GetCurve("loot.tweenK").Evaluate(tween.CurrentValue);
			// The offset of _target from the screen centre, e.g. (1800, 1000) on a 1920x1080
			// screen gives (840, 460), passed as the final argument of the second-half ramps.
			Vector3 targetOffset = _target - new Vector3((float)Screen.width * 0.5f, (float)Screen.height * 0.5f, 0f);
			// Below progress 0.5 only x moves, along a ramp built with half the screen width, and
			// y stays 0; from 0.5 both axes move.
			if (progress < 0.5f)
			{
				base.transform.localPosition = new Vector3(new QuadraticRamp(0f, (float)Screen.width * 0.5f, 0.25f, 0f, 0.5f, 0f).Evaluate(progress), 0f, 0f);
			}
			else
			{
				base.transform.localPosition = new Vector3(new QuadraticRamp(0.5f, 0f, 0.75f, 0f, 1f, targetOffset.x).Evaluate(progress), new QuadraticRamp(0.5f, 0f, 0.75f, 0f, 1f, targetOffset.y).Evaluate(progress), 0f);
			}
			// One curve fades background, icon and count label together; the count label is null
			// when count was 1 or less.
			float alpha = ParametersBook.GetCurve("loot.alpha").Evaluate(tween.CurrentValue);
			_background.alpha = alpha;
			_icon.alpha = alpha;
			if (_countLabel != null)
			{
				_countLabel.alpha = alpha;
			}
		}

		private void OnTweenEnd()
		{
			// _onEnd runs whether or not the object had already been destroyed, so the caller
			// always hears of the end.
			if (this != null)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			if (_onEnd != null)
			{
				_onEnd();
			}
		}

		private void OnClick(LootPopup popup)
		{
			// A tap kills the tween rather than waiting out its time, and clears IsUnhandledTouch
			// to mark the touch as used.
			Tween.Kill(this, true);
			GesturesHandler.Instance.IsUnhandledTouch = false;
		}

		private float _pauseTime = 1f;

		private float _moveTime = 0.5f;

		private Vector3 _target;

		private UISprite _background;

		private UISprite _icon;

		private UILabel _nameLabel;

		private UILabel _countLabel;

		private BoxCollider _collider;

		private Action _onEnd;
	}

	public class ItemSlot : ComponentBase<ItemSlot>
	{
		public ItemSlot Show(ItemWithCount itemWithCount, bool withName)
		{
			// The icon comes from GetByType, while the name below uses FindByType and skips the
			// text when that returns null, leaving the label empty.
			ItemInfo itemInfo = ItemsBook.GetByType(itemWithCount.ItemType);
			_frame = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderBackBlue());
			_frame.type = UISprite.Type.Sliced;
			_frame.width = DpiScale.Scale(126);
			_frame.height = DpiScale.Scale(126);
			_frame.MakePixelPerfect();
			_icon = NGUITools.AddSprite(base.gameObject, ItemSprites.ItemAtlas(), itemInfo.Icon);
			_icon.MakePixelPerfect();
			if (itemWithCount.Count > 1)
			{
				_countLabel = WidgetFactory.CreateLabel(base.gameObject);
				_countLabel.pivot = UIWidget.Pivot.BottomRight;
				_countLabel.transform.localPosition = new Vector3((float)DpiScale.Scale(55), -(float)DpiScale.Scale(55), 0f);
				_countLabel.text = itemWithCount.Count.ToString();
			}
			if (withName)
			{
				_nameLabel = WidgetFactory.CreateLabel(base.gameObject);
				_nameLabel.pivot = UIWidget.Pivot.Center;
				_nameLabel.width = SlotWidth();
				_nameLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
				ItemInfo itemInfo2 = ItemsBook.Instance().FindByType(itemWithCount.ItemType);
				if (itemInfo2 != null)
				{
					_nameLabel.text = LocalizationManager.Translate(itemInfo2.GetNameKey());
					_nameLabel.transform.localPosition = new Vector3(0f, -(float)DpiScale.Scale(94), 0f);
				}
			}
			BoxCollider boxCollider = base.gameObject.AddComponent<BoxCollider>();
			// With a name the collider spans 190 centred 30 below the origin, from +65 down to
			// -125 to cover the label; without one it spans 130 around 0, so ±65.
			if (withName)
			{
				boxCollider.center = new Vector3(0f, -(float)DpiScale.Scale(30));
				boxCollider.size = new Vector3((float)SlotWidth(), (float)DpiScale.Scale(190));
			}
			else
			{
				boxCollider.center = new Vector3(0f, 0f);
				boxCollider.size = new Vector3((float)SlotWidth(), (float)DpiScale.Scale(130));
			}
			return this;
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			// Frame, then icon, then both labels on one shared top depth; the null checks cover
			// slots built without a count or name.
			_frame.depth = GetDepth();
			_icon.depth = GetDepth() + 1;
			if (_nameLabel != null)
			{
				_nameLabel.depth = GetDepth() + 2;
			}
			if (_countLabel != null)
			{
				_countLabel.depth = GetDepth() + 2;
			}
		}

		public static int SlotWidth()
		{
			return DpiScale.Scale(181);
		}

		private UISprite _frame;

		private UILabel _countLabel;

		private UISprite _icon;

		private UILabel _nameLabel;
	}

	public class TiledBar : ComponentBase<TiledBar>
	{
		/// <summary>
		/// Height is the tile height, and SetHeight, like SetWidth, ignores its argument; the width
		/// changes only through SetSnappedWidth.
		/// </summary>
		public override int GetHeight()
		{
			return _tile.height;
		}

		public override void SetHeight(int value)
		{
		}

		public override void Build()
		{
			_root = NGUITools.AddChild(base.gameObject);
			_background = NGUITools.AddSprite(_root, CommonSprites.CommonAtlas(), CommonSprites.PaginatorOff);
			_background.type = UISprite.Type.Tiled;
			_background.pivot = UIWidget.Pivot.BottomLeft;
			_background.transform.localPosition = Vector3.zero;
			_fill = NGUITools.AddSprite(_root, CommonSprites.CommonAtlas(), CommonSprites.PaginatorOn);
			// Tile size comes from the fill sprite; height and snapping both use it, so Build() must
			// run before the other members.
			_tile = _fill.GetAtlasSprite();
			_fill.pivot = UIWidget.Pivot.BottomLeft;
			_fill.type = UISprite.Type.Tiled;
			_fill.transform.localPosition = Vector3.zero;
			_fill.height = GetHeight();
			_background.height = GetHeight();
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			_background.depth = GetDepth();
			_fill.depth = GetDepth() + 1;
		}

		public int SpriteWidth()
		{
			return _tile.width;
		}

		public override int GetWidth()
		{
			return _background.width;
		}

		public override void SetWidth(int value)
		{
		}

		private int Snap(int value)
		{
			// Rounds to the nearest whole number of tiles: with 20-wide tiles, 95 gives 4.75, then
			// 5, then 100, and 44 gives 2.2, then 2, then 40.
			return Mathf.RoundToInt((float)value / (float)_tile.width) * _tile.width;
		}

		public void SetSnappedWidth(int width)
		{
			_background.width = Snap(width);
		}

		/// <summary>
		/// Same slide-and-shrink as ProgressBar.UpdateFill, but length, width and offset snap to
		/// tiles and visibility is left alone. Track 200, tile 20x20, length 45 snaps to 40:
		/// position 0.5 gives x = 80; position 1.3 overshoots by 48, so width drops to the 20
		/// minimum at x = clamp(208, 0, 180) = 180.
		/// </summary>
		public void UpdateFill(float position, float length)
		{
			length = Snap((int)length);
			float unshrunkLength = length;
			if (position > 1f)
			{
				length = Mathf.Max(length - (position * ((float)_background.width - length) + length - (float)_background.width), (float)GetHeight());
			}
			if (position < 0f)
			{
				length = Mathf.Max(length - -position * ((float)_background.width - length), (float)GetHeight());
			}
			_fill.width = Snap((int)length);
			_fill.transform.localPosition = Vector3.right * (float)Snap((int)Mathf.Clamp(position * ((float)_background.width - unshrunkLength), 0f, (float)(_background.width - GetHeight())));
		}

		public int BottomIndent = DpiScale.Scale(0);

		public int TopIndent = DpiScale.Scale(0);

		public int LeftIndent = DpiScale.Scale(0);

		public int RightIndent = DpiScale.Scale(0);

		private GameObject _root;

		private UISprite _background;

		private UISprite _fill;

		private UISpriteData _tile;
	}

	public class LootRuleRow : ComponentBase<LootRuleRow>
	{
		public static int PanelWidth()
		{
			return DpiScale.Scale(200);
		}

		public static int PanelHeight()
		{
			return DpiScale.Scale(200);
		}

		public override void Build()
		{
			// All parts are laid out around _center, half a panel width across and 70 scaled units
			// down: (100, -70).
			this._center = new Vector3((float)(LootRuleRow.PanelWidth() / 2), -(float)DpiScale.Scale(70));
			_frame = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderBackBlue());
			_frame.type = UISprite.Type.Simple;
			_frame.transform.localPosition = this._center;
			int height = DpiScale.Scale(120);
			_frame.height = height;
			_frame.width = height;
			_icon = NGUITools.AddChild<UISprite>(base.gameObject);
			_icon.type = UISprite.Type.Simple;
			_icon.atlas = ItemSprites.ItemAtlas();
			// The icon gets only its atlas here; SetRule picks the sprite and calls
			// MakePixelPerfect again to size it.
			_icon.transform.localPosition = this._center + Vector3.right * 1f;
			_icon.MakePixelPerfect();
			_nameLabel = WidgetFactory.CreateLabel(base.gameObject);
			_nameLabel.pivot = UIWidget.Pivot.Center;
			_nameLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			// Adding _center.y on top of _center puts the name at y = -70 + (-70 - 20) = -160,
			// below the 120-unit frame whose bottom is at -130.
			_nameLabel.transform.localPosition = this._center + new Vector3(0f, this._center.y - (float)DpiScale.Scale(20));
			_nameLabel.width = LootRuleRow.PanelWidth() - DpiScale.Scale(10);
			_nameLabel.MakePixelPerfect();
			_chanceLabel = WidgetFactory.CreateLabel(base.gameObject);
			_chanceLabel.pivot = UIWidget.Pivot.TopRight;
			// Top-right pivot on the frame's top-right corner, (160, -10); the chance text is
			// shown only in debug builds.
			_chanceLabel.transform.localPosition = this._center + new Vector3((float)(_frame.width / 2), (float)(_frame.height / 2));
			_chanceLabel.gameObject.SetActive(GameConfig.IsDebugBuildCached());
			this.ApplyDepth();
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			_frame.depth = GetDepth();
			_icon.depth = GetDepth() + 1;
			_nameLabel.depth = GetDepth() + 2;
			_chanceLabel.depth = GetDepth() + 2;
		}

		public void SetRule(LootRule rule)
		{
			ItemInfo itemInfo = ItemsBook.GetByType(rule.ItemType);
			_icon.spriteName = itemInfo.Icon;
			_icon.MakePixelPerfect();
			_nameLabel.text = LocalizationManager.Translate(itemInfo.GetNameKey());
			_chanceLabel.text = rule.Chance + "%";
		}

		private UISprite _icon;

		private UISprite _frame;

		private Vector3 _center;

		private UILabel _nameLabel;

		private UILabel _chanceLabel;
	}
}
