/*
 * On Start, plays travel2.mp4 unless MovieTwoState is set, then sets it so the movie plays once.
 */
using UnityEngine;

public class Travel2Movie : MonoBehaviour {
	
	public States_t MovieTwoState;
	
	public void Start ()
	{
		if (! ChapterData.instance.HasState(MovieTwoState))
		{
			iPhoneUtils.PlayMovie("travel2.mp4", Color.black, iPhoneMovieControlMode.CancelOnInput);
			ChapterData.instance.AddState(MovieTwoState);
		}
	}
}
