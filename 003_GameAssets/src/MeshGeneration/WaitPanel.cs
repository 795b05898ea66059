using UnityEngine;
using GameAssets;
using B;

namespace MeshGeneration
{
	public class WaitPanel : ComponentBase<WaitPanel>
	{
		private UISprite background;

		private UILabel descriptionLabel;

		/// <summary>
		/// Names the panel, builds the dark background with its wrapped text, then calls h and
		/// c(100) after all children exist.
		/// </summary>
		public override void BuildContent()
		{
			((IDepthable)this).A("WaitPanel");
			background = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderDark());
			A("_bg", background);
			descriptionLabel = WidgetFactory.CreateWrappedLabel(background.gameObject);
			Fonts.A(descriptionLabel, Fonts.a());
			descriptionLabel.text = Strings.cK();
			A("_desc", descriptionLabel);
			h();
			c(100);
		}
	}
}
