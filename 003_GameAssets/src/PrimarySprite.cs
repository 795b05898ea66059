/*
 * Builds a one-unit quad mesh centred on the origin and attaches it, with the given material, to
 * this GameObject through new MeshFilter and MeshRenderer components. Initialize must run before
 * SetColor, which writes into that mesh.
 */
using UnityEngine;

public class PrimarySprite : MonoBehaviour
{
    private Mesh mesh;

    private Material material;

    public Material Material
    {
        get { return this.material; }
    }

    public PrimarySprite Initialize(Material mat)
    {
        this.material = mat;
        this.mesh = new Mesh();
        this.mesh.vertices = new Vector3[]
        {
            new Vector3(-0.5f, 0.5f, 0f),
            new Vector3(0.5f, 0.5f, 0f),
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(0.5f, -0.5f, 0f)
        };
        // Top vertices take v = 0 and bottom ones v = 1, the reverse of their y order.
        this.mesh.uv = new Vector2[]
        {
            new Vector2(0f, 0f),
            new Vector2(1f, 0f),
            new Vector2(0f, 1f),
            new Vector2(1f, 1f)
        };
        // Two triangles, 0-1-2 and 1-3-2, over the corners listed above.
        this.mesh.triangles = new int[]
        {
            0,
            1,
            2,
            1,
            3,
            2
        };
        base.gameObject.AddComponent<MeshFilter>().sharedMesh = this.mesh;
        base.gameObject.AddComponent<MeshRenderer>().sharedMaterial = this.material;
        return this;
    }

    public void SetColor(Color c)
    {
        this.mesh.colors = new Color[]
        {
            c,
            c,
            c,
            c
        };
    }
}
