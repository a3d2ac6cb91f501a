/*
 * Hot spot for the pipe supply: a drag on it asks the game to clone a new pipe piece and start
 * dragging it.
 */
using UnityEngine;

public class PipePuzzleInventory : HotSpot
{
	public PipePuzzleGame theGame;
	
	public PipePuzzleInventory()
	{
	}
	
	private void Start()
	{
	}

    protected override bool ClickActionSubclass(ref POINTER_INFO ptr)
    {
    	if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
    	{
    		this.theGame.StartDragFromInventory();
    	}
        return false;
    }
    
    private void Update()
    {
    }
}
