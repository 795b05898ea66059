using UnityEngine;
using GameAssets;
using Game;

namespace MeshGeneration
{
	public class WaitPanel : ComponentBase<WaitPanel>
	{
		private UISprite background;

		private UILabel descriptionLabel;

		/// <summary>
		/// Names the panel, builds the dark background with its wrapped text, then calls Relayout and
		/// OffsetDepth(100) after all children exist.
		/// </summary>
		public override void Build()
		{
			SetLayoutName("WaitPanel");
			background = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderDark());
			RegisterSprite("_bg", background);
			descriptionLabel = WidgetFactory.CreateWrappedLabel(background.gameObject);
			Fonts.ApplyTo(descriptionLabel, Fonts.GetMediumFont());
			descriptionLabel.text = LocalizedStrings.WaitPleaseText();
			RegisterLabel("_desc", descriptionLabel);
			Relayout();
			OffsetDepth(100);
		}
	}
}
