/*
 * Fades every child Renderer in or out together: FadeIn and FadeOut build one fade object per
 * renderer, and Update advances all of them each frame until every one reports done, then clears
 * the list and sends completion messages. A non-null fadeIns or fadeOuts list marks a fade in
 * progress, so repeated FadeIn or FadeOut calls are ignored until it ends, and IsFading reads the
 * same lists. With bFadeLoop each finished fade starts the opposite one, and randomLoop adds a
 * wait of RandomMinTime to RandomMaxTime seconds before each fade.
 */
using UnityEngine;
using System.Collections;

public class GroupFader : MonoBehaviour {
	
	public float Duration = 0.0f;
	ArrayList fadeOuts;
	ArrayList fadeIns;
	public string FadeInCompletionMethod = "";
	public string FadeOutCompletionMethod = "";
	public MonoBehaviour reflectTo;
	ArrayList callbackFadeIn;
	ArrayList callbackFadeOut;
	
	public bool bFadeLoop = false;
	public bool randomLoop = false;
	
	bool bWaitFadeInRandom = false;
	bool bWaitFadeOutRandom = false;
	float triggerRandomFadeTime = 0.0f;
	public float RandomMinTime = 1.0f;
	public float RandomMaxTime = 8.0f;
	
	void Awake()
	{
		// randomLoop implies looping, so the completion handlers keep alternating; a random loop
		// begins by waiting to fade out, a plain loop begins by fading in.
		if (randomLoop)
			bFadeLoop = true;
		
		if (randomLoop)
			StartFadeOutLoop();
		else if (bFadeLoop)
		{
			FadeIn();
		}
	}
	
	/// <summary>
	/// Names collected here are sent to this GameObject after each fade in that direction, but only
	/// when not looping.
	/// </summary>
	public void AddFadeOutCallback( string cbName )
	{
		if (callbackFadeOut == null)
			callbackFadeOut = new ArrayList();
		callbackFadeOut.Add(cbName);
	}

	public void AddFadeInCallback( string cbName )
	{
		if (callbackFadeIn == null)
			callbackFadeIn = new ArrayList();
		callbackFadeIn.Add(cbName);
	}

	public void FadeIn()
	{
		if (fadeIns == null)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			
			fadeIns = new ArrayList();
			foreach(Renderer r in renderers)
			{
				FadeIn f = new FadeIn(r.gameObject, Duration, null, -1);
				fadeIns.Add(f);
			}
		}
	}
	
	public void FadeOut()
	{
		if (fadeOuts == null)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			
			fadeOuts = new ArrayList();		
			// Fade-out objects are created in reverse renderer order, unlike FadeIn.
			for(int i=renderers.Length-1;i>=0;i--)
			{
				Renderer c = renderers[i];
				FadeOut f = new FadeOut(c.gameObject, Duration, false, false, null, -1);
				fadeOuts.Add(f);
			}
		}
	}

	private void CallFadeInCallbacks()
	{
		// Reflect the call to another gameobject
		if (FadeInCompletionMethod.Length > 0)
		{
			if (reflectTo != null)
				reflectTo.SendMessage(FadeInCompletionMethod);
			else
				gameObject.SendMessage(FadeInCompletionMethod);			
		}
		
		// In loop mode the registered callbacks are skipped; only the completion method above
		// still fires.
		if (bFadeLoop)
		{
			StartFadeOutLoop();
		}
		else
		{
			if (callbackFadeIn != null)
			{
				foreach(string cbName in callbackFadeIn)
				{
					gameObject.SendMessage(cbName);
				}
			}			
		}
	}
	
	private void CallFadeOutCallbacks()
	{
		// Reflect the call to another gameobject
		if (FadeOutCompletionMethod.Length > 0)
		{
			if (reflectTo != null)
				reflectTo.SendMessage(FadeOutCompletionMethod);
			else
				gameObject.SendMessage(FadeOutCompletionMethod);			
		}		

		if (bFadeLoop)
		{
			StartFadeInLoop();
		}
		else
		{
			if (callbackFadeOut != null)
			{
				foreach(string cbName in callbackFadeOut)
				{
					gameObject.SendMessage(cbName);
				}
			}			
		}
	}
	
	public bool IsFading()
	{
		if (fadeIns != null)
			return true;
		if (fadeOuts != null)
			return true;
		return false;
	}
	
	private void StartFadeInLoop()
	{
		if (randomLoop)
		{
			bWaitFadeInRandom = true;
			triggerRandomFadeTime = Time.time + Random.Range(RandomMinTime, RandomMaxTime);
		}
		else
		{
			FadeIn();
		}
	}
	
	private void StartFadeOutLoop()
	{
		if (randomLoop)
		{
			bWaitFadeOutRandom = true;
			triggerRandomFadeTime = Time.time + Random.Range(RandomMinTime, RandomMaxTime);
		}
		else
		{			
			FadeOut();
		}
	}
	
	void Update ()
	{
		// While a random wait is pending nothing is advanced; the frame that ends the wait only
		// starts the fade and returns.
		if (bWaitFadeOutRandom &&
			triggerRandomFadeTime < Time.time)
		{
			FadeOut();
			bWaitFadeOutRandom = false;
			return;
		}
		if (bWaitFadeInRandom &&
			triggerRandomFadeTime < Time.time)
		{
			FadeIn();
			bWaitFadeInRandom = false;
			return;
		}
		
		bool bFinished = true;
		if (fadeIns != null)
		{
			// Every fade object is updated each frame, even after one has reported unfinished;
			// with no child renderers the list is empty and the fade completes on the next Update.
			foreach(FadeIn f in fadeIns)
			{
				if (f.Update() == false)
				{
					bFinished = false;
				}
			}
			
			if (bFinished)
			{
				// The list is cleared before the callbacks so that a looped or message-triggered
				// FadeIn or FadeOut finds it null and builds a new one.
				fadeIns = null;
				CallFadeInCallbacks();
			}
		}
		
		if (fadeOuts != null)
		{
			bFinished = true;
			foreach(FadeOut f in fadeOuts)
			{
				if (f.Update() == false)
				{
					bFinished = false;
				}
			}
			
			if (bFinished)
			{
				fadeOuts = null;
				CallFadeOutCallbacks();
			}
		}
	}
	
}
