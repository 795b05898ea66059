/*
 * Builds a horizontal slider from a sliced track, a FilledLine fill and a draggable handle.
 * Progress is a fraction of the width: the handle's x is width × progress and the fill amount
 * equals progress. Dragging turns the handle's new x back into progress and raises ValueChanged;
 * setting Progress from code does not raise it. When Interactive is false, drags are ignored and
 * all three widgets switch to grayscale atlas variants. Build must run before Width or Progress is
 * set, since both touch the widgets.
 */
using System;
using UnityEngine;
using GameAssets;
using Game;

namespace MeshGeneration
{
    /// <summary>
    /// Радактируемая полоса прогресса
    /// </summary>
    public class ProgressSlider : ComponentBase<ProgressSlider>
    {
        /// <summary>
        /// Фон
        /// </summary>
        private UISprite background;
        /// <summary>
        /// Режим редактирования
        /// </summary>
        private bool interactive = true;
        /// <summary>
        /// Ширина полосы
        /// </summary>
        private int width = DpiScale.Scale(200);
        /// <summary>
        /// Текущее значение
        /// </summary>
        private float progress = 0;
        /// <summary>
        /// Полоса прогресса
        /// </summary>
        private FilledLine progressLine;
        /// <summary>
        /// Перетаскиваемая кнопка для изменения прогресса
        /// </summary>
        private UISprite handle;

        /// <summary>
        /// Raised only from a drag, with the new fraction from 0 to 1.
        /// </summary>
        public event Action<float> ValueChanged;

        public float Progress
        {
            get
            {
                return this.progress;
            }
            set
            {
                // The value is not clamped here. Values outside 0..1 place the handle beyond the
                // track's ends.
                this.progress = value;
                this.UpdateHandle();
            }
        }

        #region Получение и установка размеров

        /// <summary>
        /// Only the track and the fill are resized. The handle moves to match only on the next
        /// Progress set or drag.
        /// </summary>
        public override int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
                this.background.width = this.width;
                this.progressLine.width = this.width;
            }
        }
        #endregion

        public override void Build()
        {
            this.background = NGUITools.AddChild<UISprite>(gameObject);
            this.background.pivot = UIWidget.Pivot.Left;
            this.background.atlas = CommonSprites.CommonAtlas();
            this.background.spriteName = CommonSprites.ScrollBarEmpty();
            this.background.MakePixelPerfect();
            this.background.type = UISprite.Type.Sliced;
            // Height is taken from the atlas sprite after switching to Sliced, so the width can
            // stretch while the height stays native.
            this.background.height = this.background.GetAtlasSprite().height;
            this.background.transform.localPosition = Vector3.zero;

            this.progressLine = NGUITools.AddChild<FilledLine>(this.gameObject);
            this.progressLine.atlas = CommonSprites.CommonAtlas();
            this.progressLine.spriteName = CommonSprites.ScrollBarSlider();
            this.progressLine.pivot = UIWidget.Pivot.Left;
            this.progressLine.MakePixelPerfect();
            this.progressLine.type = UISprite.Type.Sliced;
            this.progressLine.height = this.progressLine.GetAtlasSprite().height;
            this.progressLine.transform.localPosition = Vector3.zero;

            this.handle = NGUITools.AddChild<UISprite>(this.gameObject);
            this.handle.atlas = CommonSprites.CommonAtlas();
            this.handle.spriteName = CommonSprites.SliderIcon;
            this.handle.pivot = UIWidget.Pivot.Center;
            this.handle.MakePixelPerfect();
            this.handle.transform.localPosition = Vector3.zero;

            // The handle gets a square hit area of 114 scaled units, independent of its sprite
            // size, so drags are caught around it.
            var dragZone = this.handle.gameObject.AddComponent<BoxCollider>();
            dragZone.size = new Vector3(DpiScale.Scale(114), DpiScale.Scale(114), 0);

            var dragEvents = UIEventListener.Get(this.handle.gameObject);
            dragEvents.onDrag += this.OnHandleDrag;

            // Interactive starts true, so this first UpdateAtlases call keeps the normal,
            // non-grayscale atlas.
            this.ApplyDepth();
            this.UpdateAtlases();
        }

        public override void ApplyDepth()
        {
            base.ApplyDepth();

            // The track, fill and handle are layered bottom to top above the base depth.
            this.background.depth = this.GetDepth() + 1;
            this.progressLine.depth = this.GetDepth() + 2;
            this.handle.depth = this.GetDepth() + 3;
        }

        private void UpdateHandle()
        {
            // Example: width 200 and progress 0.25 place the handle at x=50 and fill a quarter of
            // the line.
            this.handle.transform.localPosition = new Vector3(this.width * this.progress, 0);
            this.progressLine.fillAmount = this.progress;
        }

        /// <summary>
        /// Изменение положения положения пульта
        /// </summary>
        /// <param name="handleObject">Ссылка на ручку пульта</param>
        /// <param name="delta">Дистанция травсеры</param>
        private void OnHandleDrag(GameObject handleObject, Vector2 delta)
        {
            if (this.interactive)
            {
                // The new position is the handle's current x plus the drag delta, rounded and
                // clamped to 0..width. Example: x=150, delta 70, width 200 gives 220, clamped to
                // 200, so progress is 1.
                int position = Mathf.Clamp(
                    Mathf.RoundToInt(this.handle.transform.localPosition.x + delta.x),
                    0,
                    this.width
                );

                // The cast makes this float division, so the result is a fraction rather than 0 or
                // 1.
                this.progress = (float) position/this.width;
                this.UpdateHandle();
                if (this.ValueChanged != null)
                {
                    this.ValueChanged(this.progress);
                }
            }
        }

        private void UpdateAtlases()
        {
            // The grayscale variant is chosen when the slider is not interactive.
            this.background.atlas = AtlasVariants.GetGrayscaleIf(CommonSprites.CommonAtlas(), !this.interactive);
            this.progressLine.atlas = AtlasVariants.GetGrayscaleIf(CommonSprites.CommonAtlas(), !this.interactive);
            this.handle.atlas = AtlasVariants.GetGrayscaleIf(CommonSprites.CommonAtlas(), !this.interactive);
        }

        public bool Interactive
        {
            get
            {
                return this.interactive;
            }
            set
            {
                // Atlases are swapped only when the value actually changes.
                if (this.interactive != value)
                {
                    this.interactive = value;
                    this.UpdateAtlases();
                }
            }
        }
    }
}
