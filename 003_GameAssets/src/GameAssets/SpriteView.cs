using UnityEngine;
using MeshGeneration;

namespace GameAssets
{
    /// <summary>
    /// Вигет одного экрана обучения
    /// </summary>
    public class SpriteView : ComponentBase<SpriteView>
    {
        /// <summary>
        /// Абстрактный вигет, содержащий внутри себя все картинки и надписи экрана обучения
        /// </summary>
        private UISprite sprite;

        public string SpriteName
        {
            get
            {
                return this.sprite.spriteName;
            }
            set
            {
                // Build must run first; the sprite is resized to the new sprite's native size.
                this.sprite.spriteName = value;
                this.sprite.MakePixelPerfect();
            }
        }

        public override void Build()
        {
            this.sprite = NGUITools.AddWidget<UISprite>(this.gameObject);
            // Bottom pivot anchors the sprite's bottom centre at the origin, so it grows upward
            // when SpriteName changes its size.
            this.sprite.pivot = UIWidget.Pivot.Bottom;
            this.sprite.transform.localPosition = Vector3.zero;
            this.sprite.atlas = EmoticonSprites.EmoticonAtlas;
        }
    }
}
