/*
 * Wraps AnimateFromTo for the snake dance; Chapter_05_MiniGame polls OnUpdate each frame and
 * treats true as done.
 */
using UnityEngine;

public class  SnakeAnimate : AnimateFromTo {
	
	public SnakeAnimate ( GameObject obj, Vector3 from, Vector3 to, float delay, float duration, float xOffset )
		: base ( obj, from, to, delay, duration, xOffset )
	{
		
	}
	
	public bool OnUpdate()
	{
		return Animate();		
	}	
}
