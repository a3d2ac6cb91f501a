/*
 * Wraps AnimateFromTo so each per-frame OnUpdate call advances it, returning Animate's result.
 */
using UnityEngine;

public class MonkeyAnimate : AnimateFromTo
{
	public MonkeyAnimate(GameObject obj, Vector3 from, Vector3 to, float delay, float duration, float xOffset) : base(obj, from, to, delay, duration, xOffset) {}
	
	public bool OnUpdate() {
		return Animate();
	}	
}
