/*
 * Turns the object's local Euler angles along a straight line from origRotation, captured in
 * Start, to Final in NumSteps equal steps, with currentStep recording how far it has gone. Rotate
 * advances one step, RotateTo jumps to a step at once, RotateToTime animates to any step, and
 * RandomRotate spins a random number of steps; animated moves are interpolated in Update and can
 * be ended early by FinishRotation. ActionsBefore and ActionsAfter run around a step only while
 * m_bRunActions is set.
 */
using UnityEngine;
using System;

public class Rotator : MonoBehaviour {
	
	public float duration = 0.0f;
	public ActionOnHelper ActionsBefore;
	/// This script forwards an action ot another helper.
	public ActionOnHelper ActionsAfter;
	
	public int NumSteps = 0;
	public float RandomDuration = 3;
	public Vector3 Final;
	
	public bool Loop = false;
	
	public string objGUID = System.Guid.NewGuid().ToString();

    public Vector3 origRotation;

	private bool m_bRunActions = true;
	private System.Random Rand = new System.Random();
	private float startTime;
	private float endTime;

	public int currentStep = 0;

	private Vector3 startRot;
	private Vector3 endRot;
	
	public bool bRotating = false;

	void Start()
	{
		origRotation = gameObject.transform.localEulerAngles;
		
		// A nonzero starting step applies its pose: with NumSteps 4, origRotation (0,0,0) and
		// Final (0,0,360), step 1 gives (0,0,90).
		if (currentStep != 0)
		{
			float ratio = (float)currentStep / (float)NumSteps;
			gameObject.transform.localEulerAngles = (origRotation + ratio * (Final-origRotation));
		}		
	}
	
	public void RandomRotate()
	{
        startTime = Time.time;
        endTime = Time.time + RandomDuration;
	    startRot = gameObject.transform.localEulerAngles;
        float offset = 1.0f / NumSteps;
	    endRot = origRotation + offset * (Final-origRotation);

        float z = endRot.z;
		// Next excludes its upper bound, so 15 to 19 steps; with a 90-degree step and 17 steps the
		// end z is 1530 and currentStep is 17 % 4 = 1, matching 90 degrees. m_bRunActions keeps
		// whatever value it last had.
		int randomTimes = Rand.Next(15, 20); 
	    currentStep = randomTimes % NumSteps;
        // Only the z step is multiplied; x and y end one step from the start.
        z = origRotation.z + (z - origRotation.z) * randomTimes;
        endRot.z = z;
        bRotating = true; 
    }
    
	public void RotateTo( int step )
	{
		currentStep = step;
		float ratio = (float)currentStep / (float)NumSteps;
		gameObject.transform.localEulerAngles = (origRotation + ratio * (Final-origRotation));
	}
	
	public void RotateToTime(int step, float duration, bool bRunActions)
	{
		// A call during an animation is ignored; the start pose comes from the current step, not
		// the transform, and ActionsBefore is not run here.
		if (bRotating)
			return;
			
		m_bRunActions = bRunActions;
		
		float ratioFrom = (float)currentStep / (float)NumSteps;
		startRot = origRotation + ratioFrom * (Final-origRotation);
		
		currentStep = step;
		float ratio = (float)currentStep / (float)NumSteps;
		endRot = origRotation + ratio * (Final-origRotation);
		
		startTime = Time.time;
		endTime = Time.time + duration;
	
		bRotating = true;
	}
	
	public void Rotate( )
	{
	    Rotate(true);
	}
	
	public void Rotate( bool bRunActions )
	{
	    // With Loop, a finished sequence restarts at step 0, so the next step rotates from
	    // origRotation toward step 1; without Loop, calls at the end do nothing.
	    if (currentStep >= NumSteps && Loop)
        {
    	    currentStep = 0;
	    }

		if (bRotating || currentStep >= NumSteps)
			return;
			
		m_bRunActions = bRunActions;
			
		startTime = Time.time;
		endTime = Time.time + duration;
		
		currentStep++;
		
		startRot = gameObject.transform.localEulerAngles;
		
		float ratio = (float)currentStep / (float)NumSteps;
        float ratioFrom = (float)(currentStep - 1) / (float)NumSteps;		   
        
        // The start is recomputed from the step formula, so the animation begins at the exact pose
        // of the previous step.
        startRot = origRotation + ratioFrom * (Final - origRotation);
		endRot = origRotation + ratio * (Final-origRotation);
		
		if (m_bRunActions &&
			ActionsBefore != null)
		{
			ActionsBefore.RunAction(this.gameObject,null);
		}
					
		if(duration <= 0.0f)
		{
		    gameObject.transform.localEulerAngles = endRot;
		    
			if (m_bRunActions &&
				ActionsAfter != null)
			{
				ActionsAfter.RunAction(this.gameObject,null);
			}
		}
		else
		{
		    bRotating = true; 
        }
	}
	
	public bool IsRotating () {
	    return bRotating;
	}
	
	public void FinishRotation()
	{
		if (bRotating)
		{
	        gameObject.transform.localEulerAngles = endRot;
	        bRotating = false;
	        
			if (m_bRunActions &&
				ActionsAfter != null)
			{
				ActionsAfter.RunAction(this.gameObject,null);
			}			
		}
	}
	
	void Update ()
	{
		if (bRotating)
		{
            if (Time.time >= endTime)
		    {
		        gameObject.transform.localEulerAngles = endRot;
		        bRotating = false;
		        
				if (m_bRunActions &&
					ActionsAfter != null)
				{
					ActionsAfter.RunAction(this.gameObject,null);
				}
		    }
            else
 	        {
		        float ratio = (Time.time - startTime) / (endTime - startTime);
		        Vector3 curr = startRot;
		        curr.x += ratio * (endRot.x - startRot.x);
		        curr.y += ratio * (endRot.y - startRot.y);
		        curr.z += ratio * (endRot.z - startRot.z);
				// Angles are interpolated numerically before Quaternion.Euler, so a z beyond 360
				// from RandomRotate plays as extra full turns.
				gameObject.transform.localRotation = Quaternion.Euler(curr);
		    }		
		}
	}	
}
