/*
 * On Start, plays travel1.mp4 the first time only, then records MovieOneState so later visits skip
 * it.
 */
using UnityEngine;

public class Travel1Movie : MonoBehaviour 
{
	public States_t MovieOneState;
	
	public void Start ()
	{
		if (! ChapterData.instance.HasState(MovieOneState))
		{
			iPhoneUtils.PlayMovie("travel1.mp4", Color.black, iPhoneMovieControlMode.CancelOnInput);
			Debug.Log( "56" );
			ChapterData.instance.AddState(MovieOneState);
		}
	}
}
