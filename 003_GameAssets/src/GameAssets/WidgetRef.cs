/*
 * Refers to either a plain NGUI widget or a nested IDepthable, with helpers that cast the widget
 * and find a value source or BoxCollider, preferring Widget over Layout.
 */
using MeshGeneration;
using UnityEngine;

namespace GameAssets
{
	/// <summary>
	/// Layout widget.
	/// </summary>
    public struct WidgetRef
    {
        public UIWidget Widget;
        public IDepthable Layout;

        public UISprite AsSprite()
        {
            return Widget as UISprite;
        }
        public UILabel AsLabel()
        {
            return Widget as UILabel;
        }
        /// <summary>
        /// A default WidgetRef, as TryGetValue yields for a missing name, has neither and returns
        /// false.
        /// </summary>
        public bool HasTarget()
        {
            return Widget != null || Layout != null;
        }
        public ISpriteLookup GetValueSource()
        {
            ISpriteLookup getter = Widget as ISpriteLookup;
            if (getter != null)
            {
                return getter;
            }
            return Layout;
        }
        public BoxCollider GetCollider()
        {
            GameObject gameObject = null;
            if(Widget != null)
            {
                gameObject = Widget.gameObject;
            }
            else if(Layout != null)
            {
                gameObject = Layout.gameObject;
            }
            return gameObject == null ? 
                null 
                : gameObject.GetComponent<BoxCollider>();
        }
    }
}
