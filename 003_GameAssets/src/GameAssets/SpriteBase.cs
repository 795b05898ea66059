using UnityEngine;

namespace GameAssets
{
    /// <summary>
    /// The shared UISprite base for the custom mesh sprites, which override OnFill.
    /// </summary>
    public abstract class SpriteBase : UISprite
    {
        protected SpriteBase()
        {
        }

        /// <summary>
        /// Sets mOuterUV and mInnerUV to the current sprite's outer and inner (inside the border)
        /// rectangles in texture coordinates, and gives the texture they refer to.
        /// </summary>
        protected void GetTexture(out Texture tex)
        {
            UpdateUVs();
            tex = mainTexture;
        }
    }
}
