using UnityEngine;
using System.Collections;

public class HeadsUpText : MonoBehaviour 
{
	private bool m_bFadeOut = false;
	private float m_showEndTime = 0;
	private bool m_bShow = false;
	public float ShowSeconds = 10.0f;
	public float FadeInSeconds = 1.0f;
	
	private static HeadsUpText s_Instance = null;
	
	public static HeadsUpText instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (HeadsUpText)) as HeadsUpText;
				if (s_Instance == null && Application.isEditor)
					Debug.Log("Could not locate a HeadsUpText object. You have to have exactly one HeadsUpText in the scene.");
			}					
			return s_Instance;
		}
	}
	
	ArrayList rendList = new ArrayList();
	// Use this for initialization
	void Start () 
	{
		Renderer[] renderList = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderList)
		{
			if(r != null)
			{
				// Each child renderer fades between its own colour and the same colour at alpha 0.
				// It starts hidden through a zero-length fade.
				Color startColor = r.material.color;
				Color endColor = new Color(startColor.r,startColor.g,startColor.b,0);
				FadeHelper f = new FadeHelper(r,startColor,endColor,null,-1);
				rendList.Add(f);
				f.StartFade(0.0f,false);
			}
		}
		SpriteText textObj = gameObject.GetComponentInChildren<SpriteText>();
		textObj.Text = string.Empty;
	}
	
	public static void DebugColor(string s, Color c)
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		//only shut this down if you showed it. Sometimes a new caption is passed in. Don't hide it in this case
		if(m_bShow)
		{
			if(Time.time > m_showEndTime)
			{
				foreach(FadeHelper f in rendList)
				{
					f.StartFade(FadeInSeconds,false);
				}
				m_bShow = false;
				m_bFadeOut = true;
			}
		}
		
		
		bool bFadeFound = false;
		//process the current text fades if there are any
		foreach(FadeHelper f in rendList)
		{
			if(f.IsFading())
			{
				bFadeFound = true;
				f.Update();
			}
			else if(m_bFadeOut)
			{
				f.ForceShowHide(false);
			}
		}
		
		if(m_bFadeOut && !bFadeFound)
		{
			m_bFadeOut = false;
		}
	}
	//don't quash the text because somebody else does it. Only replace the text
	//if it's not a stupid short bit of text
	bool IsStupidDebugString(string s)
	{
	    // Any text of 4 characters or fewer counts as too short here.
	    return(s.Length <= 4);
	}
	
	public void ShowText(string sText)
	{
    		SpriteText textObj = gameObject.GetComponentInChildren<SpriteText>();
		// Sending the same text while it is showing does not restart the timer.
		if(sText != textObj.text || !m_bShow)
		{
			// While a caption is showing, a very short new text is ignored instead of replacing
			// it.
			if(m_bShow && IsStupidDebugString(sText))
				return;
			textObj.Text = sText;
			foreach(FadeHelper f in rendList)
			{
				f.StartFade(FadeInSeconds,true);
			}
			m_showEndTime = Time.time + ShowSeconds;
			m_bShow = true;
			m_bFadeOut = false;
		}	
	}
	
	public void ClearText()
	{
		if(m_bShow)
		{
			// Setting the end time into the past makes this Update call start the fade out right
			// away.
			m_showEndTime = Time.time - 0.1f;
			Update();
		}
	}
	
}
