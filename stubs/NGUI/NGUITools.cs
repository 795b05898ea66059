// Replacement for NGUITools (with the NGUIMath helpers it needs): children, widgets, activity, layers, lookups.
using System;
using UnityEngine;

public static class NGUITools
{
    // A new empty child at the parent's origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent)
    {
        return Attach(parent, new GameObject());
    }

    // A child made from a prefab, at the parent's origin and on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Attach(parent, (GameObject)UnityEngine.Object.Instantiate(prefab));
    }

    private static GameObject Attach(GameObject parent, GameObject go)
    {
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // A new child holding a new T; the child is named after the type (without NGUI's "UI" prefix).
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        string typeName = typeof(T).Name;
        go.name = typeName.StartsWith("UI", StringComparison.Ordinal) && typeName.Length > 2 ? typeName.Substring(2) : typeName;
        return go.AddComponent<T>();
    }

    // A new widget in a child, 100 x 100, drawn above the widgets already under the object.
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        T widget = AddChild<T>(go);
        widget.width = 100;
        widget.height = 100;
        widget.depth = depth;
        widget.gameObject.layer = go.layer;
        return widget;
    }

    // A new sprite widget (sliced when the sprite has a border).
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        UISpriteData sp = atlas != null ? atlas.GetSprite(spriteName) : null;
        UISprite sprite = AddWidget<UISprite>(go);
        sprite.type = sp == null || !sp.hasBorder ? UIBasicSprite.Type.Simple : UIBasicSprite.Type.Sliced;
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    // One more than the highest depth of the widgets under the object (0 when there are none).
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
        {
            depth = Math.Max(depth, w.depth);
        }
        return depth + 1;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    // Turning an object on also turns on its children when none of them is on; turning it off turns off the object.
    public static void SetActive(GameObject go, bool state)
    {
        SetActive(go, state, true);
    }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go == null)
        {
            return;
        }
        if (state)
        {
            Activate(go.transform, compatibilityMode);
        }
        else
        {
            go.SetActive(false);
        }
    }

    static void Activate(Transform t, bool compatibilityMode)
    {
        t.gameObject.SetActive(true);
        if (!compatibilityMode)
        {
            return;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                return;
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Activate(t.GetChild(i), true);
        }
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetActive(t.GetChild(i).gameObject, state);
        }
    }

    // Puts the object and everything under it on a layer.
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    // The first T on the object or above it.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.gameObject.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans != null ? FindInParents<T>(trans.gameObject) : null;
    }

    // The first enabled camera that draws a layer.
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in UnityEngine.Object.FindObjectsOfType<Camera>())
        {
            if (cam.enabled && (cam.cullingMask & mask) != 0)
            {
                return cam;
            }
        }
        return null;
    }

    // The colour with its red, green and blue multiplied by its alpha.
    public static Color ApplyPMA(Color c)
    {
        if (c.a != 1f)
        {
            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;
        }
        return c;
    }

    public static Vector2 GetPivotOffset(UIWidget.Pivot pivot)
    {
        Vector2 v = Vector2.zero;
        if (pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Bottom)
        {
            v.x = 0.5f;
        }
        else if (pivot == UIWidget.Pivot.TopRight || pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight)
        {
            v.x = 1f;
        }
        if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Right)
        {
            v.y = 0.5f;
        }
        else if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight)
        {
            v.y = 1f;
        }
        return v;
    }

    // The box around the active widgets under content, in relativeTo's space.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        Matrix4x4 toLocal = relativeTo.worldToLocalMatrix;
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (UIWidget w in widgets)
        {
            if (!w.enabled)
            {
                continue;
            }
            foreach (Vector3 corner in w.worldCorners)
            {
                Vector3 p = toLocal.MultiplyPoint3x4(corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
        if (min.x > max.x)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        Bounds b = new Bounds(min, Vector3.zero);
        b.Encapsulate(max);
        return b;
    }
}
