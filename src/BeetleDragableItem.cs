/*
 * Hot spot that turns pointer input into drag handling for its Dragger. A drag starts the drag
 * unless one is already running, and a tap sends the item back to its hot spot and then runs the
 * tap action.
 */
using UnityEngine;

public class BeetleDragableItem : HotSpot
{
    public ActionOnHelper ActionAfterTap;
    
    public BeetleDragableItem()
    {
    }
    
    private void Start()
    {
        
    }
    
    protected override bool ClickActionSubclass(ref POINTER_INFO ptr)
    {
        var dragComponent = this.GetComponent<Dragger>();
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            if (!dragComponent.IsDragging())
            {
                dragComponent.StartDrag();
            }
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            dragComponent.GoBackToHotSpot();
            this.ActionAfterTap.RunAction(this.gameObject, null);
        }
        // Returns false after every event; events other than drag and tap do nothing.
        return false;
    }
}
