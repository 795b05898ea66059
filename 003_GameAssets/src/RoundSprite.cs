/*
 * Draws the sprite's atlas rectangle as an octagon inscribed in the drawing rect, approximating an
 * ellipse. OnFill refreshes the UVs through GetTexture, then builds four quads, one per quadrant.
 * Each quad is made of the centre, two axis points and the 45-degree point between them, and the
 * UVs take the same shape inside the atlas rect. Sixteen vertices are emitted, each with one UV
 * and one colour.
 */
using UnityEngine;
using GameAssets;

public class RoundSprite : SpriteBase
{
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex;
        this.GetTexture(out tex);
        // The cosine of a quarter pi is about 0.7071; with a half-width of 50, diagX is about
        // 35.36, so each diagonal point lies on the ellipse through the axis points.
        float cos45 = Mathf.Cos(0.7853982f);
        Vector2 uvCenter = new Vector2((this.mOuterUV.xMin + this.mOuterUV.xMax) * 0.5f, (this.mOuterUV.yMin + this.mOuterUV.yMax) * 0.5f);
        float uvHalfWidth = (this.mOuterUV.xMax - this.mOuterUV.xMin) * 0.5f;
        float uvHalfHeight = (this.mOuterUV.yMax - this.mOuterUV.yMin) * 0.5f;
        float uvDiagX = uvHalfWidth * cos45;
        float uvDiagY = uvHalfHeight * cos45;
        Vector4 dims = this.drawingDimensions;
        Vector3 center = new Vector3((dims.x + dims.z) * 0.5f, (dims.y + dims.w) * 0.5f, 0f);
        float halfWidth = (dims.z - dims.x) * 0.5f;
        float halfHeight = (dims.w - dims.y) * 0.5f;
        float diagX = halfWidth * cos45;
        float diagY = halfHeight * cos45;
        // The quadrant quads come in this order: top-right here, then bottom-right, bottom-left
        // and top-left. Each lists its corners in its own order, and every UV line must match its
        // vertex line.
        verts.Add(center + new Vector3(0f, halfHeight, 0f));
        verts.Add(center + new Vector3(diagX, diagY, 0f));
        verts.Add(center + new Vector3(halfWidth, 0f, 0f));
        verts.Add(center + new Vector3(0f, 0f, 0f));
        uvs.Add(uvCenter + new Vector2(0f, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(uvDiagX, uvDiagY));
        uvs.Add(uvCenter + new Vector2(uvHalfWidth, 0f));
        uvs.Add(uvCenter + new Vector2(0f, 0f));
        verts.Add(center + new Vector3(0f, 0f, 0f));
        verts.Add(center + new Vector3(halfWidth, 0f, 0f));
        verts.Add(center + new Vector3(diagX, -diagY, 0f));
        verts.Add(center + new Vector3(0f, -halfHeight, 0f));
        uvs.Add(uvCenter + new Vector2(0f, 0f));
        uvs.Add(uvCenter + new Vector2(uvHalfWidth, 0f));
        uvs.Add(uvCenter + new Vector2(uvDiagX, -uvDiagY));
        uvs.Add(uvCenter + new Vector2(0f, -uvHalfHeight));
        verts.Add(center + new Vector3(-halfWidth, 0f, 0f));
        verts.Add(center + new Vector3(0f, 0f, 0f));
        verts.Add(center + new Vector3(0f, -halfHeight, 0f));
        verts.Add(center + new Vector3(-diagX, -diagY, 0f));
        uvs.Add(uvCenter + new Vector2(-uvHalfWidth, 0f));
        uvs.Add(uvCenter + new Vector2(0f, 0f));
        uvs.Add(uvCenter + new Vector2(0f, -uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(-uvDiagX, -uvDiagY));
        verts.Add(center + new Vector3(-diagX, diagY, 0f));
        verts.Add(center + new Vector3(0f, halfHeight, 0f));
        verts.Add(center + new Vector3(0f, 0f, 0f));
        verts.Add(center + new Vector3(-halfWidth, 0f, 0f));
        uvs.Add(uvCenter + new Vector2(-uvDiagX, uvDiagY));
        uvs.Add(uvCenter + new Vector2(0f, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(0f, 0f));
        uvs.Add(uvCenter + new Vector2(-uvHalfWidth, 0f));
        Color color = this.color;
        color.a = color.a * base.finalAlpha;
        // Alpha is scaled by finalAlpha and premultiplied when the atlas uses premultiplied alpha;
        // the loop below adds one colour per vertex.
        Color32 vertexColor = this.atlas.premultipliedAlpha ? NGUITools.ApplyPMA(color) : color;
        for (int i = 0; i < 16; i++)
        {
            cols.Add(vertexColor);
        }
    }
}
