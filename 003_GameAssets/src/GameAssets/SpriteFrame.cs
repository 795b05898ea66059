/*
 * Shows a main sprite that switches among normal, pressed and disabled images, optionally over a
 * backdrop sprite, with a box collider over the whole node. SetSprites creates the sprites and the
 * collider on first use. It must run before any size, depth or state accessor that reads them. The
 * size comes from the backdrop when there is one and from the main sprite otherwise. Every resize
 * recenters both sprites and the collider, so the node's origin stays at the top-left corner.
 */
using UnityEngine;

namespace GameAssets {
    public class SpriteFrame : ComponentBase<SpriteFrame> {
        UISprite mBackdrop;
        UISprite mMainSprite;
        BoxCollider mBoxCollider;
        string mMainSpriteName;
        string mMainSpritePressedName;
        string mMainSpriteDisabledName;

        private bool mIsEnabled = true;
        bool mIsSelected = false;

        /// <summary>
        /// The backdrop is created only on the first call. Later calls keep the existing backdrop
        /// and ignore the backdrop arguments.
        /// </summary>
        public SpriteFrame SetSprites(UIAtlas backdropAtlas, string backdropSpriteName,UIAtlas atlas, string name,string pressedName,string disabledName = null) {
            if (mBackdrop==null) {
                mBackdrop = NGUITools.AddSprite(gameObject, backdropAtlas, backdropSpriteName);
                mBackdrop.pivot = UIWidget.Pivot.Center;
                mBackdrop.MakePixelPerfect();
            }
            return SetSprites(atlas,name, pressedName,disabledName);
        }

        public UISprite GetMainSprite() {
            return mMainSprite;
        }

        /// <summary>
        /// The names are stored on every call, but the atlas is used only when the main sprite is
        /// first created. After that, UpdateNode changes only the sprite name.
        /// </summary>
        public SpriteFrame SetSprites(UIAtlas atlas, string name, string pressedName, string disabledName = null) {
            mMainSpriteName = name;
            mMainSpritePressedName = pressedName;
            mMainSpriteDisabledName = disabledName;
            if (mMainSprite == null) {
                mMainSprite = NGUITools.AddSprite(gameObject, atlas, name);
                mMainSprite.pivot = UIWidget.Pivot.Center;
                mMainSprite.transform.localPosition = Vector3.zero;
                mMainSprite.MakePixelPerfect();
            }
            if (mBoxCollider==null) {
                mBoxCollider = gameObject.AddComponent<BoxCollider>();
            }
            ResetPosition();
            UpdateNode();
            ApplyDepth();
            return this;
        }
        
        //refresh size and center point
        private void ResetPosition() {
            // For example, an 80×60 frame centers the sprites and collider at (40, -30), to the
            // right of and below the origin.
            Vector3 centerPos = new Vector3(GetWidth() * 0.5f, -GetHeight() * 0.5f);
            if (mBackdrop!=null) {
                mBackdrop.transform.localPosition = centerPos;
            }
            mMainSprite.transform.localPosition = centerPos;
            mBoxCollider.size = new Vector3(GetWidth(), GetHeight(),0);
            mBoxCollider.center = centerPos;
        }

        public override void ApplyDepth() {
            base.ApplyDepth();
            if (mBackdrop!=null) {
                mBackdrop.depth = base.GetDepth();
            }
            if (mMainSprite != null) {
                mMainSprite.depth = base.GetDepth()+1;
            }
        }

        /// <summary>
        /// Hides the base GetDepth and returns the main sprite's depth, which after ApplyDepth is
        /// the base depth plus one.
        /// </summary>
        public new int GetDepth() {
            return mMainSprite.depth;
        }

        public void SetDepth(int value) {
            mMainSprite.depth = value;
        }

        public override int GetWidth() {
            return mBackdrop != null ? mBackdrop.width: mMainSprite.width;
        }

        /// <summary>
        /// With a backdrop, only the backdrop is resized. The main sprite keeps its own size and is
        /// recentered on the backdrop.
        /// </summary>
        public override void SetWidth(int value) {
            if (mBackdrop != null) {
                mBackdrop.width = value;
            }
            else {
                mMainSprite.width = value;
            }
            ResetPosition();
        }

        public override int GetHeight() {
            return mBackdrop != null ? mBackdrop.height : mMainSprite.height;
        }

        public override void SetHeight(int value) {
            if (mBackdrop != null) {
                mBackdrop.height = value;
            }
            else {
                mMainSprite.height = value;
            }
            ResetPosition();
        }

        public bool GetIsEnabled() {
            return mIsEnabled;
        }

        public void SetIsEnabled(bool value) {
            if (mIsEnabled!=value) {
                mIsEnabled = value;
                UpdateNode();
            }
        }

        public bool GetIsSelected() {
            return mIsSelected;
        }

        public void SetIsSelected(bool value) {
            if (mIsSelected!=value) {
                mIsSelected = value;
                UpdateNode();
            }
        }

        private void UpdateNode() {
            if (mMainSprite!=null) {
                // Selection takes priority: a selected frame shows the pressed image even when it
                // is disabled.
                if (mIsSelected) {
                    mMainSprite.spriteName = mMainSpritePressedName;
                }
                else {
                    mMainSprite.spriteName = mIsEnabled ? mMainSpriteName : mMainSpriteDisabledName;
                }
            }
        }
        /// <summary>
        /// 调试时渲染Collider 边框
        /// </summary>
        protected void OnDrawGizmos() {
            BoxCollider collider = GetComponent<BoxCollider>();
            if (collider != null) {
                // Drawing in the object's local space lets the collider's local center and size be
                // used directly.
                Gizmos.matrix = transform.localToWorldMatrix;
                Gizmos.color = Color.green;
                Gizmos.DrawWireCube(collider.center, collider.size);
            }
        }
    }
}
