// Replacement for NGUI's sprites: UIBasicSprite, UISprite, UIAtlas and UISpriteData (the mesh is kept as data).
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
    public int borderLeft;
    public int borderRight;
    public int borderTop;
    public int borderBottom;
    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;

    public bool hasBorder
    {
        get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; }
    }

    public bool hasPadding
    {
        get { return (paddingLeft | paddingRight | paddingTop | paddingBottom) != 0; }
    }
}

// An atlas: one texture (through its material) and the named rectangles of the sprites in it. In an asset file,
// "material" names the material and "mTexture" (this replacement's own field) may name the texture when the
// material does not carry one.
public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;
    [SerializeField] Texture mTexture;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
    [SerializeField] float mPixelSize = 1f;

    public Material spriteMaterial
    {
        get
        {
            // NGUI's atlas only returns its serialized material and never creates one. This stub
            // builds one with the Unlit/Transparent Colored shader when only a texture is set, and
            // stores it in the field, so later reads reuse it.
            if (material == null && mTexture != null)
            {
                material = new Material(Shader.Find("Unlit/Transparent Colored"));
                material.name = name;
            }
            if (material != null && mTexture != null && material.mainTexture == null)
            {
                material.mainTexture = mTexture;
            }
            return material;
        }
        set { material = value; }
    }

    public Texture texture
    {
        get
        {
            Material m = spriteMaterial;
            return m != null && m.mainTexture != null ? m.mainTexture : mTexture;
        }
    }

    public List<UISpriteData> spriteList
    {
        get { return mSprites; }
        set { mSprites = value ?? new List<UISpriteData>(); }
    }

    public float pixelSize
    {
        get { return mPixelSize; }
        set { mPixelSize = Mathf.Clamp(value, 0.25f, 4f); }
    }

    // Premultiplied-alpha atlases use a shader with "Premultiplied" in its name, as NGUI's do.
    public bool premultipliedAlpha
    {
        get
        {
            Material m = spriteMaterial;
            return m != null && m.shader != null && m.shader.name != null && m.shader.name.Contains("Premultiplied");
        }
    }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name) || mSprites == null)
        {
            return null;
        }
        foreach (UISpriteData sprite in mSprites)
        {
            if (sprite != null && sprite.name == name)
            {
                return sprite;
            }
        }
        return null;
    }

    public BetterList<string> GetListOfSprites()
    {
        BetterList<string> list = new BetterList<string>();
        foreach (UISpriteData sprite in mSprites)
        {
            list.Add(sprite.name);
        }
        return list;
    }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced
    }

    public enum AdvancedType
    {
        Invisible,
        Sliced,
        Tiled
    }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected bool mFillCenter = true;

    public AdvancedType centerType = AdvancedType.Sliced;
    public AdvancedType leftType = AdvancedType.Sliced;
    public AdvancedType rightType = AdvancedType.Sliced;
    public AdvancedType bottomType = AdvancedType.Sliced;
    public AdvancedType topType = AdvancedType.Sliced;

    // The sprite's outer and inner (inside the border) rectangles in texture coordinates.
    [NonSerialized] protected Rect mOuterUV = new Rect(0f, 0f, 1f, 1f);
    [NonSerialized] protected Rect mInnerUV = new Rect(0f, 0f, 1f, 1f);

    public virtual Type type
    {
        get { return mType; }
        set
        {
            if (mType != value)
            {
                mType = value;
                MarkAsChanged();
            }
        }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mFillAmount != v)
            {
                mFillAmount = v;
                MarkAsChanged();
            }
        }
    }

    public bool fillCenter
    {
        get { return mFillCenter; }
        set
        {
            if (mFillCenter != value)
            {
                mFillCenter = value;
                MarkAsChanged();
            }
        }
    }

    public virtual float pixelSize
    {
        get { return 1f; }
    }

    public virtual bool premultipliedAlpha
    {
        get { return false; }
    }

    // Sliced and advanced sprites are never smaller than their borders.
    public override int minWidth
    {
        get
        {
            if (mType == Type.Sliced || mType == Type.Advanced)
            {
                Vector4 b = border * pixelSize;
                int min = Mathf.RoundToInt(b.x + b.z);
                return Math.Max(base.minWidth, (min & 1) == 1 ? min + 1 : min);
            }
            return base.minWidth;
        }
    }

    public override int minHeight
    {
        get
        {
            if (mType == Type.Sliced || mType == Type.Advanced)
            {
                Vector4 b = border * pixelSize;
                int min = Mathf.RoundToInt(b.y + b.w);
                return Math.Max(base.minHeight, (min & 1) == 1 ? min + 1 : min);
            }
            return base.minHeight;
        }
    }

    protected Color32 drawingColor
    {
        get
        {
            Color c = color;
            c.a = finalAlpha;
            return premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;
        }
    }

    // Fills the mesh for the current type from mOuterUV and mInnerUV.
    protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Vector4 v = drawingDimensions;
        Color32 c = drawingColor;
        Texture tex = mainTexture;
        Vector2 texSize = tex != null ? new Vector2(tex.width, tex.height) : Vector2.one;
        switch (mType)
        {
            case Type.Simple:
                Quad(verts, uvs, cols, v.x, v.y, v.z, v.w, mOuterUV.xMin, mOuterUV.yMin, mOuterUV.xMax, mOuterUV.yMax, c);
                break;
            case Type.Sliced:
            case Type.Advanced:
                NineFill(verts, uvs, cols, v, c, texSize, mType == Type.Advanced);
                break;
            case Type.Tiled:
                TileFill(verts, uvs, cols, v.x, v.y, v.z, v.w, mInnerUV.xMin, mInnerUV.yMin, mInnerUV.xMax, mInnerUV.yMax,
                    mInnerUV.width * texSize.x * pixelSize, mInnerUV.height * texSize.y * pixelSize, c);
                break;
            case Type.Filled:
                // Fills from the left edge to fillAmount of the width.
                if (mFillAmount > 0.001f)
                {
                    // Only a left-to-right fill: NGUI's filled sprites also take a fillDirection,
                    // including vertical and radial fills, and an invert flag, which this stub
                    // does not have.
                    float x1 = Mathf.Lerp(v.x, v.z, mFillAmount);
                    float u1 = Mathf.Lerp(mOuterUV.xMin, mOuterUV.xMax, mFillAmount);
                    Quad(verts, uvs, cols, v.x, v.y, x1, v.w, mOuterUV.xMin, mOuterUV.yMin, u1, mOuterUV.yMax, c);
                }
                break;
        }
    }

    // Nine cells: the corners keep their size, the edges and the centre stretch (or tile, for advanced parts).
    void NineFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Vector4 v, Color32 c, Vector2 texSize, bool advanced)
    {
        Vector4 br = border * pixelSize;
        if (br.x == 0f && br.y == 0f && br.z == 0f && br.w == 0f)
        {
            if (!advanced || centerType == AdvancedType.Sliced)
            {
                Quad(verts, uvs, cols, v.x, v.y, v.z, v.w, mOuterUV.xMin, mOuterUV.yMin, mOuterUV.xMax, mOuterUV.yMax, c);
            }
            else if (centerType == AdvancedType.Tiled)
            {
                TileFill(verts, uvs, cols, v.x, v.y, v.z, v.w, mOuterUV.xMin, mOuterUV.yMin, mOuterUV.xMax, mOuterUV.yMax,
                    mOuterUV.width * texSize.x * pixelSize, mOuterUV.height * texSize.y * pixelSize, c);
            }
            return;
        }
        float[] xs = { v.x, v.x + br.x, v.z - br.z, v.z };
        float[] ys = { v.y, v.y + br.y, v.w - br.w, v.w };
        float[] us = { mOuterUV.xMin, mInnerUV.xMin, mInnerUV.xMax, mOuterUV.xMax };
        float[] vs = { mOuterUV.yMin, mInnerUV.yMin, mInnerUV.yMax, mOuterUV.yMax };
        for (int ix = 0; ix < 3; ix++)
        {
            for (int iy = 0; iy < 3; iy++)
            {
                AdvancedType part = AdvancedType.Sliced;
                if (ix == 1 && iy == 1)
                {
                    if (!mFillCenter)
                    {
                        continue;
                    }
                    part = advanced ? centerType : AdvancedType.Sliced;
                }
                else if (advanced && ix == 1)
                {
                    part = iy == 0 ? bottomType : topType;
                }
                else if (advanced && iy == 1)
                {
                    part = ix == 0 ? leftType : rightType;
                }
                if (part == AdvancedType.Invisible)
                {
                    continue;
                }
                if (part == AdvancedType.Tiled)
                {
                    TileFill(verts, uvs, cols, xs[ix], ys[iy], xs[ix + 1], ys[iy + 1], us[ix], vs[iy], us[ix + 1], vs[iy + 1],
                        (us[ix + 1] - us[ix]) * texSize.x * pixelSize, (vs[iy + 1] - vs[iy]) * texSize.y * pixelSize, c);
                }
                else
                {
                    Quad(verts, uvs, cols, xs[ix], ys[iy], xs[ix + 1], ys[iy + 1], us[ix], vs[iy], us[ix + 1], vs[iy + 1], c);
                }
            }
        }
    }

    // Repeats the texture rectangle over the area from the bottom-left; the last row and column are cut short.
    static void TileFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols,
        float x0, float y0, float x1, float y1, float u0, float v0, float u1, float v1, float tileW, float tileH, Color32 c)
    {
        if (x1 <= x0 || y1 <= y0)
        {
            return;
        }
        if (tileW < 1f)
        {
            tileW = x1 - x0;
        }
        if (tileH < 1f)
        {
            tileH = y1 - y0;
        }
        for (float y = y0; y < y1 - 0.001f; y += tileH)
        {
            float yEnd = Mathf.Min(y + tileH, y1);
            float vEnd = v0 + (v1 - v0) * (yEnd - y) / tileH;
            for (float x = x0; x < x1 - 0.001f; x += tileW)
            {
                float xEnd = Mathf.Min(x + tileW, x1);
                float uEnd = u0 + (u1 - u0) * (xEnd - x) / tileW;
                Quad(verts, uvs, cols, x, y, xEnd, yEnd, u0, v0, uEnd, vEnd, c);
            }
        }
    }

    // One quad: bottom-left, top-left, top-right, bottom-right.
    static void Quad(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols,
        float x0, float y0, float x1, float y1, float u0, float v0, float u1, float v1, Color32 c)
    {
        verts.Add(new Vector3(x0, y0));
        verts.Add(new Vector3(x0, y1));
        verts.Add(new Vector3(x1, y1));
        verts.Add(new Vector3(x1, y0));
        uvs.Add(new Vector2(u0, v0));
        uvs.Add(new Vector2(u0, v1));
        uvs.Add(new Vector2(u1, v1));
        uvs.Add(new Vector2(u1, v0));
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (!ReferenceEquals(mAtlas, value))
            {
                mAtlas = value;
                MarkAsChanged();
            }
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName != value)
            {
                mSpriteName = value;
                MarkAsChanged();
            }
        }
    }

    public bool isValid
    {
        get { return GetAtlasSprite() != null; }
    }

    public override Material material
    {
        get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
        set { }
    }

    public override Texture mainTexture
    {
        get { return mAtlas != null ? mAtlas.texture : null; }
        set { }
    }

    public override float pixelSize
    {
        get { return mAtlas != null ? mAtlas.pixelSize : 1f; }
    }

    public override bool premultipliedAlpha
    {
        get { return mAtlas != null && mAtlas.premultipliedAlpha; }
    }

    // The border of the current sprite: (left, bottom, right, top).
    public override Vector4 border
    {
        get
        {
            UISpriteData sp = GetAtlasSprite();
            return sp != null ? new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop) : Vector4.zero;
        }
        set { }
    }

    // The drawn rectangle leaves out the sprite's transparent padding.
    public override Vector4 drawingDimensions
    {
        get
        {
            Vector4 v = base.drawingDimensions;
            UISpriteData sp = GetAtlasSprite();
            if (sp == null || !sp.hasPadding)
            {
                return v;
            }
            float ps = pixelSize;
            if (mType == Type.Simple || mType == Type.Filled)
            {
                float fullW = sp.width + sp.paddingLeft + sp.paddingRight;
                float fullH = sp.height + sp.paddingTop + sp.paddingBottom;
                float w = v.z - v.x;
                float h = v.w - v.y;
                return new Vector4(v.x + sp.paddingLeft / fullW * w, v.y + sp.paddingBottom / fullH * h,
                    v.z - sp.paddingRight / fullW * w, v.w - sp.paddingTop / fullH * h);
            }
            return new Vector4(v.x + sp.paddingLeft * ps, v.y + sp.paddingBottom * ps, v.z - sp.paddingRight * ps, v.w - sp.paddingTop * ps);
        }
    }

    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
    }

    // Simple and filled sprites (and sprites without a border) take the size of their sprite in the atlas.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mType == Type.Tiled)
        {
            return;
        }
        UISpriteData sp = GetAtlasSprite();
        if (sp == null)
        {
            return;
        }
        if (mType == Type.Simple || mType == Type.Filled || !sp.hasBorder)
        {
            int w = Mathf.RoundToInt(pixelSize * (sp.width + sp.paddingLeft + sp.paddingRight));
            int h = Mathf.RoundToInt(pixelSize * (sp.height + sp.paddingTop + sp.paddingBottom));
            if ((w & 1) == 1)
            {
                w++;
            }
            if ((h & 1) == 1)
            {
                h++;
            }
            width = w;
            height = h;
        }
    }

    // Before each fill the sprite's rectangles are turned into texture coordinates (mOuterUV, mInnerUV).
    public override bool UpdateGeometry()
    {
        if (mChanged)
        {
            UpdateUVs();
        }
        return base.UpdateGeometry();
    }

    protected void UpdateUVs()
    {
        UISpriteData sp = GetAtlasSprite();
        if (sp == null)
        {
            return;
        }
        Texture tex = mainTexture;
        // NGUI's sprite draws nothing when its atlas has no texture. This stub still fills,
        // dividing by the sprite's far edge instead, so a sprite at x 10 with width 20 gets a
        // texture width of 30.
        float tw = tex != null && tex.width > 0 ? tex.width : Mathf.Max(1, sp.x + sp.width);
        float th = tex != null && tex.height > 0 ? tex.height : Mathf.Max(1, sp.y + sp.height);
        mOuterUV = ToTexCoords(sp.x, sp.y, sp.width, sp.height, tw, th);
        mInnerUV = ToTexCoords(sp.x + sp.borderLeft, sp.y + sp.borderTop,
            sp.width - sp.borderLeft - sp.borderRight, sp.height - sp.borderTop - sp.borderBottom, tw, th);
    }

    // Atlas rectangles count y from the top of the texture; texture coordinates count it from the bottom.
    static Rect ToTexCoords(float x, float y, float w, float h, float texW, float texH)
    {
        return new Rect(x / texW, 1f - (y + h) / texH, w / texW, h / texH);
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        if (GetAtlasSprite() == null)
        {
            return;
        }
        Fill(verts, uvs, cols);
    }
}
