using UnityEngine;
using MeshGeneration;
using Game;

namespace GameAssets {
    /// <summary>
    /// Button with a sliced background, an icon above center and a label below it, sized from the
    /// label text.
    /// </summary>
    public class IconLabel : ComponentBase<IconLabel> {
        int w = 0; int h = 0;
        BoxCollider mBoxCollider;
        UISprite mBulkSprite;
        UILabel mDefaultLabel;
        UISprite mIconSprite;

        public override int GetWidth() {
            return w;
        }
        /// <summary>
        /// Size is always derived from the text in UpdateView, so outside width and height are
        /// ignored.
        /// </summary>
        public override void SetWidth(int value) {
            /*ignore,because we will only locate this GUIButton by its text*/
        }
        public override int GetHeight() {
            return h;
        }
        public override void SetHeight(int value) {
            /*ignore,because we will only locate this GUIButton by its text*/
        }

        public string GetText() {
            return mDefaultLabel.text;
        }

        public void SetText(string value) {
            mDefaultLabel.text = value;
            mDefaultLabel.MakePixelPerfect();
            UpdateView();
        }

        public void SetSprite(UIAtlas atlas,string v) {
            mIconSprite.atlas = atlas;
            mIconSprite.spriteName = v;
            mIconSprite.MakePixelPerfect();
        }

        public override void Build() {
            mBulkSprite = NGUITools.AddChild<UISprite>(gameObject);
            mBulkSprite.pivot = UIWidget.Pivot.Center;
            mBulkSprite.type = UISprite.Type.Sliced;
            mBulkSprite.atlas = FightUiSprites.FightUiAtlas();
            mBulkSprite.spriteName = FightUiSprites.ButtonUnselectedBack();
            mBulkSprite.transform.localPosition = Vector3.zero;

            mIconSprite = NGUITools.AddChild<UISprite>(this.gameObject);
            mIconSprite.transform.localPosition = new Vector3(0, DpiScale.Scale(30));

            mDefaultLabel = WidgetFactory.CreateWrappedLabel(gameObject);
            // ResizeFreely while MakePixelPerfect sizes the label to its text, then ResizeHeight
            // so later text grows only downward.
            mDefaultLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            Fonts.ApplyTo(mDefaultLabel, Fonts.GetMediumFont());
            mDefaultLabel.pivot = UIWidget.Pivot.Center;
            mDefaultLabel.color = Color.white;
            mDefaultLabel.effectColor = Color.black;
            mDefaultLabel.effectDistance = Vector2.one * DpiAssets.CurrentScale();
            mDefaultLabel.effectStyle = UILabel.Effect.Outline;
            mDefaultLabel.MakePixelPerfect();
            mDefaultLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            mDefaultLabel.transform.localPosition = new Vector3(0, -DpiScale.Scale(30));

            mBoxCollider = this.gameObject.AddComponent<BoxCollider>();
            UpdateView();
            ApplyDepth();
        }

        private void UpdateView() {
            // Width is the printed text width plus a scaled margin of 50, e.g. 120-wide text gives
            // 170; height is fixed at a scaled 150.
            w = (int)(WidgetFactory.GetPrintedWidth(mDefaultLabel)) + DpiScale.Scale(50);
            h = DpiScale.Scale(150);
            mBulkSprite.width = GetWidth();
            mBulkSprite.height = GetHeight();
            mBulkSprite.MakePixelPerfect();
            mBoxCollider.size = new Vector3(w, h, 1);
        }

        /// <summary>
        /// Layers stack above the base depth: background +1, icon +2, label +3.
        /// </summary>
        public override void ApplyDepth() {
            base.ApplyDepth();
            mBulkSprite.depth = base.GetDepth() + 1;
            mIconSprite.depth = base.GetDepth() + 2;
            mDefaultLabel.depth = base.GetDepth() + 3;
        }
    }
}
