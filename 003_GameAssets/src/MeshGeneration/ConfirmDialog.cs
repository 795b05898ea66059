/*
 * Builds a box with a title tab, a body text and a single button, and raises Confirmed when the
 * button is clicked. Build creates every widget once, so it must run before Title or Body is set,
 * because their setters reposition those widgets through UpdateLayout. UpdateLayout sizes the
 * header from the printed title, stacks the body and the button below it, and sets Height to the
 * bottom of the background.
 */
using System;
using GameAssets;
using UnityEngine;
using Game;

namespace MeshGeneration
{
	public class ConfirmDialog : ComponentBase<ConfirmDialog>
	{
		private UILabel _titleLabel;

		private UISprite _windowBack;

		/// <summary>
		/// Read once when the class is first initialised, so later screen-size changes don't alter
		/// the dialog width; e.g. a screen 1920 pixels wide gives 1280.
		/// </summary>
		private static readonly int WindowWidth = Screen.width * 2 / 3;

		private UISprite _headerBack;

		private UILabel _bodyLabel;

		private PaddedLabel _button;

		private Vector3 _contentOrigin;

		private float _contentWidth;

		public event Action Confirmed;

		public override void Build()
		{
			_headerBack = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderBack());
			_headerBack.pivot = UIWidget.Pivot.TopLeft;
			_headerBack.transform.localPosition = Vector3.zero;
			_headerBack.depth = 1;
			_titleLabel = WidgetFactory.CreateLabelStyled(base.gameObject, Fonts.GetLargeFont());
			_titleLabel.effectDistance = DpiScale.Scale(Vector2.one);
			_titleLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			_titleLabel.pivot = UIWidget.Pivot.TopLeft;
			_titleLabel.transform.localPosition = new Vector3(DpiScale.Scale(40), -DpiScale.Scale(10));
			_titleLabel.depth = 2;
			_titleLabel.MakePixelPerfect();
			// These header sizes are provisional: the UpdateLayout call at the end of Build
			// recomputes them with smaller paddings.
			_headerBack.width = (int)((float)DpiScale.Scale(100) + _titleLabel.printedSize.x);
			_headerBack.height = (int)((float)DpiScale.Scale(30) + _titleLabel.printedSize.y);
			_windowBack = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowBegeBack());
			_windowBack.pivot = UIWidget.Pivot.TopLeft;
			_windowBack.depth = 0;
			_windowBack.width = WindowWidth;
			// The first height fits one button row of 114 scaled units, the lower half of the
			// header and 40 scaled units of padding; UpdateLayout replaces it once the body text
			// is known.
			_windowBack.height = (int)((float)DpiScale.Scale(114) + (float)_headerBack.height / 2f + (float)DpiScale.Scale(40));
			_windowBack.transform.localPosition = new Vector3(DpiScale.Scale(10), (float)(-_headerBack.height) / 2f, 0f);
			_contentWidth = (int)((float)_windowBack.width - (float)DpiScale.Scale(40));
			_bodyLabel = WidgetFactory.CreateLabelStyled(base.gameObject, Fonts.GetLargeFont());
			_bodyLabel.pivot = UIWidget.Pivot.Center;
			_bodyLabel.text = "";
			_bodyLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			// The body is narrower than the content area by 20 plus 114 scaled units.
			_bodyLabel.width = (int)((float)(int)_contentWidth - (float)DpiScale.Scale(20) - (float)DpiScale.Scale(114));
			_bodyLabel.depth = 1;
			_button = PaddedLabel.GetButton(base.gameObject, "OK");
			_button.SetFont(Fonts.GetLargeFont());
			_button.SetWidth((int)((float)(int)_contentWidth / 2f));
			_button.SetHeight(DpiScale.Scale(114));
			((IDepthable)_button).SetDepth(0);
			_button.AddClickHandler(OnButtonClicked);
			// The reported width includes the background's 10-unit horizontal offset.
			Width = WindowWidth + (int)_windowBack.transform.localPosition.x;
			UpdateLayout();
		}

		private void OnButtonClicked(PaddedLabel button)
		{
			if (Confirmed != null)
			{
				Confirmed();
			}
		}

		private void UpdateLayout()
		{
			_headerBack.width = (int)((float)DpiScale.Scale(80) + _titleLabel.printedSize.x);
			_headerBack.height = (int)((float)DpiScale.Scale(20) + _titleLabel.printedSize.y);
			_windowBack.transform.localPosition = new Vector3(DpiScale.Scale(10), (float)(-_headerBack.height) / 2f, 0f);
			// Content starts 20 scaled units right of the background's left edge and 20 below the
			// header's lower half, because the background's top sits at the header's vertical
			// centre.
			_contentOrigin = _windowBack.transform.localPosition + new Vector3(DpiScale.Scale(20), (float)(-_headerBack.height) / 2f - (float)DpiScale.Scale(20), 0f);
			Vector2 printedSize = _bodyLabel.printedSize;
			// Content height is the body text, a 20-unit gap and the button; e.g. a body of 60, a
			// gap of 20 and a button of 114 give 194.
			float num = printedSize.y + (float)DpiScale.Scale(20) + _button.GetHeight();
			_windowBack.height = (int)(num + (float)_headerBack.height / 2f + (float)DpiScale.Scale(40));
			// The body is centre-pivoted, so it moves half the content width right and half its
			// own height down.
			_bodyLabel.transform.localPosition = _contentOrigin + new Vector3(_contentWidth / 2f, (0f - printedSize.y) / 2f, 0f);
			_button.transform.localPosition = _contentOrigin + new Vector3(_contentWidth / 2f, 0f - printedSize.y - (float)DpiScale.Scale(20) - _button.GetHeight() / 2f, 0f);
			// Height runs from this component's origin to the background's bottom, that is half
			// the header plus the background height.
			Height = (int)(0f - _windowBack.transform.localPosition.y + (float)_windowBack.height);
		}

		public string Title
		{
			get
			{
				return _titleLabel.text;
			}
			set
			{
				_titleLabel.text = value;
				UpdateLayout();
			}
		}

		public string Body
		{
			get
			{
				return _bodyLabel.text;
			}
			set
			{
				_bodyLabel.text = value;
				UpdateLayout();
			}
		}

		public string ButtonText
		{
			get
			{
				return _button.GetText();
			}
			set
			{
				// Unlike Title and Body, changing the button text doesn't run UpdateLayout.
				_button.SetText(value);
			}
		}
	}
}
