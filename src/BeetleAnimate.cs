/*
 * Thin wrapper that runs the inherited from-to animation and returns its result on each update
 * call.
 */
using UnityEngine;

public class BeetleAnimate : AnimateFromTo
{
	public BeetleAnimate(GameObject obj, Vector3 from, Vector3 to, float delay, float duration, float xOffset) : base(obj,from,to,delay,duration,xOffset)
	{
	}
	
	public bool OnUpdate()
	{
	    return this.Animate();
	}
}
