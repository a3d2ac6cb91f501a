using UnityEngine;

public class AmazonCallbackScript : MonoBehaviour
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
    /// Only the exact string "purchased" unlocks the full game. Any other message is ignored.
    /// </summary>
    public void AmazonCallback(string s)
    {
        if (s == "purchased")
        {
            VersionManager.instance.UnlockFullGame();
        }
        else
        {
        }
    }
}
