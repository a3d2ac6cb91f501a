/*
 * Shows its DisplayText entries one after another on a timer. Update advances TextIndex whenever
 * Time.time reaches timeNext, and ShowText sends that entry to the HeadsUpText and schedules the
 * next one after the entry's duration. Show resets the index to -1, so the first entry appears as
 * soon as it is due. Next zeroes the timer to skip ahead, and IsFinished turns true once the index
 * has passed the last entry and the time is up.
 */
using UnityEngine;


public class CutScene : MonoBehaviour
{
	public GameObject theScene;
	public GameObject TextObject;

	public DisplayText[] theText;
	public float Delay = 5f;
	private float timeNext = 0;
	
	/// <summary>
	/// -1 means nothing shown yet; Update increments it before showing, so index 0 is the first
	/// text.
	/// </summary>
	private int TextIndex = -1;
	
	// Use this for initialization
	void Start () 
	{
		timeNext = Time.time + Delay;
	}
	
	public void Next()
	{
		timeNext = 0;
	}
	
	public bool IsVisible()
	{
		return GetComponent<ShowHide>().Visible;
	}
	
	public bool IsFinished()
	{
		return TextIndex >= theText.Length && 
				Time.time > timeNext;
	}
	// Update is called once per frame
	void Update () 
	{
		if(TextIndex < theText.Length && Time.time >= timeNext)
		{
			TextIndex++;
			ShowText();
		}
	}
	
	public void Show()
	{
		timeNext = Time.time + Delay;
		GetComponent<ShowHide>().Show(true, true);
		TextIndex = -1;
	}

	public void Hide()
	{
		timeNext = Time.time + Delay;		
		GetComponent<ShowHide>().Hide(true, true);
		TextObject.GetComponent<HeadsUpText>().ShowText(string.Empty);
	}
	
	void ShowText()
	{
		if(GetComponent<ShowHide>().Visible && TextIndex < theText.Length)
		{ 
    			TextObject.GetComponent<HeadsUpText>().ShowText(theText[TextIndex].theText);
			timeNext = Time.time + theText[TextIndex].duration;
		}
	}
}
[System.Serializable]
public class DisplayText
{
	public string theText;
	public float duration;
}
