/*
 * Makes a nested UIPanel copy its nearest ancestor panel's clipping every frame, so its content is
 * clipped to the same area as that ancestor.
 */
using UnityEngine;

public class UIPanelNestedClipping : MonoBehaviour
{
    private UIPanel panel;
    private UIPanel parentPanel;
    
    protected void Start()
    {
        Invalidate();
    }
    protected void Update()
    {
        Invalidate();
    }
    
    private void Invalidate()
    {
        // Skips silently when either panel is missing; while no ancestor panel is found, the
        // search is retried on later frames.
        if (ParentPanel != null && Panel != null)
        {
            Vector3 selfLocalPosition = transform.localPosition;
            Panel.clipping = ParentPanel.clipping;
            Panel.clipSoftness = ParentPanel.clipSoftness;
            
            if (ParentPanel.clipping != UIDrawCall.Clipping.None)
            {
                // The parent's clip center shifted by this object's local position, with the size
                // kept. A parent center of (100, 50) and a local position of (30, -20) give (70,
                // 70).
                Panel.baseClipRegion = new Vector4(
                    ParentPanel.finalClipRegion.x - selfLocalPosition.x,
                    ParentPanel.finalClipRegion.y - selfLocalPosition.y,
                    ParentPanel.finalClipRegion.z,
                    ParentPanel.finalClipRegion.w);
            }
        }
    }
    
    private UIPanel Panel
    {
        get
        {
            if (panel == null)
            {
                panel = GetComponent<UIPanel>();
            }
            return panel;
        }
    }
    /// <summary>
    /// Walks up from the direct parent and caches the nearest UIPanel found.
    /// </summary>
    private UIPanel ParentPanel
    {
        get
        {
            if (parentPanel == null)
            {
                Transform tr = transform.parent;
                while (parentPanel == null && tr != null)
                {
                    parentPanel = tr.gameObject.GetComponent<UIPanel>();
                    tr = tr.parent;
                }
            }
            return parentPanel;
        }
    }
}
