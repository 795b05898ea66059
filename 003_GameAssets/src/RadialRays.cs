using UnityEngine;

/// <summary>
/// A burst of rays from the widget's centre out to the ellipse of its width and height, each ray
/// shading from the inner colour at the centre to the outer colour at its tip.
/// </summary>
public class RadialRays : UIWidget
{
    private int count;
    private float thickness;
    private Color inner = Color.white;
    private Color outer = Color.white;

    /// <summary>
    /// Sets the number of rays, the part (0..1) of each ray's share of the circle that the ray
    /// fills, and the colours at the centre and at the tips.
    /// </summary>
    public void SetRays(int count, float thickness, Color inner, Color outer)
    {
        this.count = count;
        this.thickness = thickness;
        this.inner = inner;
        this.outer = outer;
        MarkAsChanged();
    }

    /// <summary>
    /// One quad per ray: the centre (twice) and the two corners of its tip.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Vector4 dims = drawingDimensions;
        Vector3 center = new Vector3((dims.x + dims.z) * 0.5f, (dims.y + dims.w) * 0.5f);
        float halfWidth = (dims.z - dims.x) * 0.5f;
        float halfHeight = (dims.w - dims.y) * 0.5f;
        Color innerColor = inner;
        innerColor.a *= finalAlpha;
        Color outerColor = outer;
        outerColor.a *= finalAlpha;
        float step = Mathf.PI * 2f / Mathf.Max(count, 1);
        float half = step * thickness * 0.5f;
        for (int i = 0; i < count; i++)
        {
            float angle = step * i;
            verts.Add(center);
            verts.Add(center + new Vector3(Mathf.Cos(angle - half) * halfWidth, Mathf.Sin(angle - half) * halfHeight));
            verts.Add(center + new Vector3(Mathf.Cos(angle + half) * halfWidth, Mathf.Sin(angle + half) * halfHeight));
            verts.Add(center);
            uvs.Add(new Vector2(0.5f, 0.5f));
            uvs.Add(new Vector2(0f, 1f));
            uvs.Add(new Vector2(1f, 1f));
            uvs.Add(new Vector2(0.5f, 0.5f));
            cols.Add(innerColor);
            cols.Add(outerColor);
            cols.Add(outerColor);
            cols.Add(innerColor);
        }
    }
}
