/*
 * A plain-class form of ShowParticle that its owner polls: Show schedules the window and resets
 * bDone, and each Update call advances it and returns bDone. The clone is placed once at src's
 * world position and is neither parented nor moved. TurnOff destroys the clone at any time and
 * marks the effect done.
 */
using UnityEngine;
using System;

class ShowParticleHelper {

	public GameObject particle;
	public float Duration = 1.2f;
	public float Tail = 4f;
	public float Delay = 0.0f;
	public Vector3 position;
	
	private GameObject src;
	private GameObject clone;
	
	private float startTime;
	private float endTime;
	private float tailEndTime;
	
	private bool bMoving;
	
	private Vector3 startPos;
	public  bool bDone = false;
	
	public ShowParticleHelper(GameObject source, GameObject _particle, float _delay, float _duration, float _tail, Vector3 _position)
	{
		src = source;
		particle = _particle;
		Delay = _delay;
		Duration = _duration;
		Tail = _tail;
		position = _position;
	}
	
	public void TurnOff()
	{
		if (clone != null)
		{
			UnityEngine.Object.Destroy(clone);
			clone = null;
		}	
		bMoving = false;
		bDone = true;
	}
	
	public bool Update()
	{
		// Before Show, bMoving is false and Update just returns bDone, which starts false.
		if (bMoving)
		{
			if (Time.time > startTime && Time.time < endTime)
			{
				if (clone == null)
				{				
					clone = (GameObject)UnityEngine.Object.Instantiate(particle);
					clone.particleEmitter.emit = true;
					Vector3 pos = src.transform.position;
					clone.transform.position = pos;
				}
			}
			else if (Time.time > tailEndTime)
			{
				UnityEngine.Object.Destroy(clone);
				clone = null;
				bMoving = false;
				bDone = true;
			}
			else if (Time.time > endTime && clone != null)
			{
				clone.particleEmitter.emit = false;
			}
		}	
        // True only after the tail has ended or TurnOff stopped the effect.
        return bDone;
	}
	
	public void Show(float extraDelay, bool bNoMove)
	{
		bDone = false;
		startTime = Time.time + Delay + extraDelay;
		endTime = startTime + Duration;
		tailEndTime = endTime + Tail;
		
		startPos = src.transform.position;
		startPos.z -= 5;
		
		bMoving = true;
	}
}
