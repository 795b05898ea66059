/*
 * Looks up Unity layer indices by name through LayerMask.NameToLayer, with one static method per
 * layer. Nothing is cached, so every call looks the name up again. A name missing from the
 * project's layer settings gives -1. Callers should check for that before they assign the result
 * to a GameObject's layer or shift it into a mask with 1 << index.
 */
using UnityEngine;
namespace Core
{
    public static class GameLayers
    {
        public static int GetDefaultLayer()
        {
            return LayerMask.NameToLayer("Default");
        }


        public static int GetUILayer()
        {
            return LayerMask.NameToLayer("UI");
        }




        public static int GetPerspectiveUILayer()
        {
            return LayerMask.NameToLayer("Perspective-UI");
        }

        public static int GetPostPerspectiveUILayer()
        {
            return LayerMask.NameToLayer("Post-Perspective-UI");
        }

        public static int GetPostPostPerspectiveLayer()
        {
            return LayerMask.NameToLayer("Post-Post-Perspective");
        }

        public static int GetEditorOnlyLayer()
        {
            return LayerMask.NameToLayer("EditorOnly");
        }

        public static int GetTextureRenderingLayer()
        {
            return LayerMask.NameToLayer("TextureRendering");
        }

        public static int GetIgnoreRaycastLayer()
        {
            // This is a built-in Unity layer, and the space is part of the lookup key, so it must
            // match exactly.
            return LayerMask.NameToLayer("Ignore Raycast");
        }

        public static int GetMenuGameViewLayer()
        {
            return LayerMask.NameToLayer("MenuGameView");
        }

        public static int GetInvisibleLayer()
        {
            return LayerMask.NameToLayer("Invisible");
        }
    }
}
