/*
 * Plays a clone of the particle prefab for this object: Show schedules a window starting after
 * Delay plus extraDelay, and Update creates the clone on the first frame inside it, emits for
 * Duration, moves it from this object's position toward position when wantsMove, then stops
 * emitting and destroys it after Tail. With bPersist, a Show is remembered and replayed from
 * Start.
 */
using UnityEngine;
using System;

public class ShowParticle : MonoBehaviour {
	
	public GameObject particle;
	public float Duration = 1.2f;
	public float Tail = 4f;
	public float Delay = 0.0f;
	public Vector3 position;
	public bool wantsMove;
	
	public string objGUID = System.Guid.NewGuid().ToString();
	public bool bPersist;
	
	private GameObject clone;
	
	private float startTime;
	private float endTime;
	private float tailEndTime;
	
	private bool bMoving;
	
	private Vector3 startPos;
	private Vector3 endPos;
	
	void Start()
	{
		if (bPersist && GameSave.GetChapterInt(objGUID+"Visible", 0) != 0)
		{
			Show(0.01f);
		}
	}
	
	void Update ()
	{
		if (bMoving)
		{
			// Example: Show(0) at time 10 with Delay 0, Duration 1.2 and Tail 4 emits from 10 to
			// 11.2, stops emitting, and destroys the clone after 15.2.
			if (Time.time > startTime && Time.time < endTime)
			{
				if (clone == null)
				{				
					clone = (GameObject)UnityEngine.Object.Instantiate(particle);
					// Same parent as this object, so both local positions share one space.
					clone.transform.parent = gameObject.transform.parent;
					clone.particleEmitter.emit = true;
					clone.transform.localPosition = gameObject.transform.localPosition;
				}

				float ratio = (Time.time - startTime) / (endTime - startTime);
		        Vector3 curr = startPos;
		        curr.x += ratio * (endPos.x - startPos.x);
		        curr.y += ratio * (endPos.y - startPos.y);
		        curr.z += ratio * (endPos.z - startPos.z);
				
				if (wantsMove)
				{
		        	clone.transform.localPosition = curr; 
				}
			}
			else if (Time.time > tailEndTime)
			{
				UnityEngine.Object.Destroy(clone);
				clone = null;
				bMoving = false;
			}
			else if (Time.time > endTime && clone != null)
			{
				clone.particleEmitter.emit = false;
			}
		}	
	}
	
	public void Show(float extraDelay)
	{
		startTime = Time.time + Delay + extraDelay;
		endTime = startTime + Duration;
		tailEndTime = endTime + Tail;
		
		startPos = gameObject.transform.localPosition;
		endPos = position;
		
		bMoving = true;
		
		if (bPersist)
		{
			GameSave.SetChapterInt(objGUID+"Visible", 1);
		}
	}
}
