using UnityEngine;

namespace GameAssets {
    /// <summary>
    /// Sprite with optional dark backdrop, swapping normal, pressed and disabled sprite names, with
    /// a collider fitted to its size.
    /// </summary>
    public class SpriteFrame : ComponentBase<SpriteFrame> {
        UISprite mBlackBg;
        UISprite mMainNode;
        BoxCollider mBoxCollider;
        string mMainSpriteName;
        string mMainSpritePressName;
        string mMainSpriteDisName;

        private bool canPress = true;
        bool isPressed = false;

        /// <summary>
        /// The backdrop is created only on the first call; later calls keep the first atlas and
        /// name.
        /// </summary>
        public SpriteFrame SetSprites(UIAtlas blackBg, string blackBgName,UIAtlas atlas, string name,string presName,string disName = null) {
            if (mBlackBg==null) {
                mBlackBg = NGUITools.AddSprite(gameObject, blackBg, blackBgName);
                mBlackBg.pivot = UIWidget.Pivot.Center;
                mBlackBg.MakePixelPerfect();
            }
            return SetSprites(atlas,name, presName,disName);
        }

        public UISprite GetMainSprite() {
            return mMainNode;
        }

        /// <summary>
        /// The main sprite node is created once; on later calls only the stored names change, and
        /// UpdateNode applies them.
        /// </summary>
        public SpriteFrame SetSprites(UIAtlas atlas, string name, string presName, string disName = null) {
            mMainSpriteName = name;
            mMainSpritePressName = presName;
            mMainSpriteDisName = disName;
            if (mMainNode == null) {
                mMainNode = NGUITools.AddSprite(gameObject, atlas, name);
                mMainNode.pivot = UIWidget.Pivot.Center;
                mMainNode.transform.localPosition = Vector3.zero;
                mMainNode.MakePixelPerfect();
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
            // Pivots are centered, so children sit at half the size right and down to put the
            // frame's top-left at the origin.
            Vector3 centerPos = new Vector3(GetWidth() * 0.5f, -GetHeight() * 0.5f);
            if (mBlackBg!=null) {
                mBlackBg.transform.localPosition = centerPos;
            }
            mMainNode.transform.localPosition = centerPos;
            mBoxCollider.size = new Vector3(GetWidth(), GetHeight(),0);
            mBoxCollider.center = centerPos;
        }

        public override void ApplyDepth() {
            base.ApplyDepth();
            if (mBlackBg!=null) {
                mBlackBg.depth = base.GetDepth();
            }
            if (mMainNode != null) {
                mMainNode.depth = base.GetDepth()+1;
            }
        }

        /// <summary>
        /// Reads the main sprite depth, which ApplyDepth sets to base depth + 1, not the base depth
        /// itself.
        /// </summary>
        public new int GetDepth() {
            return mMainNode.depth;
        }

        public void SetDepth(int value) {
            mMainNode.depth = value;
        }

        /// <summary>
        /// Size follows the backdrop when it exists, else the main sprite.
        /// </summary>
        public override int GetWidth() {
            return mBlackBg != null ? mBlackBg.width: mMainNode.width;
        }

        public override void SetWidth(int value) {
            if (mBlackBg != null) {
                mBlackBg.width = value;
            }
            else {
                mMainNode.width = value;
            }
            ResetPosition();
        }

        public override int GetHeight() {
            return mBlackBg != null ? mBlackBg.height : mMainNode.height;
        }

        public override void SetHeight(int value) {
            if (mBlackBg != null) {
                mBlackBg.height = value;
            }
            else {
                mMainNode.height = value;
            }
            ResetPosition();
        }

        public bool GetIsEnabled() {
            return canPress;
        }

        public void SetIsEnabled(bool value) {
            if (canPress!=value) {
                canPress = value;
                UpdateNode();
            }
        }

        public bool GetIsSelected() {
            return isPressed;
        }

        public void SetIsSelected(bool value) {
            if (isPressed!=value) {
                isPressed = value;
                UpdateNode();
            }
        }

        /// <summary>
        /// Pressed wins over disabled; a disabled frame with no disabled name gets a null sprite
        /// name.
        /// </summary>
        private void UpdateNode() {
            if (mMainNode!=null) {
                if (isPressed) {
                    mMainNode.spriteName = mMainSpritePressName;
                }
                else {
                    mMainNode.spriteName = canPress ? mMainSpriteName : mMainSpriteDisName;
                }
            }
        }
        /// <summary>
        /// 调试时渲染Collider 边框
        /// </summary>
        protected void OnDrawGizmos() {
            BoxCollider tmp = GetComponent<BoxCollider>();
            if (tmp != null) {
                Gizmos.matrix = transform.localToWorldMatrix;
                Gizmos.color = Color.green;
                Gizmos.DrawWireCube(tmp.center, tmp.size);
            }
        }
    }
}
