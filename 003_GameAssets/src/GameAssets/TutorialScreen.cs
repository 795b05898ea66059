/*
 * Shows a modal, paged tutorial window over the whole screen. Build creates the shade, window
 * chrome, title, arrow buttons, try button and page counter, and registers each under a string key
 * with the named layout. SetState must be called after Build; it fixes both the shown page and the
 * furthest reachable page. Refresh then rebuilds that page's labels and images from the
 * TutorialBook description inside the screen container. The arrows move between Start and that
 * furthest page, and the try button raises Closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App;
using App.Data;
using App.Expressions;
using Game;
using MeshGeneration;
using GameAssets;

namespace GameAssets
{
    /// <summary>
    /// Одно окно обучения
    /// </summary>
    public class TutorialScreen : ComponentBase<TutorialScreen>
    {
        #region Делегаты

        /// <summary>
        /// Raised only by the try button; Close does not raise it.
        /// </summary>
        public event Action<TutorialScreen> Closed;

        #endregion

        /// <summary>
        /// Сбрасывает состояние ввода и закрывает экран
        /// </summary>
        public void Close()
        {
            // Gestures are already turned off in Build, so this keeps them off while the
            // unhandled-touch flag is cleared.
            GestureFlags.Enabled = false;
            GesturesHandler.Instance.IsUnhandledTouch = false;
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Widgets for the page currently shown. Refresh destroys and refills them, and ApplyDepth
        /// reads them.
        /// </summary>
        private readonly List<UILabel> labels = new List<UILabel>();
        private readonly List<UISprite> images = new List<UISprite>();

        public override void Build()
        {
            // The screen width and height are stored as "sw" and "sh" before any widget is
            // registered and before the final Relayout.
            this.SetLayoutName("TutorialScreenWidget");
            this.SetFloatValue("sw", ScreenSize.GetScreenWidth());
            this.SetFloatValue("sh", ScreenSize.GetScreenHeight());
            this.RegisterLayout("self", this);

            this.gameObject.AddComponent<BoxCollider>();

            // The shade has a Top pivot at the origin and is sized to the full screen, so it hangs
            // downward from the root's position.
            this.shade = NGUITools.AddWidget<UISprite>(this.gameObject);
            this.shade.type = UISprite.Type.Sliced;
            this.shade.pivot = UIWidget.Pivot.Top;
            this.shade.atlas = CommonSprites.CommonAtlas();
            this.shade.spriteName = CommonSprites.DarkBackground;
            this.shade.color = Color.black;
            this.shade.transform.localPosition = Vector3.zero;
            this.shade.width = ScreenSize.GetScreenWidth();
            this.shade.height = ScreenSize.GetScreenHeight();
            this.shade.MakePixelPerfect();
            
            this.background = NGUITools.AddSprite(this.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowBegeBack());
            this.RegisterSprite("_bg", this.background);

            // Container that Refresh uses as the parent for each page's labels and images.
            this.screen = ComponentBase<TapTarget>.Create(this.gameObject);
            this.RegisterLayout("_screen", this.screen);
            this.titleBackground = NGUITools.AddSprite(this.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowHeaderBack());
            this.RegisterSprite("_titleBg", this.titleBackground);
            this.titleLabel = WidgetFactory.CreateWrappedLabel(this.gameObject);
            Fonts.ApplyTo(this.titleLabel, Fonts.GetLargeFont());
            LabelExtensions.ApplyShadow(this.titleLabel);
            this.RegisterLabel("_title", this.titleLabel);

            this.tryButton = PaddedLabel.GetButtonInOwnPanel(this.gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.ButtonSelectedBack(), LocalizedStrings.TutorialTryButtonText());
            this.tryButton.AddClickHandler(this.OnTryButton);
            this.RegisterLayout("_tryButton", this.tryButton);

            this.rightButton = WidgetFactory.CreateArrowButton(this.gameObject, false);
            this.rightButton.AddClickHandler(this.OnRightButton);
            this.RegisterLayout("_rightButton", this.rightButton);

            this.leftButton = WidgetFactory.CreateArrowButton(this.gameObject, true);
            this.leftButton.AddClickHandler(this.OnLeftButton);
            this.RegisterLayout("_leftButton", this.leftButton);

            this.stateLabel = WidgetFactory.CreateWrappedLabel(this.gameObject);
            Fonts.ApplyTo(this.stateLabel, Fonts.GetLargeFont());
            this.RegisterLabel("_stateLabel", this.stateLabel);

            GestureFlags.Enabled = false;

            // Depth is set before Relayout, so the layout runs with the final depth.
            this.SetDepth(1000);
            this.Relayout();
        }

        public override void ApplyDepth()
        {
            base.ApplyDepth();
            // The shade stays at the base depth, and page content is drawn 5 above it.
            this.shade.depth = this.GetDepth();
            foreach (UILabel label in this.labels)
                label.depth = this.GetDepth() + 5;
            foreach (UISprite sprite in this.images)
                sprite.depth = this.GetDepth() + 5;
        }

        /// <summary>
        /// Выставляет состояние и перерисовывает экран
        /// </summary>
        /// <param name="state">Состояние обучения</param>
        public void SetState(TutorialState state)
        {
            // The given state becomes the limit: the user can step back to Start but never forward
            // past it.
            this.currentState = state;
            this.maxState = state;
            this.Refresh();
        }

        /// <summary>
        /// Обновляет отображение
        /// </summary>
        private void Refresh()
        {
            /// Получаем описания экрана
            TutorialScreenInfo info = TutorialBook.GetInstance().GetScreen(this.currentState);
                
            // With no description, the method returns early and the previous page, buttons and
            // counter stay as they were.
            if (info == null)
            {
                return;
            }

            /// Устанавливаем заголовок
            this.titleLabel.text = LocalizationManager.Translate(info.Title);
            this.ArrangeWidgets();

            /// Очищаем старые картинки и надписи
            foreach (UILabel oldLabel in this.labels)
            {
                // Unity destroys these at the end of the frame, but the lists are cleared at once,
                // so only the new widgets are tracked.
                Destroy(oldLabel.gameObject);
            }
            this.labels.Clear();

            foreach (UISprite oldSprite in this.images)
            {
                Destroy(oldSprite.gameObject);
            }
            this.images.Clear();

            /// Добавляем надписи
            foreach (TutorialLabel labelInfo in info.Labels)
            {
                UILabel label = WidgetFactory.CreateWrappedLabel(this.screen.gameObject);
                Fonts.ApplyTo(label, Fonts.ForSize(labelInfo.Size));
                label.pivot = UIWidget.Pivot.Top;
                label.overflowMethod = UILabel.Overflow.ResizeHeight;
                label.width = DpiScale.Scale(labelInfo.Width);
                label.text = LocalizationManager.Translate(labelInfo.Text);
                // With a Top pivot, x is the label's centre, so half its width is added to the
                // left edge. Example at scale 1: X=10, Width=200 gives x=110. Y is negated because
                // NGUI's y axis points up.
                label.transform.localPosition = new Vector3(DpiScale.Scale(labelInfo.X) + DpiScale.Scale(labelInfo.Width) / 2, -DpiScale.Scale(labelInfo.Y));
                LabelExtensions.SetDimmed(label, false);

                this.labels.Add(label);
            }

            // добавляем картинки
            foreach (TutorialImage image in info.Images)
            {
                // The atlas is loaded by name under "Atlases/". If it fails to load, that image is
                // skipped without error.
                var atlas = DpiAssets.LoadComponent<UIAtlas>("Atlases/" + image.AtlasName, false);
                if (atlas == null) continue;
                
                UISprite sprite = NGUITools.AddSprite(this.screen.gameObject, atlas, image.SpriteName);
                sprite.pivot = UIWidget.Pivot.TopLeft;
                // With CustomSize set, the scaled size from the description is used; otherwise the
                // sprite's native size is kept.
                if (image.CustomSize)
                {
                    sprite.width = DpiScale.Scale(image.Width);
                    sprite.height = DpiScale.Scale(image.Height);
                }
                else
                {
                    sprite.MakePixelPerfect();
                }
                sprite.transform.localPosition = new Vector3(DpiScale.Scale(image.X), -DpiScale.Scale(image.Y));

                this.images.Add(sprite);
            }

            // включаем/выключаем кнопочки переключения
            NGUITools.SetActive(this.leftButton.gameObject, TutorialStateExtensions.ToIndex(this.currentState) > TutorialStateExtensions.ToIndex(TutorialState.Start));
            NGUITools.SetActive(this.rightButton.gameObject, TutorialStateExtensions.ToIndex(this.currentState) < TutorialStateExtensions.ToIndex(this.maxState));
            NGUITools.SetActive(this.tryButton.gameObject, this.currentState == this.maxState);

            // обновляем метку статуса
            this.stateLabel.text = (TutorialStateExtensions.ToIndex(this.currentState) + 1) + " / " + (TutorialStateExtensions.ToIndex(TutorialState.Done) + 1);
               
            // Called last so the widgets just created get the +5 depth.
            this.ApplyDepth();
        }

        #region Обработка кнопок
        private void OnRightButton(PaddedLabel button)
        {
            if (TutorialStateExtensions.ToIndex(this.currentState) < TutorialStateExtensions.ToIndex(this.maxState))
            {
                this.currentState = TutorialStateExtensions.ToState(TutorialStateExtensions.ToIndex(this.currentState) + 1);
                this.Refresh();
            }
        }

        private void OnLeftButton(PaddedLabel button)
        {
            if (TutorialStateExtensions.ToIndex(this.currentState) > TutorialStateExtensions.ToIndex(TutorialState.Start))
            {
                this.currentState = TutorialStateExtensions.ToState(TutorialStateExtensions.ToIndex(this.currentState) - 1);
                this.Refresh();
            }
        }

        private void OnTryButton(PaddedLabel button)
        {
            // The null check avoids an exception when nobody has subscribed.
            if (this.Closed != null)
            {
                this.Closed(this);
            }
        }
        #endregion

        #region Элементы управления
        private UISprite background;
        private TapTarget screen;
        private UISprite titleBackground;
        private UILabel titleLabel;
        private PaddedLabel tryButton;
        private PaddedLabel rightButton;
        private PaddedLabel leftButton;
        private UILabel stateLabel;
        private UISprite shade;
        #endregion

        #region Состояние
        /// <summary>
        /// currentState is the page shown. maxState is the furthest page the arrows may reach, and
        /// it changes only in SetState.
        /// </summary>
        private TutorialState currentState;
        private TutorialState maxState;
        #endregion
    }
}
