/*
 * Builds a tappable widget as children of this object: a sliced background, an icon above the
 * center and an outlined text label below it. Build must run first, since it creates every child
 * and the collider that the other methods use. The size is worked out from the label's printed
 * width and a fixed height, so only SetText changes it. SetSprite swaps the icon without resizing.
 * ApplyDepth stacks the background, icon and label on consecutive depths above the component's own
 * depth.
 */
using UnityEngine;
using MeshGeneration;
using Game;

namespace GameAssets {
    public class IconLabel : ComponentBase<IconLabel> {
        int mWidth = 0; int mHeight = 0;
        BoxCollider mBoxCollider;
        UISprite mBackgroundSprite;
        UILabel mDefaultLabel;
        UISprite mIconSprite;

        public override int GetWidth() {
            return mWidth;
        }
        public override void SetWidth(int value) {
            /*ignore,because we will only locate this GUIButton by its text*/
        }
        public override int GetHeight() {
            return mHeight;
        }
        public override void SetHeight(int value) {
            /*ignore,because we will only locate this GUIButton by its text*/
        }

        public string GetText() {
            return mDefaultLabel.text;
        }

        /// <summary>
        /// MakePixelPerfect sizes the label to the new text before UpdateView measures it, so the
        /// background and collider follow the text width.
        /// </summary>
        public void SetText(string value) {
            mDefaultLabel.text = value;
            mDefaultLabel.MakePixelPerfect();
            UpdateView();
        }

        public void SetSprite(UIAtlas atlas,string spriteName) {
            mIconSprite.atlas = atlas;
            mIconSprite.spriteName = spriteName;
            mIconSprite.MakePixelPerfect();
        }

        public override void Build() {
            mBackgroundSprite = NGUITools.AddChild<UISprite>(gameObject);
            mBackgroundSprite.pivot = UIWidget.Pivot.Center;
            mBackgroundSprite.type = UISprite.Type.Sliced;
            mBackgroundSprite.atlas = FightUiSprites.FightUiAtlas();
            mBackgroundSprite.spriteName = FightUiSprites.ButtonUnselectedBack();
            mBackgroundSprite.transform.localPosition = Vector3.zero;

            mIconSprite = NGUITools.AddChild<UISprite>(this.gameObject);
            mIconSprite.transform.localPosition = new Vector3(0, DpiScale.Scale(30));

            // While MakePixelPerfect sizes the label, overflow is ResizeFreely so the label takes
            // its text's size. It is then set to ResizeHeight, which keeps that width and lets
            // only the height grow.
            mDefaultLabel = WidgetFactory.CreateWrappedLabel(gameObject);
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

            // The collider must exist before UpdateView runs, because UpdateView writes its size.
            mBoxCollider = this.gameObject.AddComponent<BoxCollider>();
            UpdateView();
            ApplyDepth();
        }

        private void UpdateView() {
            // Width is the printed text width plus a scaled margin. For example, where Scale(50)
            // is 50, a label printing 120 wide gives 170. Height stays fixed whatever the text.
            mWidth = (int)(WidgetFactory.GetPrintedWidth(mDefaultLabel)) + DpiScale.Scale(50);
            mHeight = DpiScale.Scale(150);
            mBackgroundSprite.width = GetWidth();
            mBackgroundSprite.height = GetHeight();
            mBackgroundSprite.MakePixelPerfect();
            mBoxCollider.size = new Vector3(mWidth, mHeight, 1);
        }

        public override void ApplyDepth() {
            base.ApplyDepth();
            // Consecutive depths keep the label above the icon and the icon above the background.
            mBackgroundSprite.depth = base.GetDepth() + 1;
            mIconSprite.depth = base.GetDepth() + 2;
            mDefaultLabel.depth = base.GetDepth() + 3;
        }
    }
}
