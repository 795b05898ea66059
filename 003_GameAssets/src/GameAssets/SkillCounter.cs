/*
 * Draws one skill slot. It has a background whose image follows active and highlighted state, a
 * skill icon that is grayed when inactive, action point and score labels, and a recovery readout
 * of current over maximum time. For the max value it shows either a level badge or an infinity
 * marker. Build creates the fixed widgets and the collider. SetState, SetIconValue and the active
 * and highlighted setters store values and redraw through UpdateView, which also refreshes the
 * badge and labels. The badge and level label are created on the first max value other than -1.
 */
using UnityEngine;
using MeshGeneration;
using App;
using Core;
using Game;

namespace GameAssets {
    public class SkillCounter : ComponentBase<SkillCounter> {
        public static int ItemSpacing = DpiScale.Scale(110);
        private int mMaxValue;
        private string mIconName;
        private int mScore;

        private int mRecoverTime = 0;
        private int mRecoverMaxTime = 0;
        private bool mShowLabels = true;

        /// <summary>
        /// The active and highlighted setters redraw only when the value actually changes.
        /// </summary>
        private bool mActive = true;
        public bool GetActive() {
            return mActive;
        }
        public void SetActive(bool value) {
            if (mActive!=value) {
                mActive = value;
                UpdateView();
            }
        }

        private bool mHighlighted = false;
        public bool GetHighlighted() {
            return mHighlighted;
        }
        public void SetHighlighted(bool value) {
            if (mHighlighted!=value) {
                mHighlighted = value;
                UpdateView();
            }
        }
        
        private UISprite mBackground;

        private UISprite mBadgeSprite;
        private UILabel mLevelLabel;
        private UISprite mIconSprite;
        private UISprite mInfinitySprite;
        
        private UILabel mActionPointsLabel;
        private UILabel mScoreLabel;
        private UILabel mRecoverTimeLabel;
        private UILabel mRecoverMaxLabel;

        #region public after setting method
        /// <summary>
        /// Only fields are reset. The widgets keep showing their old values until a later setter
        /// redraws them.
        /// </summary>
        public void Reset() {
            mActive = true; mHighlighted = false;
            mRecoverTime = 0; mRecoverMaxTime = 0;
            mMaxValue = 0; mIconName = null;
            mScore = 0;
            mShowLabels = true;
        }

        /// <summary>
        /// UpdateBadge runs here only when the max value changes, and UpdateView then calls it again,
        /// so the badge reflects the new value either way.
        /// </summary>
        public void SetState(int recoverTime, int recoverMaxTime, int maxValue, bool showLabels, bool enableEvent) {
            mRecoverTime = recoverTime; mRecoverMaxTime = recoverMaxTime;
            if (mMaxValue != maxValue) {
                mMaxValue = maxValue;
                UpdateBadge();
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
            // Every widget is laid out below a scaled top margin, with the node's origin at the
            // background's top-left corner.
            int topOffset = DpiScale.Scale(28);
            //BG
            mBackground = NGUITools.AddSprite(gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.ButtonUnselectedBack());
            UISpriteData spriteData = mBackground.GetAtlasSprite();
            int width = spriteData.width;
            int height = spriteData.height;
            mBackground.width = width;
            mBackground.height = height;
            // The background is centered half its size to the right and down past the margin. For
            // example, a 100×120 sprite with a margin of 28 is centered at (50, -88). The icon and
            // the collider use the same center.
            mBackground.transform.localPosition = new Vector3(width * 0.5f, -(height * 0.5f + topOffset));
            mBackground.depth = 1;

            //Avatar
            mIconName = IconAtlas.ShotIcon;
            mIconSprite = NGUITools.AddWidget<UISprite>(gameObject);
            mIconSprite.atlas = IconAtlas.Atlas;
            mIconSprite.spriteName = mIconName;
            mIconSprite.pivot = UIWidget.Pivot.Center;
            mIconSprite.transform.localPosition = new Vector3(width * 0.5f, -(height * 0.5f + topOffset));
            mIconSprite.MakePixelPerfect();
            mIconSprite.depth = 2;

            mActionPointsLabel = WidgetFactory.CreateShadowLabelWithStyle(gameObject, Fonts.GetSmallFont);
            mActionPointsLabel.color = Colors.Maroon();
            mActionPointsLabel.pivot = UIWidget.Pivot.BottomRight;
            mActionPointsLabel.transform.localPosition = DpiScale.Scale(new Vector3(74, -127));
            mActionPointsLabel.text = LocalizedStrings.FightUiSkillActionPointsText();
            mActionPointsLabel.MakePixelPerfect();
            mActionPointsLabel.depth = 3;

            mScoreLabel = WidgetFactory.CreateShadowLabelWithStyle(gameObject, Fonts.GetMediumFont());
            mScoreLabel.color = Colors.Maroon();
            mScoreLabel.pivot = UIWidget.Pivot.BottomLeft;
            mScoreLabel.transform.localPosition = DpiScale.Scale(new Vector3(80, -130));
            mScoreLabel.depth = 3;

            // The infinity marker, the recovery time label and the badge share one scaled spot.
            // UpdateView and UpdateBadge decide which of them are visible.
            mInfinitySprite = NGUITools.AddSprite(this.gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.InfinityText);
            mInfinitySprite.pivot = UIWidget.Pivot.Left;
            mInfinitySprite.transform.localPosition = DpiScale.Scale(new Vector3(2, -36));
            mInfinitySprite.MakePixelPerfect();
            mInfinitySprite.depth = 5;

            mRecoverTimeLabel = WidgetFactory.CreateShadowLabelWithStyle(gameObject, Fonts.GetMediumFont());
            mRecoverTimeLabel.pivot = UIWidget.Pivot.Left;
            mRecoverTimeLabel.transform.localPosition = DpiScale.Scale(new Vector3(2, -36));
            mRecoverTimeLabel.depth = 5;

            // UpdateView places this label directly after the recovery time label.
            mRecoverMaxLabel = WidgetFactory.CreateShadowLabel(gameObject);
            mRecoverMaxLabel.pivot = UIWidget.Pivot.Left;
            mRecoverMaxLabel.depth = 5;

            BoxCollider collider = gameObject.AddComponent<BoxCollider>();
            collider.size = new Vector3(width, height);
            // The collider's size comes from the background sprite's atlas size and is fixed at
            // build time.
            collider.center = new Vector3(width * 0.5f, -(height * 0.5f + topOffset), 1);
        }

        #region private element
        private void UpdateView() {
            if (mActive) {
                // An inactive slot shows the disabled background whether or not it is highlighted.
                mBackground.spriteName = mHighlighted ? FightUiSprites.ButtonSelectedBack() : FightUiSprites.ButtonUnselectedBack();
            }
            else {
                mBackground.spriteName = FightUiSprites.ButtonDisabledBack;
            }
            mBackground.MakePixelPerfect();
            // While inactive, the icon's atlas is swapped for its grayscale variant; the sprite
            // name stays the same.
            mIconSprite.atlas = AtlasVariants.GetGrayscaleIf(IconAtlas.Atlas, !mActive);
        
            mRecoverTimeLabel.gameObject.SetActive(mRecoverMaxTime > 0);
            mRecoverMaxLabel.gameObject.SetActive(mRecoverMaxTime > 0);
            // The infinity sprite shows only when there is no recovery readout and the max value is -1,
            // so it never overlaps the level badge.
            mInfinitySprite.gameObject.SetActive(mRecoverMaxTime <= 0 && mMaxValue==-1);
            // For example, a recover time of 3 out of 5 shows "3" followed by "/5". The second
            // label is placed after the first by the first label's width, once MakePixelPerfect
            // has sized it.
            if (mRecoverMaxTime > 0) {
                mRecoverTimeLabel.text = mRecoverTime + "";
                mRecoverTimeLabel.MakePixelPerfect();
                mRecoverMaxLabel.text = "/" + mRecoverMaxTime;
                mRecoverMaxLabel.transform.localPosition = mRecoverTimeLabel.transform.localPosition + Vector3.right * (mRecoverTimeLabel.width);
            }
            
            mIconSprite.spriteName = mIconName;
            mIconSprite.MakePixelPerfect();
            UpdateBadge();
            
            UpdateLabels();
        }

        private void UpdateBadge() {
            // A max value of -1 hides the badge and level label. Any other value shows them, with
            // the badge grayed when the value is 0.
            if (mMaxValue != -1) {
                if (mBadgeSprite == null) {
                    mBadgeSprite = NGUITools.AddSprite(this.gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.BulletIcons);
                    mBadgeSprite.pivot = UIWidget.Pivot.Left;
                    mBadgeSprite.depth = 5;
                    mBadgeSprite.transform.localPosition = DpiScale.Scale(new Vector3(2, -36));
                    mBadgeSprite.MakePixelPerfect();
                    float badgeScale = 0.75f;
                    // The badge is scaled to three quarters of its atlas size once, when it is
                    // created. For example, 40×32 becomes 30×24.
                    mBadgeSprite.width = Mathf.RoundToInt(mBadgeSprite.width * badgeScale);
                    mBadgeSprite.height = Mathf.RoundToInt(mBadgeSprite.height * badgeScale);
                }
                if (mLevelLabel==null) {
                    mLevelLabel = WidgetFactory.CreateShadowLabel(gameObject);
                    mLevelLabel.pivot = UIWidget.Pivot.Left;
                    mLevelLabel.depth = 5;
                    // The level label sits to the right of the badge, at the same height.
                    mLevelLabel.transform.localPosition = DpiScale.Scale(new Vector3(26, -36));
                    mLevelLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                }
                mBadgeSprite.gameObject.SetActive(true);
                mBadgeSprite.atlas = AtlasVariants.GetGrayscaleIf(FightUiSprites.FightUiAtlas(), mMaxValue == 0);
                mLevelLabel.gameObject.SetActive(true);

                mLevelLabel.text = mMaxValue + "";
                mLevelLabel.MakePixelPerfect();
            }
            else {
                if (mBadgeSprite!=null) {mBadgeSprite.gameObject.SetActive(false);}
                if (mLevelLabel!=null) {mLevelLabel.gameObject.SetActive(false); }
            }
        }

        private void UpdateLabels() {
            // The score and action point labels are hidden together when labels are off. The score
            // text is updated either way.
            mScoreLabel.gameObject.SetActive(mShowLabels);
            mActionPointsLabel.gameObject.SetActive(mShowLabels);
            mScoreLabel.text = mScore.ToString();
        }
        #endregion
        /// <summary>
        /// flush fx when recover
        /// </summary>
        public void PlayRecoverEffect() {
            // Loads the effect prefab through BundleLoader and places a new instance just in front
            // of the recovery time label in world space. Each child that GetChildren returns is
            // moved to the post-perspective UI layer. No parent is set for the instance here.
            GameObject fxPrefab = BundleLoader.Load<GameObject>("FxPrefabs/SkillRecoverFx", true);
            GameObject fx = (GameObject)Instantiate(fxPrefab);
            fx.transform.localScale = Vector3.one;
            fx.transform.position = mRecoverTimeLabel.transform.position + new Vector3(0, 0, -1);
            foreach (Transform child in GameObjectUtils.GetChildren(fx.transform)) {
                child.gameObject.layer = GameLayers.GetPostPerspectiveUILayer();
            }
        }
    }
}
