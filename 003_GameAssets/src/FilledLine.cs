/*
 * Draws a horizontally sliced line but shows only the span from Progress to fillAmount, measured
 * along the length left after trimming leftPixels and rightPixels from the ends. OnFill fills two
 * static four-entry tables with the outer and border edges, once in drawing space and once in UV
 * space. It then finds the span's start and end x and walks the 3 by 3 grid of slices, clipping
 * each slice's quad and UVs to that span. The static tables are shared by every instance and
 * rewritten at the start of each OnFill.
 */
using UnityEngine;
using GameAssets;

public class FilledLine : SpriteBase
{
    /// <summary>
    /// Sets parameters responsible for left and right borders on line drawing.
    /// </summary>
    public void SetCutPixels(int left, int right)
    {
        leftPixels = left;
        rightPixels = right;
    }

    /// <summary>
    /// Positions for borders.
    /// </summary>
    static Vector2[] positions = new Vector2[4];

    /// <summary>
    /// Texture coordinates for borders.
    /// </summary>
    static Vector2[] printpos = new Vector2[4];

    /// <summary>
    /// Left border on line (where it starts).
    /// </summary>
    int leftPixels;

    /// <summary>
    /// Right border on line (where it ends).
    /// </summary>
    int rightPixels;

    float progress = 0f;

    /// <summary>
    /// Start of the filled range, clamped to 0..1.
    /// </summary>
    public float Progress
    {
        get { return progress; }
        set
        {
            float clamped = Mathf.Clamp01(value);
            if (progress != clamped)
            {
                progress = clamped;
                // The widget is marked for a rebuild only when the clamped value actually changes.
                mChanged = true;
            }
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        this.type = UISprite.Type.Sliced;
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex;
        this.GetTexture(out tex);
        Vector4 drawingDimensions = this.drawingDimensions;
        // Border sizes are scaled by the atlas pixel size, so indices 0 to 3 run outer-min,
        // inner-min, inner-max, outer-max on both axes; printpos holds the same four edges in UV
        // space.
        Vector4 borderSize = this.border * this.atlas.pixelSize;
        FilledLine.positions[0].x = drawingDimensions.x;
        FilledLine.positions[0].y = drawingDimensions.y;
        FilledLine.positions[3].x = drawingDimensions.z;
        FilledLine.positions[3].y = drawingDimensions.w;
        FilledLine.positions[1].x = FilledLine.positions[0].x + borderSize.x;
        FilledLine.positions[1].y = FilledLine.positions[0].y + borderSize.y;
        FilledLine.positions[2].x = FilledLine.positions[3].x - borderSize.z;
        FilledLine.positions[2].y = FilledLine.positions[3].y - borderSize.w;
        FilledLine.printpos[0] = new Vector2(this.mOuterUV.xMin, this.mOuterUV.yMin);
        FilledLine.printpos[1] = new Vector2(this.mInnerUV.xMin, this.mInnerUV.yMin);
        FilledLine.printpos[2] = new Vector2(this.mInnerUV.xMax, this.mInnerUV.yMax);
        FilledLine.printpos[3] = new Vector2(this.mOuterUV.xMax, this.mOuterUV.yMax);
        Color color = this.color;
        // The colour's own alpha is replaced by finalAlpha here, not multiplied by it.
        color.a = this.finalAlpha;
        Color32 vertexColor = this.atlas.premultipliedAlpha ? NGUITools.ApplyPMA(color) : color;
        // Converts the trims from widget pixels to drawing units; with width 200 drawn over 200
        // units, trims of 10 and 10 leave 180, so fillAmount 0.5 puts fillEnd 10 + 90 = 100 units
        // from the left edge.
        float leftOffset = (float)leftPixels / (float)base.width * (FilledLine.positions[3].x - FilledLine.positions[0].x);
        float rightOffset = (float)rightPixels / (float)base.width * (FilledLine.positions[3].x - FilledLine.positions[0].x);
        float fillEnd = FilledLine.positions[0].x;
        // With fillAmount 0 the end stays on the left edge; a value of 1 or more snaps it to the
        // outer right edge and skips the right trim.
        if (this.fillAmount > 0f)
        {
            fillEnd = FilledLine.positions[0].x + leftOffset + (FilledLine.positions[3].x - FilledLine.positions[0].x - leftOffset - rightOffset) * this.fillAmount;
        }
        if (this.fillAmount >= 1f)
        {
            fillEnd = FilledLine.positions[3].x;
        }
        float fillStart = FilledLine.positions[0].x;
        if (this.Progress > 0f)
        {
            fillStart = FilledLine.positions[0].x + leftOffset + (FilledLine.positions[3].x - FilledLine.positions[0].x - leftOffset - rightOffset) * this.Progress;
        }
        // Once Progress reaches fillAmount the span collapses to a single x.
        if (this.Progress >= this.fillAmount)
        {
            fillStart = fillEnd;
        }
        // i picks a column and j a row; a cell is emitted when the span overlaps its column, so
        // each overlapping column adds all three rows.
        for (int i = 0; i < 3; i++)
        {
            int nextColumn = i + 1;
            for (int j = 0; j < 3; j++)
            {
                int nextRow = j + 1;
                if (fillEnd > FilledLine.positions[i].x && fillStart < FilledLine.positions[nextColumn].x)
                {
                    // t is how far fillStart lies into the column; for a column from 0 to 100 with
                    // UVs 0.1 to 0.3 and fillStart 25, t is 0.25 and uvMinX is 0.15. Max and Min
                    // keep the UVs inside the column, and a zero-width column uses t = 0 instead
                    // of dividing.
                    float t = FilledLine.positions[nextColumn].x != FilledLine.positions[i].x ? ((fillStart - FilledLine.positions[i].x) / (FilledLine.positions[nextColumn].x - FilledLine.positions[i].x)) : 0f;
                    float uvMinX = Mathf.Max(FilledLine.printpos[i].x, FilledLine.printpos[i].x + (FilledLine.printpos[nextColumn].x - FilledLine.printpos[i].x) * t);
                    float t2 = FilledLine.positions[nextColumn].x != FilledLine.positions[i].x ? ((fillEnd - FilledLine.positions[i].x) / (FilledLine.positions[nextColumn].x - FilledLine.positions[i].x)) : 0f;
                    float uvMaxX = Mathf.Min(FilledLine.printpos[nextColumn].x, FilledLine.printpos[i].x + (FilledLine.printpos[nextColumn].x - FilledLine.printpos[i].x) * t2);
                    float minX = Mathf.Max(FilledLine.positions[i].x, fillStart);
                    float maxX = Mathf.Min(FilledLine.positions[nextColumn].x, fillEnd);
                    // Each cell adds four vertices, four UVs and four colours in the same corner
                    // order, keeping the three lists the same length.
                    verts.Add(new Vector3(minX, FilledLine.positions[j].y));
                    verts.Add(new Vector3(minX, FilledLine.positions[nextRow].y));
                    verts.Add(new Vector3(maxX, FilledLine.positions[nextRow].y));
                    verts.Add(new Vector3(maxX, FilledLine.positions[j].y));
                    uvs.Add(new Vector2(uvMinX, FilledLine.printpos[j].y));
                    uvs.Add(new Vector2(uvMinX, FilledLine.printpos[nextRow].y));
                    uvs.Add(new Vector2(uvMaxX, FilledLine.printpos[nextRow].y));
                    uvs.Add(new Vector2(uvMaxX, FilledLine.printpos[j].y));
                    cols.Add(vertexColor);
                    cols.Add(vertexColor);
                    cols.Add(vertexColor);
                    cols.Add(vertexColor);
                }
            }
        }
    }
}
