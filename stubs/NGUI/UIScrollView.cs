// Replacement for NGUI's interaction parts: UIScrollView, UIDragScrollView, SpringPanel, UIButton, UIEventListener.
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public bool iOSDragEmulation = true;
    public float momentumAmount = 35f;
    public Vector2 customMovement = new Vector2(1f, 0f);

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onStoppedMoving;

    [NonSerialized] Vector3 mMomentum = Vector3.zero;
    [NonSerialized] bool mPressed;
    [NonSerialized] bool mDragStarted;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    public bool isDragging
    {
        get { return mPressed && mDragStarted; }
    }

    public Vector3 currentMomentum
    {
        get { return mMomentum; }
        set { mMomentum = value; }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    // The box around all the widgets under the scroll view, in the panel's space.
    public Bounds bounds
    {
        get { return NGUITools.CalculateRelativeWidgetBounds(transform, transform); }
    }

    // Whether the content is larger than the clip region along a direction the view can move in.
    public bool shouldMove
    {
        get
        {
            if (!disableDragIfFits)
            {
                return true;
            }
            UIPanel p = panel;
            if (p == null)
            {
                return true;
            }
            Vector4 clip = p.finalClipRegion;
            Bounds b = bounds;
            float w = clip.z - p.clipSoftness.x * 2f;
            float h = clip.w - p.clipSoftness.y * 2f;
            return (canMoveHorizontally && b.size.x > w + 0.001f) || (canMoveVertically && b.size.y > h + 0.001f);
        }
    }

    // Moves the content; the clip region stays where it is on screen.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            p.clipOffset = co;
        }
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
    }

    // How far the content has to move to fill (or lie inside) the clip region, in the panel's space.
    public Vector3 CalculateConstrainOffset()
    {
        UIPanel p = panel;
        if (p == null)
        {
            return Vector3.zero;
        }
        Bounds b = bounds;
        Vector4 clip = p.finalClipRegion;
        Vector2 soft = p.clipping == UIDrawCall.Clipping.SoftClip ? p.clipSoftness : Vector2.zero;
        float offX = Constrain(b.min.x, b.max.x, clip.x - clip.z * 0.5f + soft.x, clip.x + clip.z * 0.5f - soft.x, false);
        float offY = Constrain(b.min.y, b.max.y, clip.y - clip.w * 0.5f + soft.y, clip.y + clip.w * 0.5f - soft.y, true);
        return new Vector3(canMoveHorizontally ? offX : 0f, canMoveVertically ? offY : 0f, 0f);
    }

    // Content wider than the area must cover it; narrower content must lie inside it, at its low edge (left), or
    // at its high edge (top) when atHighEdge.
    static float Constrain(float min, float max, float areaMin, float areaMax, bool atHighEdge)
    {
        if (max - min > areaMax - areaMin)
        {
            if (min > areaMin) return areaMin - min;
            if (max < areaMax) return areaMax - max;
            return 0f;
        }
        return atHighEdge ? areaMax - max : areaMin - min;
    }

    public bool RestrictWithinBounds(bool instant)
    {
        return RestrictWithinBounds(instant, true, true);
    }

    // Brings the content back inside the clip region: at once, or with a SpringPanel. Returns whether it moved.
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        UIPanel p = panel;
        if (p == null || transform.childCount == 0)
        {
            return false;
        }
        Vector3 constraint = CalculateConstrainOffset();
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;
        if (constraint.sqrMagnitude <= 0.1f)
        {
            return false;
        }
        if (instant)
        {
            MoveRelative(constraint);
            mMomentum = Vector3.zero;
        }
        else
        {
            SpringPanel.Begin(gameObject, transform.localPosition + constraint, 13f);
        }
        return true;
    }

    // Puts the content back at its start: its top-left corner at the clip region's top-left corner.
    public void ResetPosition()
    {
        UIPanel p = panel;
        if (p == null || transform.childCount == 0)
        {
            return;
        }
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null)
        {
            sp.enabled = false;
        }
        mMomentum = Vector3.zero;
        Bounds b = bounds;
        Vector4 clip = p.finalClipRegion;
        Vector2 soft = p.clipping == UIDrawCall.Clipping.SoftClip ? p.clipSoftness : Vector2.zero;
        float dx = canMoveHorizontally ? clip.x - clip.z * 0.5f + soft.x - b.min.x : 0f;
        float dy = canMoveVertically ? clip.y + clip.w * 0.5f - soft.y - b.max.y : 0f;
        MoveRelative(new Vector3(dx, dy, 0f));
    }

    // The pointer went down (true) or up (false) on the scroll view or on a UIDragScrollView under it.
    public void Press(bool pressed)
    {
        if (pressed)
        {
            mPressed = true;
            mDragStarted = false;
            mMomentum = Vector3.zero;
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null)
            {
                sp.enabled = false;
            }
            return;
        }
        bool wasDragging = mDragStarted;
        mPressed = false;
        mDragStarted = false;
        if (restrictWithinPanel && panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
        }
        if (wasDragging && onDragFinished != null)
        {
            onDragFinished();
        }
    }

    // Drags the content by a pointer movement in screen pixels.
    public void Drag(Vector2 delta)
    {
        if (!shouldMove)
        {
            return;
        }
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null)
            {
                onDragStarted();
            }
        }
        float adjustment = UIRoot.GetPixelSizeAdjustment(gameObject);
        Vector3 offset = new Vector3(canMoveHorizontally ? delta.x * adjustment : 0f, canMoveVertically ? delta.y * adjustment : 0f, 0f);
        if (movement == Movement.Custom)
        {
            offset = new Vector3(delta.x * customMovement.x, delta.y * customMovement.y, 0f) * adjustment;
        }
        MoveRelative(offset);
        mMomentum = Vector3.Lerp(mMomentum, offset * (momentumAmount * 0.01f), 0.67f);
    }

    // Coasts on the momentum left by a drag, slowing down, and stops inside the clip region.
    protected void LateUpdate()
    {
        if (mPressed || mMomentum.sqrMagnitude < 0.0001f)
        {
            return;
        }
        float dt = Time.deltaTime;
        Vector3 step = mMomentum * Mathf.Min(1f, 9f * dt);
        mMomentum -= step;
        MoveRelative(step);
        if (restrictWithinPanel && panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            if (RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically))
            {
                mMomentum = Vector3.zero;
            }
        }
        if (mMomentum.sqrMagnitude < 0.0001f)
        {
            mMomentum = Vector3.zero;
            if (onStoppedMoving != null)
            {
                onStoppedMoving();
            }
        }
    }
}

// Passes pointer presses and drags on its object (which needs a collider) to the scroll view above it.
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    protected void Start()
    {
        FindScrollView();
    }

    void FindScrollView()
    {
        if (scrollView == null)
        {
            scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        }
    }

    protected void OnPress(bool pressed)
    {
        FindScrollView();
        if (scrollView != null && enabled)
        {
            scrollView.Press(pressed);
        }
    }

    protected void OnDrag(Vector2 delta)
    {
        FindScrollView();
        if (scrollView != null && enabled)
        {
            scrollView.Drag(delta);
        }
    }
}

// Moves a panel's object toward a target position a little each frame (faster with more strength), keeping the
// clip region in place, and calls onFinished when it gets there.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    protected void Update()
    {
        float dt = Time.deltaTime;
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - (float)Math.Exp(-strength * dt));
        bool done = (target - after).sqrMagnitude < 0.01f;
        if (done)
        {
            after = target;
        }
        Vector3 offset = after - before;
        transform.localPosition = after;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= offset.x;
            co.y -= offset.y;
            p.clipOffset = co;
        }
        if (done)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    // Starts (or restarts) the spring on an object; onFinished is cleared for the caller to set.
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

// Tints a widget (the tweenTarget, or the one on this object) when the pointer is over it or presses it.
public class UIButton : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.gray;

    [NonSerialized] Color mDefaultColor;
    [NonSerialized] bool mInitDone;
    [NonSerialized] bool mHovered;

    UIWidget Target
    {
        get
        {
            GameObject go = tweenTarget != null ? tweenTarget : gameObject;
            UIWidget w = go.GetComponent<UIWidget>();
            return w != null ? w : go.GetComponentInChildren<UIWidget>();
        }
    }

    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; }
    }

    // A button is enabled while it has an enabled collider.
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && c != null && c.enabled;
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null)
            {
                c.enabled = value;
            }
            SetColor(value ? defaultColor : disabledColor);
        }
    }

    void Init()
    {
        if (mInitDone)
        {
            return;
        }
        mInitDone = true;
        UIWidget w = Target;
        mDefaultColor = w != null ? w.color : Color.white;
    }

    void SetColor(Color c)
    {
        Init();
        UIWidget w = Target;
        if (w != null)
        {
            w.color = c;
        }
    }

    protected void Start()
    {
        Init();
    }

    protected void OnHover(bool isOver)
    {
        mHovered = isOver;
        if (isEnabled)
        {
            SetColor(isOver ? hover : mDefaultColor);
        }
    }

    protected void OnPress(bool isPressed)
    {
        if (isEnabled)
        {
            SetColor(isPressed ? pressed : (mHovered ? hover : mDefaultColor));
        }
    }
}

// Turns the event messages an object gets into delegates: UIEventListener.Get(go).onClick += …
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    protected void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    protected void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }

    protected void OnDrag(Vector2 delta)
    {
        if (onDrag != null) onDrag(gameObject, delta);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}
