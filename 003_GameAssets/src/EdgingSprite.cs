/*
 * Draws a frame: the ring between the widget's outer rectangle and an inner rectangle inset from
 * each side by a pixel count given through SetInsets. OnFill refreshes the UVs with GetTexture and
 * places the inner corners at the same fractions of the atlas rect as of the widget. It then emits
 * four trapezoids, one per side, whose slanted ends meet at the corners. Sixteen vertices go out
 * with matching UVs and one colour each, and the middle is left empty.
 */
using UnityEngine;
using GameAssets;

public class EdgingSprite : SpriteBase
{
    /// <summary>
    /// Inset widths in widget pixels; all start at 0 and keep their values until the next SetInsets
    /// call.
    /// </summary>
    private int leftInset;

    private int bottomInset;

    private int rightInset;

    private int topInset;

    /// <summary>
    /// The insets are in widget pixels: leftInset, rightInset, bottomInset
    /// and topInset. The left and right insets should add up to no more than the width, or the inner
    /// edges cross.
    /// </summary>
    public void SetInsets(int leftInset, int rightInset, int bottomInset, int topInset)
    {
        this.leftInset = leftInset;
        this.rightInset = rightInset;
        this.bottomInset = bottomInset;
        this.topInset = topInset;
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex;
        this.GetTexture(out tex);
        Vector2 uvCenter = new Vector2((this.mOuterUV.xMin + this.mOuterUV.xMax) * 0.5f, (this.mOuterUV.yMin + this.mOuterUV.yMax) * 0.5f);
        float uvHalfWidth = (this.mOuterUV.xMax - this.mOuterUV.xMin) * 0.5f;
        float uvHalfHeight = (this.mOuterUV.yMax - this.mOuterUV.yMin) * 0.5f;
        // The inner UV edge sits at the same fraction of the atlas rect as the inset does of the
        // widget. For example, width 100 and leftInset 10 give -0.8 of uvHalfWidth.
        float uvInnerMinX = uvHalfWidth * 2f * (float)this.leftInset / ((float)base.width) - uvHalfWidth;
        float uvInnerMinY = uvHalfHeight * 2f * (float)this.bottomInset / ((float)base.height) - uvHalfHeight;
        float uvInnerMaxX = uvHalfWidth * 2f * (float)(base.width - this.rightInset) / ((float)base.width) - uvHalfWidth;
        float uvInnerMaxY = uvHalfHeight * 2f * (float)(base.height - this.topInset) / ((float)base.height) - uvHalfHeight;
        Vector4 dims = this.drawingDimensions;
        Vector3 center = new Vector3((dims.x + dims.z) * 0.5f, (dims.y + dims.w) * 0.5f, 0f);
        float halfWidth = (dims.z - dims.x) * 0.5f;
        float halfHeight = (dims.w - dims.y) * 0.5f;
        // Inner edges as offsets from the centre, taken from the insets and base.width or
        // base.height; with width 100 and leftInset 10, innerMinX is 10 - 50 = -40, and rightInset
        // 10 gives innerMaxX = 90 - 50 = 40.
        float innerMinX = (float)this.leftInset - halfWidth;
        float innerMinY = (float)this.bottomInset - halfHeight;
        float innerMaxX = (float)(base.width - this.rightInset) - halfWidth;
        float innerMaxY = (float)(base.height - this.topInset) - halfHeight;
        // Bottom strip: outer bottom-left, outer bottom-right, then the inner bottom corners in
        // reverse, giving a trapezoid; the right, top and left strips follow, each starting at the
        // outer corner where the previous one ended.
        verts.Add(center + new Vector3(-halfWidth, -halfHeight, 0f));
        verts.Add(center + new Vector3(halfWidth, -halfHeight, 0f));
        verts.Add(center + new Vector3(innerMaxX, innerMinY, 0f));
        verts.Add(center + new Vector3(innerMinX, innerMinY, 0f));
        // UVs follow the vertices one for one, so a UV line must move together with its vertex
        // line whenever the order changes.
        uvs.Add(uvCenter + new Vector2(-uvHalfWidth, -uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(uvHalfWidth, -uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(uvInnerMaxX, uvInnerMinY));
        uvs.Add(uvCenter + new Vector2(uvInnerMinX, uvInnerMinY));
        verts.Add(center + new Vector3(halfWidth, -halfHeight, 0f));
        verts.Add(center + new Vector3(halfWidth, halfHeight, 0f));
        verts.Add(center + new Vector3(innerMaxX, innerMaxY, 0f));
        verts.Add(center + new Vector3(innerMaxX, innerMinY, 0f));
        uvs.Add(uvCenter + new Vector2(uvHalfWidth, -uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(uvHalfWidth, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(uvInnerMaxX, uvInnerMaxY));
        uvs.Add(uvCenter + new Vector2(uvInnerMaxX, uvInnerMinY));
        verts.Add(center + new Vector3(halfWidth, halfHeight, 0f));
        verts.Add(center + new Vector3(-halfWidth, halfHeight, 0f));
        verts.Add(center + new Vector3(innerMinX, innerMaxY, 0f));
        verts.Add(center + new Vector3(innerMaxX, innerMaxY, 0f));
        uvs.Add(uvCenter + new Vector2(uvHalfWidth, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(-uvHalfWidth, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(uvInnerMinX, uvInnerMaxY));
        uvs.Add(uvCenter + new Vector2(uvInnerMaxX, uvInnerMaxY));
        verts.Add(center + new Vector3(-halfWidth, halfHeight, 0f));
        verts.Add(center + new Vector3(-halfWidth, -halfHeight, 0f));
        verts.Add(center + new Vector3(innerMinX, innerMinY, 0f));
        verts.Add(center + new Vector3(innerMinX, innerMaxY, 0f));
        uvs.Add(uvCenter + new Vector2(-uvHalfWidth, uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(-uvHalfWidth, -uvHalfHeight));
        uvs.Add(uvCenter + new Vector2(uvInnerMinX, uvInnerMinY));
        uvs.Add(uvCenter + new Vector2(uvInnerMinX, uvInnerMaxY));
        Color color = this.color;
        color.a = color.a * base.finalAlpha;
        // Alpha is scaled by finalAlpha and premultiplied into RGB when the atlas uses
        // premultiplied alpha.
        Color32 vertexColor = this.atlas.premultipliedAlpha ? NGUITools.ApplyPMA(color) : color;
        // Sixteen colours, one for each vertex of the four strips.
        for (int i = 0; i < 16; i++)
        {
            cols.Add(vertexColor);
        }
    }
}
