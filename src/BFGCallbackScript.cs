using UnityEngine;

public class BFGCallbackScript : MonoBehaviour
{

	// Use this for initialization
	void  Start ()
	{
	
	}
	
	// Update is called once per frame
	void  Update ()
	{
	
	}

    /// <summary>
    /// Accepts the message string and takes no action on it.
    /// </summary>
    public void ShowRatingPrompt(string s)
    {
     
    }
}
