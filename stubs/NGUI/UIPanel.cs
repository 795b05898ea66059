// Replacement for NGUI's panels, root, camera and anchors: UIPanel, UIDrawCall.Clipping, UIRoot, UICamera, UIAnchor.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        SoftClip = 3,
        ConstrainButDontClip = 4
    }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public bool showInPanelTool = true;

    // The widgets this panel drew last (filled in LateUpdate and Refresh).
    [NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();

    public override float alpha
    {
        get { return mAlpha; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mAlpha != v)
            {
                mAlpha = v;
                foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
                {
                    w.MarkAsChanged();
                }
            }
        }
    }

    public override float finalAlpha
    {
        get
        {
            UIRect above = parent;
            return above != null ? above.finalAlpha * mAlpha : mAlpha;
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    public bool hasClipping
    {
        get { return mClipping == UIDrawCall.Clipping.SoftClip; }
    }

    // The clip region as (centre x, centre y, width, height), before clipOffset.
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
        set { mClipSoftness = value; }
    }

    // The area the panel shows in its own space: the clip region moved by clipOffset, or the whole screen
    // (in the root's virtual pixels) when the panel does not clip.
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping != UIDrawCall.Clipping.None)
            {
                return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
            }
            float adjustment = UIRoot.GetPixelSizeAdjustment(gameObject);
            return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width * adjustment, Screen.height * adjustment);
        }
    }

    // Whether a world-space point lies inside the clip region (always true without clipping).
    public bool IsVisible(Vector3 worldPos)
    {
        if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip)
        {
            return true;
        }
        Vector3 p = transform.InverseTransformPoint(worldPos);
        Vector4 cr = finalClipRegion;
        return Mathf.Abs(p.x - cr.x) <= cr.z * 0.5f && Mathf.Abs(p.y - cr.y) <= cr.w * 0.5f;
    }

    public bool IsVisible(UIWidget w)
    {
        if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip)
        {
            return true;
        }
        Vector3[] corners = w.worldCorners;
        Vector4 cr = finalClipRegion;
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (Vector3 c in corners)
        {
            Vector3 p = transform.InverseTransformPoint(c);
            minX = Mathf.Min(minX, p.x);
            minY = Mathf.Min(minY, p.y);
            maxX = Mathf.Max(maxX, p.x);
            maxY = Mathf.Max(maxY, p.y);
        }
        return maxX >= cr.x - cr.z * 0.5f && minX <= cr.x + cr.z * 0.5f && maxY >= cr.y - cr.w * 0.5f && minY <= cr.y + cr.w * 0.5f;
    }

    // Refills the geometry of the changed widgets that belong to this panel.
    protected void LateUpdate()
    {
        UpdateWidgets(false);
    }

    // Refills the geometry of every widget of this panel.
    public void Refresh()
    {
        UpdateWidgets(true);
    }

    void UpdateWidgets(bool all)
    {
        widgets.Clear();
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled || w.panel != this)
            {
                continue;
            }
            widgets.Add(w);
            if (all)
            {
                w.MarkAsChanged();
            }
            w.UpdateGeometry();
        }
        widgets.Sort((a, b) => a.depth.CompareTo(b.depth));
    }

    public static UIPanel Find(Transform trans)
    {
        return trans != null ? NGUITools.FindInParents<UIPanel>(trans.gameObject) : null;
    }
}

// Scales its object so that the UI is laid out in virtual pixels: the camera's view (orthographic size 1) is
// activeHeight pixels high.
public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
        ConstrainedOnMobiles
    }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    // Flexible: the screen height, kept between minimumHeight and maximumHeight; otherwise (this is a mobile) manualHeight.
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.Flexible)
            {
                return Mathf.Clamp(Screen.height, minimumHeight, Math.Max(minimumHeight, maximumHeight));
            }
            return manualHeight;
        }
    }

    // Virtual pixels per screen pixel.
    public float pixelSizeAdjustment
    {
        get { return GetPixelSizeAdjustment(Screen.height); }
    }

    public float GetPixelSizeAdjustment(int height)
    {
        height = Math.Max(2, height);
        if (scalingStyle != Scaling.Flexible)
        {
            return (float)manualHeight / height;
        }
        if (height < minimumHeight)
        {
            return (float)minimumHeight / height;
        }
        if (height > maximumHeight)
        {
            return (float)maximumHeight / height;
        }
        return 1f;
    }

    public static float GetPixelSizeAdjustment(GameObject go)
    {
        UIRoot root = go != null ? NGUITools.FindInParents<UIRoot>(go) : null;
        return root != null ? root.pixelSizeAdjustment : 1f;
    }

    // The scale is first set in Start, so objects parented to the root right after it is added keep their own scale.
    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        UpdateScale();
    }

    void Update()
    {
        UpdateScale();
    }

    public void UpdateScale()
    {
        int h = activeHeight;
        if (h > 0)
        {
            float size = 2f / h;
            Vector3 ls = transform.localScale;
            if (Mathf.Abs(ls.x - size) > 1e-6f || Mathf.Abs(ls.y - size) > 1e-6f || Mathf.Abs(ls.z - size) > 1e-6f)
            {
                transform.localScale = new Vector3(size, size, size);
            }
        }
    }
}

// Marks a camera whose view receives pointer events. There is no touch input here: a host or a test delivers a
// click with Click(screenPoint) or sends an event straight to an object with Notify.
public class UICamera : MonoBehaviour
{
    public static List<UICamera> list = new List<UICamera>();
    public static GameObject hoveredObject;
    public static GameObject lastHit;
    public static Vector2 lastTouchPosition;

    // The layers whose colliders get events (besides the camera's culling mask).
    public int eventReceiverMask = -1;

    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }

    public static Camera mainCamera
    {
        get { return list.Count > 0 ? list[0].cachedCamera : null; }
    }

    protected void OnEnable()
    {
        list.Add(this);
    }

    protected void OnDisable()
    {
        list.Remove(this);
    }

    // Sends an event message to an object (and its components), as NGUI does for every pointer event.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }

    // The collider drawn on top under a screen point, trying the event cameras from the top one down.
    public static bool Raycast(Vector3 screenPos, out RaycastHit hit)
    {
        List<UICamera> byDepth = new List<UICamera>(list);
        byDepth.Sort((a, b) => Depth(b).CompareTo(Depth(a)));
        foreach (UICamera uc in byDepth)
        {
            Camera cam = uc.cachedCamera;
            if (cam == null || !uc.enabled || !uc.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 vp = cam.ScreenToViewportPoint(screenPos);
            if (vp.x < 0f || vp.x > 1f || vp.y < 0f || vp.y > 1f)
            {
                continue;
            }
            Ray ray = cam.ScreenPointToRay(screenPos);
            float dist = cam.farClipPlane - cam.nearClipPlane;
            RaycastHit[] hits = Physics.RaycastAll(ray, dist > 0f ? dist : float.PositiveInfinity, cam.cullingMask & uc.eventReceiverMask);
            if (hits.Length > 0)
            {
                // The hit drawn on top takes the event; of equal depths, the nearest.
                hit = hits[0];
                long top = HitDepth(hit.collider.gameObject);
                foreach (RaycastHit h in hits)
                {
                    long depth = HitDepth(h.collider.gameObject);
                    if (depth > top)
                    {
                        hit = h;
                        top = depth;
                    }
                }
                return true;
            }
        }
        hit = default(RaycastHit);
        return false;
    }

    // The depth an object is drawn at: its panel's, then its widget's (without one, the lowest widget under it).
    static long HitDepth(GameObject go)
    {
        UIWidget w = go.GetComponent<UIWidget>();
        if (w == null)
        {
            foreach (UIWidget c in go.GetComponentsInChildren<UIWidget>())
            {
                if (w == null || c.depth < w.depth)
                {
                    w = c;
                }
            }
        }
        UIPanel p = w != null ? w.panel : null;
        return (p != null ? p.depth : 0) * 0x100000000L + (w != null ? w.depth : 0);
    }

    static float Depth(UICamera uc)
    {
        Camera cam = uc.cachedCamera;
        return cam != null ? cam.depth : 0f;
    }

    // A tap at a screen point: the object under it gets OnPress(true), OnPress(false) and OnClick.
    public static GameObject Click(Vector2 screenPos)
    {
        lastTouchPosition = screenPos;
        RaycastHit hit;
        if (!Raycast(screenPos, out hit))
        {
            hoveredObject = null;
            return null;
        }
        GameObject go = hit.collider.gameObject;
        lastHit = go;
        hoveredObject = go;
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
        return go;
    }
}

// Keeps its object at a side (or the centre) of a camera's view, moved by relativeOffset (parts of the view) and
// pixelOffset (screen pixels).
public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center
    }

    public Camera uiCamera;
    public Side side = Side.Center;
    public bool runOnlyOnce;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;

    protected void Start()
    {
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
        Update();
    }

    protected void Update()
    {
        if (uiCamera == null)
        {
            return;
        }
        Rect rect = uiCamera.pixelRect;
        float cx = rect.x + rect.width * 0.5f;
        float cy = rect.y + rect.height * 0.5f;
        Vector3 v = new Vector3(cx, cy, 0f);
        if (side == Side.Left || side == Side.TopLeft || side == Side.BottomLeft)
        {
            v.x = rect.xMin;
        }
        else if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight)
        {
            v.x = rect.xMax;
        }
        if (side == Side.Top || side == Side.TopLeft || side == Side.TopRight)
        {
            v.y = rect.yMax;
        }
        else if (side == Side.Bottom || side == Side.BottomLeft || side == Side.BottomRight)
        {
            v.y = rect.yMin;
        }
        v.x += pixelOffset.x + relativeOffset.x * rect.width;
        v.y += pixelOffset.y + relativeOffset.y * rect.height;
        if (uiCamera.orthographic)
        {
            v.x = Mathf.Round(v.x);
            v.y = Mathf.Round(v.y);
        }
        v.z = uiCamera.WorldToScreenPoint(transform.position).z;
        Vector3 world = uiCamera.ScreenToWorldPoint(v);
        if (transform.position != world)
        {
            transform.position = world;
        }
        if (runOnlyOnce)
        {
            enabled = false;
        }
    }
}
