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
    }
}
