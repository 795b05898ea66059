/*
 * Builds NGUI widgets in code and restyles them: labels with preset colors, fonts and DPI-scaled
 * effects, panels, buttons whose BoxCollider is sized from their background sprite, plain and
 * sliced sprites, and DPI-scaled icon buttons. Most label builders go through CreateStyledLabelAt,
 * which uses CreateWrappedLabel, so those labels break lines with WrapText. Shadowed labels use
 * ELabel, whose OnFill draws its own shadow and outline by duplicating the printed glyph vertices
 * at offsets. The other helpers keep no state: they measure printed text, snap sliced sprites to
 * whole tiles, gather collider bounds in a parent's space and build a cover-scaled load screen.
 * LabelExtensions restyles existing labels.
 */
using System;
using System.Text;
using App;
using Core;
using Game;
using GameAssets;
using UnityEngine;

namespace MeshGeneration
{
public class WidgetFactory
{
    public WidgetFactory()
    {
    }

    /// <summary>
    /// Mirror-image offsets of 65 DPI-scaled units to the right (left for topLeftOffset) and 45 up;
    /// being static readonly, they are computed once when the type is initialized and do not follow
    /// later scale changes.
    /// </summary>
    public static readonly Vector3 topRightOffset = new Vector3(DpiScale.Scale(65), DpiScale.Scale(45));
    public static readonly Vector3 topLeftOffset = new Vector3(-DpiScale.Scale(65), DpiScale.Scale(45));

    public static UILabel CreateLabel(GameObject go)
    {
        return CreateLabelAt(go, Vector3.zero);
    }

    public static UILabel CreateLabelAt( GameObject go, Vector3 position)
	{
		return CreateStyledLabelAt(go, position, Fonts.GetMediumFont());
    }

	public static UILabel CreateLabelStyled(GameObject go, Fonts.FontData size) {
		return CreateStyledLabelAt(go, Vector3.zero, size);
	}

	public static UILabel CreateDefaultLabel(GameObject go) {
		return CreateOutlinedLabel(go, Vector3.zero, Fonts.GetMediumFont());
	}
	
	public static UILabel CreateLabelWithStyle(GameObject go, Fonts.FontData size) {
		return CreateOutlinedLabel(go, Vector3.zero, size);
	}

	/// <summary>
	/// Uses the layout of CreateStyledLabelAt but recolors the text white with a dark brown effect
	/// color. The effect style is still None from that method, so the effect color only shows once
	/// a caller sets an effect style.
	/// </summary>
	public static UILabel CreateOutlinedLabel(GameObject go, Vector3 position, Fonts.FontData size) {
		UILabel label = CreateStyledLabelAt(go, position, size);
		label.color = Colors.White;
		label.effectColor = Colors.DarkBrown;
		return label;
	}

	/// <summary>
	/// Base builder for most labels here. The label gets WrapText line breaking, a top-left pivot
	/// so that position is its upper-left corner, maroon text and a translucent effect color with a
	/// DPI-scaled distance. The effect style is None, so no effect is drawn until one is enabled.
	/// The font is applied before ResizeFreely and MakePixelPerfect, so the final size comes from
	/// the chosen font, and the label grows to fit its text.
	/// </summary>
	public static UILabel CreateStyledLabelAt(GameObject go, Vector3 position, Fonts.FontData size) {
		UILabel label = CreateWrappedLabel(go);
		label.pivot = UIWidget.Pivot.TopLeft;
		label.color = Colors.Maroon();
		label.effectColor = Colors.TranslucentMist;
		label.effectDistance = Vector2.one * DpiAssets.CurrentScale();
		label.effectStyle = UILabel.Effect.None;
		Fonts.ApplyTo(label, size);
		label.transform.localPosition = position;
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.MakePixelPerfect();
		return label;		
	}

	public static UILabel CreateShadowLabel(GameObject go) {
		return CreateShadowLabelWithStyle(go, Fonts.GetMediumFont());
	}
	
	/// <summary>
	/// ELabel draws the effect itself. With these values the shadow copy sits 3 scaled units below
	/// the text, because OnFill negates y. Since OutlineOffset is 1 by 1 scaled, three more
	/// effect-colored copies land at (-1,+1), (+1,+1) and (-1,-1). Unlike CreateStyledLabelAt, this
	/// builder installs no WrapText and keeps the label's default text color.
	/// </summary>
	public static UILabel CreateShadowLabelWithStyle(GameObject go, Fonts.FontData size) {
		ELabel label = NGUITools.AddWidget<ELabel>(go);
		label.pivot = UIWidget.Pivot.TopLeft;
		label.effectColor = Color.black; 
		label.effectDistance = DpiScale.Scale(new Vector2(0, 3));
		label.effectStyle = UILabel.Effect.Shadow;
		label.OutlineOffset = DpiScale.Scale(Vector2.one);
		Fonts.ApplyTo(label, size);
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.MakePixelPerfect();
		return label;
	}
	


    public static GameObject CreatePanel(string name, Transform parent) {
		return CreatePanelOnLayer(name, parent, GameLayers.GetUILayer());
	}
	
	/// <summary>
	/// The panel object is reset to the parent's origin with unit scale and no rotation, so widgets
	/// under it use parent-local coordinates. showInPanelTool false keeps it out of NGUI's panel
	/// tool list.
	/// </summary>
	public static GameObject CreatePanelOnLayer(string name, Transform parent, int layer)
    {
        GameObject child = new GameObject(name) { layer = layer };
        child.transform.parent = parent;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
        child.transform.localRotation = Quaternion.identity;
        var panel = child.AddComponent<UIPanel>();
        panel.showInPanelTool = false;
        return child;
    }

    /// <summary>
    /// Everything sits on one GameObject. There is a centered background sprite at depth 10, sized
    /// pixel-perfect from the atlas, and a BoxCollider for the hit area. A UIButton with a white
    /// hover tint goes last.
    /// </summary>
    public static UIButton CreateButton(Transform parent, UIAtlas atlas, string sprite)
    {
        GameObject child = new GameObject("Button") { layer = GameLayers.GetUILayer() };
        child.transform.parent = parent;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
        child.transform.localRotation = Quaternion.identity;

        UISprite spriteBG = NGUITools.AddWidget<UISprite>(child);
        spriteBG.atlas = atlas;
        spriteBG.spriteName = sprite;
        spriteBG.pivot = UIWidget.Pivot.Center;
        spriteBG.depth = 10;
        spriteBG.MakePixelPerfect();

        BoxCollider boxCollider = child.AddComponent<BoxCollider>();
        boxCollider.center = Vector3.zero;
        // The collider takes x and y from the sprite's transform scale as left by
        // MakePixelPerfect; z is 0, giving a flat hit area.
        boxCollider.size = new Vector3(spriteBG.transform.localScale.x, spriteBG.transform.localScale.y, 0);

        UIButton button = child.AddComponent<UIButton>();
        button.hover = Color.white;
        return button;
    }

	public static UIButton CreateButtonWithLabel(Transform parent, UIAtlas atlas, string sprite, string text) {
		GameObject child = new GameObject("Button") { layer = GameLayers.GetUILayer() };
		child.transform.parent = parent;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		child.transform.localRotation = Quaternion.identity;
		
		UISprite spriteBG = NGUITools.AddWidget<UISprite>(child);
		spriteBG.atlas = atlas;
		spriteBG.spriteName = sprite;
		spriteBG.pivot = UIWidget.Pivot.Center;
		spriteBG.depth = 10;
		spriteBG.MakePixelPerfect(); 
		
		UILabel label = CreateLabel(child);
		label.pivot = UIWidget.Pivot.Center;
		// Centers the text on the button, overriding the top-left pivot that CreateLabel set, and
		// offsets it by -1 on z from the background.
		label.transform.localPosition = new Vector3(0f, 0f, -1f);
		label.text = text;
		label.MakePixelPerfect();

		BoxCollider boxCollider = child.AddComponent<BoxCollider>();
        boxCollider.center = Vector3.zero;
        boxCollider.size = new Vector3(spriteBG.transform.localScale.x, spriteBG.transform.localScale.y, 0);

		UIButton button = child.AddComponent<UIButton>();
		button.hover = Color.white;
        return button;
	}

	/// <summary>
	/// Builds a sized button, then rescales its background. GetComponentInChildren&lt;UISprite&gt;
	/// finds the background, because the only other widget is a UILabel. The collider is resized
	/// after MakePixelPerfect, so the hit area matches the final background and not the atlas size
	/// that CreateSizedButton used.
	/// </summary>
	public static UIButton CreateScaledButton(Transform parent, UIAtlas atlas, string sprite, string text, Vector2 textPosition, Vector2 scaleSprite) {
		UIButton button = CreateSizedButton(parent, atlas, sprite, text, textPosition);

		UISprite spriteBG = button.gameObject.GetComponentInChildren<UISprite>();
		spriteBG.transform.localScale = new Vector3(scaleSprite.x, scaleSprite.y, 0);
		spriteBG.MakePixelPerfect();

		BoxCollider boxCollider = button.gameObject.GetComponent<BoxCollider>();
        boxCollider.size = new Vector3(spriteBG.transform.localScale.x, spriteBG.transform.localScale.y, 0);
        return button;
    }

	/// <summary>
	/// Like CreateButtonWithLabel, but the background is sliced and starts at its atlas pixel size.
	/// The background is moved to textPosition, while the label stays at the button origin.
	/// </summary>
	public static UIButton CreateSizedButton(Transform parent, UIAtlas atlas, string sprite, string text, Vector2 textPosition) {
		GameObject child = new GameObject("Button") { layer = GameLayers.GetUILayer() };
		child.transform.parent = parent;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		child.transform.localRotation = Quaternion.identity;
		
		UISprite spriteBG = NGUITools.AddWidget<UISprite>(child);
		spriteBG.type = UISprite.Type.Sliced;
		spriteBG.atlas = atlas;
		spriteBG.spriteName = sprite;
		spriteBG.pivot = UIWidget.Pivot.Center;
		spriteBG.depth = 10;
		spriteBG.transform.localPosition = textPosition;
		
		UISpriteData d = atlas.GetSprite(sprite);
		spriteBG.transform.localScale = new Vector3(d.width, d.height, 1f);
		
		spriteBG.MakePixelPerfect();
		
		UILabel label = CreateLabel(child);
		label.pivot = UIWidget.Pivot.Center;
		label.transform.localPosition = new Vector3(0f, 0f, -1f);
		label.text = text;
		label.MakePixelPerfect();

		BoxCollider boxCollider = child.AddComponent<BoxCollider>();
        boxCollider.center = Vector3.zero;
        boxCollider.size = new Vector3(spriteBG.transform.localScale.x, spriteBG.transform.localScale.y, 0);
		
		UIButton button = child.AddComponent<UIButton>();
		button.hover = Color.white;
        return button;
    }
	
	/// <summary>
	/// A width or height of 0 means the atlas sprite's own size on that axis. For example, width 0
	/// and height 32 on a 64 by 48 sprite gives a scale of 64 by 32. The scale is written after
	/// MakePixelPerfect, so the explicit size is what remains.
	/// </summary>
	public static UISprite CreateSprite(Transform parent, UIAtlas atlas, string sprite, int width = 0, int height = 0) {
		GameObject child = new GameObject("Sprite " + sprite);
		child.layer = GameLayers.GetUILayer();
		child.transform.parent = parent;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		child.transform.localRotation = Quaternion.identity;

        UISprite spriteBG = NGUITools.AddWidget<UISprite>(child);
        spriteBG.atlas = atlas;
        spriteBG.spriteName = sprite;
        spriteBG.pivot = UIWidget.Pivot.Center;
        spriteBG.depth = 10;
		spriteBG.MakePixelPerfect();
		
		UISpriteData d = atlas.GetSprite(sprite);
		spriteBG.transform.localScale = new Vector3(width != 0 ? width : d.width, height != 0 ? height : d.height, 1f);
		
		return spriteBG;
	}

	/// <summary>
	/// Same as CreateSprite except the sprite is sliced, so stretching it to the requested size
	/// keeps its atlas borders unscaled.
	/// </summary>
	public static UISprite CreateSlicedSprite(Transform parent, UIAtlas atlas, string sprite, int width = 0, int height = 0) {
		GameObject child = new GameObject("ScicedSprite");
		child.layer = GameLayers.GetUILayer();
		child.transform.parent = parent;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		child.transform.localRotation = Quaternion.identity;

        UISprite spriteBG = NGUITools.AddWidget<UISprite>(child);
		spriteBG.type = UISprite.Type.Sliced;
        spriteBG.atlas = atlas;
        spriteBG.spriteName = sprite;
        spriteBG.pivot = UIWidget.Pivot.Center;
        spriteBG.depth = 10;
		spriteBG.MakePixelPerfect();
		
		UISpriteData d = atlas.GetSprite(sprite);
		spriteBG.transform.localScale = new Vector3(width != 0 ? width : d.width, height != 0 ? height : d.height, 1f);
		
		return spriteBG;
	}

	/// <summary>
	/// Unlike the other sprite helpers, this one sizes through the widget's width and height rather
	/// than its transform scale. It pivots top-left and takes its depth from the caller.
	/// </summary>
	public static UISprite AddSpriteAt(GameObject go, UIAtlas atlas, string sprite, int width, int height, int depth, Vector3 position)
    {
        UISprite sp = NGUITools.AddSprite(go, atlas, sprite);
        sp.pivot = UIWidget.Pivot.TopLeft;
        sp.width = width;
        sp.height = height;
        sp.depth = depth;
        sp.transform.localPosition = position;
        sp.MakePixelPerfect();
        return sp;
    }

    /// <summary>
    /// These read NGUI's printedSize, the size of the text as laid out; x is width and y is height.
    /// </summary>
    public static float GetPrintedWidth(UILabel label) {
		return label.printedSize.x;
	}

	public static float GetPrintedHeight(UILabel label) {
		return label.printedSize.y;
	}
	
	public static Vector2 GetPrintedSize(UILabel label) {
		return label.printedSize;
	}

    /// <summary>
    /// Builds a square PaddedLabel button in its own panel with the common back-icon background and
    /// the huge font. The widget and its BoxCollider are both 114 units before DPI scaling. The
    /// collider size is set directly after SetWidth and SetHeight.
    /// </summary>
    public static PaddedLabel CreateIconButton(GameObject go)
    {
        PaddedLabel but = PaddedLabel.GetButtonInOwnPanel(go, CommonSprites.CommonAtlas(), null, "")
            .SetBackground(CommonSprites.CommonAtlas(), CommonSprites.MiniButtonBackIcon);
        but.SetFont(Fonts.GetHugeFont);
        int size = DpiScale.Scale(114);
        but.SetHeight(size);
        but.SetWidth(size);
        but.GetComponent<BoxCollider>().size = DpiScale.Scale(new Vector3(114, 114));
        return but;
    }

    /// <summary>
    /// Identical to CreateIconButton except for the go-icon background.
    /// </summary>
    public static PaddedLabel CreateAltIconButton(GameObject go)
    {
        PaddedLabel but = PaddedLabel.GetButtonInOwnPanel(go, CommonSprites.CommonAtlas(), null, "")
            .SetBackground(CommonSprites.CommonAtlas(), CommonSprites.MiniButtonGoIcon);
        but.SetFont(Fonts.GetHugeFont);
        int size = DpiScale.Scale(114);
        but.SetHeight(size);
        but.SetWidth(size);
        but.GetComponent<BoxCollider>().size = DpiScale.Scale(new Vector3(114, 114));
        return but;
    }
	
	/// <summary>
	/// When right is true the background is turned 180° about Y, so one next icon serves both
	/// directions. The visible button is 104 scaled units square while the collider is 114, so the
	/// hit area is larger than what is drawn.
	/// </summary>
	public static PaddedLabel CreateArrowButton(GameObject go, bool right)
    {
        PaddedLabel but = PaddedLabel.GetButtonInOwnPanel(go, FightUiSprites.FightUiAtlas(), !right ? FightUiSprites.ButtonUnselectedBack() : FightUiSprites.ButtonUnselectedBack(), "")
            .SetBackground(CommonSprites.CommonAtlas(), CommonSprites.MiniButtonNextWIcon);
        if (right)  but.GetBackgroundSprite().transform.localRotation = Quaternion.Euler(0, 180, 0);
        but.SetFont(Fonts.GetHugeFont);
        but.SetWidth(DpiScale.Scale(104));
        but.SetHeight(DpiScale.Scale(104));
        but.GetComponent<BoxCollider>().size = DpiScale.Scale(new Vector3(114, 114));
        return but;
    }
	
	/// <summary>
	/// Switches the sprite to the Advanced type with the center and all four border regions tiled,
	/// so resizing repeats those parts instead of stretching them.
	/// </summary>
	public static UISprite MakeAdvanced( UISprite advancedSlicedSprite )
    {
        advancedSlicedSprite.type = UIBasicSprite.Type.Advanced;
        advancedSlicedSprite.centerType = UIBasicSprite.AdvancedType.Tiled;
        advancedSlicedSprite.leftType = UIBasicSprite.AdvancedType.Tiled;
        advancedSlicedSprite.rightType = UIBasicSprite.AdvancedType.Tiled;
        advancedSlicedSprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
        advancedSlicedSprite.topType = UIBasicSprite.AdvancedType.Tiled;
        return advancedSlicedSprite;
    }
	
	/// <summary>
	/// Rounds the interior of a sliced sprite (its size minus borders) to the nearest multiple of a
	/// tile size on each axis, then adds the borders back. The tile is minWidth or minHeight, or
	/// the atlas sprite's own interior when the argument is -1. Example: borders 10 and 10 on a
	/// 40-wide atlas sprite give tile 20. Width 95 leaves interior 75; 75/20 = 3.75 rounds to 4, so
	/// the interior is 80 and the width 100. Sprites without atlas data are left unchanged.
	/// </summary>
	public static void SnapSizeToGrid( UISprite slicedSprite, int minWidth = -1, int minHeight = -1 ) {
        UISpriteData data = slicedSprite.GetAtlasSprite();
        if(data == null) return;
		
		int w = slicedSprite.width - data.borderLeft - data.borderRight;
        int minW = minWidth != -1 ? minWidth : data.width - data.borderLeft - data.borderRight;
		// A tile size of 0 collapses the interior to 0, leaving only the borders. Mathf.RoundToInt
		// sends an exact .5 ratio to the even integer, so 2.5 tiles become 2.
		w = (minW == 0) ? 0 : Mathf.RoundToInt((float) w / (float) minW) * minW;
        slicedSprite.width = w + data.borderLeft + data.borderRight;
		
		int h = slicedSprite.height - data.borderTop - data.borderBottom;
        int minH = minHeight != -1 ? minHeight : data.height - data.borderTop - data.borderBottom;
		h = (minH == 0) ? 0 : Mathf.RoundToInt((float) h / (float) minH) * minH;
        slicedSprite.height = h + data.borderTop + data.borderBottom;
		
	}
	
	/// <summary>
	/// Returns the bounds, in relativeParent's local space, of the colliders under widgetContainer.
	/// Each world-space collider box has its min and max corners transformed by relativeParent's
	/// worldToLocalMatrix, and these are folded per axis into one min and one max. includeChildren
	/// is passed as GetComponentsInChildren's includeInactive flag, so descendants are searched
	/// either way. A null container or no colliders gives a zero-size box at the origin.
	/// </summary>
	public static Bounds GetColliderBounds (Transform relativeParent, Transform widgetContainer, bool includeChildren) {
		if (widgetContainer != null) {
            Collider[] colliders = widgetContainer.GetComponentsInChildren<Collider>(includeChildren);
            if (colliders.Length > 0) {
                // Seeded with the extreme float values, so the first collider's corners replace
                // them.
                Vector3 min = new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3 (float.MinValue, float.MinValue, float.MinValue);
                Matrix4x4 worldToLocalMatrix = relativeParent.worldToLocalMatrix;
                bool found = false;
                int i = 0;
                int count = colliders.Length;
                while (i < count) {
                    Collider collider = colliders[i];
                    Bounds bounds = collider.bounds;
                    max = Vector3.Max (worldToLocalMatrix.MultiplyPoint3x4 (bounds.max), max);
                    min = Vector3.Min (worldToLocalMatrix.MultiplyPoint3x4 (bounds.min), min);
                    found = true;
                    i++;
                }
                if (found) {
                    // A zero-size box at min, grown to enclose max, spans exactly both corners.
                    Bounds result = new Bounds( min, Vector3.zero );
                    result.Encapsulate (max);
                    return result;
                }
            }
        }
        return new Bounds (Vector3.zero, Vector3.zero);
	}

    /// <summary>
    /// Installs WrapText as the label's wrapping routine; every label built through
    /// CreateStyledLabelAt gets it.
    /// </summary>
    public static UILabel CreateWrappedLabel(GameObject go) {
        UILabel label = NGUITools.AddWidget<UILabel>(go);
        label.wrapText = WrapText;
        return label;
    }
	
    /// <summary>
    /// Wraps the specified text into lines of smaller width.
    /// </summary>    
    public static bool WrapText(string text, out string finalText, bool preLocalized) {
        // Reads the static NGUIText settings (rect size, line height, spacing, font scale) instead
        // of parameters, so they must already be set up for the label. A rectangle or line height
        // under 1 unit gives false and empty text.
        if (NGUIText.rectWidth < 1 || NGUIText.rectHeight < 1 || NGUIText.finalLineHeight < 1f) {
            finalText = string.Empty;
            return false;
        }

        // Null or empty input comes out as a single space.
        if (string.IsNullOrEmpty(text))
            text = " ";
        NGUIText.Prepare (text);

        // Start with an empty string
        StringBuilder sb = new StringBuilder();

        int textLength = text.Length;
        // start is the first character not yet copied to sb, and remainingWidth is the room left
        // on the line. lastHyphen is a hyphen in the pending run usable as a break point. newLine
        // stays true until a word and its space have been copied onto the current line.
        float remainingWidth = NGUIText.rectWidth;
        int start = 0;
		char prev = '\0';
        int lastHyphen = -1;
        bool newLine = true;
        int offset = 0;

        while (true) {
            // The uncopied tail is appended as is. The method then returns true however many lines
            // result, since rectHeight is only checked at entry.
            if (offset >= textLength) {
                if (start < offset) sb.Append(text.Substring(start, offset - start));
                break;
            }

            char ch = text[offset];

            // Start a new line
            if (ch == '\n') {
                remainingWidth = NGUIText.rectWidth;
                lastHyphen = -1;

                if (start < offset) sb.Append(text.Substring(start, offset - start + 1));
                else sb.Append(ch);

                newLine = true;
                start = offset + 1;
                prev = '\0';
                ++offset;
                continue;
            }

            // A hyphen becomes a break candidate only after a non-space and not as the run's first
            // character.
            if (ch == '-' && prev != ' ' && start < offset) lastHyphen = offset;

            // Track the position after the space
            if (ch == ' ' && prev != ' ' && start < offset) {
                sb.Append(text.Substring(start, offset - start + 1));
                newLine = false;
                start = offset + 1;
                prev = ch;
            }

            // When encoded symbols such as [RrGgBb] or [-] are encountered, skip over them
            if (NGUIText.encoding && NGUIText.ParseSymbol(text, ref offset)) continue;

            BMSymbol symbol = NGUIText.useSymbols ? NGUIText.GetSymbol(text, offset, textLength) : null;

            // Calculate how wide this symbol or character is going to be
            float glyphWidth;
            if (symbol == null) {
                float w = NGUIText.GetGlyphWidth(ch, prev);
                // Characters the font reports as zero width are skipped without being charged and
                // without becoming prev.
                if (w == 0f) {
                    ++offset;
                    continue;
                }
                glyphWidth = NGUIText.finalSpacingX + w;
            }
            else glyphWidth = NGUIText.finalSpacingX + symbol.advance * NGUIText.fontScale;

            // Advance the position and check to see if we've wrapped
            remainingWidth -= glyphWidth;

            // On overflow with no completed word on the line, the run is broken here. At a space,
            // the run is flushed and the space dropped; otherwise it breaks after the last hyphen,
            // rewinding offset; failing that it breaks mid-word. If the line already holds words,
            // the current word moves whole to the next line and is measured again from start.
            // Example: width 100, glyphs 10 each, "aaaa bbbbbbb" copies "aaaa " at the space,
            // overflows on the sixth b, and ends with aaaa and bbbbbbb on separate lines.
            if (remainingWidth < 0f) {
                if (newLine) {
                    if (ch == ' ') {
                        sb.Append(text.Substring(start, Mathf.Max(0, offset - start)));
                        NGUIText.EndLine(ref sb);
                        start = offset + 1;
                        remainingWidth = NGUIText.rectWidth;
                        lastHyphen = -1;
                    }
                    else {
                        if (lastHyphen > start && ch != '-') {
                            sb.Append(text.Substring(start, Mathf.Max(0, lastHyphen - start + 1)));
                            NGUIText.EndLine(ref sb);
                            offset = lastHyphen + 1;
                            start = offset;
                            remainingWidth = NGUIText.rectWidth;
                            lastHyphen = -1;
                            prev = '\0';
                            continue;
                        }

                        sb.Append(text.Substring(start, Mathf.Max(0, offset - start)));
                        NGUIText.EndLine(ref sb);

                        // The overflowing character opens the new line, so its width is already
                        // charged there.
                        remainingWidth = NGUIText.rectWidth - glyphWidth;
                        start = offset;
                        lastHyphen = -1;
                    }
                    prev = '\0';
                }
                else {
                    // Skip all spaces before the word
                    while (start < textLength && text[start] == ' ') ++start;

                    newLine = true;
                    remainingWidth = NGUIText.rectWidth;
                    lastHyphen = -1;
                    offset = start;
                    prev = '\0';

                    // Start a brand-new line
                    NGUIText.EndLine(ref sb);
                    continue;
                }
            }
            else prev = ch;

            // Advance the offset past the symbol
            if (symbol != null) {
                offset += symbol.length;
                prev = '\0';
            }
            else ++offset; 
        }

        finalText = sb.ToString();
        return true;
    }

	/// <summary>
	/// The default background first fills the screen with its pivot at the top. If the "loadscreen"
	/// atlas loads, its image is scaled by the larger of the width and height ratios, which covers
	/// the screen while keeping the aspect ratio. It is then moved down half a screen to center it.
	/// Example: a 1920 by 1080 screen and a 1024 by 768 image give max(1.875, 1.406) = 1.875, so
	/// the image becomes 1920 by 1440.
	/// </summary>
	public static UISprite CreateLoadScreen(GameObject go) {
		UISprite loadBGTop = NGUITools.AddSprite(go, LoadScreenAssets.Atlas, LoadScreenAssets.BackgroundName);
		loadBGTop.pivot = UIWidget.Pivot.Top;
		loadBGTop.depth = 0;
		loadBGTop.transform.localPosition = Vector3.zero;
		loadBGTop.width = ScreenSize.GetScreenWidth();
		loadBGTop.height = ScreenSize.GetScreenHeight();
		
		UIAtlas atlas = DpiAssets.LoadComponent<UIAtlas>("loadscreen", false);
		if (atlas != null) {
			UISpriteData sprite = atlas.GetSprite("loadscreen_img");
			float loadImageScale = Mathf.Max(ScreenSize.GetScreenWidth() / (float)sprite.width, ScreenSize.GetScreenHeight() / (float)sprite.height);
			loadBGTop.pivot = UIWidget.Pivot.Center;
			loadBGTop.atlas = atlas;
			loadBGTop.spriteName = sprite.name;
			
			loadBGTop.width = (int)(sprite.width * loadImageScale);
			loadBGTop.height = (int)(sprite.height * loadImageScale);
			
			loadBGTop.transform.localPosition = new Vector3(0f, -ScreenSize.GetScreenHeight() / 2);
		}
		return loadBGTop;
	}

	public static T CreateInitialized<T>(GameObject go) where T : IDepthable {
		T child = NGUITools.AddChild<T>(go);
		// Calls Initialize on the new child right after creation, before the caller uses it.
		child.Initialize();
		return child;
	}
}

public static class LabelExtensions {

    /// <summary>
    /// Passing true paints the label gray; false restores the maroon used by CreateStyledLabelAt.
    /// </summary>
    public static UILabel SetDimmed(this UILabel label, bool disabled = false) {
        label.color = !disabled ? Colors.Maroon() : (Color32)Color.gray;
        return label;
    }
	
	/// <summary>
	/// Restores the styled maroon text and translucent effect color, with the effect style set to
	/// Outline and a DPI-scaled distance.
	/// </summary>
	public static UILabel ApplyShadow(this UILabel label) {
		label.color = Colors.Maroon();
		label.effectStyle = UILabel.Effect.Outline;
		label.effectColor = Colors.TranslucentMist;
		label.effectDistance = Vector2.one * DpiAssets.CurrentScale();
		return label;
	}

	/// <summary>
	/// Applies the same shadow values as CreateShadowLabelWithStyle, for an ELabel created
	/// elsewhere.
	/// </summary>
	public static UILabel ApplyDropShadow(this ELabel label) {
		label.effectColor = Color.black; 
		label.effectDistance = DpiScale.Scale(new Vector2(0, 3));
		label.effectStyle = UILabel.Effect.Shadow;
		label.OutlineOffset = DpiScale.Scale(Vector2.one);
		return label;
	}

	public static UILabel ApplyBlackOutline(this UILabel label) {
		label.effectStyle = UILabel.Effect.Outline;
		label.effectColor = Color.black;
		label.effectDistance = DpiScale.Scale(Vector2.one);
		return label;
	}
}
}

// extended NGUI label
public class ELabel : UILabel
{
    /// <summary>
    /// Offset for the outline layers in OnFill, also used for the shadow when the effect style is
    /// None or effectDistance is zero.
    /// </summary>
    private Vector2 outlineOffset;

    public Vector2 OutlineOffset
    {
        get
        {
            return outlineOffset;
        }
        set
        {
            if (outlineOffset != value)
            {
                outlineOffset = value;
            }
        }
    }


    /// <summary>
    /// Replaces UILabel's fill and does not call base.OnFill. The text is printed with the label's
    /// color and final alpha after refreshing NGUIText for the label's size, then aligned to the
    /// pivot. The shadow and outline layers are then built by AddOffsetCopy.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // Nothing is added to the buffers when isValid is false.
        if (!isValid) return;


        // The buffers may already hold other geometry; offset marks where this label's vertices
        // begin, so only those are copied.
        int offset = verts.size;
        Color color = this.color;
        color.a = base.finalAlpha;

        string processedText = this.processedText;
        int baseSize = verts.size;

        base.UpdateNGUIText(this.defaultFontSize, this.mWidth, this.mHeight);

        NGUIText.tint = color;
        NGUIText.Print(processedText, verts, uvs, cols);

        Vector2 pivotOffset = base.ApplyOffset(verts, baseSize);

        // The shadow uses effectDistance when an effect style is set and the distance is nonzero,
        // otherwise outlineOffset. The outline is the per-axis maximum of outlineOffset and, for
        // Outline style only, effectDistance.
        Vector2 offsetShadow = (effectStyle == Effect.None || !(this.effectDistance != Vector2.zero))
            ? this.outlineOffset
            : this.effectDistance;
        Vector2 offsetOutline = Vector2.Max((effectStyle != Effect.Outline)
            ? Vector2.zero
            : this.effectDistance, this.outlineOffset);

        // No layer at all, outline included, is drawn when the shadow offset is zero. Each pass
        // shifts and recolors the range [offset, count) and appends an untouched copy of it. The
        // next pass works on that newest copy, so the last copy, drawn after the others, is the
        // text in its own color and place. The shadow goes to (+x, -y), and the outline layers to
        // (-x,+y), (+x,+y) and (-x,-y).
        if (offsetShadow != Vector2.zero)
        {
            int count = verts.size;
            float ab = 1f;
            pivotOffset.x = ab * offsetShadow.x;
            pivotOffset.y = ab * offsetShadow.y;
            this.AddOffsetCopy(verts, uvs, cols, offset, count, pivotOffset.x, -pivotOffset.y);
            if (offsetOutline != Vector2.zero)
            {
                pivotOffset.x = ab * offsetOutline.x;
                pivotOffset.y = ab * offsetOutline.y;
                offset = count;
                count = verts.size;
                this.AddOffsetCopy(verts, uvs, cols, offset, count, -pivotOffset.x, +pivotOffset.y);
                offset = count;
                count = verts.size;
                this.AddOffsetCopy(verts, uvs, cols, offset, count, +pivotOffset.x, +pivotOffset.y);
                offset = count;
                count = verts.size;
                this.AddOffsetCopy(verts, uvs, cols, offset, count, -pivotOffset.x, -pivotOffset.y);
            }
        }
    }

    /// <summary>
    /// For each vertex in [start, end), appends a copy with its original position, UV and color,
    /// then moves the original by (x, y) and paints it with the effect color. That color's alpha is
    /// multiplied by the label's final alpha and premultiplied when the bitmap font uses
    /// premultiplied alpha.
    /// </summary>
    private void AddOffsetCopy(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, int start, int end, float x, float y)
    {
        Color c = this.effectColor;
        c.a = c.a*base.finalAlpha;
        Color32 c2 = bitmapFont == null || !bitmapFont.premultipliedAlpha ? c : NGUITools.ApplyPMA(c);
        for (int i = start; i < end; i++)
        {
            verts.Add(verts.buffer[i]);
            uvs.Add(uvs.buffer[i]);
            cols.Add(cols.buffer[i]);
            Vector3 v = verts.buffer[i];
            v.x += x;
            v.y += y;
            verts.buffer[i] = v;
            cols.buffer[i] = c2;
        }
    }
}
