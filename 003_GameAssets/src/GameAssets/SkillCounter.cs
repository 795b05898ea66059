using UnityEngine;
using MeshGeneration;
using App;
using Core;
using Game;

namespace GameAssets {
    /// <summary>
    /// Skill counter tile: background, icon, title and score labels, a recovery "current/max"
    /// readout, and a level badge shown only while the max value is not -1.
    /// </summary>
    public class SkillCounter : ComponentBase<SkillCounter> {
        /// <summary>
        /// Horizontal step between counters, scaled once when the class is first used.
        /// </summary>
        public static int ItemSpacing = DpiScale.Scale(110);
        private int mMaxValue;
        private string mIconName;
        private int mScore;

        private int mRecoverTime = 0;
        private int mRecoverMaxTime = 0;
        private bool mShowLabels = true;

        private bool enableInUI = true;
        public bool GetActive() {
            return enableInUI;
        }
        /// <summary>
        /// Only a real change triggers a redraw, so repeated calls with the same value cost
        /// nothing.
        /// </summary>
        public void SetActive(bool value) {
            if (enableInUI!=value) {
                enableInUI = value;
                UpdateView();
            }
        }

        private bool SwichBackground = false;
        public bool GetHighlighted() {
            return SwichBackground;
        }
        public void SetHighlighted(bool value) {
            if (SwichBackground!=value) {
                SwichBackground = value;
                UpdateView();
            }
        }
        
        private UISprite mAlerter;

        private UISprite mHaloSprite;
        private UILabel mLevelLabel;
        private UISprite mIconSprite;
        private UISprite mBarSprite;
        
        private UILabel mAlerterName;
        private UILabel mBottomText;
        private UILabel mBarText;
        private UILabel mMaxText;

        #region public after setting method
        /// <summary>
        /// Clears state fields only; widgets keep their current look until the next UpdateView.
        /// </summary>
        public void Reset() {
            enableInUI = true; SwichBackground = false;
            mRecoverTime = 0; mRecoverMaxTime = 0;
            mMaxValue = 0; mIconName = null;
            mScore = 0;
            mShowLabels = true;
        }

        /// <summary>
        /// UpdateMax runs here only when the max value changes, and UpdateView then calls it again,
        /// so the badge reflects the new value either way.
        /// </summary>
        public void SetState(int recoverTime, int recoverMaxTime, int maxValue, bool showLabels, bool enableEvent) {
            mRecoverTime = recoverTime; mRecoverMaxTime = recoverMaxTime;
            if (mMaxValue != maxValue) {
                mMaxValue = maxValue;
                UpdateMax();
            }
            mShowLabels = showLabels;
            UpdateView();
        }

        public void SetIconValue(string iconName, int score) {
            mIconName = iconName; mScore = score;
            UpdateView();
        }
        #endregion

        public override void Build() {
            // Vertical offset that pushes the background, icon and collider down below the top
            // edge.
            int AvaterID = DpiScale.Scale(28);
            //BG
            mAlerter = NGUITools.AddSprite(gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.ButtonUnselectedBack());
            UISpriteData mSpriteData = mAlerter.GetAtlasSprite();
            int mWidth = mSpriteData.width;
            int mHeight = mSpriteData.height;
            mAlerter.width = mWidth;
            mAlerter.height = mHeight;
            // Background center sits half a sprite right and half a sprite plus the offset down,
            // so its top-left corner lands at (0, -offset).
            mAlerter.transform.localPosition = new Vector3(mWidth * 0.5f, -(mHeight * 0.5f + AvaterID));
            mAlerter.depth = 1;

            //Avatar
            mIconName = IconAtlas.ShotIcon;
            mIconSprite = NGUITools.AddWidget<UISprite>(gameObject);
            mIconSprite.atlas = IconAtlas.Atlas;
            mIconSprite.spriteName = mIconName;
            mIconSprite.pivot = UIWidget.Pivot.Center;
            // Same center as the background so the icon is drawn centered on it.
            mIconSprite.transform.localPosition = new Vector3(mWidth * 0.5f, -(mHeight * 0.5f + AvaterID));
            mIconSprite.MakePixelPerfect();
            mIconSprite.depth = 2;

            mAlerterName = WidgetFactory.CreateShadowLabelWithStyle(gameObject, Fonts.GetSmallFont);
            mAlerterName.color = Colors.Maroon();
            mAlerterName.pivot = UIWidget.Pivot.BottomRight;
            mAlerterName.transform.localPosition = DpiScale.Scale(new Vector3(74, -127));
            mAlerterName.text = LocalizedStrings.FightUiSkillActionPointsText();
            mAlerterName.MakePixelPerfect();
            mAlerterName.depth = 3;

            mBottomText = WidgetFactory.CreateShadowLabelWithStyle(gameObject, Fonts.GetMediumFont());
            mBottomText.color = Colors.Maroon();
            mBottomText.pivot = UIWidget.Pivot.BottomLeft;
            mBottomText.transform.localPosition = DpiScale.Scale(new Vector3(80, -130));
            mBottomText.depth = 3;

            mBarSprite = NGUITools.AddSprite(this.gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.InfinityText);
            mBarSprite.pivot = UIWidget.Pivot.Left;
            mBarSprite.transform.localPosition = DpiScale.Scale(new Vector3(2, -36));
            mBarSprite.MakePixelPerfect();
            mBarSprite.depth = 5;

            mBarText = WidgetFactory.CreateShadowLabelWithStyle(gameObject, Fonts.GetMediumFont());
            mBarText.pivot = UIWidget.Pivot.Left;
            mBarText.transform.localPosition = DpiScale.Scale(new Vector3(2, -36));
            mBarText.depth = 5;

            mMaxText = WidgetFactory.CreateShadowLabel(gameObject);
            mMaxText.pivot = UIWidget.Pivot.Left;
            mMaxText.depth = 5;

            BoxCollider bc = gameObject.AddComponent<BoxCollider>();
            bc.size = new Vector3(mWidth, mHeight);
            // Z of 1 places the collider behind the widgets' plane; its center matches the
            // background center above.
            bc.center = new Vector3(mWidth * 0.5f, -(mHeight * 0.5f + AvaterID), 1);
        }

        #region private element
        /// <summary>
        /// Build must have run first; every widget used here is created there and would be null
        /// otherwise.
        /// </summary>
        private void UpdateView() {
            if (enableInUI) {
                mAlerter.spriteName = SwichBackground ? FightUiSprites.ButtonSelectedBack() : FightUiSprites.ButtonUnselectedBack();
            }
            else {
                mAlerter.spriteName = FightUiSprites.ButtonDisabledBack;
            }
            mAlerter.MakePixelPerfect();
            // Disabled counters show the icon from the grayscale atlas variant.
            mIconSprite.atlas = AtlasVariants.GetGrayscaleIf(IconAtlas.Atlas, !enableInUI);
        
            // A recovery max of zero or below hides the "current/max" readout.
            mBarText.gameObject.SetActive(mRecoverMaxTime > 0);
            mMaxText.gameObject.SetActive(mRecoverMaxTime > 0);
            // The bar sprite shows only when there is no recovery readout and the max value is -1,
            // so it never overlaps the level badge.
            mBarSprite.gameObject.SetActive(mRecoverMaxTime <= 0 && mMaxValue==-1);
            if (mRecoverMaxTime > 0) {
                mBarText.text = mRecoverTime + "";
                mBarText.MakePixelPerfect();
                mMaxText.text = "/" + mRecoverMaxTime;
                // "/max" is placed right after the printed current value, e.g. a 20-wide "3" puts
                // "/5" 20 units to the right.
                mMaxText.transform.localPosition = mBarText.transform.localPosition + Vector3.right * (mBarText.width);
            }
            
            mIconSprite.spriteName = mIconName;
            mIconSprite.MakePixelPerfect();
            UpdateMax();
            
            UpdateOtherSprite();
        }

        /// <summary>
        /// -1 hides the badge; 0 shows it grayed out; any other value shows it in color.
        /// </summary>
        private void UpdateMax() {
            if (mMaxValue != -1) {
                // Badge widgets are created lazily the first time a max value other than -1
                // appears, then reused.
                if (mHaloSprite == null) {
                    mHaloSprite = NGUITools.AddSprite(this.gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.BulletIcons);
                    mHaloSprite.pivot = UIWidget.Pivot.Left;
                    mHaloSprite.depth = 5;
                    mHaloSprite.transform.localPosition = DpiScale.Scale(new Vector3(2, -36));
                    mHaloSprite.MakePixelPerfect();
                    float scale2 = 0.75f;
                    // Badge icon shrinks to three quarters of its pixel-perfect size, e.g. 40x40
                    // becomes 30x30.
                    mHaloSprite.width = Mathf.RoundToInt(mHaloSprite.width * scale2);
                    mHaloSprite.height = Mathf.RoundToInt(mHaloSprite.height * scale2);
                }
                if (mLevelLabel==null) {
                    mLevelLabel = WidgetFactory.CreateShadowLabel(gameObject);
                    mLevelLabel.pivot = UIWidget.Pivot.Left;
                    mLevelLabel.depth = 5;
                    mLevelLabel.transform.localPosition = DpiScale.Scale(new Vector3(26, -36));
                    mLevelLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                }
                mHaloSprite.gameObject.SetActive(true);
                mHaloSprite.atlas = AtlasVariants.GetGrayscaleIf(FightUiSprites.FightUiAtlas(), mMaxValue == 0);
                mLevelLabel.gameObject.SetActive(true);

                mLevelLabel.text = mMaxValue + "";
                mLevelLabel.MakePixelPerfect();
            }
            else {
                if (mHaloSprite!=null) {mHaloSprite.gameObject.SetActive(false);}
                if (mLevelLabel!=null) {mLevelLabel.gameObject.SetActive(false); }
            }
        }

        private void UpdateOtherSprite() {
            mBottomText.gameObject.SetActive(mShowLabels);
            mAlerterName.gameObject.SetActive(mShowLabels);
            mBottomText.text = mScore.ToString();
        }
        #endregion
        /// <summary>
        /// flush fx when recover
        /// </summary>
        public void PlayRecoverEffect() {
            // Each call spawns a fresh effect instance; nothing here destroys it.
            GameObject fxPre = BundleLoader.Load<GameObject>("FxPrefabs/SkillRecoverFx", true);
            GameObject _fxObj = (GameObject)Instantiate(fxPre);
            _fxObj.transform.localScale = Vector3.one;
            _fxObj.transform.position = mBarText.transform.position + new Vector3(0, 0, -1);
            // Every child is moved onto the effect layer so the whole effect renders with that
            // layer's camera.
            foreach (Transform child in GameObjectUtils.GetChildren(_fxObj.transform)) {
                child.gameObject.layer = GameLayers.GetPostPerspectiveUILayer();
            }
        }
    }
}
