/*
 * Snaps a parent UIScrollView so that one child of this object ends up centered in the panel: the
 * child nearest the panel's visible center, adjusted for drag momentum, or one passed in.
 * CenterOnChild finds the scroll view once and hooks Recalculate to its drag-finished event. It
 * then picks a target with FindClosestChild unless one is passed, and starts a SpringPanel toward
 * the offset position, handing OnFinished to that spring.
 */
using UnityEngine;

public class UICustomCenterOnChild : MonoBehaviour
{
    /// <summary>
    /// Multiplied by 8000 to give a spring strength of 8.
    /// </summary>
    private const float Time = 0.001f;
    
    public SpringPanel.OnFinished OnFinished;
    
    private UIScrollView uiScrollView;
    private GameObject uiCenteredObject;
    
    public GameObject CenterTarget
    {
        get
        {
            return uiCenteredObject;
        }
        private set
        {
            uiCenteredObject = value;
        }
    }
    
    protected void OnEnable()
    {
        CenterOnChild(null);
    }
    
    private void Recalculate()
    {
        if (enabled)
        {
            CenterOnChild(null);
        }
    }
    
    public void CenterOnChild(GameObject centeredObject)
    {
        if (uiScrollView == null)
        {
            uiScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (uiScrollView == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
                enabled = false;
                return;
            }
            // Assignment replaces any handler already on onDragFinished, so every finished drag
            // re-centers.
            uiScrollView.onDragFinished = Recalculate;
        }
        
        if (uiScrollView.panel == null)
        {
            return;
        }
        
        Vector4 clipRange = uiScrollView.panel.finalClipRegion;
        Transform scrollViewTransform = uiScrollView.panel.cachedTransform;
        Vector3 localPosition = scrollViewTransform.localPosition;
        localPosition.x += clipRange.x;
        localPosition.y += clipRange.y;
        // The panel center, from its position plus the clip region offset, converted to world
        // space.
        localPosition = scrollViewTransform.parent.TransformPoint(localPosition);
        // Subtracts a fraction of the remaining momentum from the panel center, so the chosen
        // child is the one nearest where the scroll would come to rest. The momentum is then
        // cleared.
        Vector3 localMomentum = localPosition - uiScrollView.currentMomentum * (uiScrollView.momentumAmount * 0.1f);
        uiScrollView.currentMomentum = Vector3.zero;
        
        CenterTarget = centeredObject ?? FindClosestChild(localMomentum);
        Transform transform = CenterTarget != null ? CenterTarget.transform : null;
        if (transform != null)
        {
            Vector3 localCenteredObjectPosition = scrollViewTransform.InverseTransformPoint(transform.position);
            Vector3 localScrollPosition = scrollViewTransform.InverseTransformPoint(localPosition);
            // Offset from the panel center to the target, in panel-local space. Moving the panel
            // by -offset brings the target to the center, with locked axes and z left unchanged.
            Vector3 offset = localCenteredObjectPosition - localScrollPosition;
            
            if (!uiScrollView.canMoveHorizontally)
            {
                offset.x = 0f;
            }
            if (!uiScrollView.canMoveVertically)
            {
                offset.y = 0f;
            }
            offset.z = 0f;
            
            SpringPanel.Begin(uiScrollView.gameObject, scrollViewTransform.localPosition - offset, Time * 8000).onFinished = OnFinished;
        }
        else
        {
            CenterTarget = null;
        }
    }
    
    /// <summary>
    /// Squared distance keeps the same ordering as distance. The strict less-than keeps the earlier
    /// child on ties, and the method returns null when there are no children.
    /// </summary>
    protected GameObject FindClosestChild(Vector3 scrollWorldPosition)
    {
        float closestDistance = float.MaxValue;
        Transform transform = base.transform;
        Transform closestChild = null;
        
        for (int i = 0, count = transform.childCount; i < count; ++i)
        {
            Transform child = transform.GetChild(i);
            float dist = Vector3.SqrMagnitude(child.position - scrollWorldPosition);
            if (dist < closestDistance)
            {
                closestDistance = dist;
                closestChild = child;
            }
        }
        return closestChild != null ? closestChild.gameObject : null;
    }
}
