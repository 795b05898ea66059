/*
 * Draws a line as three quads side by side: a left cap, a stretching middle and a right cap, each
 * taking a fixed slice of the sprite's atlas rectangle. OnFill refreshes the UVs through
 * GetTexture and widens a rect that is narrower than tall into a square. It then sizes the caps
 * from the half-height, corrected by the transform's scale, and emits twelve vertices, each with
 * one UV and one colour.
 */
using UnityEngine;
using GameAssets;

public class SlicedLine : SpriteBase
{
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex;
        this.GetTexture(out tex);
        Vector2 uvCenter = new Vector2((this.mOuterUV.xMin + this.mOuterUV.xMax) * 0.5f, (this.mOuterUV.yMin + this.mOuterUV.yMax) * 0.5f);
        float uvHalfWidth = (this.mOuterUV.xMax - this.mOuterUV.xMin) * 0.5f;
        float uvHalfHeight = (this.mOuterUV.yMax - this.mOuterUV.yMin) * 0.5f;
        Vector4 drawingDimensions = this.drawingDimensions;
        // A rect narrower than tall is widened about its centre into a square, so 40 by 100
        // becomes 100 by 100.
        if (drawingDimensions.z - drawingDimensions.x < drawingDimensions.w - drawingDimensions.y)
        {
            float centerX = (drawingDimensions.x + drawingDimensions.z) * 0.5f;
            float halfSide = (drawingDimensions.w - drawingDimensions.y) * 0.5f;
            drawingDimensions.x = centerX - halfSide;
            drawingDimensions.z = centerX + halfSide;
        }
        Vector3 center = new Vector3((drawingDimensions.x + drawingDimensions.z) * 0.5f, (drawingDimensions.y + drawingDimensions.w) * 0.5f, 0f);
        Vector3 localScale = base.transform.localScale;
        // Each cap is halfHeight * aspect wide in drawing units; at scale (1, 1) a 200 by 20 line
        // gets caps from -100 to -90 and from 90 to 100 around the centre.
        float aspect = localScale.y / localScale.x;
        float halfWidth = (drawingDimensions.z - drawingDimensions.x) * 0.5f;
        float halfHeight = (drawingDimensions.w - drawingDimensions.y) * 0.5f;
        float x0 = -halfWidth;
        float x1 = -halfWidth + halfHeight * aspect;
        float x2 = halfWidth - halfHeight * aspect;
        float x3 = halfWidth;
        // The middle band takes UVs from -uvInset to uvInset, with at least 5% of the half-width;
        // uvHalfWidth 0.1 and uvHalfHeight 0.02 give 0.04, while equal halves give 0, which is
        // raised to 0.005.
        float uvInset = uvHalfWidth * 0.5f - uvHalfHeight * 0.5f;
        if (uvInset < uvHalfWidth * 0.05f)
        {
            uvInset = uvHalfWidth * 0.05f;
        }
        float u0 = -uvHalfWidth;
        float u1 = -uvInset;
        float u2 = uvInset;
        float u3 = uvHalfWidth;
        verts.Add(center + new Vector3(x0, halfHeight, 0f));
        verts.Add(center + new Vector3(x1, halfHeight, 0f));
        verts.Add(center + new Vector3(x1, -halfHeight, 0f));
        verts.Add(center + new Vector3(x0, -halfHeight, 0f));
        uvs.Add(uvCenter + new Vector2(u0, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(u1, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(u1, -uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(u0, -uvHalfHeight));
        verts.Add(center + new Vector3(x1, halfHeight, 0f));
        verts.Add(center + new Vector3(x2, halfHeight, 0f));
        verts.Add(center + new Vector3(x2, -halfHeight, 0f));
        verts.Add(center + new Vector3(x1, -halfHeight, 0f));
        uvs.Add(uvCenter + new Vector2(u1, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(u2, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(u2, -uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(u1, -uvHalfHeight));
        verts.Add(center + new Vector3(x2, -halfHeight, 0f));
        verts.Add(center + new Vector3(x3, -halfHeight, 0f));
        verts.Add(center + new Vector3(x3, halfHeight, 0f));
        verts.Add(center + new Vector3(x2, halfHeight, 0f));
        uvs.Add(uvCenter + new Vector2(u2, -uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(u3, -uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(u3, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(u2, uvHalfHeight));
        Color color = this.color;
        color.a = color.a * base.finalAlpha;
        Color32 vertexColor = this.atlas.premultipliedAlpha ? NGUITools.ApplyPMA(color) : color;
        // Twelve colours, one for each vertex of the three quads.
        for (int i = 0; i < 12; i++)
        {
            cols.Add(vertexColor);
        }
    }
}
