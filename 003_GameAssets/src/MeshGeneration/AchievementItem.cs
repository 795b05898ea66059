/*
 * Builds and refreshes one achievement row in a list. Build creates the background, icon, text
 * labels, donate-reward icon, claim button and a box collider once, placing them from the item
 * size and border constants. Each public property setter stores its value and calls
 * ResetCellContent, which resets every widget's sprite, text, color and visibility from the
 * current fields, so the properties can be set in any order. Handlers added through
 * AddChangedHandler run when the claim button is clicked and receive this item.
 */
using System;

using UnityEngine;

using GameAssets;
using App.Data;
using Game;

namespace MeshGeneration
{
    public class AchievementItem : ComponentBase<AchievementItem>
    {
        /// <summary>
        /// Starts as the static no-op OnCellClick, so the delegate stays non-null after handlers
        /// are added and removed, and OnRewardButtonClick can invoke it without a null check.
        /// </summary>
        private Action<AchievementItem> onCellClick = OnCellClick;
        
        /// <summary>
        /// Row size, scaled for screen density; Build uses these for the background, the collider
        /// and the text layout.
        /// </summary>
        public static readonly int ItemWidth = DpiScale.Scale(600);
        public static readonly int ItemHeight = DpiScale.Scale(114);
        
        private static readonly int CellBorderWidth = DpiScale.Scale(20);
        /// <summary>
        /// Gap between the icon area and the text column, added into mTextOffset.
        /// </summary>
        private static readonly int IconSpriteWidthHeight = DpiScale.Scale(10);
        
        private AchievementInfo mAchievementInfo;
        
        private bool mAchievementComplete;
        private int mAchievementProgress;
        private DateTime mAchievementCompleteTime;
        
        /// <summary>
        /// When true and the achievement is not complete, the row shows placeholder title,
        /// description and icon instead of the real ones.
        /// </summary>
        private bool mAchievementSecret;
        /// <summary>
        /// Number of rewards available to claim; a positive value swaps the description for the
        /// claim button.
        /// </summary>
        private int mAchievementDonateBonus;
        
        private UISprite mBackgroundSprite;
        private ChamferedSprite mIconSprite;
        private UILabel mTitleLabel;
        private UILabel mDescriptionLabel;
        private UILabel mProgressLabel;
        private UILabel mCompletedDateLabel;
        private BoxCollider mCollider;
        private UILabel mDonateBonusLabel;
        private UISprite mDonateBonusRewardIcon;
        private PaddedLabel mRewardButton;
        /// <summary>
        /// X where the title and description start, to the right of the square icon area; set in
        /// Build.
        /// </summary>
        private int mTextOffset;
        
        /// <summary>
        /// Handlers added here run when the claim button is clicked, through OnRewardButtonClick,
        /// and receive this item.
        /// </summary>
        public void AddChangedHandler(Action<AchievementItem> handler)
        {
            onCellClick += handler;
        }
        
        public void RemoveChangedHandler(Action<AchievementItem> handler)
        {
            onCellClick -= handler;
        }
        
        public PaddedLabel ClaimButton
        {
            get
            {
                return mRewardButton;
            }
        }
        
        /// <summary>
        /// Each setter below stores its value and immediately refreshes the row through
        /// ResetCellContent. That call returns early until Achievement is non-null, and once it is
        /// non-null it needs the widgets that Build created.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return mAchievementSecret;
            }
            set
            {
                mAchievementSecret = value;
                ResetCellContent();
            }
        }
        
        public AchievementInfo Achievement
        {
            get
            {
                return mAchievementInfo;
            }
            set
            {
                mAchievementInfo = value;
                ResetCellContent();
            }
        }
        
        public bool IsUnlocked
        {
            get
            {
                return mAchievementComplete;
            }
            set
            {
                mAchievementComplete = value;
                ResetCellContent();
            }
        }
        
        /// <summary>
        /// ResetCellContent clamps the stored value into 0..TargetCount whenever an achievement is
        /// assigned, so the getter can return a different number than the one set.
        /// </summary>
        public int Progress
        {
            get
            {
                return mAchievementProgress;
            }
            set
            {
                mAchievementProgress = value;
                ResetCellContent();
            }
        }
        
        public DateTime UnlockDate
        {
            get
            {
                return mAchievementCompleteTime;
            }
            set
            {
                mAchievementCompleteTime = value;
                ResetCellContent();
            }
        }
        
        public int ClaimCount
        {
            get
            {
                return mAchievementDonateBonus;
            }
            set
            {
                mAchievementDonateBonus = value;
                ResetCellContent();
            }
        }
        
        /// <summary>
        /// Creates all child widgets once, in the item's local space: the origin is the top-left
        /// corner and the row extends right and down, with y going negative.
        /// </summary>
        public override void Build()
        {
            SetClipping(true);
            // Example before scaling: 20 + 114 + 10 = 144, so text starts 144 units right of the
            // left edge, past the ItemHeight-wide icon area and the border.
            mTextOffset = CellBorderWidth + ItemHeight + IconSpriteWidthHeight;
            
            mCollider = gameObject.AddComponent<BoxCollider>();
            // The collider covers the whole row plus 10 scaled units of height. It is centered at
            // (width/2, -height/2) because the row extends right and down from its origin.
            mCollider.size = new Vector3(ItemWidth, ItemHeight + DpiScale.Scale(10), 1);
            mCollider.center = new Vector3(ItemWidth / 2f, -ItemHeight / 2f, 0);
            
            mBackgroundSprite = NGUITools.AddSprite(gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowBegeBack());
            mBackgroundSprite.pivot = UIWidget.Pivot.TopLeft;
            mBackgroundSprite.transform.localPosition = Vector3.zero;
            mBackgroundSprite.width = ItemWidth;
            mBackgroundSprite.height = ItemHeight;
            mBackgroundSprite.depth = 0;
            
            mIconSprite = NGUITools.AddWidget<ChamferedSprite>(gameObject);
            mIconSprite.type = UISprite.Type.Simple;
            mIconSprite.pivot = UIWidget.Pivot.Center;
            mIconSprite.atlas = MenuSprites.MenuAtlas();
            mIconSprite.spriteName = MenuSprites.MiniButtonAchievements;
            mIconSprite.depth = 3;
            // Centers the icon in a square of side ItemHeight, inset by the border: (77, -57)
            // before scaling.
            mIconSprite.transform.localPosition = new Vector3(ItemHeight / 2 + CellBorderWidth, -ItemHeight / 2, 0);
            mIconSprite.MakePixelPerfect();
            
            mTitleLabel = WidgetFactory.CreateWrappedLabel(gameObject);
            Fonts.ApplyTo(mTitleLabel, Fonts.GetMediumFont());
            mTitleLabel.pivot = UIWidget.Pivot.TopLeft;
            mTitleLabel.color = Colors.Maroon();
            mTitleLabel.effectStyle = UILabel.Effect.None;
            // Non-empty placeholder text; the description position below is computed from this
            // label's printed height.
            mTitleLabel.text = " ";
            mTitleLabel.transform.localPosition = new Vector3(mTextOffset, -CellBorderWidth, 0);
            mTitleLabel.depth = 1;
            mTitleLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            mTitleLabel.MakePixelPerfect();
            
            mCompletedDateLabel = WidgetFactory.CreateWrappedLabel(gameObject);
            Fonts.ApplyTo(mCompletedDateLabel, Fonts.GetMediumFont());
            mCompletedDateLabel.pivot = UIWidget.Pivot.TopRight;
            mCompletedDateLabel.color = Colors.Maroon();
            mCompletedDateLabel.effectStyle = UILabel.Effect.None;
            mCompletedDateLabel.transform.localPosition = new Vector3(ItemWidth - CellBorderWidth, -CellBorderWidth, 0);
            mCompletedDateLabel.depth = 1;
            mCompletedDateLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            mCompletedDateLabel.MakePixelPerfect();
            
            mDonateBonusRewardIcon = NGUITools.AddSprite(gameObject, CommonSprites.CommonAtlas(), CommonSprites.PayBigDonateIcon());
            mDonateBonusRewardIcon.width = DpiScale.Scale(40);
            mDonateBonusRewardIcon.height = DpiScale.Scale(34);
            mDonateBonusRewardIcon.pivot = UIWidget.Pivot.TopRight;
            mDonateBonusRewardIcon.transform.localPosition = new Vector3(ItemWidth - CellBorderWidth, -CellBorderWidth + DpiScale.Scale(6), 0);
            
            mDonateBonusLabel = WidgetFactory.CreateWrappedLabel(gameObject);
            Fonts.ApplyTo(mDonateBonusLabel, Fonts.GetMediumFont());
            mDonateBonusLabel.pivot = UIWidget.Pivot.TopRight;
            mDonateBonusLabel.color = Colors.Maroon();
            mDonateBonusLabel.effectStyle = UILabel.Effect.None;
            // Places the count just left of the reward icon, 2 scaled units apart. It sits 6 units
            // lower to cancel the icon's upward nudge.
            mDonateBonusLabel.transform.localPosition = mDonateBonusRewardIcon.transform.localPosition + new Vector3(-mDonateBonusRewardIcon.width - DpiScale.Scale(2), -DpiScale.Scale(6), 0);
            mDonateBonusLabel.depth = 1;
            mDonateBonusLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            mDonateBonusLabel.MakePixelPerfect();
            
            mDescriptionLabel = WidgetFactory.CreateWrappedLabel(gameObject);
            Fonts.ApplyTo(mDescriptionLabel, Fonts.GetSmallFont);
            mDescriptionLabel.pivot = UIWidget.Pivot.TopLeft;
            mDescriptionLabel.color = Colors.Maroon();
            mDescriptionLabel.effectStyle = UILabel.Effect.None;
            // The description starts one border below the title's printed bottom; ResetCellContent
            // recomputes this after the title text changes.
            mDescriptionLabel.transform.localPosition = new Vector3(mTextOffset, mTitleLabel.transform.localPosition.y - CellBorderWidth - WidgetFactory.GetPrintedHeight(mTitleLabel), 0);
            mDescriptionLabel.depth = 1;
            // Fills the text column up to the right border: 600 - 144 - 20 = 436 before scaling.
            mDescriptionLabel.width = ItemWidth - mTextOffset - CellBorderWidth;
            mDescriptionLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            
            mProgressLabel = WidgetFactory.CreateWrappedLabel(gameObject);
            Fonts.ApplyTo(mProgressLabel, Fonts.GetMediumFont());
            mProgressLabel.pivot = UIWidget.Pivot.BottomRight;
            mProgressLabel.color = Colors.Maroon();
            mProgressLabel.effectStyle = UILabel.Effect.None;
            // The bottom-right pivot anchors the progress text to the lower-right corner, inset by
            // the border plus 5 scaled units.
            mProgressLabel.transform.localPosition = new Vector3(ItemWidth - CellBorderWidth, -ItemHeight + CellBorderWidth - DpiScale.Scale(5), 0);
            mProgressLabel.depth = 1;
            mProgressLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            mProgressLabel.MakePixelPerfect();
            
            mRewardButton = PaddedLabel.GetButton(gameObject, CommonSprites.CommonAtlas(), CommonSprites.ButtonRedText(), "");
            mRewardButton.GetLabel().overflowMethod = UILabel.Overflow.ResizeFreely;
            mRewardButton.SetFont(Fonts.GetMediumFont());
            mRewardButton.GetLabel().color = Colors.Yellow;
            mRewardButton.SetBackground(CommonSprites.CommonAtlas(), CommonSprites.PayBigDonateIcon());
            mRewardButton.SetHeight(DpiScale.Scale(50));
            // Same width as the description, because the button takes the description's slot and
            // ResetCellContent shows only one of the two.
            mRewardButton.SetWidth(ItemWidth - mTextOffset - CellBorderWidth);
            mRewardButton.GetLabel().effectStyle = UILabel.Effect.Shadow;
            mRewardButton.GetLabel().effectDistance = DpiScale.Scale(new Vector2(0f, 3f));
            mRewardButton.GetLabel().OutlineOffset = DpiScale.Scale(Vector2.one);
            mRewardButton.SetPadding(DpiScale.Scale(new Vector4(0f, 15f, 0f, 10f)));
            mRewardButton.OffsetDepth(4);
            ((ComponentBase<PaddedLabel>)mRewardButton).AddClickHandler(new Action<PaddedLabel>(OnRewardButtonClick));
            // Shifted half the button width right and half its height down (less 10 scaled units)
            // from where the description begins. It reads the description position set above, so
            // this line must follow it.
            mRewardButton.SetLocalPosition(mDescriptionLabel.transform.localPosition + new Vector3(mRewardButton.GetWidth() / 2f, -mRewardButton.GetHeight() / 2f + DpiScale.Scale(10), 0));
            mRewardButton.GetBackgroundSprite().MakePixelPerfect();
        }
        
        private void OnRewardButtonClick(PaddedLabel button)
        {
            onCellClick(this);
        }
        
        /// <summary>
        /// Resets every widget from the current fields and is called by each property setter. It
        /// does nothing until an achievement is assigned.
        /// </summary>
        private void ResetCellContent()
        {
            if (mAchievementInfo == null)
            {
                return;
            }
            
            // Clamps progress into 0..TargetCount and writes it back. For example, with
            // TargetCount 10 a progress of 12 shows 10/10, and -3 shows 0/10.
            if (mAchievementProgress < 0)
            {
                mAchievementProgress = 0;
            }
            if (mAchievementProgress > mAchievementInfo.TargetCount)
            {
                mAchievementProgress = mAchievementInfo.TargetCount;
            }
            
            mDonateBonusLabel.text = mAchievementInfo.DonateReward + "";
            
            // Locked achievements draw from a grayscale variant of the icon atlas.
            mIconSprite.atlas = (mAchievementComplete ? LockIcons.Atlas : AtlasVariants.GetGrayscale(LockIcons.Atlas));
            // A hidden achievement that is still locked shows the generic achievement sprite and
            // placeholder strings instead of its own icon and text.
            mIconSprite.spriteName = (!IsUnlocked && IsHidden ? LockIcons.AchievementButton : (mAchievementComplete ? mAchievementInfo.IconUnlocked : mAchievementInfo.IconLocked));
            mIconSprite.MakePixelPerfect();
            
            mTitleLabel.color = (mAchievementComplete ? Colors.Maroon() : Colors.Gray);
            mTitleLabel.text = (!IsUnlocked && IsHidden ? LocalizedStrings.AchievementsSecretTitleText() : LocalizationManager.Translate(mAchievementInfo.GetNameKey()));
            // Processing the title here updates its printed size, which the description position
            // computed further down depends on.
            mTitleLabel.ProcessText(false);
            mDescriptionLabel.color = (mAchievementComplete ? Colors.Maroon() : Colors.Gray);
            mDescriptionLabel.text = (!IsUnlocked && IsHidden ? LocalizedStrings.AchievementsSecretDescriptionText() : LocalizationManager.Translate(mAchievementInfo.GetDescriptionKey()));
            
            // For integers these two conditions never overlap: a positive ClaimCount shows the
            // claim button, and zero or a negative value shows the description.
            NGUITools.SetActive(mRewardButton.gameObject, mAchievementDonateBonus > 0);
            NGUITools.SetActive(mDescriptionLabel.gameObject, mAchievementDonateBonus < 1);
            mRewardButton.SetText(LocalizedStrings.AchievementsRewardButtonText("" + mAchievementDonateBonus));
            // Places the button's icon background to the right of the centered label text. For a
            // label printed 200 wide, x = 100 + 20 + 10 = 130 before scaling.
            mRewardButton.GetBackgroundSprite().transform.localPosition = new Vector3(mRewardButton.GetLabel().printedSize.x / 2f + DpiScale.Scale(20) + DpiScale.Scale(10), 0);
            mRewardButton.GetBackgroundSprite().width = DpiScale.Scale(40);
            mRewardButton.GetBackgroundSprite().height = DpiScale.Scale(34);
            
            mProgressLabel.color = (mAchievementComplete ? Colors.Maroon() : Colors.Gray);
            mProgressLabel.text = mAchievementProgress + "/" + mAchievementInfo.TargetCount;
            mCompletedDateLabel.color = (mAchievementComplete ? Colors.Maroon() : Colors.Gray);
            // ToShortDateString formats with the current culture's short date pattern.
            mCompletedDateLabel.text = mAchievementCompleteTime.ToShortDateString();
            
            mDescriptionLabel.transform.localPosition = new Vector3(mTextOffset, mTitleLabel.transform.localPosition.y - CellBorderWidth - WidgetFactory.GetPrintedHeight(mTitleLabel));
            
            // Achievements with a TargetCount of 1 or less hide the progress counter. The date
            // shows only once the achievement is complete, and the donate reward only while it is
            // incomplete with a positive reward.
            NGUITools.SetActive(mProgressLabel.gameObject, mAchievementInfo.TargetCount > 1);
            NGUITools.SetActive(mCompletedDateLabel.gameObject, mAchievementComplete);
            NGUITools.SetActive(mDonateBonusLabel.gameObject, !mAchievementComplete && Achievement.DonateReward > 0);
            NGUITools.SetActive(mDonateBonusRewardIcon.gameObject, !mAchievementComplete && Achievement.DonateReward > 0);
        }
        
        /// <summary>
        /// No-op seed for onCellClick.
        /// </summary>
        private static void OnCellClick(AchievementItem cell) {}
    }
}
