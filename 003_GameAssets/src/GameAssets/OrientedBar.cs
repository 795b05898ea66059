/*
 * Shows one arrow sprite that points right, left, up or down by rotating it, with a box collider
 * that matches its on-screen footprint. Width and height are read and set in screen terms. For Top
 * and Bottom the sprite is turned a quarter turn, so its own height becomes the horizontal extent
 * and its width the vertical one. Changing orientation rotates the sprite, restores its atlas size
 * and resizes the collider. Build must run before any accessor, because it creates the sprite and
 * the collider.
 */
using UnityEngine;

namespace GameAssets {
    public class OrientedBar : ComponentBase<OrientedBar> {
        public enum Direction { Right, Left, Top, Bottom };
        private UISprite arrowSprite;
        private BoxCollider mBoxCollider;
        private Direction mDirection;

        /// <summary>
        /// For Top or Bottom, the rotated sprite's height lies along the screen x axis, so it is
        /// returned as the width. For example, a 40×20 arrow pointing up reports a width of 20.
        /// </summary>
        public override int GetWidth() {
            if (mDirection == Direction.Left|| mDirection==Direction.Right) {
                return arrowSprite.width;
            }
            return arrowSprite.height;
        }

        public override void SetWidth(int value) {
            if (mDirection == Direction.Left || mDirection == Direction.Right) {
                arrowSprite.width = value;
            }
            else {
                arrowSprite.height = value;
            }
        }

        public override int GetHeight() {
            if (mDirection == Direction.Left || mDirection == Direction.Right) {
                return arrowSprite.height;
            }
            return arrowSprite.width;
        }

        public override void SetHeight(int value) {
            if (mDirection == Direction.Left || mDirection == Direction.Right) {
                arrowSprite.height = value;
            }
            else {
                arrowSprite.width = value;
            }
        }

        public Direction GetOrientation() {
            return mDirection;
        }

        /// <summary>
        /// Only a real change calls UpdateView. UpdateView resets the sprite to its pixel-perfect
        /// size, so any width or height set earlier is replaced.
        /// </summary>
        public void SetOrientation(Direction value) {
            if (mDirection!=value) {
                mDirection = value;
                UpdateView();
            }
        }

        public bool GetColliderEnabled() {
            return mBoxCollider.enabled;
        }

        public void SetColliderEnabled(bool value) {
            mBoxCollider.enabled = value;
        }

        public override void Build() {
            // The direction is set here without SetOrientation, because the sprite does not exist
            // yet. Right matches the zero rotation that UpdateView then applies.
            mDirection = Direction.Right;
            arrowSprite = NGUITools.AddWidget<UISprite>(this.gameObject);
            arrowSprite.type = UISprite.Type.Simple;
            arrowSprite.atlas = CommonSprites.CommonAtlas();
            arrowSprite.spriteName = CommonSprites.MiniButtonNextIcon;
            arrowSprite.pivot = UIWidget.Pivot.Center;
            arrowSprite.depth = 0;
            arrowSprite.MakePixelPerfect();

            // The collider is created before UpdateView, which sizes it from the sprite.
            mBoxCollider = this.gameObject.AddComponent<BoxCollider>();
            UpdateView();
            ApplyDepth();
        }

        public override void ApplyDepth() {
            base.ApplyDepth();
            arrowSprite.depth = base.GetDepth();
        }

        /// <summary>
        /// Z rotation in degrees (counterclockwise, y up): Right 0, Top 90, Left 180, Bottom 270.
        /// </summary>
        private float rotation {
            get {
                switch (mDirection) {
                    case Direction.Left: return 180f;
                    case Direction.Bottom: return 270f;
                    case Direction.Top: return 90f;
                    default: return 0f;
                }
            }
        }

        private void UpdateView() {
            arrowSprite.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
            arrowSprite.MakePixelPerfect();
            // The collider uses the screen-space width and height, so it covers the arrow after
            // rotation.
            mBoxCollider.size = new Vector3(GetWidth(), GetHeight(), 1);
        }
    }
}
