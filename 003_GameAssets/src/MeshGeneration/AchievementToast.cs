/*
 * Shows achievement toasts one at a time near the bottom of the screen. Enqueue appends to a
 * static queue shared by all instances and starts a toast only when no AchievementToast object
 * exists. Show takes the oldest entry, creates the widget under the first bottom-side UIAnchor it
 * finds and starts a chain of tweens. Each tween's completion callback starts the next: fade in,
 * hold, fade out, then destroy the widget and show the next queued entry, so the queue drains
 * without further Enqueue calls.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameAssets;
using App;
using Core;
using Game;

namespace MeshGeneration
{
    public class AchievementToast : ComponentBase<AchievementToast>
    {
        private UISprite mBackgroundSprite;
        private UISprite mIconSprite;
        private UILabel mCurAchievementTitle;
        
        /// <summary>
        /// Pending toasts in arrival order; index 0 is the next to show.
        /// </summary>
        private static readonly List<ToastEntry> Queue = new List<ToastEntry>();
        
        public static void Enqueue(string curTitleName, string curIconSpriteName)
        {
            Queue.Add(new ToastEntry { Text = curTitleName, IconName = curIconSpriteName });
            // While a toast is on screen, the new entry just waits; the fade-out callback picks it
            // up.
            if (FindObjectOfType<AchievementToast>() == null)
            {
                Show();
            }
        }
        
        private static void Show()
        {
            var anchors = FindObjectsOfType<UIAnchor>();
            foreach (var anchor in anchors)
            {
                // Only the first bottom-side anchor is used. If none exists, nothing is shown and
                // the entry stays queued until a later Enqueue calls Show again.
                if (anchor.side == UIAnchor.Side.Bottom)
                {
                    var widget = ComponentBase<AchievementToast>.CreateInOwnPanel(anchor.gameObject);
                    widget.transform.localPosition = new Vector3(0, DpiScale.Scale(124), 0);
                    widget.SetText(Queue[0].Text);
                    widget.SetIcon(Queue[0].IconName);
                    // Starts fully transparent so the toast does not appear before the fade-in
                    // tween's first update.
                    widget.UiPanel.alpha = 0f;
                    NGUITools.SetLayer(widget.gameObject, GameLayers.GetPostPerspectiveUILayer());
                    Queue.RemoveAt(0);
                    
                    // The tween runs from 0 to 1, and OnFadeUpdate copies each value into the
                    // panel alpha.
                    Tween.Prepare(new EmptyGeometryBase(), 1f, 0f, 1f)
                        .SetUserData(widget)
                        .OnUpdate(new Action<Tween>(OnFadeUpdate))
                        .OnComplete(new Action<Tween>(OnFadeInCompleted));
                    break;
                }
            }
        }
        
        private static void OnFadeOutCompleted(Tween tween)
        {
            var holder = (AchievementToast)tween.UserData;
            if (holder != null)
            {
                Destroy(holder.gameObject);
            }
            // Continues the chain with the next queued entry.
            if (Queue.Count > 0)
            {
                Show();
            }
        }
        
        private static void OnHoldCompleted(Tween tween)
        {
            var holder = (AchievementToast)tween.UserData;
            Tween.Prepare(new EmptyGeometryBase(), 1f, 1f, 0f)
                .SetUserData(holder)
                .OnUpdate(new Action<Tween>(OnFadeUpdate))
                .OnComplete(new Action<Tween>(OnFadeOutCompleted));
        }
        
        private static void OnFadeInCompleted(Tween tween)
        {
            var holder = (AchievementToast)tween.UserData;
            // Hold step: this tween has no update handler, so alpha stays at 1 while it runs,
            // before the fade-out starts.
            Tween.Prepare(new EmptyGeometryBase(), 2f, 0f, 1f)
                .SetUserData(holder)
                .OnComplete(new Action<Tween>(OnHoldCompleted));
        }
        
        private static void OnFadeUpdate(Tween tween)
        {
            var holder = (AchievementToast)tween.UserData;
            holder.UiPanel.alpha = tween.CurrentValue;
        }
        
        public void SetText(string curTitleName)
        {
            mCurAchievementTitle.text = LocalizedStrings.AchievementsPopupText(curTitleName + "");
        }
        
        /// <summary>
        /// The icon takes the new sprite's native size, so the icon and title are repositioned from
        /// it. Example before scaling: a 456-wide background and an 80-wide icon give icon x = -228
        /// + 10 + 40 = -178, title center x = 40 and title width 456 - 30 - 80 = 346, leaving the
        /// title 5 units right of the icon.
        /// </summary>
        public void SetIcon(string curIconSpriteName)
        {
            mIconSprite.spriteName = curIconSpriteName;
            mIconSprite.MakePixelPerfect();
            mIconSprite.transform.localPosition = new Vector3(-mBackgroundSprite.width / 2f + DpiScale.Scale(10) + mIconSprite.width / 2f, -mBackgroundSprite.height / 2f, 0);
            mIconSprite.MakePixelPerfect();
            mCurAchievementTitle.transform.localPosition = new Vector3(mIconSprite.width / 2f, -mBackgroundSprite.height / 2f, 0);
            mCurAchievementTitle.overflowMethod = UILabel.Overflow.ResizeHeight;
            mCurAchievementTitle.width = mBackgroundSprite.width - DpiScale.Scale(30) - mIconSprite.width;
        }
        
        public override void Build()
        {
            SetDepth(1000000);
            
            mBackgroundSprite = NGUITools.AddWidget<UISprite>(gameObject);
            mBackgroundSprite.type = UISprite.Type.Sliced;
            // Top pivot: the background hangs below the widget origin, so y = -height/2 is its
            // vertical center, which the icon and title use.
            mBackgroundSprite.pivot = UIWidget.Pivot.Top;
            mBackgroundSprite.atlas = CommonSprites.CommonAtlas();
            mBackgroundSprite.spriteName = CommonSprites.WindowBegeBack();
            mBackgroundSprite.depth = 0;
            mBackgroundSprite.width = DpiScale.Scale(456);
            mBackgroundSprite.height = DpiScale.Scale(114);
            mBackgroundSprite.transform.localPosition = Vector3.zero;
            mBackgroundSprite.MakePixelPerfect();
            
            mIconSprite = NGUITools.AddWidget<UISprite>(gameObject);
            mIconSprite.type = UISprite.Type.Simple;
            mIconSprite.pivot = UIWidget.Pivot.Center;
            mIconSprite.atlas = LockIcons.Atlas;
            mIconSprite.spriteName = LockIcons.AchievementButton;
            mIconSprite.depth = 1;
            mIconSprite.MakePixelPerfect();
            mIconSprite.transform.localPosition = new Vector3(-mBackgroundSprite.width / 2f + DpiScale.Scale(10) + mIconSprite.width / 2f, -mBackgroundSprite.height / 2f, 0);
            mIconSprite.MakePixelPerfect();
            
            mCurAchievementTitle = WidgetFactory.CreateWrappedLabel(gameObject);
            mCurAchievementTitle.depth = 1;
            Fonts.ApplyTo(mCurAchievementTitle, Fonts.GetMediumFont());
            mCurAchievementTitle.pivot = UIWidget.Pivot.Center;
            mCurAchievementTitle.overflowMethod = UILabel.Overflow.ResizeHeight;
            mCurAchievementTitle.width = mBackgroundSprite.width - DpiScale.Scale(30) - mIconSprite.width;
            mCurAchievementTitle.text = "";
            mCurAchievementTitle.color = Colors.Maroon();
            mCurAchievementTitle.effectStyle = UILabel.Effect.Shadow;
            mCurAchievementTitle.effectColor = Colors.TranslucentMist;
            mCurAchievementTitle.effectDistance = DpiScale.Scale(Vector2.one);
            mCurAchievementTitle.transform.localPosition = new Vector3(mIconSprite.width / 2f, -mBackgroundSprite.height / 2f, 0);
        }
        
        private class ToastEntry
        {
            public string Text;
            public string IconName;
        }
    }
}
