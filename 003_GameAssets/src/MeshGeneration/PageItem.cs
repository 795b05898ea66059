/*
 * Base class for a page shown by PageBar; subclasses override the hooks. Activate and Deactivate
 * guard those hooks so each runs only on a real state change. Attach copies the bar's depth,
 * content size and shared container, and PageBar calls it on selection, before activation.
 */
using GameAssets;
using UnityEngine;

namespace MeshGeneration
{
    public class PageItem
    {
        protected int contentWidth;
        protected int contentHeight;
        protected PageBar owner;
        protected int ownerDepth;
        protected GameObject container;
        /// <summary>
        /// PageBar sets this to the page's tab when it is added, and clears it when the page is
        /// removed.
        /// </summary>
        internal PaddedLabel tab;
        string _label;
        bool _isActive = false;
        /// <summary>
        /// Becomes true at the first activation, so OnFirstActivate runs only once, and before the
        /// first OnActivate.
        /// </summary>
        bool _isFirstTime = false;

        public PageItem(string label)
        {
            _label = label;
        }

        public void Attach(PageBar pageBar)
        {
            owner = pageBar;
            ownerDepth = pageBar.GetDepth();
            contentWidth = pageBar.ContentWidth;
            contentHeight = pageBar.ContentHeight;
            container = pageBar.Container;
        }

        public string Title
        {
            get
            {
                return _label;
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
        }

        public void Activate()
        {

            if (!_isActive)
            {
                _isActive = true;
                if (!_isFirstTime)
                {
                    _isFirstTime = true;
                    OnFirstActivate();
                }
                OnActivate();
            }
        }

        public void Deactivate()
        {
            if (_isActive)
            {
                _isActive = false;
                OnDeactivate();
            }
        }

        protected virtual void OnFirstActivate() { }

        protected virtual void OnActivate() { }

        protected virtual void OnDeactivate() { }

        public virtual void OnUpdate() { }

        public virtual void OnFixedUpdate() { }
    }
}
