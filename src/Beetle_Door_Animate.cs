/*
 * Wraps AnimateFromTo for the door puzzle's beetle moves; callers poll OnUpdate each frame and
 * treat true as finished.
 */
using UnityEngine;

public class  Beetle_Door_Animate : AnimateFromTo {
	
	public Beetle_Door_Animate ( GameObject obj, Vector3 from, Vector3 to, float delay, float duration, float xOffset )
		: base ( obj, from, to, delay, duration, xOffset )
	{
		
	}
	
	public bool OnUpdate()
	{
		return Animate();		
	}	
}
