/*
 * Builds a padded text button. It has a sliced frame sprite sized to a stored width and height, a
 * centered outlined label fitted inside the padding, and a box collider of the same size. It can
 * also have a second background sprite beside the label and an extra shadow label. The static
 * factories set the atlas and sprite, then call Build and then SetText; Build falls back to a
 * default frame when these are unset. Most setters go through RefreshButtonByLabel, which pushes
 * the stored size and padding to the frame, label and collider. The nested ToggleSprite swaps the
 * frame sprite for pressed and disabled states.
 */
using UnityEngine;
using MeshGeneration;
using Game;
namespace GameAssets {
    public class PaddedLabel : ComponentBase<PaddedLabel> {
        private UIAtlas mPanelAtlas;
        private UISprite mPanel;
        protected UIAtlas Atlas;
        protected string SpriteName;
        protected ELabel Label;
        protected ELabel ShadowLabel;

        private BoxCollider mBoxCollider;
        private Fonts.FontData mStyle;
        private UISprite mPanelFrame;
        private int mWidth;
        private int mHeight;
        private Vector4 mPadding = Vector4.zero;
        private bool mUseAlternateAtlas = false;

        /// <summary>
        /// Atlas and SpriteName must be set before Build, because Build reads them to create the
        /// frame.
        /// </summary>
        public static PaddedLabel GetButton(GameObject root,UIAtlas panelAtlas,string spriteName,string text) {
            PaddedLabel resultBtn = NGUITools.AddChild<PaddedLabel>(root);
            resultBtn.Atlas = panelAtlas;
            resultBtn.SpriteName = spriteName;
            resultBtn.Build();
            resultBtn.SetText(text);
            return resultBtn;
        }

        public static PaddedLabel GetButton(GameObject root,string text) {
            PaddedLabel resultBtn = NGUITools.AddChild<PaddedLabel>(root);
            resultBtn.Atlas = FightUiSprites.FightUiAtlas();
            resultBtn.SpriteName = FightUiSprites.ButtonUnselectedBack();
            resultBtn.Build();
            resultBtn.SetText(text);
            return resultBtn;
        }

        /// <summary>
        /// Adds a UIPanel on the button's own object and stores it in UiPanel before Build creates
        /// the child widgets.
        /// </summary>
        public static PaddedLabel GetButtonInOwnPanel(GameObject root,UIAtlas panelAtlas, string spriteName, string text) {
            PaddedLabel resultBtn = NGUITools.AddChild<PaddedLabel>(root);
            resultBtn.UiPanel = resultBtn.gameObject.AddComponent<UIPanel>();
            resultBtn.Atlas = panelAtlas;
            resultBtn.SpriteName = spriteName;
            resultBtn.Build();
            resultBtn.SetText(text);
            return resultBtn;
        }

        public static PaddedLabel GetButtonInOwnPanel(GameObject root, string text) {
            PaddedLabel resultBtn = NGUITools.AddChild<PaddedLabel>(root);
            resultBtn.UiPanel = resultBtn.gameObject.AddComponent<UIPanel>();
            resultBtn.Atlas = FightUiSprites.FightUiAtlas();
            resultBtn.SpriteName = FightUiSprites.ButtonUnselectedBack();
            resultBtn.Build();
            resultBtn.SetText(text);
            return resultBtn;
        }

        public UISprite GetBackgroundSprite() {
            return mPanel;
        }

        public PaddedLabel SetBackground(UIAtlas atlas, string newSpriteName){
            return SetBackground(atlas, newSpriteName, Vector3.zero);
        }

        /// <summary>
        /// The second background sprite is created on the first call and reused afterwards, with
        /// only its atlas and sprite name changed. Its atlas is kept so the grayscale mode can
        /// reach it. The label is raised to base depth plus three so it stays above this sprite at
        /// plus two.
        /// </summary>
        public PaddedLabel SetBackground(UIAtlas atlas, string newSpriteName,Vector3 localPos) {
            if (mPanel==null) {
                mPanel = NGUITools.AddSprite(gameObject, atlas, newSpriteName);
            }
            else {
                mPanel.atlas = atlas;
                mPanel.spriteName = newSpriteName;
            }
            mPanelAtlas = atlas;

            mPanel.MakePixelPerfect();
            mPanel.transform.localPosition = localPos;
            UpdatePanelDepth();
            Label.depth = base.GetDepth() + 3;

            return this;
        }

        public UISprite GetFrameSprite() {
            return mPanelFrame;
        }

        public ELabel GetLabel() {
            return Label;
        }
        public ELabel GetShadowLabel() {
            return ShadowLabel;
        }
        //the maximum lines a label can have
        public int GetMaxLineCount() {
            return Label.maxLineCount;
        }
        public void SetMaxLineCount(int value) {
            Label.maxLineCount = value; RefreshButtonByLabel();
        }
       
        /// <summary>
        /// The shadow label is created on the first call, and later calls return the same label.
        /// Its depth is set from the base depth, and ApplyDepth sets it again.
        /// </summary>
        public ELabel EnsureShadowLabel() {
            if (ShadowLabel==null) {
                ShadowLabel = NGUITools.AddChild<ELabel>(this.gameObject);
                Fonts.ApplyTo(ShadowLabel, Fonts.GetSmallFont);
                ShadowLabel.pivot = UIWidget.Pivot.Center;
                ShadowLabel.color = Color.white;
                ShadowLabel.effectColor = Color.black;
                ShadowLabel.effectDistance = Vector2.one * DpiAssets.CurrentScale();
                ShadowLabel.effectStyle = UILabel.Effect.Outline;
                ShadowLabel.MakePixelPerfect();
                ShadowLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
                UpdateShadowLabelDepth();
            }
            return ShadowLabel;
        }
        //set the offset that avoid the attach element to be out of the button
        public void SetPadding(Vector2 value) {
            mPadding = new Vector4(value.y, value.x, value.y, value.x);
            RefreshButtonByLabel();
        }

        public Vector4 GetPadding() {
            return mPadding;
        }

        /// <summary>
        /// The x, y, z, w components are top, right, bottom and left, the same order FitToSprite
        /// uses for sprite borders. The new padding shrinks the label inside the unchanged outer
        /// size.
        /// </summary>
        public void SetPadding(Vector4 value) {
            mPadding = value;
            RefreshButtonByLabel();
        }
        //rotate the label rotation
        public float GetRotation() {
            // Unity reports Euler angles between 0 and 360, so after SetRotation(-90) this returns
            // 270.
            return Label.transform.localRotation.eulerAngles.z;
        }
        public void SetRotation(float value) {
            Label.transform.localRotation = Quaternion.Euler(0f, 0f, value);
        }
        public bool GetHasEffect() {
            return Label.effectStyle != UILabel.Effect.None;
        }
        public void SetHasEffect(bool value) {
            Label.effectStyle = value ? UILabel.Effect.Outline : UILabel.Effect.None;
        }
        public Color GetColor() {
            return Label.color;
        }
        public void SetColor(Color value) {
            Label.color = value;
        }
        //style of font
        public Fonts.FontData GetFont() {
            return mStyle;
        }
        /// <summary>
        /// The font is stored so GetFont can return it. The label's measured size can change with
        /// the font, so the layout is refreshed.
        /// </summary>
        public void SetFont(Fonts.FontData value) {
            mStyle = value;
            Fonts.ApplyTo(Label, mStyle);
            RefreshButtonByLabel();
        }

        public string GetText() {
            return Label.text;
        }
        /// <summary>
        /// Only the text changes here. The stored width is recomputed from the printed text in
        /// LayoutContents.
        /// </summary>
        public void SetText(string value) {
            Label.text = value;
        }

        /// <summary>
        /// Needs Build to have run, because it reads the frame sprite's atlas data. The height
        /// becomes the sprite's native height and the padding becomes its slice borders, then the
        /// contents are laid out again.
        /// </summary>
        public void FitToSprite() {
            UISpriteData sprData = GetFrameSprite().GetAtlasSprite();
            this.SetHeight(sprData.height);
            this.SetPadding(new Vector4(sprData.borderTop, sprData.borderRight, sprData.borderBottom, sprData.borderLeft));
            LayoutContents();
        }

        public void LayoutContents() {
            // With a second background sprite, the label and that sprite sit side by side around
            // the origin. For example, a sprite 40 wide and text printing 100 wide put the label's
            // center at 20 and the sprite's at -50, so the sprite spans -70 to -30 and the label
            // -30 to 70. The stored size is not changed in this branch.
            if (mPanel != null) {
                Label.MakePixelPerfect();
                Label.transform.localPosition = Vector3.right * mPanel.width / 2f;
                mPanel.transform.localPosition = Vector3.left * WidgetFactory.GetPrintedWidth(Label) / 2f;
            }
            else {
                // Without one, the label is shifted by half the padding difference so it sits
                // centered in the padded area. For example, left 20 and right 10 move it right by
                // 5. ProcessText updates printedSize before the width is taken from it plus the
                // left and right padding.
                Label.transform.localPosition = new Vector3((GetPadding().w - GetPadding().y) / 2f, (GetPadding().z - GetPadding().x) / 2f, 0);
                Label.ProcessText(false);
                mWidth = (int)(Label.printedSize.x + GetPadding().y + GetPadding().w);
                RefreshButtonByLabel();
            }
        }

        public override int GetWidth() {
            return mWidth;
        }
        public override void SetWidth(int value) {
            mWidth = value;
            RefreshButtonByLabel();
        }
        public override int GetHeight() {
            return mHeight;
        }
        public override void SetHeight(int value) {
            mHeight = value;
            RefreshButtonByLabel();
        }

        //refresh button's width and height form inner label and padding
        private void RefreshButtonByLabel() {
            // The frame takes the full stored size and the label takes the inner area. For
            // example, a width of 200 with right padding 10 and left padding 20 gives a label
            // width of 170.
            mPanelFrame.width = mWidth;
            mPanelFrame.height = mHeight;
            mPanelFrame.MakePixelPerfect();
            Label.width = (int)(mWidth - mPadding.y - mPadding.w);
            Label.height = (int)(mHeight - mPadding.x - mPadding.z);
            mBoxCollider.size = new Vector3(mWidth, mHeight, 1);
        }

        public override void Build() {
            // These defaults apply when Build is called directly, without a factory that set the
            // atlas and sprite.
            if (Atlas == null) {
                Atlas = FightUiSprites.FightUiAtlas();
            }
            if (string.IsNullOrEmpty(SpriteName)) {
                SpriteName = FightUiSprites.ButtonUnselectedBack();
            }

            //initial background
            mPanelFrame = NGUITools.AddChild<UISprite>(this.gameObject);
            mPanelFrame.pivot = UIWidget.Pivot.Center;
            mPanelFrame.type = UISprite.Type.Sliced;
            mPanelFrame.atlas = Atlas;
            mPanelFrame.spriteName = SpriteName;
            mPanelFrame.transform.localPosition = Vector3.zero;
            mPanelFrame.depth = 0;
            //initial label
            Label = NGUITools.AddChild<ELabel>(this.gameObject);
            Fonts.ApplyTo(Label, Fonts.GetSmallFont);
            Label.pivot = UIWidget.Pivot.Center;
            Label.color = Color.white;
            Label.effectColor = Color.black;
            Label.effectDistance = Vector2.one * DpiAssets.CurrentScale();
            Label.effectStyle = UILabel.Effect.Outline;
            // A single space gives the label a one-line printed size. The starting width and
            // height come from that size plus a scaled margin.
            Label.text = " ";
            Label.depth = 1;
            Label.MakePixelPerfect();
            Label.overflowMethod = UILabel.Overflow.ResizeHeight;
            mWidth = (int)(Label.printedSize.x + 10 * DpiAssets.CurrentScale());
            mHeight = (int)(Label.printedSize.y + 10 * DpiAssets.CurrentScale());
            //add colliders
            mBoxCollider = this.gameObject.AddComponent<BoxCollider>();
            RefreshButtonByLabel();
            ApplyDepth();
        }

        public void SetAtlasSprite(UIAtlas atlas,string spriteName) {
            Atlas = atlas;
            SpriteName = spriteName;
            mPanelFrame.atlas = Atlas;
            mPanelFrame.spriteName = spriteName;
            // Applies the grayscale mode again, so with the alternate atlas on, the frame gets the
            // grayscale variant of the new atlas rather than the atlas itself.
            RefreshBackGroundColorMode();
        }

        public override void ApplyDepth() {
            base.ApplyDepth();
            mPanelFrame.depth = base.GetDepth() + 1;
            // The frame sits at plus one. The label sits at plus two without a second background
            // sprite and at plus three with one, so it stays above that sprite at plus two.
            Label.depth = base.GetDepth() + (mPanel==null ? 2:3);
            UpdateShadowLabelDepth();
            UpdatePanelDepth();
        }

        private void UpdatePanelDepth()
        {
            if (mPanel != null)
            {
                mPanel.depth = base.GetDepth() + 2;
            }
        }

        private void UpdateShadowLabelDepth() {
            if (ShadowLabel != null) {
                ShadowLabel.depth = base.GetDepth() + 2;
            }
        }

        /// <summary>
        /// Hides the base GetDepth and returns the frame's depth, which after ApplyDepth is the
        /// base depth plus one.
        /// </summary>
        public new int GetDepth() {
            return mPanelFrame.depth;
        }

        /// <summary>
        /// Sets only the frame and the label; the second background sprite and the shadow label
        /// keep their depths.
        /// </summary>
        public void SetDepth(int value) {
            mPanelFrame.depth = value;
            Label.depth = value + 1;
        }
        //alpha of panel
        public virtual float GetAlpha() {
            return mPanelFrame.alpha;
        }
        /// <summary>
        /// The shadow label's alpha is not changed here.
        /// </summary>
        public virtual void SetAlpha(float value) {
            mPanelFrame.alpha = value;
            Label.alpha = value;
            if (mPanel!=null) {
                mPanel.alpha = value;
            }
        }

        public bool GetColliderEnabled() {
            return mBoxCollider.enabled;
        }
        public void SetColliderEnabled(bool value) {
            mBoxCollider.enabled = value;
        }

        public bool GetUseAlternateAtlas() {
            return mUseAlternateAtlas;
        }
        public void SetUseAlternateAtlas(bool value) {
            if (mUseAlternateAtlas!=value) {
                mUseAlternateAtlas = value;
                RefreshBackGroundColorMode();
            }
        }

        /// <summary>
        /// The original atlases stay stored in Atlas and mPanelAtlas, so switching the mode back
        /// restores the colored versions. The second background switches only if it was set through
        /// SetBackground, which records its atlas.
        /// </summary>
        private void RefreshBackGroundColorMode() {
            mPanelFrame.atlas = AtlasVariants.GetGrayscaleIf(Atlas, mUseAlternateAtlas);
            if (mPanel!=null && mPanelAtlas!=null) {
                mPanel.atlas = AtlasVariants.GetGrayscaleIf(mPanelAtlas, mUseAlternateAtlas);
            }
        }

        /// <summary>
        /// Drives a PaddedLabel with empty text as a three-state image button by swapping the
        /// frame's sprite name within the same atlas.
        /// </summary>
        public class ToggleSprite {
            private PaddedLabel Btn;
            private string NormalSpriteName;
            private string PressedSpriteName;
            private string DisabledSpriteName;
            private bool isPressed = false;
            private bool isEnabled = true;
            /// <summary>
            /// The button starts on the normal sprite passed to the factory, so no refresh is
            /// needed until a state changes.
            /// </summary>
            public ToggleSprite(GameObject root,UIAtlas panelAtlas,string spriteName,string pressSpriteName,string disabledSpriteName) {
                Btn = PaddedLabel.GetButton(root, panelAtlas,spriteName,"");
                NormalSpriteName = spriteName;
                PressedSpriteName = pressSpriteName;
                DisabledSpriteName = disabledSpriteName;
            }
            public PaddedLabel GetContent() {
                return Btn;
            }
            public bool GetIsActive() {
                return isPressed;
            }
            public void SetIsActive(bool value) {
                if (isPressed!=value) {
                    isPressed = value;
                    RefreshBackGroundColorMode();
                }
            }

            public bool GetIsEnabled() {
                return isEnabled;
            }
            public void SetIsEnabled(bool value) {
                if (isEnabled!=value) {
                    isEnabled = value;
                    RefreshBackGroundColorMode();
                }
            }

            /// <summary>
            /// Disabled takes priority over pressed: a toggle that is both pressed and disabled
            /// shows the disabled sprite.
            /// </summary>
            private void RefreshBackGroundColorMode() {
                if (isEnabled) {
                    Btn.GetFrameSprite().spriteName = isPressed ? PressedSpriteName : NormalSpriteName;
                }else {
                    Btn.GetFrameSprite().spriteName = DisabledSpriteName;
                }
            }
        }
    }
}
