using UnityEngine;

public class BFGFunctions : MonoBehaviour
{
    //The gameObject to pop up to ask nicely
    public ShowHide RatingPrompt; 
    public string ProductID;

    // Use this for initialization
    void Start()
    {
        // The prompt appears on every start until rateMe stores the "gamerated" flag.
        if (PlayerPrefs.GetInt("gamerated", 0) == 0)
        {
            RatingPrompt.Show(true, true);
        }
    }

    //Bring up to the website to rate
    public void rateMe()
    {
        BFG.ShowRating();
        PlayerPrefs.SetInt("gamerated", 1);
    }
    public void rateMeAmazon()
    {
        // This path does not set "gamerated", so the start-up prompt keeps appearing.
        Application.OpenURL("amzn://apps/android?p="+ProductID);
    }   


}
