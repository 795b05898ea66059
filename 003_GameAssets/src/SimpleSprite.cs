/*
 * Shows one named atlas sprite on a one-unit quad mesh attached to this GameObject. Initialize
 * builds the mesh and must come first. SetSpriteName then sets the UVs from the sprite's pixel
 * rect and records its size, and ApplyTransform scales the transform to that size and snaps its
 * position. Initialize and SetSpriteName return this so calls can be chained.
 */
using UnityEngine;

public class SimpleSprite : MonoBehaviour
{
    private UIAtlas atlas;

    private Mesh mesh;

    private Material material;

    private float width = 1f;

    private float height = 1f;

    public SimpleSprite Initialize(Material mat, UIAtlas atl)
    {
        this.atlas = atl;
        this.material = mat;
        this.mesh = new Mesh();
        this.mesh.vertices = new Vector3[]
        {
            new Vector3(-0.5f, 0.5f, 0f),
            new Vector3(0.5f, 0.5f, 0f),
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(0.5f, -0.5f, 0f)
        };
        this.mesh.uv = new Vector2[]
        {
            new Vector2(0f, 0f),
            new Vector2(1f, 0f),
            new Vector2(0f, 1f),
            new Vector2(1f, 1f)
        };
        this.mesh.triangles = new int[]
        {
            0,
            1,
            2,
            1,
            3,
            2
        };
        base.gameObject.AddComponent<MeshFilter>().mesh = this.mesh;
        base.gameObject.AddComponent<MeshRenderer>().material = this.material;
        return this;
    }

    public SimpleSprite SetSpriteName(string name)
    {
        UISpriteData sprite = this.atlas.GetSprite(name);
        // An unknown name puts all four UVs at the texture's corner and leaves the stored size
        // unchanged.
        if (sprite == null)
        {
            this.mesh.uv = new Vector2[]
            {
                new Vector2(0f, 0f),
                new Vector2(0f, 0f),
                new Vector2(0f, 0f),
                new Vector2(0f, 0f)
            };
            return this;
        }
        // One texel in UV units; v is 1 minus the pixel offset because the sprite's y counts from
        // the top of the texture. On a 512 by 512 atlas, x 64 and width 32 give u from 0.125 to
        // 0.1875, and y 0 with height 32 give v from 1 down to 0.9375.
        float texelU = 1f / (float)this.atlas.texture.width;
        float texelV = 1f / (float)this.atlas.texture.height;
        this.width = (float)sprite.width;
        this.height = (float)sprite.height;
        this.mesh.uv = new Vector2[]
        {
            new Vector2((float)sprite.x * texelU, 1f - (float)sprite.y * texelV),
            new Vector2((float)(sprite.x + sprite.width) * texelU, 1f - (float)sprite.y * texelV),
            new Vector2((float)sprite.x * texelU, 1f - (float)(sprite.y + sprite.height) * texelV),
            new Vector2((float)(sprite.x + sprite.width) * texelU, 1f - (float)(sprite.y + sprite.height) * texelV)
        };
        return this;
    }

    public void ApplyTransform()
    {
        // The quad is one unit wide, so this scale makes it width by height units.
        base.transform.localScale = new Vector3(this.width, this.height, 1f);
        Vector3 localPosition = base.transform.localPosition;
        // The position is snapped to whole units, then offset by half a unit when the size is odd,
        // so texels line up with pixels.
        base.transform.localPosition = new Vector3(Mathf.Floor(localPosition.x) + this.width % 2f * 0.5f, Mathf.Floor(localPosition.y) + this.height % 2f * 0.5f, localPosition.z);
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
