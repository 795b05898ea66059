/*
 * Builds a one-line caption row: a left-pivoted icon sprite from the common atlas at the origin,
 * and a maroon, freely resizing label placed to its right. SetIcon, SetText and SetHighlighted
 * only adjust those two widgets, and each returns the same instance so calls can be chained.
 */
using UnityEngine;
using Game;
using MeshGeneration;

namespace GameAssets
{
    /// <summary>
    /// Ячейка цены
    /// </summary>
    public class CaptionLabel : ComponentBase<CaptionLabel>
    {
        /// <summary>
        /// Иконка
        /// </summary>
        private UISprite icon;
        /// <summary>
        /// Подпись
        /// </summary>
        private UILabel caption;

        public override void Build()
        {
            this.icon = NGUITools.AddWidget<UISprite>(gameObject);
            this.icon.atlas = CommonSprites.CommonAtlas();
            this.icon.pivot = UIWidget.Pivot.Left;
            this.icon.transform.localPosition = new Vector3(0, 0);
            this.icon.MakePixelPerfect();

            this.caption = WidgetFactory.CreateWrappedLabel(this.gameObject);
            Fonts.ApplyTo(this.caption, Fonts.GetMediumFont());
            this.caption.pivot = UIWidget.Pivot.Left;
            this.caption.color = Colors.Maroon();
            this.caption.effectStyle = UILabel.Effect.None;
            this.caption.overflowMethod = UILabel.Overflow.ResizeFreely;
            this.caption.MakePixelPerfect();
            // The caption's left edge sits 40 DPI-scaled units right of the origin, where the
            // icon's left edge is.
            this.caption.transform.localPosition = new Vector3(DpiScale.Scale(40), 0);
            this.caption.MakePixelPerfect();

            // Runs only after both widgets exist, because ApplyDepth writes to both.
            ApplyDepth();
        }

        public override void ApplyDepth()
        {
            this.icon.depth = this.GetDepth();
            this.caption.depth = this.GetDepth();
        }

        public CaptionLabel SetIcon(string spriteName)
        {
            // A null or empty name hides the icon, but the name is still assigned.
            NGUITools.SetActive(this.icon.gameObject, !string.IsNullOrEmpty(spriteName));
            this.icon.spriteName = spriteName;
            this.icon.MakePixelPerfect();

            return this;
        }

        public CaptionLabel SetText(string text)
        {
            // Text containing the "[-]" closing tag is drawn white and wrapped in an explicit
            // colour tag, so the inline colour spans render. Plain text uses the maroon label
            // colour. A null text throws here.
            if (text.Contains("[-]"))
            {
                this.caption.color = Color.white;
                this.caption.text = "[360D0D]"+text+"[-]";
            }
            else
            {
                this.caption.color = Colors.Maroon();
                this.caption.text = text;
            }

            return this;
        }

        public CaptionLabel SetHighlighted(bool highlighted)
        {
            // Later SetText calls reset the colour, so highlighting has to be applied after the
            // text is set.
            this.caption.color = !highlighted ? Colors.Maroon() : (Color32) Color.red;

            return this;
        }
    }
}
