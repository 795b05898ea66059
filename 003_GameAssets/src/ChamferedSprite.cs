/*
 * Draws the sprite's atlas rectangle as an octagon whose four corners are cut by amounts set per
 * corner. OnFill first calls GetTexture so the outer UV rect is current. It then works in offsets
 * from the centre of the drawing rect and maps each offset to the atlas with one fixed scale per
 * axis, so the texture is clipped at the corners rather than squeezed. It emits four quads that
 * share the centre vertex, sixteen vertices in all, each with one UV and one colour.
 */
using UnityEngine;
using GameAssets;

public class ChamferedSprite : SpriteBase
{
    /// <summary>
    /// x is the fraction of the full width cut from this corner along its top or bottom edge, and y
    /// is the fraction of the full height cut along its side edge; the other three corners follow
    /// the same rule, and the two x values on one edge must sum to at most 1.
    /// </summary>
    public Vector2 TopLeft = Vector2.zero;

    public Vector2 TopRight = Vector2.zero;

    public Vector2 BottomLeft = Vector2.zero;

    public Vector2 BottomRight = Vector2.zero;
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex;
        this.GetTexture(out tex);
        Vector2 uvCenter = new Vector2((this.mOuterUV.xMin + this.mOuterUV.xMax) * 0.5f, (this.mOuterUV.yMin + this.mOuterUV.yMax) * 0.5f);
        float uvHalfWidth = (this.mOuterUV.xMax - this.mOuterUV.xMin) * 0.5f;
        float uvHalfHeight = (this.mOuterUV.yMax - this.mOuterUV.yMin) * 0.5f;
        Vector4 dims = this.drawingDimensions;
        Vector3 center = new Vector3((dims.x + dims.z) * 0.5f, (dims.y + dims.w) * 0.5f, 0f);
        float halfWidth = (dims.z - dims.x) * 0.5f;
        float halfHeight = (dims.w - dims.y) * 0.5f;
        // Turns a drawing-space offset into a UV offset; a 100-unit width over a UV span of 0.2
        // gives 0.1 / 50 = 0.002, and a zero width or height divides by zero.
        float uvScaleX = uvHalfWidth / halfWidth;
        float uvScaleY = uvHalfHeight / halfHeight;
        // The eight octagon points run clockwise from the left end of the top edge; with a
        // half-width of 50 and TopLeft.x 0.1, vector0.x is -50 + 10 = -40.
        Vector2 vector0 = new Vector3(-halfWidth + 2f * halfWidth * this.TopLeft.x, halfHeight);
        Vector2 vector = new Vector3(halfWidth - 2f * halfWidth * this.TopRight.x, halfHeight);
        Vector2 vector2 = new Vector3(halfWidth, halfHeight - 2f * halfHeight * this.TopRight.y);
        Vector2 vector3 = new Vector3(halfWidth, -halfHeight + 2f * halfHeight * this.BottomRight.y);
        Vector2 vector4 = new Vector3(halfWidth - 2f * halfWidth * this.BottomRight.x, -halfHeight);
        Vector2 vector5 = new Vector3(-halfWidth + 2f * halfWidth * this.BottomLeft.x, -halfHeight);
        Vector2 vector6 = new Vector3(-halfWidth, -halfHeight + 2f * halfHeight * this.BottomLeft.y);
        Vector2 vector7 = new Vector3(-halfWidth, halfHeight - 2f * halfHeight * this.TopLeft.y);
        // Each quad joins the centre to three consecutive octagon points: this one covers the top
        // edge and top-right cut, the next the right side and bottom-right cut, then the bottom
        // and bottom-left, then the left side and top-left.
        verts.Add(center + new Vector3(vector0.x, vector0.y));
        verts.Add(center + new Vector3(vector.x, vector.y));
        verts.Add(center + new Vector3(vector2.x, vector2.y));
        verts.Add(center);
        uvs.Add(uvCenter + new Vector2(vector0.x * uvScaleX, vector0.y * uvScaleY));
        uvs.Add(uvCenter + new Vector2(vector.x * uvScaleX, vector.y * uvScaleY));
        uvs.Add(uvCenter + new Vector2(vector2.x * uvScaleX, vector2.y * uvScaleY));
        uvs.Add(uvCenter);
        verts.Add(center);
        verts.Add(center + new Vector3(vector2.x, vector2.y));
        verts.Add(center + new Vector3(vector3.x, vector3.y));
        verts.Add(center + new Vector3(vector4.x, vector4.y));
        uvs.Add(uvCenter);
        uvs.Add(uvCenter + new Vector2(vector2.x * uvScaleX, vector2.y * uvScaleY));
        uvs.Add(uvCenter + new Vector2(vector3.x * uvScaleX, vector3.y * uvScaleY));
        uvs.Add(uvCenter + new Vector2(vector4.x * uvScaleX, vector4.y * uvScaleY));
        verts.Add(center + new Vector3(vector6.x, vector6.y));
        verts.Add(center);
        verts.Add(center + new Vector3(vector4.x, vector4.y));
        verts.Add(center + new Vector3(vector5.x, vector5.y));
        uvs.Add(uvCenter + new Vector2(vector6.x * uvScaleX, vector6.y * uvScaleY));
        uvs.Add(uvCenter);
        uvs.Add(uvCenter + new Vector2(vector4.x * uvScaleX, vector4.y * uvScaleY));
        uvs.Add(uvCenter + new Vector2(vector5.x * uvScaleX, vector5.y * uvScaleY));
        verts.Add(center + new Vector3(vector7.x, vector7.y));
        verts.Add(center + new Vector3(vector0.x, vector0.y));
        verts.Add(center);
        verts.Add(center + new Vector3(vector6.x, vector6.y));
        uvs.Add(uvCenter + new Vector2(vector7.x * uvScaleX, vector7.y * uvScaleY));
        uvs.Add(uvCenter + new Vector2(vector0.x * uvScaleX, vector0.y * uvScaleY));
        uvs.Add(uvCenter);
        uvs.Add(uvCenter + new Vector2(vector6.x * uvScaleX, vector6.y * uvScaleY));
        Color color = this.color;
        color.a = color.a * base.finalAlpha;
        // Alpha is the colour's own alpha times finalAlpha, premultiplied into RGB when the atlas
        // uses premultiplied alpha.
        Color32 vertexColor = this.atlas.premultipliedAlpha ? NGUITools.ApplyPMA(color) : color;
        // One colour per vertex, so this count must stay equal to the sixteen vertices added
        // above.
        for (int i = 0; i < 16; i++)
        {
            cols.Add(vertexColor);
        }
    }
}
