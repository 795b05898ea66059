/*
 * Makes grayscale, first-draw and colored variants of a UI atlas. Each variant is a clone of the
 * atlas given a copy of its material with another shader. GetVariant caches clones by suffix and
 * source atlas, so repeated requests reuse one clone until the level-ready handler empties the
 * cache. The class also turns a sprite's pixel rectangle into normalized texture coordinates and
 * loads atlases from the "Atlases/" folder.
 */
using System.Collections.Generic;
using App;
using Game;
using UnityEngine;

namespace MeshGeneration
{
    public class AtlasVariants
    {
       
        public static UIAtlas GetGrayscaleIf(UIAtlas atlas, bool grayscale)
        {
            // When grayscale is false the source atlas itself comes back, with no clone and no
            // cache entry.
            return !grayscale ? atlas : GetGrayscale(atlas);
        }

        public static UIAtlas GetGrayscale(UIAtlas atlas)
        {
            return GetVariant(atlas, "DorleVik Games/UI/Grayscale", "Grayscale");
        }

        public static UIAtlas GetFirstDraw(UIAtlas atlas)
        {
            return GetVariant(atlas, "DorleVik Games/UI/TransparentFirstDraw", "FirstDraw");
        }

		public static UIAtlas GetColored(UIAtlas atlas)
		{
			return GetVariant(atlas, "DorleVik Games/UI/Colored", "Colored");
		}
		
        private static UIAtlas GetVariant(UIAtlas atlas, string shaderName, string suffix)
        {
            // The clear handler is subscribed on the first variant request only; the flag stops
            // later calls from subscribing it again.
            if (!clearHandlerRegistered)
            {
                clearHandlerRegistered = true;
                LevelLoader.SubscribeLevelReady(ClearCache);
            }
            // The cache is keyed by suffix, not by shader name, so each new variant kind needs a
            // suffix of its own.
            if (!variantCache.ContainsKey(suffix))
            {
                variantCache.Add(suffix, new Dictionary<UIAtlas, UIAtlas>());
            }
            UIAtlas variant;
            variantCache[suffix].TryGetValue(atlas, out variant);
            // A missing entry, or one whose Unity object was destroyed and so compares equal to
            // null, leads to a fresh clone.
            if (variant == null)
            {
                variant = (UIAtlas)Object.Instantiate(atlas);
                variant.transform.parent = SceneRoots.GetRuntimeRoot();
                variant.hideFlags = HideFlags.HideAndDontSave;
                variant.name = atlas.name + " (" + suffix + ")";
                // The material is copied so that changing its shader leaves the source atlas's
                // material as it was.
                Material material = new Material(atlas.spriteMaterial);
                material.name = atlas.spriteMaterial.name + " (" + suffix + ")";
                material.shader = Shader.Find(shaderName);
                material.hideFlags = HideFlags.HideAndDontSave;
                variant.spriteMaterial = material;
                variantCache[suffix][atlas] = variant;
            }
            return variant;
        }

        private static void ClearCache()
        {
            variantCache.Clear();
        }

        private static readonly Dictionary<string, Dictionary<UIAtlas, UIAtlas>> variantCache =
            new Dictionary<string, Dictionary<UIAtlas, UIAtlas>>();

        public static Rect GetSpriteUvRect(UIAtlas atlas, UISpriteData sprite)
        {
            // Flips the y axis, because sprite y counts down from the top while UV y counts up. A
            // 64x64 sprite at x=128, y=0 on a 256x256 texture gives (0.5, 0.75, 0.25, 0.25).
            return new Rect((float) sprite.x/atlas.texture.width, 1f - (sprite.y + sprite.height)/(float) atlas.texture.height,
                (float) sprite.width/atlas.texture.width, sprite.height/(float) atlas.texture.height);
        }

        private static bool clearHandlerRegistered;

        public static UIAtlas LoadAtlas(string name)
        {
            // Adds the "Atlases/" prefix, so callers pass a bare name such as "Menu".
            return DpiAssets.LoadAsset<UIAtlas>("Atlases/" + name, false);
        }
    }
}
