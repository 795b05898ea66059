// Replacement for NGUI's UIRect and UIWidget: size, depth, pivot, colour, alpha, panel and the filled geometry.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    // The nearest widget or panel above this object (not on it).
    public UIRect parent
    {
        get
        {
            Transform t = transform.parent;
            return t != null ? NGUITools.FindInParents<UIRect>(t.gameObject) : null;
        }
    }

    public abstract float alpha { get; set; }

    public abstract float finalAlpha { get; }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
    }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    [NonSerialized] public UIGeometry geometry = new UIGeometry();
    [NonSerialized] protected bool mChanged = true;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (!mColor.Equals(value))
            {
                mColor = value;
                MarkAsChanged();
            }
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            if (mColor.a != value)
            {
                mColor.a = value;
                MarkAsChanged();
            }
        }
    }

    // The alpha the widget is drawn with: its own times that of the widgets and panel above it.
    public override float finalAlpha
    {
        get
        {
            UIPanel own = GetComponent<UIPanel>();
            UIRect above = own != null ? own : parent;
            return above != null ? above.finalAlpha * mColor.a : mColor.a;
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                MarkAsChanged();
            }
        }
    }

    public int width
    {
        get { UpdateIfNeeded(); return mWidth; }
        set
        {
            int v = Math.Max(value, minWidth);
            if (mWidth != v)
            {
                mWidth = v;
                MarkAsChanged();
            }
        }
    }

    public int height
    {
        get { UpdateIfNeeded(); return mHeight; }
        set
        {
            int v = Math.Max(value, minHeight);
            if (mHeight != v)
            {
                mHeight = v;
                MarkAsChanged();
            }
        }
    }

    public virtual int minWidth
    {
        get { return 2; }
    }

    public virtual int minHeight
    {
        get { return 2; }
    }

    public Vector2 localSize
    {
        get { UpdateIfNeeded(); return new Vector2(mWidth, mHeight); }
    }

    // Changing the pivot keeps the widget where it is on screen: the transform moves to make up for it.
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value)
            {
                return;
            }
            Vector3 before = worldCorners[0];
            mPivot = value;
            MarkAsChanged();
            Vector3 after = worldCorners[0];
            float z = transform.localPosition.z;
            Vector3 pos = transform.position;
            pos.x += before.x - after.x;
            pos.y += before.y - after.y;
            transform.position = pos;
            pos = transform.localPosition;
            transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), z);
        }
    }

    // Where the transform sits inside the widget's rectangle: (0, 0) bottom-left … (1, 1) top-right.
    public Vector2 pivotOffset
    {
        get { return NGUITools.GetPivotOffset(mPivot); }
    }

    public UIPanel panel
    {
        get { return NGUITools.FindInParents<UIPanel>(gameObject); }
    }

    public virtual Vector4 border
    {
        get { return Vector4.zero; }
        set { }
    }

    public virtual Material material
    {
        get { return null; }
        set { }
    }

    public virtual Texture mainTexture
    {
        get { Material m = material; return m != null ? m.mainTexture : null; }
        set { }
    }

    // The rectangle that the geometry covers in local space: (left, bottom, right, top).
    public virtual Vector4 drawingDimensions
    {
        get
        {
            UpdateIfNeeded();
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    // The rectangle's corners in local space: bottom-left, top-left, top-right, bottom-right.
    public Vector3[] localCorners
    {
        get
        {
            UpdateIfNeeded();
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            for (int i = 0; i < 4; i++)
            {
                corners[i] = transform.TransformPoint(corners[i]);
            }
            return corners;
        }
    }

    public virtual void MarkAsChanged()
    {
        mChanged = true;
    }

    // Rounds the position and scale to whole pixels; sprites and labels also take their natural size.
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 ls = transform.localScale;
        transform.localScale = new Vector3(Mathf.Round(ls.x), Mathf.Round(ls.y), 1f);
    }

    // Refills the geometry through OnFill when something changed; returns whether it was refilled.
    public virtual bool UpdateGeometry()
    {
        UpdateIfNeeded();
        if (!mChanged)
        {
            return false;
        }
        mChanged = false;
        geometry.Clear();
        OnFill(geometry.verts, geometry.uvs, geometry.cols);
        return true;
    }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }

    // Lets a label lay out its text before its size or geometry is read.
    internal virtual void UpdateIfNeeded()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        mChanged = true;
    }
}
