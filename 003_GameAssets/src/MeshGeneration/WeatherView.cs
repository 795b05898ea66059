/*
 * Shows a location marker made of a name strip holding Text and a light-mode caption and icon,
 * plus a highlight and a notify sprite that start hidden. Setting Selected swaps the normal
 * widgets for a disabled back. Build creates the widgets and sets their depths, but positions and
 * collider sizes come only from UpdateLayout, which runs when Text changes to a new value. Tapping
 * the name strip calls OnLayoutStart.
 */
using GameAssets;
using UnityEngine;
using App.Data;
using Core;
using Game;

namespace MeshGeneration
{
	public class WeatherView : ComponentBase<WeatherView>
	{
		private BoxCollider _collider;

		private BoxCollider _nameCollider;

		private UISprite _labelBack;

		private UISprite _nameBack;

		private UILabel _textLabel;

		private UILabel _weatherLabel;

		private UISprite _weatherIcon;

		private UISprite _notifyIcon;

		private UISprite _highlight;

		private UISprite _disabledBack;

		private LightMode _mode;

		public string Text
		{
			get
			{
				return _textLabel.text;
			}
			set
			{
				// Skips the relayout when the text is unchanged.
				if (_textLabel.text != value)
				{
					_textLabel.text = value;
					_textLabel.MakePixelPerfect();
					UpdateLayout();
				}
			}
		}

		public bool Selected
		{
			get
			{
				// The selected state is read from the disabled back's visibility rather than kept
				// in a field.
				return _disabledBack.gameObject.activeSelf;
			}
			set
			{
				// The highlight and the notify icon aren't touched here; the weather icon, hidden
				// in Build, becomes visible when Selected is set to false.
				NGUITools.SetActive(_disabledBack.gameObject, value);
				NGUITools.SetActive(_nameBack.gameObject, !value);
				NGUITools.SetActive(_textLabel.gameObject, !value);
				NGUITools.SetActive(_weatherLabel.gameObject, !value);
				NGUITools.SetActive(_weatherIcon.gameObject, !value);
				NGUITools.SetActive(_labelBack.gameObject, !value);
			}
		}

		public LightMode Mode
		{
			get
			{
				return _mode;
			}
			set
			{
				_mode = value;
				// The enum's zero value shows the HUD warning sprite. Every other mode uses a
				// common-atlas sprite named after the lowercase mode; e.g. a member named Rain
				// would give "weathericon_rain".
				_weatherIcon.atlas = ((_mode != 0) ? CommonSprites.CommonAtlas() : HudSprites.Atlas());
				_weatherIcon.spriteName = ((_mode != 0) ? ("weathericon_" + _mode.ToString().ToLowerInvariant()) : HudSprites.Warning());
				_weatherLabel.text = LocalizationManager.Translate(LightModeExtensions.GetLightModeNameKey(_mode));
			}
		}

		public override void Build()
		{
			SetClipping(true);
			_nameBack = NGUITools.AddSprite(base.gameObject, MenuSprites.MenuAtlas(), MenuSprites.LocationNameBlue);
			_nameBack.pivot = UIWidget.Pivot.Center;
			_nameBack.height = _nameBack.GetAtlasSprite().height;
			// The tap target on the name strip gets its own collider, which UpdateLayout sizes to
			// the strip.
			TapTarget tapTarget = ComponentBase<TapTarget>.Create(_nameBack.gameObject);
			_nameCollider = tapTarget.gameObject.AddComponent<BoxCollider>();
			tapTarget.AddClickHandler(OnTapped);
			_textLabel = WidgetFactory.CreateShadowLabelWithStyle(base.gameObject, Fonts.GetLargeFont());
			_textLabel.pivot = UIWidget.Pivot.Center;
			_weatherLabel = WidgetFactory.CreateShadowLabelWithStyle(base.gameObject, Fonts.GetMediumFont());
			_weatherLabel.pivot = UIWidget.Pivot.Center;
			_weatherLabel.color = Colors.Gold;
			_labelBack = NGUITools.AddSprite(base.gameObject, MenuSprites.MenuAtlas(), MenuSprites.LocationButtonBlue);
			_labelBack.pivot = UIWidget.Pivot.Bottom;
			_labelBack.MakePixelPerfect();
			_highlight = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.ButtonWhiteSmall);
			_highlight.MakePixelPerfect();
			NGUITools.SetActive(_highlight.gameObject, false);
			_notifyIcon = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.NotifyBack);
			_notifyIcon.MakePixelPerfect();
			_notifyIcon.gameObject.SetActive(false);
			_weatherIcon = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WeatherIconDay);
			_weatherIcon.MakePixelPerfect();
			_weatherIcon.gameObject.SetActive(false);
			_disabledBack = NGUITools.AddSprite(base.gameObject, MenuSprites.MenuAtlas(), MenuSprites.LocationButtonDisabled);
			_disabledBack.pivot = UIWidget.Pivot.Bottom;
			_disabledBack.MakePixelPerfect();
			NGUITools.SetActive(_disabledBack.gameObject, false);
			_collider = gameObject.AddComponent<BoxCollider>();
			ApplyDepth();
		}

		private void UpdateLayout()
		{
			// The strip width follows the printed text plus 25 scaled units; e.g. text 200 wide
			// gives 225 at scale 1.
			_nameBack.width = (int)WidgetFactory.GetPrintedWidth(_textLabel) + DpiScale.Scale(25);
			_nameCollider.size = new Vector2(_nameBack.width, _nameBack.height);
			_collider.size = DpiScale.Scale(new Vector3(114f, 114f, 1f));
			// Raising the centre by half the height places the 114-unit box above the origin,
			// covering y from 0 to 114 scaled units.
			_collider.center = new Vector3(0f, _collider.size.y / 2f);
			_labelBack.transform.localPosition = DpiScale.Scale(new Vector3(0f, -20f));
			_highlight.transform.localPosition = DpiScale.Scale(new Vector3(0f, 66f));
			_nameBack.transform.localPosition = DpiScale.Scale(new Vector3(0f, 0f));
			_weatherLabel.transform.localPosition = DpiScale.Scale(new Vector3(0f, -35f));
			_textLabel.transform.localPosition = DpiScale.Scale(new Vector3(0f, 0f));
			_notifyIcon.transform.localPosition = DpiScale.Scale(new Vector3(-49f, 86f));
			_weatherIcon.transform.localPosition = DpiScale.Scale(new Vector3(-2f, 66f));
			_weatherIcon.width = DpiScale.Scale(70);
			_weatherIcon.height = DpiScale.Scale(70);
			_disabledBack.transform.localPosition = DpiScale.Scale(new Vector3(0f, -60f));
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			// From back to front the order is label back, name strip, both labels, then highlight
			// and disabled back, then the notify icon, with the weather icon on top.
			_labelBack.depth = GetDepth() + 1;
			_nameBack.depth = GetDepth() + 2;
			_textLabel.depth = GetDepth() + 3;
			_weatherLabel.depth = GetDepth() + 3;
			_weatherIcon.depth = GetDepth() + 6;
			_notifyIcon.depth = GetDepth() + 5;
			_highlight.depth = GetDepth() + 4;
			_disabledBack.depth = GetDepth() + 4;
		}

		private void OnTapped(TapTarget target)
		{
			OnLayoutStart();
		}
	}
}
