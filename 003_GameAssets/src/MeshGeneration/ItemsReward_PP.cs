/*
 * Three NGUI widgets on ComponentBase: a hit area whose BoxCollider follows its size, a caption
 * strip across the screen, and a progress bar whose fill slides and shrinks along a track. Each
 * creates its children in Build(), so members that touch those children need Build() to have run
 * first.
 */
using GameAssets;
using UnityEngine;
using App;
using Core;
using Game;

namespace MeshGeneration
{
	/// <summary>
	/// Widget whose BoxCollider tracks its size so taps land on the whole area; the collider only
	/// exists after Build() runs, so resizing before that has nothing to update.
	/// </summary>
	public class HitAreaWidget : ComponentBase<HitAreaWidget>
	{
		public BoxCollider HitBox()
		{
			return _collider;
		}

		public override void Build()
		{
			base.gameObject.layer = GameLayers.GetUILayer();
			_collider = base.gameObject.AddComponent<BoxCollider>();
		}

		public override int GetWidth()
		{
			return base.GetWidth();
		}

		public override void SetWidth(int value)
		{
			base.SetWidth(value);
			if (_collider != null)
			{
				_collider.size = new Vector3((float)GetWidth(), (float)base.GetHeight(), 1f);
			}
		}

		public override int GetHeight()
		{
			return base.GetHeight();
		}

		public override void SetHeight(int value)
		{
			base.SetHeight(value);
			if (_collider != null)
			{
				_collider.size = new Vector3((float)GetWidth(), (float)base.GetHeight(), 1f);
			}
		}

		public BoxCollider _collider;
	}

	public class CaptionWidget : ComponentBase<CaptionWidget>
	{
		public override void Build()
		{
			_background = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderDark());
			_background.pivot = UIWidget.Pivot.Left;
			// With a left pivot, starting 10 scaled units left and being 20 wider than the screen
			// makes the strip overhang by 10 on each side of a widget placed at the left edge.
			_background.transform.localPosition = new Vector3(-(float)DpiScale.Scale(10), -(float)DpiScale.Scale(25));
			_background.height = BackgroundHeight;
			_background.width = ScreenSize.GetScreenWidth() + DpiScale.Scale(20);
			// Being the strip's child, the label's 60-unit offset is measured from the strip's
			// left-centre pivot; ResizeFreely lets it widen to fit any text.
			_label = WidgetFactory.CreateWrappedLabel(_background.gameObject);
			_label.pivot = UIWidget.Pivot.Left;
			Fonts.ApplyTo(_label, Fonts.GetLargeFont());
			_label.color = Color.white;
			_label.overflowMethod = UILabel.Overflow.ResizeFreely;
			_label.transform.localPosition = Vector3.right * (float)DpiScale.Scale(60);
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			_background.depth = GetDepth();
			_label.depth = GetDepth() + 1;
		}

		public void SetText(string text)
		{
			_label.text = text;
			_label.MakePixelPerfect();
		}

		private UISprite _background;

		private UILabel _label;

		/// <summary>
		/// Computed once when the type is initialised and shared by every caption.
		/// </summary>
		private static readonly int BackgroundHeight = DpiScale.Scale(60);
	}

	public class ProgressBar : ComponentBase<ProgressBar>
	{
		public override int GetHeight()
		{
			return DpiScale.Scale(18);
		}

		public override void SetHeight(int value)
		{
		}

		public override void Build()
		{
			_root = NGUITools.AddChild(base.gameObject);
			_background = NGUITools.AddSprite(_root, CommonSprites.CommonAtlas(), CommonSprites.ScrollBarEmpty());
			_background.pivot = UIWidget.Pivot.BottomLeft;
			_background.transform.localPosition = Vector3.zero;
			// The track is LeftIndent + RightIndent wider than the screen; the root stays hidden
			// until the first UpdateFill shows it.
			_background.width = Screen.width + RightIndent + LeftIndent;
			_background.height = GetHeight();
			_fill = NGUITools.AddSprite(_root, CommonSprites.CommonAtlas(), CommonSprites.ScrollBarSlider());
			_fill.pivot = UIWidget.Pivot.BottomLeft;
			_fill.transform.localPosition = Vector3.zero;
			_fill.width = Screen.width;
			_fill.height = GetHeight();
			NGUITools.SetActive(_root, false);
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			_background.depth = GetDepth();
			_fill.depth = GetDepth() + 1;
		}

		public override int GetWidth()
		{
			return _background.width;
		}

		public override void SetWidth(int value)
		{
			_background.width = value;
		}

		/// <summary>
		/// position is where the fill sits as a fraction of its free travel (track width minus
		/// length); outside 0..1 the fill shrinks by the overshoot, never below the bar height.
		/// With track 1000, length 200, height 18: position 0.5 gives x 400, width 200; 1.2 cuts
		/// 160 for width 40 at x 960, ending at 1000; -0.1 gives width 120 at x 0.
		/// </summary>
		public void UpdateFill(float position, float length)
		{
			NGUITools.SetActive(_root, true);
			float unshrunkLength = length;
			if (position > 1f)
			{
				length = Mathf.Max(length - (position * ((float)_background.width - length) + length - (float)_background.width), (float)GetHeight());
			}
			if (position < 0f)
			{
				length = Mathf.Max(length - -position * ((float)_background.width - length), (float)GetHeight());
			}
			_fill.width = Mathf.RoundToInt(length);
			_fill.transform.localPosition = Vector3.right * Mathf.Clamp(position * ((float)_background.width - unshrunkLength), 0f, (float)(_background.width - GetHeight()));
		}

		public void Hide()
		{
			if (_root.activeSelf)
			{
				NGUITools.SetActive(_root, false);
			}
		}

		public int BottomIndent = DpiScale.Scale(6);

		public int TopIndent = DpiScale.Scale(7);

		public int LeftIndent = DpiScale.Scale(6);

		public int RightIndent = DpiScale.Scale(5);

		private GameObject _root;

		private UISprite _background;

		private UISprite _fill;
	}
}
