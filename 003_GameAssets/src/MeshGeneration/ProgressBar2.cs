/*
 * Draws a fixed-size tappable tile, 190 by 170 scaled units by default, with a centred plus icon
 * and a hire-more caption near the bottom edge. The Width and Height setters re-run UpdateLayout
 * only when the value actually changes.
 */
using GameAssets;
using UnityEngine;
using Game;

namespace MeshGeneration
{
	public class ProgressBar2 : ComponentBase<ProgressBar2>
	{
		private UISprite _background;

		private UISprite _icon;

		private UILabel _label;

		private BoxCollider _collider;

		private int _width;

		private int _height;

		public override void Build()
		{
			// The fields are set directly rather than through the properties, so UpdateLayout
			// doesn't run before the widgets exist; the label width below reads Width.
			_width = DpiScale.Scale(190);
			_height = DpiScale.Scale(170);
			_background = NGUITools.AddSprite(gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowBegeBack());
			_background.pivot = UIWidget.Pivot.TopLeft;
			_background.transform.localPosition = new Vector3(0f, 0f);
			_icon = NGUITools.AddChild<UISprite>(gameObject);
			_icon.pivot = UIWidget.Pivot.Center;
			_icon.type = UIBasicSprite.Type.Simple;
			_icon.atlas = CommonSprites.CommonAtlas();
			_icon.spriteName = CommonSprites.PlusDonate;
			_icon.MakePixelPerfect();
			_label = WidgetFactory.CreateWrappedLabel(gameObject);
			_label.overflowMethod = UILabel.Overflow.ResizeHeight;
			_label.width = Width - DpiScale.Scale(10);
			Fonts.ApplyTo(_label, Fonts.GetMediumFont());
			LabelExtensions.SetDimmed(_label, false);
			_label.text = LocalizedStrings.MissionUnitsHireMoreButtonText();
			_label.MakePixelPerfect();
			_collider = gameObject.AddComponent<BoxCollider>();
			ApplyDepth();
			UpdateLayout();
		}

		public override int Width
		{
			get
			{
				return _width;
			}
			set
			{
				if (_width != value)
				{
					_width = value;
					UpdateLayout();
				}
			}
		}

		public override int Height
		{
			get
			{
				return _height;
			}
			set
			{
				if (_height != value)
				{
					_height = value;
					UpdateLayout();
				}
			}
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			_background.depth = GetDepth();
			_icon.depth = GetDepth() + 1;
			_label.depth = GetDepth() + 1;
		}

		private void UpdateLayout()
		{
			_background.width = Width;
			_background.height = Height;
			// The background is pivoted top-left, so the tile spans x from 0 to Width and y from 0
			// to -Height; the icon and the collider centre on that box, e.g. 190x170 gives (95,
			// -85).
			_icon.transform.localPosition = new Vector3(Width / 2, -Height / 2);
			_label.transform.localPosition = new Vector3(Width / 2, -Height + DpiScale.Scale(30));
			_collider.size = new Vector3(Width, Height, 1f);
			_collider.center = new Vector3(Width / 2, -Height / 2);
		}
	}
}
