/*
 * Hosts a layout-driven group of NGUI widgets: a layout name selects a LayoutInfo from LayoutBook,
 * whose init text and main content are parsed into ExpressionEvaluator bindings that are stored
 * back on that LayoutInfo. Widgets are registered by name, either as single entries or appended to
 * named lists. Relayout and ReloadLayout run the init binding, then the main binding, then reapply
 * depth and fire the callbacks, handing this object to each binding. GetFieldValue, SetFieldValue,
 * ApplyMethod and ComputeOffset read and write position, size, depth, activity, rotation, pivot,
 * overflow and collider values of a named entry, where arrayIndex -1 selects the single entry.
 * SetLayoutName must run before any Register call or single-entry access, since it creates that
 * dictionary.
 */
using System;
using System.Collections.Generic;
using App.Expressions;
using Game;
using MeshGeneration;
using UnityEngine;

namespace GameAssets
{
    /// <summary>
    /// Depth is kept relative: values read and written through the field accessors express a
    /// child's depth as an offset from this frame's own mDepth.
    /// </summary>
    public class IDepthable : MonoBehaviour, ILayoutEditor, ISpriteLookup, ILayoutNode
    {
        // ----------------------------------------
        // Variable
        // ----------------------------------------
        protected UIPanel rootPanel = null;
        /// <summary>
        /// Set only by SetClipping; EnsureScrollComponents adds the same components without
        /// touching this flag.
        /// </summary>
        private bool mIsClippingScrollView = false;
#pragma warning disable
        public string Tag = null;
        /// <summary>
        /// 用于存储object对象
        /// </summary>
        public object TagObject;
        /// <summary>
        /// 初始化控件结束触发的方法
        /// </summary>
        public Action LayoutInitWidgetsEnd;
        /// <summary>
        /// 摆放控件结束触发的方法
        /// </summary>
        public Action LayoutArrangeEnd;
        /// <summary>
        /// 布局编辑器编辑完成并执行摆放后执行的方法
        /// </summary>
        public Action LayoutEdit;
        /// <summary>
        /// LalaText文件路径
        /// </summary>
        private string mLayoutName = null;
        /// <summary>
        /// 布局信息对象
        /// </summary>
        private LayoutInfo mLayoutInfo = null;
        /// <summary>
        /// 控件集
        /// </summary>
        private Dictionary<string, WidgetRef> mSingleWidgets = null;
        /// <summary>
        /// 控件集集
        /// </summary>
        private Dictionary<string, List<WidgetRef>> mWidgetLists = new Dictionary<string, List<WidgetRef>>();
        /// <summary>
        /// 数值集
        /// </summary>
        private Dictionary<string, float> mValueDic = null;
        /// <summary>
        /// Plain stored values: only SetWidth and SetHeight write them, and the base getters return
        /// them without measuring or resizing any widget.
        /// </summary>
        private int mWidth = 0;
        private int mHeight = 0;
        /// <summary>
        /// Only stored and returned by GetOffset and SetOffset; nothing else in this class reads
        /// it.
        /// </summary>
        private Vector2 mOffset;
#pragma warning restore
        /// <summary>
        /// 深度
        /// </summary>
        private int mDepth = 0;

        // ----------------------------------------
        // Function
        // ----------------------------------------
        public int GetDepth()
        {
            return mDepth;
        }
        public void SetDepth(int depth)
        {
            // Only a changed value is applied, so setting the current depth again does not touch
            // rootPanel.
            if (mDepth != depth)
            {
                mDepth = depth;

                ApplyDepth();
            }
        }
        public virtual void Initialize()
        {
        }
        /// <summary>
        /// The base moves only rootPanel; child widgets keep their absolute depths, unlike
        /// OffsetDepth, which shifts them all.
        /// </summary>
        public virtual void ApplyDepth()
        {
            if (rootPanel != null)
            {
                rootPanel.depth = mDepth;
            }
        }
        /// <summary>
        /// Adds delta to mDepth and to every UIPanel and UIWidget found under this object,
        /// including ones on this GameObject, so relative order is kept: with delta 5, a frame at
        /// 10 with a child widget at 12 becomes 15 and 17. This overload of GetComponentsInChildren
        /// finds only components on active objects, and ApplyDepth is not called.
        /// </summary>
        public void OffsetDepth(int delta)
        {
            mDepth += delta;
            UIPanel[] panelList = base.gameObject.GetComponentsInChildren<UIPanel>();
            for (int i = 0; i < panelList.Length; i++)
            {
                UIPanel panel = panelList[i];
                panel.depth += delta;
            }
            UIWidget[] widgetList = base.gameObject.GetComponentsInChildren<UIWidget>();
            for (int i = 0; i < widgetList.Length; i++)
            {
                UIWidget widget = widgetList[i];
                widget.depth += delta;
            }
        }
        public bool GetClipping()
        {
            return mIsClippingScrollView;
        }
        public void SetClipping(bool value)
        {
            // Setting the current value returns early, so components are added or destroyed only
            // on a real change.
            if (mIsClippingScrollView == value)
            {
                return;
            }
            mIsClippingScrollView = value;
            if (mIsClippingScrollView)
            {
                // The nested-clipping component is added only when rootPanel is set, while
                // UIDragScrollView is added either way.
                if (rootPanel != null)
                {
                    base.gameObject.AddComponent<UIPanelNestedClipping>();
                }
                base.gameObject.AddComponent<UIDragScrollView>();
            }
            else
            {
                // Unity's Destroy takes effect at the end of the frame, so GetComponent may still
                // find these components until then.
                GameObject.Destroy(base.GetComponent<UIPanelNestedClipping>());
                GameObject.Destroy(base.GetComponent<UIDragScrollView>());
            }
        }
        /// <summary>
        /// Adds only the components that are missing, so repeated calls add nothing more; it leaves
        /// mIsClippingScrollView as it was.
        /// </summary>
        public void EnsureScrollComponents()
        {
            if (base.GetComponent<UIPanelNestedClipping>() == null
                && rootPanel != null)
            {
                base.gameObject.AddComponent<UIPanelNestedClipping>();
            }

            if (base.GetComponent<UIDragScrollView>() == null)
            {
                base.gameObject.AddComponent<UIDragScrollView>();
            }
        }
        public virtual void OnLayoutStart()
        {
        }
        public virtual void OnLayoutEnd()
        {
        }
        public Transform GetTransform()
        {
            return base.transform;
        }
        public string GetLayoutName()
        {
            return mLayoutName;
        }
        public void SetLayoutName(string layoutName)
        {
            // Only a changed name reloads. The parsed bindings are stored on the LayoutInfo, so a
            // later call that gets the same LayoutInfo reuses them instead of parsing again.
            if (mLayoutName != layoutName)
            {
                mLayoutName = layoutName;

                mLayoutInfo = LayoutBook.GetInstance().GetInfo(mLayoutName);

                // The init text is handled before the main content; each is parsed only when no
                // binding exists yet, and errors are logged on this path.
                mLayoutInfo.SetInitParseResult(ParseIfUnbound(mLayoutInfo.InitLalaText, mLayoutInfo.GetInitParseResult(), true));
                mLayoutInfo.SetParseResult(ParseIfUnbound(mLayoutInfo.GetContent(), mLayoutInfo.GetParseResult(), true));

                // A name change drops every registered single widget, while the named lists in
                // mWidgetLists are kept.
                mSingleWidgets = null;
                if (mLayoutName != null && mLayoutInfo != null)
                {
                    mSingleWidgets = new Dictionary<string, WidgetRef>();
                    base.gameObject.name = layoutName;
                }
            }
        }
        /// <summary>
        /// An existing binding is returned unchanged, so a text is parsed only when no binding
        /// exists yet and the text is not empty. A parse failure yields null rather than a partial
        /// binding. The message is logged only when logErrors is set.
        /// </summary>
        private ExpressionEvaluator ParseIfUnbound(string text, ExpressionEvaluator evaluator, bool logErrors)
        {
            if (evaluator == null && !string.IsNullOrEmpty(text))
            {
                evaluator = new ExpressionEvaluator();
                try
                {
                    ExpressionParser.GetInstance().Parse(text, evaluator);
                }
                catch (Exception e)
                {
                    evaluator = null;
                    if (logErrors)
                    {
                        Debug.LogError(e.Message);
                    }
                }
            }

            return evaluator;
        }
        protected virtual void OnDestroy()
        {
        }
        /// <summary>
        /// 设置控件
        /// </summary>
        public void RegisterSprite(string widgetName, UISprite sprite)
        {
            // A null sprite unregisters the name. Otherwise its GameObject is renamed to
            // widgetName and the entry replaces any earlier one under that name; mSingleWidgets
            // must already exist.
            if (sprite == null)
            {
                mSingleWidgets.Remove(widgetName);
                return;
            }
            sprite.gameObject.name = widgetName;

            WidgetRef widgetItem = new WidgetRef();
            widgetItem.Widget = sprite;
            mSingleWidgets[widgetName] = widgetItem;
        }
        /// <summary>
        /// 设置文字
        /// </summary>
        public void RegisterLabel(string widgetName, UILabel label)
        {
            // Same rules as RegisterSprite: null removes the name, anything else renames the
            // GameObject and overwrites the entry.
            if (label == null)
            {
                mSingleWidgets.Remove(widgetName);
                return;
            }
            label.gameObject.name = widgetName;

            WidgetRef widgetItem = new WidgetRef();
            widgetItem.Widget = label;
            mSingleWidgets[widgetName] = widgetItem;
        }
        /// <summary>
        /// 设置控件
        /// </summary>
        public void RegisterLayout(string widgetName, IDepthable layoutFrame)
        {
            if (layoutFrame == null)
            {
                mSingleWidgets.Remove(widgetName);
                return;
            }
            // The nested frame is stored as Layout, so field access on it goes through its virtual
            // getters and setters rather than UIWidget properties.
            layoutFrame.GetTransform().gameObject.name = widgetName;

            WidgetRef widgetItem = new WidgetRef();
            widgetItem.Layout = layoutFrame;
            mSingleWidgets[widgetName] = widgetItem;
        }
        public void RegisterWidget(string widgetName, UIWidget widget)
        {
            if (widget == null)
            {
                mSingleWidgets.Remove(widgetName);
                return;
            }
            widget.gameObject.name = widgetName;

            WidgetRef widgetItem = new WidgetRef();
            widgetItem.Widget = widget;
            mSingleWidgets[widgetName] = widgetItem;
        }
        /// <summary>
        /// 添加元素到集合
        /// </summary>
        public void AddWidget(string widgetName, UIWidget widget)
        {
            // Null is ignored. Unlike the Register methods, the GameObject keeps its name, and the
            // same widget may be appended more than once.
            if (widget == null)
            {
                return;
            }

            WidgetRef widgetItem = new WidgetRef();
            widgetItem.Widget = widget;
            AddWidget(widgetName, widgetItem);
        }
        /// <summary>
        /// 添加元素到集合
        /// </summary>
        public void AddLayout(string widgetName, IDepthable layoutFrame)
        {
            if (layoutFrame == null)
            {
                return;
            }

            WidgetRef widgetItem = new WidgetRef();
            widgetItem.Layout = layoutFrame;
            AddWidget(widgetName, widgetItem);
        }
        /// <summary>
        /// 清除集合
        /// </summary>
        public void ClearList(string listName)
        {
            List<WidgetRef> itemList;
            mWidgetLists.TryGetValue(listName, out itemList);
            // The list is emptied but kept, so ApplyLayout pushes it through PushItem with count 0
            // rather than the PushNumber fallback; an unknown name does nothing.
            if (itemList != null)
            {
                itemList.Clear();
            }
        }
        /// <summary>
        /// 添加元素到集合
        /// </summary>
        private void AddWidget(string widgetName, WidgetRef widgetItem)
        {
            List<WidgetRef> itemList;
            mWidgetLists.TryGetValue(widgetName, out itemList);
            // Lists are created on first append under the given name, which is the key ApplyLayout
            // looks up for each entry of the layout's ItemLists.
            if (itemList == null)
            {
                itemList = new List<WidgetRef>();
                mWidgetLists[widgetName] = itemList;
            }
            itemList.Add(widgetItem);
        }
        /// <summary>
        /// LayoutInitWidgetsEnd fires before arranging starts, LayoutArrangeEnd fires before
        /// ApplyDepth, and LayoutEdit fires last.
        /// </summary>
        public void Relayout()
        {
            InitWidgets();
            ArrangeWidgets();
            ApplyDepth();

            if (LayoutEdit != null)
            {
                LayoutEdit();
            }
        }
        public void ReloadLayout()
        {
            // Unlike Relayout, this first retries parsing any binding that is still null, for
            // example after a failed parse, and does not log errors. Bindings that already exist
            // are not parsed again.
            if (mLayoutInfo != null)
            {
                mLayoutInfo.SetInitParseResult(ParseIfUnbound(mLayoutInfo.InitLalaText, mLayoutInfo.GetInitParseResult(), false));
                mLayoutInfo.SetParseResult(ParseIfUnbound(mLayoutInfo.GetContent(), mLayoutInfo.GetParseResult(), false));
            }

            InitWidgets();
            ArrangeWidgets();
            ApplyDepth();

            if (LayoutEdit != null)
            {
                LayoutEdit();
            }
        }
        /// <summary>
        /// Each of the nine positions maps to NGUI's pivot of the same name. Any unmatched value
        /// falls back to Center.
        /// </summary>
        private static UIWidget.Pivot GetPivot(LayoutPivot pivot)
        {
            switch (pivot)
            {
                case LayoutPivot.TopLeft:
                    {
                        return UIWidget.Pivot.TopLeft;
                    }
                case LayoutPivot.Left:
                    {
                        return UIWidget.Pivot.Left;
                    }
                case LayoutPivot.Bottom:
                    {
                        return UIWidget.Pivot.Bottom;
                    }
                case LayoutPivot.BottomLeft:
                    {
                        return UIWidget.Pivot.BottomLeft;
                    }
                case LayoutPivot.Center:
                    {
                        return UIWidget.Pivot.Center;
                    }
                case LayoutPivot.Right:
                    {
                        return UIWidget.Pivot.Right;
                    }
                case LayoutPivot.Top:
                    {
                        return UIWidget.Pivot.Top;
                    }
                case LayoutPivot.TopRight:
                    {
                        return UIWidget.Pivot.TopRight;
                    }
                case LayoutPivot.BottomRight:
                    {
                        return UIWidget.Pivot.BottomRight;
                    }
                default:
                    {
                        return UIWidget.Pivot.Center;
                    }
            }
        }
        /// <summary>
        /// Reverse of the mapping above, except that an unmatched pivot yields
        /// default(LayoutPivot), the enum's zero value, rather than Center.
        /// </summary>
        private static LayoutPivot GetPivot(UIWidget.Pivot pivot)
        {
            switch (pivot)
            {
                case UIWidget.Pivot.TopLeft:
                    {
                        return LayoutPivot.TopLeft;
                    }
                case UIWidget.Pivot.Left:
                    {
                        return LayoutPivot.Left;
                    }
                case UIWidget.Pivot.Bottom:
                    {
                        return LayoutPivot.Bottom;
                    }
                case UIWidget.Pivot.BottomLeft:
                    {
                        return LayoutPivot.BottomLeft;
                    }
                case UIWidget.Pivot.Center:
                    {
                        return LayoutPivot.Center;
                    }
                case UIWidget.Pivot.Right:
                    {
                        return LayoutPivot.Right;
                    }
                case UIWidget.Pivot.Top:
                    {
                        return LayoutPivot.Top;
                    }
                case UIWidget.Pivot.TopRight:
                    {
                        return LayoutPivot.TopRight;
                    }
                case UIWidget.Pivot.BottomRight:
                    {
                        return LayoutPivot.BottomRight;
                    }
                default:
                    {
                        return default(LayoutPivot);
                    }
            }
        }
        /// <summary>
        /// The four overflow modes map by name; any other value becomes ResizeFreely.
        /// </summary>
        private static UILabel.Overflow GetOverflow(LayoutOverflow overflow)
        {
            switch (overflow)
            {
                case LayoutOverflow.ClampContent:
                    {
                        return UILabel.Overflow.ClampContent;
                    }
                case LayoutOverflow.ResizeFreely:
                    {
                        return UILabel.Overflow.ResizeFreely;
                    }
                case LayoutOverflow.ResizeHeight:
                    {
                        return UILabel.Overflow.ResizeHeight;
                    }
                case LayoutOverflow.ShrinkContent:
                    {
                        return UILabel.Overflow.ShrinkContent;
                    }
                default:
                    {
                        return UILabel.Overflow.ResizeFreely;
                    }
            }
        }
        /// <summary>
        /// An unmatched mode gives default(LayoutOverflow), the enum's zero value.
        /// </summary>
        private static LayoutOverflow GetOverflow(UILabel.Overflow overflow)
        {
            switch (overflow)
            {
                case UILabel.Overflow.ClampContent:
                    {
                        return LayoutOverflow.ClampContent;
                    }
                case UILabel.Overflow.ResizeFreely:
                    {
                        return LayoutOverflow.ResizeFreely;
                    }
                case UILabel.Overflow.ResizeHeight:
                    {
                        return LayoutOverflow.ResizeHeight;
                    }
                case UILabel.Overflow.ShrinkContent:
                    {
                        return LayoutOverflow.ShrinkContent;
                    }
                default:
                    {
                        return default(LayoutOverflow);
                    }
            }
        }
        public void InitWidgets()
        {
            // Runs only when a layout is set and its init binding parsed, but LayoutInitWidgetsEnd
            // fires either way, including before SetLayoutName.
            if (mLayoutInfo != null
                && mLayoutInfo.GetInitParseResult() != null)
            {
                mLayoutInfo.GetInitParseResult().Run(this);
            }

            if (LayoutInitWidgetsEnd != null)
            {
                LayoutInitWidgetsEnd();
            }
        }
        public void ArrangeWidgets()
        {
            // Same shape as InitWidgets, using the main content binding and LayoutArrangeEnd.
            if (mLayoutInfo != null
                && mLayoutInfo.GetParseResult() != null)
            {
                mLayoutInfo.GetParseResult().Run(this);
            }

            if (LayoutArrangeEnd != null)
            {
                LayoutArrangeEnd();
            }
        }
        /// <summary>
        /// Fills an evaluator with the names a layout can use: each of the layout's Items, then
        /// each name in ItemLists as its current list count, then every stored float value. For
        /// example, a list rows holding three entries is pushed as PushItem(rows, 3), while a name
        /// that was never added is pushed as the number 0. mLayoutInfo must be set.
        /// </summary>
        public void ApplyLayout(ExpressionEvaluator evaluator)
        {
            for (int i = 0, iLen = mLayoutInfo.Items.Count; i < iLen; i++)
            {
                evaluator.PushElement(mLayoutInfo.Items[i]);
            }

            for (int i = 0, iLen = mLayoutInfo.ItemLists.Count; i < iLen; i++)
            {
                string key = mLayoutInfo.ItemLists[i];
                List<WidgetRef> items;
                mWidgetLists.TryGetValue(key, out items);
                if (items != null)
                {
                    evaluator.PushItem(key, items.Count);
                }
                else
                {
                    evaluator.PushNumber(key, 0f);
                }
            }

            if (mValueDic != null)
            {
                foreach (KeyValuePair<string, float> item in mValueDic)
                {
                    evaluator.PushNumber(item.Key, item.Value);
                }
            }
        }
        public bool HasElement(string widgetName, int arrayIndex)
        {
            WidgetRef item;
            // With -1, an unknown name leaves item as a default WidgetRef whose HasTarget is
            // false, so the result is false instead of an exception; a list index still throws
            // when the list is missing or the index is out of range.
            if (arrayIndex == -1)
            {
                mSingleWidgets.TryGetValue(widgetName, out item);
            }
            else
            {
                item = mWidgetLists[widgetName][arrayIndex];
            }
            return item.HasTarget();
        }
        /// <summary>
        /// Unlike HasElement, a missing single entry throws KeyNotFoundException here.
        /// </summary>
        public int GetFieldValue(string widgetName, int arrayIndex, LField field)
        {
            WidgetRef item;
            // -1 selects the single entry by name; any other index selects from the named list and
            // throws when the list is missing or the index falls outside 0 to Count-1.
            if (arrayIndex == -1)
            {
                item = mSingleWidgets[widgetName];
            }
            else
            {
                item = mWidgetLists[widgetName][arrayIndex];
            }
            return GetValue(item, field);
        }
        public void SetFieldValue(string widgetName, int arrayIndex, LField field, int value)
        {
            WidgetRef item;
            // Resolves the entry exactly as GetFieldValue does and throws in the same cases.
            if (arrayIndex == -1)
            {
                item = mSingleWidgets[widgetName];
            }
            else
            {
                item = mWidgetLists[widgetName][arrayIndex];
            }
            SetValue(item, field, value);
        }
        private int GetValue(WidgetRef widgetItem, LField field)
        {
            // Each field prefers the UIWidget and falls back to the nested layout; an entry with
            // neither, or a field that does not apply to it, reads as 0.
            int value = 0;
            switch (field)
            {
                case LField.x:
                    {
                        if (widgetItem.Widget != null)
                        {
                            // Positions are rounded to the nearest integer, so a localPosition.x
                            // of 12.6 reads as 13.
                            value = Mathf.RoundToInt(widgetItem.Widget.transform.localPosition.x);
                        }
                        else if(widgetItem.Layout != null)
                        {
                            value = widgetItem.Layout.GetLocalX();
                        }
                        break;
                    }
                case LField.y:
                    {
                        if (widgetItem.Widget != null)
                        {
                            value = Mathf.RoundToInt(widgetItem.Widget.transform.localPosition.y);
                        }
                        else if (widgetItem.Layout != null)
                        {
                            value = widgetItem.Layout.GetLocalY();
                        }
                        break;
                    }
                case LField.w:
                    {
                        if (widgetItem.Widget != null)
                        {
                            value = widgetItem.Widget.width;
                        }
                        else if (widgetItem.Layout != null)
                        {
                            value = widgetItem.Layout.GetWidth();
                        }
                        break;
                    }
                case LField.h:
                    {
                        if (widgetItem.Widget != null)
                        {
                            value = widgetItem.Widget.height;
                        }
                        else if (widgetItem.Layout != null)
                        {
                            value = widgetItem.Layout.GetHeight();
                        }
                        break;
                    }
                case LField.depth:
                    {
                        if (widgetItem.Widget != null)
                        {
                            // Reported relative to this frame: with an own depth of 10, a widget
                            // at depth 13 reads as 3.
                            value = widgetItem.Widget.depth - GetDepth();
                        }
                        else if (widgetItem.Layout != null)
                        {
                            value = widgetItem.Layout.GetDepth() - GetDepth();
                        }
                        break;
                    }
                case LField.active:
                    {
                        if (widgetItem.Widget != null)
                        {
                            // activeSelf reflects only the object's own flag, so an active child
                            // of an inactive parent still reads 1.
                            value = widgetItem.Widget.gameObject.activeSelf ? 1 : 0;
                        }
                        else if (widgetItem.Layout != null)
                        {
                            value = widgetItem.Layout.GetTransform().gameObject.activeSelf ? 1 : 0;
                        }
                        break;
                    }
                case LField.rotation:
                    {
                        if (widgetItem.Widget != null)
                        {
                            // Only the z Euler angle is read, and Unity reports it in 0 to 360, so
                            // a rotation set to -90 reads back as 270.
                            value = Mathf.RoundToInt(widgetItem.Widget.transform.localRotation.eulerAngles.z);
                        }
                        else if (widgetItem.Layout != null)
                        {
                            value = Mathf.RoundToInt(widgetItem.Layout.GetTransform().localRotation.eulerAngles.z);
                        }
                        break;
                    }
                case LField.pivot:
                    {
                        // Pivot is read only from widgets; a nested layout reads 0.
                        if (widgetItem.Widget != null)
                        {
                            value = (int)GetPivot(widgetItem.Widget.pivot);
                        }
                        break;
                    }
                case LField.overflow:
                    {
                        if (widgetItem.AsLabel() != null)
                        {
                            value = (int)GetOverflow(widgetItem.AsLabel().overflowMethod);
                        }
                        break;
                    }
                case LField.colliderx:
                    {
                        // Collider values are cast to int, which truncates toward zero: a center.x
                        // of 2.7 reads 2 and -2.7 reads -2. A widget's GameObject is checked
                        // before a layout's.
                        BoxCollider collider = widgetItem.GetCollider();
                        if (collider != null)
                        {
                            value = (int)collider.center.x;
                        }
                        break;
                    }
                case LField.collidery:
                    {
                        BoxCollider collider = widgetItem.GetCollider();
                        if (collider != null)
                        {
                            value = (int)collider.center.y;
                        }
                        break;
                    }
                case LField.colliderw:
                    {
                        BoxCollider collider = widgetItem.GetCollider();
                        if (collider != null)
                        {
                            value = (int)collider.size.x;
                        }
                        break;
                    }
                case LField.colliderh:
                    {
                        BoxCollider collider = widgetItem.GetCollider();
                        if (collider != null)
                        {
                            value = (int)collider.size.y;
                        }
                        break;
                    }
            }
            return value;
        }
        private void SetValue(WidgetRef widgetItem, LField field, int value)
        {
            // Mirrors GetValue: writing to an entry with neither target, or a field that does not
            // apply to it, changes nothing.
            switch (field)
            {
                case LField.x:
                    {
                        if (widgetItem.Widget != null)
                        {
                            Transform transform = widgetItem.Widget.transform;
                            // Only the written axis is replaced; the other coordinates keep their
                            // current values.
                            transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
                        }
                        else if (widgetItem.Layout != null)
                        {
                            widgetItem.Layout.SetLocalX(value);
                        }
                        break;
                    }
                case LField.y:
                    {
                        if (widgetItem.Widget != null)
                        {
                            Transform transform = widgetItem.Widget.transform;
                            transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
                        }
                        else if (widgetItem.Layout != null)
                        {
                            widgetItem.Layout.SetLocalY(value);
                        }
                        break;
                    }
                case LField.w:
                    {
                        if (widgetItem.Widget != null)
                        {
                            widgetItem.Widget.width = value;
                        }
                        else if (widgetItem.Layout != null)
                        {
                            widgetItem.Layout.SetWidth(value);
                        }
                        break;
                    }
                case LField.h:
                    {
                        if (widgetItem.Widget != null)
                        {
                            widgetItem.Widget.height = value;
                        }
                        else if (widgetItem.Layout != null)
                        {
                            widgetItem.Layout.SetHeight(value);
                        }
                        break;
                    }
                case LField.depth:
                    {
                        if (widgetItem.Widget != null)
                        {
                            // The written value is an offset from this frame: with an own depth of
                            // 10, writing 3 sets depth 13. A nested layout receives it through
                            // SetDepth, which also updates that frame's rootPanel.
                            widgetItem.Widget.depth = this.GetDepth() + value;
                        }
                        else if (widgetItem.Layout != null)
                        {
                            widgetItem.Layout.SetDepth(this.GetDepth() + value);
                        }
                        break;
                    }
                case LField.active:
                    {
                        if (widgetItem.Widget != null)
                        {
                            widgetItem.Widget.gameObject.SetActive(value != 0);
                        }
                        else if (widgetItem.Layout != null)
                        {
                            widgetItem.Layout.GetTransform().gameObject.SetActive(value != 0);
                        }
                        break;
                    }
                case LField.rotation:
                    {
                        if (widgetItem.Widget != null)
                        {
                            // Replaces the whole rotation with a z-only one, so any x or y
                            // rotation is dropped.
                            widgetItem.Widget.transform.localRotation = Quaternion.Euler(0f, 0f, value);
                        }
                        else if (widgetItem.Layout != null)
                        {
                            widgetItem.Layout.GetTransform().localRotation = Quaternion.Euler(0f, 0f, value);
                        }
                        break;
                    }
                case LField.pivot:
                    {
                        if (widgetItem.Widget != null)
                        {
                            // The int is cast directly to LayoutPivot, so a value that matches no
                            // case falls through to GetPivot's Center default.
                            widgetItem.Widget.pivot = GetPivot((LayoutPivot)value);
                        }
                        break;
                    }
                case LField.overflow:
                    {
                        if (widgetItem.AsLabel() != null)
                        {
                            UILabel.Overflow overflow = GetOverflow((LayoutOverflow)value);
                            // The label is resized with MakePixelPerfect only when the mode
                            // actually changes, so writing the current mode again leaves its size
                            // alone.
                            if (widgetItem.AsLabel().overflowMethod != overflow)
                            {
                                widgetItem.AsLabel().overflowMethod = overflow;
                                widgetItem.AsLabel().MakePixelPerfect();
                            }
                        }
                        break;
                    }
                case LField.colliderx:
                    {
                        BoxCollider collider = widgetItem.GetCollider();
                        if (collider != null)
                        {
                            // Collider writes always set center.z or size.z to 0.
                            collider.center = new Vector3(value, collider.center.y, 0);
                        }
                        break;
                    }
                case LField.collidery:
                    {
                        BoxCollider collider = widgetItem.GetCollider();
                        if (collider != null)
                        {
                            collider.center = new Vector3(collider.center.x, value, 0);
                        }
                        break;
                    }
                case LField.colliderw:
                    {
                        BoxCollider collider = widgetItem.GetCollider();
                        if (collider != null)
                        {
                            collider.size = new Vector3(value, collider.size.y, 0);
                        }
                        break;
                    }
                case LField.colliderh:
                    {
                        BoxCollider collider = widgetItem.GetCollider();
                        if (collider != null)
                        {
                            collider.size = new Vector3(collider.size.x, value, 0);
                        }
                        break;
                    }
            }
        }
        public void ApplyMethod(string widgetName, int arrayIndex, LMethod method, int value1, int value2)
        {
            WidgetRef item;
            if (arrayIndex == -1)
            {
                item = mSingleWidgets[widgetName];
            }
            else
            {
                item = mWidgetLists[widgetName][arrayIndex];
            }
            switch (method)
            {
                case LMethod.MakePixelPerfect:
                    {
                        if (item.Widget != null)
                        {
                            // Labels are refreshed with ProcessText(false) instead of
                            // MakePixelPerfect; nested layouts are left untouched.
                            if (item.AsLabel() != null)
                            {
                                item.AsLabel().ProcessText(false);
                            }
                            else
                            {
                                item.Widget.MakePixelPerfect();
                            }
                        }
                        break;
                    }
                case LMethod.MakeTiledPerfect:
                    {
                        // Only sprites are affected; value1 and value2 are passed through to
                        // WidgetFactory.SnapSizeToGrid.
                        if (item.AsSprite() != null)
                        {
                            WidgetFactory.SnapSizeToGrid(item.AsSprite(), value1, value2);
                        }
                        break;
                    }
            }
        }
        public int ComputeOffset(string widgetName, int arrayIndex, string parameter, int value1, int value2)
        {
            WidgetRef item;
            if (arrayIndex == -1)
            {
                item = mSingleWidgets[widgetName];
            }
            else
            {
                item = mWidgetLists[widgetName][arrayIndex];
            }
            // Prefers a widget that itself implements ISpriteLookup and otherwise uses the nested
            // layout; with neither, the result is 0.
            ISpriteLookup getter = item.GetValueSource();

            if (getter == null)
            {
                return 0;
            }
            else
            {
                return getter.FindIndex(parameter, value1, value2);
            }
        }
        /// <summary>
        /// The base frame answers 0 to every query; subclasses override this to answer
        /// ComputeOffset calls aimed at them.
        /// </summary>
        public virtual int FindIndex(string parameter, int value1, int value2)
        {
            return 0;
        }
        public float GetScale()
        {
            return DpiAssets.CurrentScale();
        }
        public float GetFloatValue(string name)
        {
            // An unknown name and a dictionary that was never written both read as 0.
            float value = 0.0f;
            if (mValueDic != null)
            {
                mValueDic.TryGetValue(name, out value);
            }
            return value;
        }
        /// <summary>
        /// The dictionary is created on first write. These values are also written into the binding
        /// by ApplyLayout.
        /// </summary>
        public void SetFloatValue(string name, float value)
        {
            if (mValueDic == null)
            {
                mValueDic = new Dictionary<string, float>();
            }
            mValueDic[name] = value;
        }
        /// <summary>
        /// X
        /// </summary>
        public virtual int GetLocalX()
        {
            // Rounded on read, so a fractional position set elsewhere reads as the nearest
            // integer.
            return Mathf.RoundToInt(base.transform.localPosition.x);
        }
        public virtual void SetLocalX(int value)
        {
            Vector3 position = base.transform.localPosition;
            position.x = value;
            base.transform.localPosition = position;
        }
        /// <summary>
        /// Y
        /// </summary>
        public virtual int GetLocalY()
        {
            return Mathf.RoundToInt(base.transform.localPosition.y);
        }
        public virtual void SetLocalY(int value)
        {
            Vector3 position = base.transform.localPosition;
            position.y = value;
            base.transform.localPosition = position;
        }
        /// <summary>
        /// 宽度
        /// </summary>
        public virtual int GetWidth()
        {
            return mWidth;
        }
        public virtual void SetWidth(int value)
        {
            mWidth = value;
        }
        /// <summary>
        /// 高度
        /// </summary>
        public virtual int GetHeight()
        {
            return mHeight;
        }
        public virtual void SetHeight(int value)
        {
            mHeight = value;
        }
        public Vector2 GetOffset()
        {
            return mOffset;
        }
        public void SetOffset(Vector2 value)
        {
            mOffset = value;
        }
        public Vector3 GetLocalPosition()
        {
            // z is always 0 here, whatever the transform's z.
            return new Vector3(GetLocalX(), GetLocalY());
        }
        public void SetLocalPosition(Vector3 value)
        {
            // 这里要用四舍五入,发现有时候四舍五入,会产生小数.导致位置有可能会出现不同.
            SetLocalX(Mathf.RoundToInt(value.x));
            SetLocalY(Mathf.RoundToInt(value.y));
        }
        public Vector2 GetSize()
        {
            return new Vector2(GetWidth(), GetHeight());
        }
        public void SetSize(Vector2 value)
        {
            // Mathf.RoundToInt sends halves to the even integer, so 10.5 becomes 10 and 11.5
            // becomes 12.
            SetWidth(Mathf.RoundToInt(value.x));
            SetHeight(Mathf.RoundToInt(value.y));
        }
    }
}
