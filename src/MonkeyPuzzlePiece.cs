using UnityEngine;

public class MonkeyPuzzlePiece : HotSpot
{
		
	
	// Use this for initialization
	void Start ()
	{
					
	}
	
	protected override bool ClickActionSubclass(ref POINTER_INFO ptr) 
    {
		Dragger dragComponent = GetComponent<Dragger>();	
		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			
			// DRAG arrives repeatedly; only the first one starts the drag.
			if(dragComponent.IsDragging() == false)
				dragComponent.StartDrag();
		}
		
		// If user just tapped I want to move the piece back and trigger an action in game.
		else if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) 
		{
			dragComponent.GoBackToHotSpot();
			// ActionAfterTap must be assigned, or a tap fails after the piece returns.
			ActionAfterTap.RunAction(gameObject, null);
		}
		
        return false;
    }
	
	public ActionOnHelper ActionAfterTap;
}
