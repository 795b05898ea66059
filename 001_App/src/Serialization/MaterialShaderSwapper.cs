/*
 * Re-targets the materials on a GameObject and on the renderers below it to other shaders by
 * treating each known shader name as a set of tags. A caller chooses an edit: remove, add or
 * replace a tag. SwapShaders then reads each material's tag set from the fixed ShaderTags table,
 * applies the edit to a copy, and asks FindBestShader for the name whose tags best cover the
 * result. FindBestShader uses a reverse tag-to-shaders index that GetShadersByTag builds from
 * ShaderTags on first use and keeps from then on. Materials whose shader is not in the table are
 * left untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Serialization
{
    public static class MaterialShaderSwapper
    {
        /// <summary>
        /// Returned by FindBestShader when no input tag matches any known shader; its own tag set
        /// is {unlit, diffuse}.
        /// </summary>
        private const string DefaultShader = "DorleVik Games/Unlit/Diffuse/Common";

        /// <summary>
        /// Reverse index from each tag to the shader names that carry it. It is null until
        /// GetShadersByTag first builds it and is never rebuilt, so it reflects ShaderTags exactly
        /// as the static constructor filled it.
        /// </summary>
        private static Dictionary<string, List<string>> shadersByTag;

        /// <summary>
        /// Maps each recognised shader name to its tag set; only shaders listed here can be swapped
        /// from or to. The lists are shared, so GetShaderTags hands out copies rather than these
        /// instances.
        /// </summary>
        private static readonly Dictionary<string, List<string>> ShaderTags;

        static MaterialShaderSwapper()
        {
            // Filled once, when the class is first used and before any method runs. Keys must
            // match shader names exactly, because swaps compare names as strings and resolve them
            // with Shader.Find.
            ShaderTags = new Dictionary<string, List<string>>
            {
                {
                    DefaultShader, new List<string>
                    {
                        "unlit",
                        "diffuse"
                    }
                },
                {
                    "DorleVik Games/Unlit/Diffuse/Repaint", new List<string>
                    {
                        "unlit",
                        "diffuse",
                        "repaint"
                    }
                },
                {
                    "DorleVik Games/Unlit/Transparent/Common", new List<string>
                    {
                        "unlit",
                        "transparent"
                    }
                },
                {
                    "DorleVik Games/Unlit/Specular/Repaint", new List<string>
                    {
                        "unlit",
                        "specular",
                        "repaint"
                    }
                },
                {
                    "DorleVik Games/Unlit/Specular/Common", new List<string>
                    {
                        "unlit",
                        "specular"
                    }
                },
                {
                    "DorleVik Games/Unlit/Diffuse/Color", new List<string>
                    {
                        "unlit",
                        "color"
                    }
                },
                {
                    "DorleVik Games/Unlit/Diffuse/VertexColor", new List<string>
                    {
                        "unlit",
                        "vertexcolor"
                    }
                },
                {
                    "DorleVik Games/Unlit/Transparent/Decal", new List<string>
                    {
                        "unlit",
                        "transparent",
                        "decal"
                    }
                },
                {
                    "DorleVik Games/Unlit/Diffuse/Reflective", new List<string>
                    {
                        "unlit",
                        "diffuse",
                        "reflective"
                    }
                },
                {
                    "DorleVik Games/Unlit/Diffuse/ReflectiveWithBump", new List<string>
                    {
                        "unlit",
                        "diffuse",
                        "reflective",
                        "bumped"
                    }
                },
                {
                    "DorleVik Games/Unlit/Transparent/Vertex-Color", new List<string>
                    {
                        "unlit",
                        "transparent",
                        "vertex-color",
                        "color"
                    }
                },
                {
                    "DorleVik Games/Unlit/Transparent/Corpse", new List<string>
                    {
                        "unlit",
                        "transparent",
                        "decal",
                        "mask"
                    }
                },
                {
                    "DorleVik Games/Unlit/Diffuse/Scroll", new List<string>
                    {
                        "unlit",
                        "diffuse",
                        "scroll"
                    }
                },
                {
                    "DorleVik Games/Unlit/Transparent/Scroll", new List<string>
                    {
                        "unlit",
                        "transparent",
                        "scroll"
                    }
                },
                {
                    "DorleVik Games/Unlit/Transparent/Sign", new List<string>
                    {
                        "unlit",
                        "transparent",
                        "sign",
                        "color"
                    }
                },
                {
                    "DorleVik Games/Unlit/Transparent/Textured Sign", new List<string>
                    {
                        "unlit",
                        "transparent",
                        "sign",
                        "textured"
                    }
                },
                {
                    "DorleVik Games/Unlit/Diffuse/Repaint FakeLight", new List<string>
                    {
                        "unlit",
                        "diffuse",
                        "repaint",
                        "fakelight"
                    }
                },
                {
                    "DorleVik Games/Lit/Diffuse/Common", new List<string>
                    {
                        "lit",
                        "diffuse"
                    }
                },
                {
                    "DorleVik Games/Lit/Transparent/Common", new List<string>
                    {
                        "lit",
                        "transparent"
                    }
                },
                {
                    "DorleVik Games/Lit/Diffuse/Color", new List<string>
                    {
                        "lit",
                        "color"
                    }
                },
                {
                    "DorleVik Games/Lit/Special/WaterFlow", new List<string>
                    {
                        "lit",
                        "water"
                    }
                },
                {
                    "DorleVik Games/Lit/Transparent/Decal", new List<string>
                    {
                        "lit",
                        "transparent",
                        "decal"
                    }
                },
                {
                    "DorleVik Games/Lit/Diffuse/Reflective", new List<string>
                    {
                        "lit",
                        "diffuse",
                        "reflective"
                    }
                },
                {
                    "DorleVik Games/Lit/Diffuse/ReflectiveWithBump", new List<string>
                    {
                        "lit",
                        "diffuse",
                        "reflective",
                        "bumped"
                    }
                },
                {
                    "DorleVik Games/Lit/Diffuse/Rain", new List<string>
                    {
                        "lit",
                        "diffuse",
                        "rain"
                    }
                },
                {
                    "DorleVik Games/Lit/Diffuse/Scroll", new List<string>
                    {
                        "lit",
                        "diffuse",
                        "scroll"
                    }
                },
                {
                    "DorleVik Games/Lit/Transparent/Scroll", new List<string>
                    {
                        "lit",
                        "transparent",
                        "scroll"
                    }
                },
                {
                    "DorleVik Games/Lit/Diffuse/CommonBlink", new List<string>
                    {
                        "lit",
                        "diffuse",
                        "blink"
                    }
                },
                {
                    "DorleVik Games/Lit/Transparent/Sign", new List<string>
                    {
                        "lit",
                        "transparent",
                        "sign",
                        "color"
                    }
                },
                {
                    "DorleVik Games/Lit/Transparent/Textured Sign", new List<string>
                    {
                        "lit",
                        "transparent",
                        "sign",
                        "textured"
                    }
                },
                {
                    "DorleVik Games/LightProbe/Diffuse/Repaint", new List<string>
                    {
                        "lightprobe",
                        "diffuse",
                        "repaint"
                    }
                },
                {
                    "DorleVik Games/LightProbe/Diffuse/Common", new List<string>
                    {
                        "lightprobe",
                        "diffuse"
                    }
                },
                {
                    "DorleVik Games/LightProbe/Specular/Common", new List<string>
                    {
                        "lightprobe",
                        "specular"
                    }
                },
                {
                    "DorleVik Games/LightProbe/Specular/Repaint", new List<string>
                    {
                        "lightprobe",
                        "specular",
                        "repaint"
                    }
                },
                {
                    "DorleVik Games/LightProbe/Specular/Repaint-Outline", new List<string>
                    {
                        "lightprobe",
                        "specular",
                        "repaint",
                        "outline"
                    }
                },
                {
                    "DorleVik Games/LightProbe/Specular/HSB", new List<string>
                    {
                        "lightprobe",
                        "specular",
                        "hue"
                    }
                },
                {
                    "DorleVik Games/LightProbe/Specular/HSB-Outline", new List<string>
                    {
                        "lightprobe",
                        "specular",
                        "hue",
                        "outline"
                    }
                },
                {
                    "MADFINGER/Environment/Lightmap + Wind", new List<string>
                    {
                        "lit",
                        "transparent",
                        "wind"
                    }
                },
                {
                    "MADFINGER/Environment/Virtual Gloss Per-Vertex Additive (Supports Lightmap)", new List<string>
                    {
                        "lit",
                        "diffuse",
                        "gloss"
                    }
                },
                {
                    "MADFINGER/Transparent/GodRays", new List<string>
                    {
                        "unlit",
                        "transparent",
                        "godrays"
                    }
                },
                {
                    "MADFINGER/Transparent/Blinking GodRays Billboarded", new List<string>
                    {
                        "unlit",
                        "transparent",
                        "godrays",
                        "blinking",
                        "billboard"
                    }
                },
                {
                    "MADFINGER/Transparent/Blinking GodRays", new List<string>
                    {
                        "unlit",
                        "transparent",
                        "godrays",
                        "blinking"
                    }
                },
                {
                    "Self-Illumin/Diffuse", new List<string>
                    {
                        "lit",
                        "diffuse",
                        "selfilluminated"
                    }
                },
                {
                    "DorleVik Games/Lit/Diffuse/SelfIlluminatedShift", new List<string>
                    {
                        "lit",
                        "diffuse",
                        "selfilluminated",
                        "shift"
                    }
                },
                {
                    "Diffuse", new List<string>
                    {
                        "mapsource"
                    }
                }
            };
        }

        /// <summary>
        /// Example: a material on the shader tagged {unlit, diffuse, repaint} loses "repaint" and
        /// becomes {unlit, diffuse}. Only the default shader matches both tags with no extra ones,
        /// so the material moves to it. Removing a tag the shader lacks leaves the set unchanged,
        /// and the material is swapped only if FindBestShader prefers another name for that same
        /// set.
        /// </summary>
        public static void SwapRemovingTag(GameObject target, string tag, Action<Material> onSwapped)
        {
            SwapShaders(target, delegate(List<string> tags)
            {
                if (tags.Contains(tag))
                {
                    tags.Remove(tag);
                }
            }, onSwapped);
        }

        /// <summary>
        /// A tag that is already present changes nothing. A tag that no shader in the table has is
        /// added to the copy but ignored by FindBestShader, so the result is the best fit for the
        /// old set.
        /// </summary>
        public static void SwapAddingTag(GameObject target, string tag, Action<Material> onSwapped)
        {
            SwapShaders(target, delegate(List<string> tags)
            {
                if (!tags.Contains(tag))
                {
                    tags.Add(tag);
                }
            }, onSwapped);
        }

        /// <summary>
        /// Changes the set only when sourceTag is present and targetTag is absent; otherwise the
        /// set stays as it is. Example: {lit, diffuse} with diffuse replaced by transparent gives
        /// {lit, transparent}. The two-tag shader with exactly those tags then wins the tie-break
        /// over the three- and four-tag transparent variants.
        /// </summary>
        public static void SwapReplacingTag(GameObject target, string sourceTag, string targetTag, Action<Material> onSwapped)
        {
            SwapShaders(target, delegate(List<string> tags)
            {
                if (tags.Contains(sourceTag) && !tags.Contains(targetTag))
                {
                    tags.Remove(sourceTag);
                    tags.Add(targetTag);
                }
            }, onSwapped);
        }

        /// <summary>
        /// Shared worker for the three Swap methods. changeTags edits a per-material copy of the
        /// tag list. onSwapped, when not null, is called once for each material that actually
        /// received a different shader.
        /// </summary>
        private static void SwapShaders(GameObject target, Action<List<string>> changeTags, Action<Material> onSwapped)
        {
            // Collects the renderers on the target itself, then those found through
            // GetComponentsInChildren; null or empty arrays are skipped.
            List<Renderer> list = new List<Renderer>();
            var components = target.GetComponents<Renderer>();
            if (components != null && components.Length > 0)
            {
                list.AddRange(components);
            }
            components = target.GetComponentsInChildren<Renderer>();
            if (components != null && components.Length > 0)
            {
                list.AddRange(components);
            }
            foreach (Renderer renderer in list)
            {
                for (int i = 0; i < renderer.materials.Length; i++)
                {
                    // Empty material slots are skipped.
                    if (renderer.materials[i] != null)
                    {
                        List<string> tags = GetShaderTags(renderer.materials[i].shader.name);
                        // Null means the current shader is not in ShaderTags, so this material is
                        // left alone and changeTags is not called for it.
                        if (tags != null)
                        {
                            changeTags(tags);
                            string text = FindBestShader(tags);
                            // Swaps only when the best name differs from the current one. An
                            // unchanged result neither creates a material nor calls onSwapped.
                            if (renderer.materials[i].shader.name != text)
                            {
                                string name = renderer.materials[i].name;
                                // The replacement is a new Material copied from the current one,
                                // so its property values carry over under the new shader. It keeps
                                // the old name with " /r/" appended.
                                renderer.materials[i] = new Material(renderer.materials[i]);
                                renderer.materials[i].name = name + " /r/";
                                // Shader.Find resolves the chosen name to a shader object.
                                renderer.materials[i].shader = Shader.Find(text);
                                if (onSwapped != null)
                                {
                                    onSwapped(renderer.materials[i]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Built lazily: for each shader in ShaderTags and each of its tags, the shader name is
        /// appended to that tag's list. Example: "repaint" ends up listing every shader whose tag
        /// set contains it, in the order ShaderTags enumerates them.
        /// </summary>
        private static Dictionary<string, List<string>> GetShadersByTag()
        {
            if (shadersByTag == null)
            {
                shadersByTag = new Dictionary<string, List<string>>();
                foreach (KeyValuePair<string, List<string>> current in ShaderTags)
                {
                    foreach (string tag in current.Value)
                    {
                        if (!shadersByTag.ContainsKey(tag))
                        {
                            shadersByTag.Add(tag, new List<string>());
                        }
                        // Keeps each shader at most once per tag, even if its own tag list repeats
                        // a tag.
                        if (!shadersByTag[tag].Contains(current.Key))
                        {
                            shadersByTag[tag].Add(current.Key);
                        }
                    }
                }
            }

            return shadersByTag;
        }

        /// <summary>
        /// Returns false both for a shader not in the table and for a known shader without the tag.
        /// </summary>
        public static bool ShaderHasTag(string shaderName, string tag)
        {
            List<string> list = GetShaderTags(shaderName);
            return list != null && list.Contains(tag);
        }

        /// <summary>
        /// Returns a fresh copy, so callers such as SwapShaders can edit it without changing the
        /// shared table; returns null for names not in the table.
        /// </summary>
        public static List<string> GetShaderTags(string shaderName)
        {
            if (!ShaderTags.ContainsKey(shaderName))
            {
                return null;
            }
            return new List<string>(ShaderTags[shaderName]);
        }

        /// <summary>
        /// Scores every shader by how many of the given tags it carries and keeps the highest
        /// score. Ties go to the shader with the smaller total tag count, so the one with fewer
        /// extra tags wins. Tags no shader has are ignored, and a tag repeated in the input counts
        /// twice.
        /// </summary>
        public static string FindBestShader(IEnumerable<string> tags)
        {
            Dictionary<string, int> matches = new Dictionary<string, int>();
            Dictionary<string, int> tagCounts = new Dictionary<string, int>();
            foreach (string tag in tags)
            {
                if (GetShadersByTag().ContainsKey(tag))
                {
                    foreach (string shader in GetShadersByTag()[tag])
                    {
                        if (!matches.ContainsKey(shader))
                        {
                            matches.Add(shader, 0);
                        }
                        matches[shader]++;
                        // The shader's total tag count, used only as the tie-breaker below.
                        tagCounts[shader] = ShaderTags[shader].Count;
                    }
                }
            }
            // Example: {unlit, diffuse, repaint} gives the plain unlit diffuse repaint shader 3
            // hits with 3 tags, and its fake-light variant 3 hits with 4 tags. The hits are equal
            // and the first has fewer tags, so it wins.
            if (matches.Count > 0)
            {
                string result = null;
                int bestMatches = 0;
                int bestTagCount = int.MaxValue;
                foreach (KeyValuePair<string, int> current in matches)
                {
                    int tagCount = tagCounts[current.Key];
                    // A candidate replaces the current best only on strictly more hits, or on
                    // equal hits with strictly fewer tags. On a full tie, the one met first in
                    // dictionary enumeration stays. The IsNullOrEmpty test lets the first
                    // candidate in unconditionally.
                    if (string.IsNullOrEmpty(result) || bestMatches < current.Value || (bestMatches == current.Value && bestTagCount > tagCount))
                    {
                        result = current.Key;
                        bestMatches = current.Value;
                        bestTagCount = tagCount;
                    }
                }
                return result;
            }
            // Reached when the input is empty or none of its tags is known.
            return DefaultShader;
        }
    }
}
