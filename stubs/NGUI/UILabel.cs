// Replacement for NGUI's text: UILabel, NGUIText, UIFont and BMSymbol, measured with fixed glyph metrics.
// There is no font renderer: every glyph is NGUIText.GlyphAdvance times the font size wide and one font size high,
// lines are the font size (plus spacing) apart; wrapping, overflow, colour tags and effects use those metrics.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
public class BMSymbol
{
    public string sequence;
    public string spriteName;
    public int advance;
    public int width;
    public int height;

    public int length
    {
        get { return sequence != null ? sequence.Length : 0; }
    }
}

// A bitmap font: only what the labels ask of it (its size, its symbols and whether its atlas is premultiplied).
public class UIFont : MonoBehaviour
{
    [SerializeField] Material mMat;
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] int mDefaultSize = 16;
    [SerializeField] List<BMSymbol> mSymbols = new List<BMSymbol>();

    public Material material
    {
        get { return mAtlas != null ? mAtlas.spriteMaterial : mMat; }
        set { mMat = value; }
    }

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public int defaultSize
    {
        get { return mDefaultSize; }
        set { mDefaultSize = value; }
    }

    public List<BMSymbol> symbols
    {
        get { return mSymbols; }
    }

    public bool premultipliedAlpha
    {
        get
        {
            if (mAtlas != null)
            {
                return mAtlas.premultipliedAlpha;
            }
            Material m = mMat;
            return m != null && m.shader != null && m.shader.name != null && m.shader.name.Contains("Premultiplied");
        }
    }

    // The longest symbol whose sequence starts at the offset, or null.
    public BMSymbol MatchSymbol(string text, int offset, int textLength)
    {
        BMSymbol best = null;
        foreach (BMSymbol symbol in mSymbols)
        {
            int len = symbol.length;
            if (len == 0 || offset + len > textLength || (best != null && best.length >= len))
            {
                continue;
            }
            if (string.CompareOrdinal(text, offset, symbol.sequence, 0, len) == 0)
            {
                best = symbol;
            }
        }
        return best;
    }
}

// The text settings of the label being laid out, and the layout itself (measure, wrap, print).
public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified
    }

    // The width of every glyph, as a part of the font size.
    public const float GlyphAdvance = 0.5f;

    public static UIFont bitmapFont;
    public static Font dynamicFont;
    public static int fontSize = 16;
    public static float fontScale = 1f;
    public static FontStyle fontStyle = FontStyle.Normal;
    public static Alignment alignment = Alignment.Left;
    public static Color tint = Color.white;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;
    public static int maxLines;
    public static bool encoding;
    public static bool useSymbols;
    public static float spacingX;
    public static float spacingY;
    public static float finalSpacingX;
    public static float finalLineHeight = 16f;
    public static int finalSize = 16;

    // Works out the final metrics from fontSize, fontScale and the spacing.
    public static void Update()
    {
        finalSize = fontSize;
        finalSpacingX = spacingX * fontScale;
        finalLineHeight = (fontSize + spacingY) * fontScale;
    }

    // A real font would make its glyphs ready here; the fixed metrics need nothing.
    public static void Prepare(string text)
    {
    }

    public static float GetGlyphWidth(int ch, int prev)
    {
        if (ch < ' ')
        {
            return 0f;
        }
        return fontSize * GlyphAdvance * fontScale;
    }

    public static BMSymbol GetSymbol(string text, int index, int textLength)
    {
        return bitmapFont != null ? bitmapFont.MatchSymbol(text, index, textLength) : null;
    }

    // Ends a line: a trailing space becomes the line break.
    public static void EndLine(ref StringBuilder s)
    {
        int i = s.Length - 1;
        if (i > 0 && s[i] == ' ')
        {
            s[i] = '\n';
        }
        else
        {
            s.Append('\n');
        }
    }

    // Skips a markup tag at the index ([rrggbb], [rrggbbaa], [aa], [-], [b], [/b], [i], [u], [s], [c], [sub],
    // [sup], [url=…] and their ends); returns whether there was one.
    public static bool ParseSymbol(string text, ref int index)
    {
        return ParseSymbol(text, ref index, null);
    }

    static bool ParseSymbol(string text, ref int index, List<Color> colors)
    {
        int length = text.Length;
        if (index + 2 >= length || text[index] != '[')
        {
            return false;
        }
        int close = text.IndexOf(']', index + 1);
        if (close < 0)
        {
            return false;
        }
        string tag = text.Substring(index + 1, close - index - 1);
        switch (tag)
        {
            case "-":
                if (colors != null && colors.Count > 1)
                {
                    colors.RemoveAt(colors.Count - 1);
                }
                index = close + 1;
                return true;
            case "b":
            case "i":
            case "u":
            case "s":
            case "c":
            case "sub":
            case "sup":
            case "/b":
            case "/i":
            case "/u":
            case "/s":
            case "/c":
            case "/sub":
            case "/sup":
            case "/url":
                index = close + 1;
                return true;
        }
        if (tag.StartsWith("url=", StringComparison.Ordinal))
        {
            index = close + 1;
            return true;
        }
        if ((tag.Length == 6 || tag.Length == 8 || tag.Length == 2) && IsHex(tag))
        {
            if (colors != null)
            {
                Color c = colors[colors.Count - 1];
                if (tag.Length == 2)
                {
                    c.a = Convert.ToInt32(tag, 16) / 255f;
                }
                else
                {
                    Color parsed = new Color(Convert.ToInt32(tag.Substring(0, 2), 16) / 255f, Convert.ToInt32(tag.Substring(2, 2), 16) / 255f,
                        Convert.ToInt32(tag.Substring(4, 2), 16) / 255f, tag.Length == 8 ? Convert.ToInt32(tag.Substring(6, 2), 16) / 255f : 1f);
                    c = new Color(parsed.r * tint.r, parsed.g * tint.g, parsed.b * tint.b, parsed.a * c.a);
                }
                colors.Add(c);
            }
            index = close + 1;
            return true;
        }
        return false;
    }

    static bool IsHex(string s)
    {
        foreach (char ch in s)
        {
            if (!Uri.IsHexDigit(ch))
            {
                return false;
            }
        }
        return true;
    }

    // Takes the markup out of the text.
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length;)
        {
            if (ParseSymbol(text, ref i))
            {
                continue;
            }
            sb.Append(text[i]);
            i++;
        }
        return sb.ToString();
    }

    // The width of one line of text (no line breaks in it).
    static float MeasureLine(string text, int start, int end)
    {
        float x = 0f;
        int glyphs = 0;
        char prev = '\0';
        for (int i = start; i < end;)
        {
            if (encoding && ParseSymbol(text, ref i))
            {
                continue;
            }
            BMSymbol symbol = useSymbols ? GetSymbol(text, i, end) : null;
            float w;
            if (symbol != null)
            {
                w = symbol.advance * fontScale;
                i += symbol.length;
                prev = '\0';
            }
            else
            {
                w = GetGlyphWidth(text[i], prev);
                prev = text[i];
                i++;
            }
            if (w != 0f)
            {
                x += w;
                glyphs++;
            }
        }
        return glyphs > 0 ? x + finalSpacingX * (glyphs - 1) : 0f;
    }

    // The size the text takes: its widest line by its number of lines.
    public static Vector2 CalculatePrintedSize(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return Vector2.zero;
        }
        float maxX = 0f;
        int lines = 1;
        int start = 0;
        for (int i = 0; i <= text.Length; i++)
        {
            if (i == text.Length || text[i] == '\n')
            {
                maxX = Mathf.Max(maxX, MeasureLine(text, start, i));
                if (i < text.Length)
                {
                    lines++;
                }
                start = i + 1;
            }
        }
        return new Vector2(maxX, lines * finalLineHeight);
    }

    public static bool WrapText(string text, out string finalText)
    {
        return WrapText(text, out finalText, false);
    }

    // Breaks the text into lines no wider than rectWidth, at spaces where it can and inside a word where it must,
    // keeping to maxLines and to the lines that rectHeight holds. Returns false when not all the text fitted.
    public static bool WrapText(string text, out string finalText, bool keepCharCount)
    {
        if (rectWidth < 1 || rectHeight < 1 || finalLineHeight < 1f)
        {
            finalText = string.Empty;
            return false;
        }
        float height = maxLines > 0 ? Mathf.Min(rectHeight, finalLineHeight * maxLines) : rectHeight;
        int lineLimit = Mathf.FloorToInt(Mathf.Min(maxLines > 0 ? maxLines : 1000000, height / finalLineHeight) + 0.01f);
        if (lineLimit == 0)
        {
            finalText = string.Empty;
            return false;
        }
        if (string.IsNullOrEmpty(text))
        {
            finalText = string.Empty;
            return true;
        }
        List<string> lines = new List<string>();
        bool fits = true;
        foreach (string paragraph in text.Split('\n'))
        {
            StringBuilder line = new StringBuilder();
            // A paragraph keeps its leading spaces; a line that a break starts does not.
            bool start = true;
            foreach (string word in paragraph.Split(' '))
            {
                string candidate = start ? word : line + " " + word;
                if (MeasureLine(candidate, 0, candidate.Length) <= rectWidth)
                {
                    line.Clear().Append(candidate);
                    start = false;
                    continue;
                }
                if (line.Length > 0)
                {
                    lines.Add(line.ToString());
                    line.Clear();
                }
                // A word wider than the line is broken where the line is full.
                string rest = word;
                while (rest.Length > 0 && MeasureLine(rest, 0, rest.Length) > rectWidth)
                {
                    int cut = 1;
                    while (cut < rest.Length && MeasureLine(rest, 0, cut + 1) <= rectWidth)
                    {
                        cut++;
                    }
                    lines.Add(rest.Substring(0, cut));
                    rest = rest.Substring(cut);
                }
                line.Append(rest);
                start = rest.Length == 0;
            }
            lines.Add(line.ToString());
        }
        if (lines.Count > lineLimit)
        {
            lines.RemoveRange(lineLimit, lines.Count - lineLimit);
            fits = false;
        }
        finalText = string.Join("\n", lines);
        return fits;
    }

    // Prints the text as one quad per visible glyph: lines go down from y = 0 and start at x = 0 (moved for
    // centred and right alignment inside rectWidth). Colour tags tint the glyphs after them.
    public static void Print(string text, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        List<Color> colors = new List<Color> { tint };
        float x = 0f;
        float y = 0f;
        float glyphHeight = fontSize * fontScale;
        int lineStart = verts.size;
        char prev = '\0';
        for (int i = 0; i < text.Length;)
        {
            char ch = text[i];
            if (ch == '\n')
            {
                AlignLine(verts, lineStart, x - finalSpacingX);
                lineStart = verts.size;
                x = 0f;
                y += finalLineHeight;
                prev = '\0';
                i++;
                continue;
            }
            if (encoding && ParseSymbol(text, ref i, colors))
            {
                continue;
            }
            BMSymbol symbol = useSymbols ? GetSymbol(text, i, text.Length) : null;
            float w;
            if (symbol != null)
            {
                w = symbol.advance * fontScale;
                i += symbol.length;
                prev = '\0';
            }
            else
            {
                w = GetGlyphWidth(ch, prev);
                prev = ch;
                i++;
            }
            if (w == 0f)
            {
                continue;
            }
            if (symbol != null || !char.IsWhiteSpace(ch))
            {
                Color32 c = colors[colors.Count - 1];
                verts.Add(new Vector3(x, -y - glyphHeight));
                verts.Add(new Vector3(x, -y));
                verts.Add(new Vector3(x + w, -y));
                verts.Add(new Vector3(x + w, -y - glyphHeight));
                for (int k = 0; k < 4; k++)
                {
                    uvs.Add(Vector2.zero);
                    cols.Add(c);
                }
            }
            x += w + finalSpacingX;
        }
        AlignLine(verts, lineStart, x - finalSpacingX);
    }

    static void AlignLine(BetterList<Vector3> verts, int start, float lineWidth)
    {
        if (rectWidth >= 1000000 || (alignment != Alignment.Center && alignment != Alignment.Right))
        {
            return;
        }
        float shift = alignment == Alignment.Center ? Mathf.Round((rectWidth - lineWidth) * 0.5f) : rectWidth - lineWidth;
        for (int i = start; i < verts.size; i++)
        {
            verts.buffer[i].x += shift;
        }
    }
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight
    }

    // The wrapping step of ProcessText: gets the text and gives back the wrapped text and whether it all fitted.
    // The label's NGUIText settings are in place when it is called.
    public delegate bool WrapTextDelegate(string text, out string finalText, bool preLocalized);

    [SerializeField] Font mTrueTypeFont;
    [SerializeField] UIFont mFont;
    [SerializeField] string mText = string.Empty;
    [SerializeField] int mFontSize = 16;
    [SerializeField] FontStyle mFontStyle = FontStyle.Normal;
    [SerializeField] bool mEncoding = true;
    [SerializeField] int mMaxLineCount;
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] Vector2 mEffectDistance = Vector2.one;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] float mSpacingX;
    [SerializeField] float mSpacingY;

    [NonSerialized] WrapTextDelegate mWrapText = NGUIText.WrapText;
    [NonSerialized] bool shouldBeProcessed = true;
    [NonSerialized] string mProcessedText = string.Empty;
    [NonSerialized] Vector2 mCalculatedSize = Vector2.zero;
    [NonSerialized] float mScale = 1f;

    public WrapTextDelegate wrapText
    {
        get { return mWrapText; }
        set
        {
            mWrapText = value;
            MarkAsChanged();
        }
    }

    public string text
    {
        get { return mText; }
        set
        {
            string v = value ?? string.Empty;
            if (mText != v)
            {
                mText = v;
                MarkAsChanged();
            }
        }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont; }
        set
        {
            if (!ReferenceEquals(mTrueTypeFont, value))
            {
                mTrueTypeFont = value;
                MarkAsChanged();
            }
        }
    }

    public UIFont bitmapFont
    {
        get { return mFont; }
        set
        {
            if (!ReferenceEquals(mFont, value))
            {
                mFont = value;
                MarkAsChanged();
            }
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            int v = Mathf.Clamp(value, 0, 256);
            if (mFontSize != v)
            {
                mFontSize = v;
                MarkAsChanged();
            }
        }
    }

    public FontStyle fontStyle
    {
        get { return mFontStyle; }
        set
        {
            if (mFontStyle != value)
            {
                mFontStyle = value;
                MarkAsChanged();
            }
        }
    }

    public bool supportEncoding
    {
        get { return mEncoding; }
        set
        {
            if (mEncoding != value)
            {
                mEncoding = value;
                MarkAsChanged();
            }
        }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set
        {
            if (mMaxLineCount != value)
            {
                mMaxLineCount = Math.Max(value, 0);
                MarkAsChanged();
            }
        }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set
        {
            if (mEffectStyle != value)
            {
                mEffectStyle = value;
                mChanged = true;
            }
        }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set
        {
            if (!mEffectColor.Equals(value))
            {
                mEffectColor = value;
                mChanged = true;
            }
        }
    }

    public Vector2 effectDistance
    {
        get { return mEffectDistance; }
        set
        {
            if (mEffectDistance != value)
            {
                mEffectDistance = value;
                mChanged = true;
            }
        }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            if (mOverflow != value)
            {
                mOverflow = value;
                MarkAsChanged();
            }
        }
    }

    public float spacingX
    {
        get { return mSpacingX; }
        set { mSpacingX = value; MarkAsChanged(); }
    }

    public float spacingY
    {
        get { return mSpacingY; }
        set { mSpacingY = value; MarkAsChanged(); }
    }

    protected bool isValid
    {
        get { return mFont != null || mTrueTypeFont != null; }
    }

    // The font size the text is measured with: the label's own for a dynamic font, the bitmap font's otherwise.
    public int defaultFontSize
    {
        get { return mTrueTypeFont == null && mFont != null ? mFont.defaultSize : mFontSize; }
    }

    public string processedText
    {
        get { UpdateIfNeeded(); return mProcessedText; }
    }

    public Vector2 printedSize
    {
        get { UpdateIfNeeded(); return mCalculatedSize; }
    }

    public override Material material
    {
        get { return mFont != null ? mFont.material : null; }
        set { }
    }

    public override void MarkAsChanged()
    {
        shouldBeProcessed = true;
        base.MarkAsChanged();
    }

    internal override void UpdateIfNeeded()
    {
        if (shouldBeProcessed)
        {
            ProcessText();
        }
    }

    public void ProcessText()
    {
        ProcessText(false, true);
    }

    // Lays the text out for the current size and overflow: wraps it (through wrapText) into processedText and
    // measures printedSize. ResizeFreely sets the width and height from the text, ResizeHeight the height,
    // ShrinkContent makes the font smaller until the text fits, ClampContent cuts the lines that do not fit.
    public void ProcessText(bool legacyMode, bool full = true)
    {
        shouldBeProcessed = false;
        mChanged = true;
        int rw = mOverflow == Overflow.ResizeFreely ? 1000000 : mWidth;
        int rh = mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight ? 1000000 : mHeight;
        int size = Math.Max(defaultFontSize, 1);
        for (int ps = size; ps >= 1; ps--)
        {
            mScale = (float)ps / size;
            UpdateNGUIText(ps, rw, rh);
            NGUIText.Prepare(mText);
            bool fits;
            if (mWrapText != null)
            {
                fits = mWrapText(mText, out mProcessedText, false);
            }
            else
            {
                mProcessedText = mText;
                fits = true;
            }
            mProcessedText = mProcessedText ?? string.Empty;
            mCalculatedSize = NGUIText.CalculatePrintedSize(mProcessedText);
            if (mOverflow == Overflow.ResizeFreely)
            {
                mWidth = Math.Max(minWidth, Mathf.CeilToInt(mCalculatedSize.x));
                mHeight = Math.Max(minHeight, Mathf.CeilToInt(mCalculatedSize.y));
            }
            else if (mOverflow == Overflow.ResizeHeight)
            {
                mHeight = Math.Max(minHeight, Mathf.CeilToInt(mCalculatedSize.y));
            }
            if (mOverflow != Overflow.ShrinkContent || fits || ps == 1)
            {
                break;
            }
        }
    }

    // Puts this label's settings into NGUIText for a font size and a rectangle.
    protected void UpdateNGUIText(int size, int lineWidth, int lineHeight)
    {
        NGUIText.fontSize = size;
        NGUIText.fontStyle = mFontStyle;
        NGUIText.fontScale = 1f;
        NGUIText.rectWidth = lineWidth;
        NGUIText.rectHeight = lineHeight;
        NGUIText.maxLines = mMaxLineCount;
        NGUIText.encoding = mEncoding;
        NGUIText.spacingX = mSpacingX;
        NGUIText.spacingY = mSpacingY;
        NGUIText.bitmapFont = mFont;
        NGUIText.dynamicFont = mTrueTypeFont;
        NGUIText.useSymbols = mFont != null && mFont.symbols.Count > 0;
        switch (mPivot)
        {
            case Pivot.TopLeft:
            case Pivot.Left:
            case Pivot.BottomLeft:
                NGUIText.alignment = NGUIText.Alignment.Left;
                break;
            case Pivot.TopRight:
            case Pivot.Right:
            case Pivot.BottomRight:
                NGUIText.alignment = NGUIText.Alignment.Right;
                break;
            default:
                NGUIText.alignment = NGUIText.Alignment.Center;
                break;
        }
        NGUIText.Update();
    }

    public void UpdateNGUIText()
    {
        UpdateNGUIText(Mathf.RoundToInt(defaultFontSize * mScale), mWidth, mHeight);
    }

    // Moves the printed text (from index start on) into the widget's rectangle according to the pivot: the
    // text's top-left goes to the rectangle's left edge, at its top, middle or bottom. Returns the offset used.
    public Vector2 ApplyOffset(BetterList<Vector3> verts, int start)
    {
        Vector2 po = pivotOffset;
        float fx = Mathf.Round(-po.x * mWidth);
        float fy = Mathf.Round(Mathf.Lerp(mCalculatedSize.y, mHeight, po.y) - po.y * mHeight);
        for (int i = start; i < verts.size; i++)
        {
            verts.buffer[i].x += fx;
            verts.buffer[i].y += fy;
        }
        return new Vector2(fx, fy);
    }

    // Copies the vertices in [start, end) to the end of the buffers and moves the originals by (x, y) in the
    // effect colour, so the copy is drawn over its shadow.
    public void ApplyShadow(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, int start, int end, float x, float y)
    {
        Color c = mEffectColor;
        c.a *= finalAlpha;
        Color32 c32 = mFont != null && mFont.premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;
        for (int i = start; i < end; i++)
        {
            verts.Add(verts.buffer[i]);
            uvs.Add(uvs.buffer[i]);
            cols.Add(cols.buffer[i]);
            Vector3 v = verts.buffer[i];
            v.x += x;
            v.y += y;
            verts.buffer[i] = v;
            Color32 uc = cols.buffer[i];
            cols.buffer[i] = uc.a == 255 ? c32 : new Color32(c32.r, c32.g, c32.b, (byte)(c32.a * uc.a / 255));
        }
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        if (!isValid)
        {
            return;
        }
        int offset = verts.size;
        Color col = color;
        col.a = finalAlpha;
        if (mFont != null && mFont.premultipliedAlpha)
        {
            col = NGUITools.ApplyPMA(col);
        }
        string printed = processedText;
        UpdateNGUIText(Mathf.RoundToInt(defaultFontSize * mScale), mWidth, mHeight);
        NGUIText.tint = col;
        NGUIText.Print(printed, verts, uvs, cols);
        ApplyOffset(verts, offset);
        if (mEffectStyle == Effect.None)
        {
            return;
        }
        int end = verts.size;
        float dx = mEffectDistance.x;
        float dy = mEffectDistance.y;
        ApplyShadow(verts, uvs, cols, offset, end, dx, -dy);
        if (mEffectStyle == Effect.Outline)
        {
            offset = end;
            end = verts.size;
            ApplyShadow(verts, uvs, cols, offset, end, -dx, dy);
            offset = end;
            end = verts.size;
            ApplyShadow(verts, uvs, cols, offset, end, dx, dy);
            offset = end;
            end = verts.size;
            ApplyShadow(verts, uvs, cols, offset, end, -dx, -dy);
        }
    }

    // Rounds position and scale; the widget then takes at least the size of its text laid out on unbroken lines
    // (ResizeFreely and ResizeHeight labels size themselves from the text anyway).
    public override void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        transform.localScale = Vector3.one;
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight)
        {
            ProcessText();
            return;
        }
        UpdateNGUIText(Math.Max(defaultFontSize, 1), 1000000, 1000000);
        Vector2 natural = NGUIText.CalculatePrintedSize(mText);
        mWidth = Math.Max(mWidth, Math.Max(minWidth, Mathf.CeilToInt(natural.x)));
        mHeight = Math.Max(mHeight, Math.Max(minHeight, Mathf.CeilToInt(natural.y)));
        ProcessText();
    }
}
