/*
 * Moves the object's local position between where it started in the scene and a target, instantly
 * when duration is zero or else linearly in Update. With Toggle, a Move after a forward move goes
 * back; with RelativeMotion, position is an offset from the current position. bMoved is saved
 * under objGUID so Start can restore the moved spot, and ActionsBefore and ActionsAfter run at the
 * start and end of each move, reverting instead for a toggle move back to the start.
 */
using UnityEngine;
using System;

public class Mover : MonoBehaviour {
	
	public float duration = 0.0f;
	public ActionOnHelper ActionsBefore;
	/// This script forwards an action ot another helper.
	public ActionOnHelper ActionsAfter;
	
	public Vector3 position;
	public bool Toggle = false;
	public bool bMoved = false;
	
	public bool UseCurrentPosAsStartPos = false;
	public bool RelativeMotion = false;
	
	public bool Persist = true;
	
	public string objGUID = Guid.NewGuid().ToString();
		
	bool bMoving = false;
	
	private Vector3 origPosition;
	
	private float startTime;
	private float endTime;
	
	private Vector3 startPos;
	private Vector3 endPos;
	
	void Start()
	{
	    if (RelativeMotion)
	        UseCurrentPosAsStartPos = true;
	    
	    // Taken before the saved offset is applied, so non-relative return moves target the
	    // authored position.
	    origPosition = gameObject.transform.localPosition;

		bool bMove = false;
		if (Persist &&
			GameSave.instance != null &&
			GameSave.instance.ReadMovedState(objGUID, out bMove) )
		{
			bMoved = bMove;
		}
		
		if (bMoved)
		{
		    if (RelativeMotion)
			    gameObject.transform.localPosition += position;
		    else
			    gameObject.transform.localPosition = position;
		}
	}
	
	public void Move()
	{
		startTime = Time.time;
		endTime = Time.time + duration;
		
		if (Toggle && bMoved)
		{
		    endPos = origPosition;
		    
		    if(UseCurrentPosAsStartPos)
		        startPos = gameObject.transform.localPosition;
		    else
		        startPos = position;
		        
		    // Relative return subtracts the offset from where the object is now: at (5,0,0) with
		    // position (2,0,0) it ends at (3,0,0).
		    if (RelativeMotion)
		    {
		        startPos = gameObject.transform.localPosition;
		        endPos = startPos;
		        endPos -= position;
		    }
		        
			bMoved = false;
		}
		else
		{			
		    if (UseCurrentPosAsStartPos)
			    startPos = gameObject.transform.localPosition;
		    else
			    startPos = origPosition;			    
			endPos = position;
		
		    if ( RelativeMotion )
		    {
		        endPos = startPos;
		        endPos += position;
		    }

			bMoved = true;
		}
		
		// The new state is saved when the move begins, not when it arrives.
		if (Persist && GameSave.instance != null)
		{
			GameSave.instance.WriteMovedState(objGUID, bMoved);
		}
		
		if (ActionsBefore != null)
		{
			if (Toggle && endPos == origPosition)
				ActionsBefore.Revert();
			else
				ActionsBefore.RunAction(this.gameObject, null);
		}
					
		if(duration <= 0.0f)
		{
		    gameObject.transform.localPosition = endPos;
		    
			if (ActionsAfter != null)
			{
				if (Toggle && endPos == origPosition)
					ActionsAfter.Revert();
				else
					ActionsAfter.RunAction(this.gameObject, null);
			}
		}
		else
		{
		    bMoving = true; 
        }
	}
	
	public bool IsMoving () {
	    return bMoving;
	}
	
	void Update ()
	{
		if (bMoving)
		{
            if (Time.time >= endTime)
		    {
		        gameObject.transform.localPosition = endPos;
		        bMoving = false;
		        
				if (ActionsAfter != null)
				{
					if (Toggle && endPos == origPosition)
						ActionsAfter.Revert();
					else
						ActionsAfter.RunAction(this.gameObject, null);
				}
		    }
            else
 	        {
		        // Example: started at time 10 with duration 2, at time 11 the ratio is 0.5 and the
		        // object is halfway; the branch above snaps exactly to endPos.
		        float ratio = (Time.time - startTime) / (endTime - startTime);
		        Vector3 curr = startPos;
		        curr.x += ratio * (endPos.x - startPos.x);
		        curr.y += ratio * (endPos.y - startPos.y);
		        curr.z += ratio * (endPos.z - startPos.z);
		        gameObject.transform.localPosition = curr; 
		    }       
		}
	}	
}
