/*
 * Plays ending.mp4 full screen on black when the scene starts, and any input cancels it.
 */
using UnityEngine;

public class EndingMovie : MonoBehaviour
{

    // Use this for initialization
    public void Start()
    {
        
        iPhoneUtils.PlayMovie("ending.mp4", Color.black, iPhoneMovieControlMode.CancelOnInput);
    }

    public void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            
        }
    }
}
