/*
 * Scroll rect that hands control to a BhvMoveToTarget once the user has stopped dragging and the
 * inertia has slowed. Starting a drag disables that component. After the drag ends, Update
 * re-enables it when the velocity falls below minSpeedToLerp.
 */
using UnityEngine.UI;

using UnityEngine;
using UnityEngine.EventSystems;






public class ScrollRectAutoScroll : ScrollRect
{
    public BhvMoveToTarget bhvMoveToTarget;

    protected override void OnEnable()
    {
        base.OnEnable();
        // A drag interrupted by disabling would otherwise leave isDragged set and stop Update from
        // ever re-enabling bhvMoveToTarget.
        isDragged = false;
    }

    bool isDragged = false;
    public float minSpeedToLerp = 5;
    void Update()
    {
        if (bhvMoveToTarget != null && isDragged == false)
        {
            // With the default of 5, a fling at magnitude 40 keeps coasting until it drops under
            // 5, and then the target move takes over.
            if (velocity.magnitude < minSpeedToLerp)
            {
                if (bhvMoveToTarget.enabled == false)
                {
                    bhvMoveToTarget.enabled = true;
                }
            }
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        isDragged = true;
        if (bhvMoveToTarget != null)
        {
            bhvMoveToTarget.enabled = false;
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        isDragged = false;
    }
}
