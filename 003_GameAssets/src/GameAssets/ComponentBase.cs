using System;
using UnityEngine;

namespace GameAssets
{
    /// <summary>
    /// The base of the game's widgets: a container (IDepthable) that makes its own children in Build,
    /// optionally draws in its own panel, and tells its click handlers when NGUI reports a click on
    /// the collider of its object.
    /// </summary>
    public abstract class ComponentBase<T> : IDepthable where T : ComponentBase<T>
    {
        private Action<T> clickHandlers;

        /// <summary>
        /// A new child object holding a T, built at once.
        /// </summary>
        public static T Create(GameObject parent)
        {
            T child = NGUITools.AddChild<T>(parent);
            child.Initialize();
            return child;
        }

        /// <summary>
        /// As Create, but the child draws in its own panel, whose depth follows the widget's depth.
        /// </summary>
        public static T CreateInOwnPanel(GameObject parent)
        {
            T child = NGUITools.AddChild<T>(parent);
            child.UiPanel = child.gameObject.AddComponent<UIPanel>();
            child.Initialize();
            return child;
        }

        /// <summary>
        /// The panel the widget draws in when it has its own (null otherwise).
        /// </summary>
        public UIPanel UiPanel
        {
            get { return rootPanel; }
            set { rootPanel = value; }
        }

        public virtual int Width
        {
            get { return GetWidth(); }
            set { SetWidth(value); }
        }

        public virtual int Height
        {
            get { return GetHeight(); }
            set { SetHeight(value); }
        }

        public override void Initialize()
        {
            Build();
        }

        /// <summary>
        /// Makes the widget's children; the factories call it once, right after the widget is added.
        /// </summary>
        public virtual void Build()
        {
        }

        /// <summary>
        /// Adds a handler called with this widget when it is clicked.
        /// </summary>
        public void AddClickHandler(Action<T> handler)
        {
            clickHandlers += handler;
        }

        public void RemoveClickHandler(Action<T> handler)
        {
            clickHandlers -= handler;
        }

        /// <summary>
        /// NGUI's click message (sent to the object whose collider was hit); raises the click.
        /// </summary>
        protected void OnClick()
        {
            if (clickHandlers != null)
            {
                clickHandlers((T)this);
            }
        }
    }
}
