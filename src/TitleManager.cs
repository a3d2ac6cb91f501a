/*
 * Sets up the Android title screen. Start sizes the orthographic camera for the screen's shape,
 * restores a saved profile and shows Continue, runs first-launch steps once, and points the menu
 * buttons at VersionManager methods by name. Load starts a new game through a confirm alert, which
 * alertButtonClickedEvent answers. OnEnable and OnDisable add and remove the alert handlers, so
 * alerts reach this object only while it is enabled. Continue reloads the saved chapter, and the
 * escape key quits.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour {
	
	
	public BFGItems BFGButtons;
	public ShowHide UpsellScreen;
	public ShowHide ContinueButton;
	
	public string CurrentPlayerGUID;
	public string CurrentPlayerName;
    private static TitleManager s_TInstance = null;

    /// <summary>
    /// FindObjectOfType runs only while the cache is null. Outside the editor, a missing object
    /// returns null without a log.
    /// </summary>
    public static TitleManager instance
    {
        get
        {
            if (s_TInstance == null)
            {
                s_TInstance = FindObjectOfType(typeof(TitleManager)) as TitleManager;

                if (s_TInstance == null && Application.isEditor == true)
                {
                    Debug.LogError("Could not locate a Version Manager object. You have to have exactly one Version Manager in the scene.");
                }
            }

            return s_TInstance;
        }
    }
	
	// Use this for initialization
	void Start () {

        // Later checks overwrite earlier ones, so their order matters. For example, 800x480 gives
        // about 1.667: the width check sets 162, then the range check sets 164. Ratios outside
        // every range keep the camera's own size.
        float aspectRatio = (float)(Screen.width) / (float)(Screen.height);
		
		if (aspectRatio == 1.6f)
		{
			Camera.mainCamera.orthographicSize = 168.0f;
		}
    
        if (Screen.width <= 800)
		{
			Camera.mainCamera.orthographicSize = 162.0f;
		}
		
		if (aspectRatio > 1.6f && aspectRatio < 1.7f)
		{
			Camera.mainCamera.orthographicSize = 164.0f;
		}
		
		if (aspectRatio > 1.8f && aspectRatio < 1.9f)
		{
			Camera.mainCamera.orthographicSize = 150.0f;
		}
		
		CurrentPlayerGUID = GameSave.instance.PlayerGUID;
		
		// "_Default" means no saved profile. Only a real profile shows Continue and is made
		// current again.
		if (CurrentPlayerGUID != "_Default")
		{
			ContinueButton.Show(false, true);
			
			GameSave.instance.SetCurrentPlayer(CurrentPlayerGUID);
		}
		
        EtceteraAndroid.hideProgressDialog();
		
        // The flag is set before the first-launch steps, so they run once per install.
        if(PlayerPrefs.GetInt("AmazonFirstRun", 0) == 0)
        {
            PlayerPrefs.SetInt("AmazonFirstRun", 1);
        	VersionManager.instance.bFirstLaunch = true;
        	VersionManager.instance.SubmitFlurryEvent("FirstLaunch");
        	VersionManager.instance.CheckForPreviousPurchase();
        }
		
        InitMenuItems();
		
        // A one-shot flag set elsewhere: the upsell screen shows once and the flag is cleared.
        if(PlayerPrefs.GetInt("requireupsell", 0) == 1)
        {
            UpsellScreen.Show(true, true);
            PlayerPrefs.SetInt("requireupsell", 0);
        }
		// LaunchTutorial sets TimeMode, so returning to the title puts the mode back to Normal.
		if(GameSave.GamePlayMode == global::PlayMode.TimeMode)
		{
			GameSave.GamePlayMode = global::PlayMode.Normal;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Escape is also the Android back key. The session is ended before quitting.
        if (Input.GetKey("escape"))
        {
            // Log to Flurry and quit.
            Debug.Log( "Application is now shutting down" );
            FlurryAndroid.onEndSession();
            Application.Quit();
        }

    }

    void OnEnable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent += alertCancelledEvent;
    }
    void OnDisable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent -= alertCancelledEvent;
      

        FlurryAndroid.onEndSession();

    }

    void OnDestroy()
    {
        FlurryAndroid.onEndSession();
    }

    // Set by Load until an alert answers, so only the "Start New Game" alert's OK starts a new game.
    private bool bNewGameAlert;

    void Load()
    {
        bNewGameAlert = true;

        if (Application.isEditor)
        {
            // Answering here clears bNewGameAlert, so the call below cannot start a second game.
            alertButtonClickedEvent( "OK" );
        }


        // With no saved profile there is no progress to lose, so the alert is skipped.
        if (CurrentPlayerGUID == "_Default")
        {
            alertButtonClickedEvent("OK");
        }
        else
        { 
            EtceteraAndroid.showAlert("Start New Game", "Alert: This will delete  your saved game progress!", "OK", "Cancel");
        }
    }
    /// <summary>
    /// Also called directly with "OK" by Load. A new "temp" profile replaces the current one as the
    /// active profile. Other alerts' buttons start nothing.
    /// </summary>
    void alertButtonClickedEvent(string positiveButton)
    {
        if (positiveButton == "OK" && bNewGameAlert)
        {
            string playerName = "temp";
            GameSave.instance.AddPlayer(playerName, true);
            CurrentPlayerGUID = GameSave.instance.PlayerGUID;

            EtceteraAndroid.showProgressDialog("Loading Level", string.Empty);
            Application.LoadLevel("Chapter_01");
        
		  
        }
        bNewGameAlert = false;
    }


    void alertCancelledEvent()
    {
        bNewGameAlert = false;
    }
    void Continue()
	{
		string currentChapter = GameSave.instance.GetCurrentChapter();
		
		// A null or empty chapter means there is nothing to continue, so nothing loads.
		if ( (currentChapter != null) && (currentChapter.Length > 0) )
		{
			EtceteraAndroid.showProgressDialog("Loading Level", string.Empty);
			Application.LoadLevel(currentChapter);
		}
	}
	
	public void CheatMode()
	{
		
	}
	
	/// <summary>
	/// Each handler is looked up by the method name stored in methodName on the reflectTo target,
	/// so renaming a VersionManager method would not cause a compile error. Buttons left null in
	/// BFGButtons are skipped.
	/// </summary>
	public void InitMenuItems()
    {
		if (BFGButtons.iSplash != null)
		{
	        BFGButtons.iSplash.GetComponent<HotSpot>().ActionsOnClick.reflectTo = VersionManager.instance.GetComponent<MonoBehaviour>();
	        BFGButtons.iSplash.GetComponent<HotSpot>().ActionsOnClick.methodName = "NewsLetterSignUp";
		}
        
        if (BFGButtons.TellAFriend != null)
		{
	        BFGButtons.TellAFriend.GetComponent<HotSpot>().ActionsOnClick.reflectTo = VersionManager.instance.GetComponent<MonoBehaviour>();
	        BFGButtons.TellAFriend.GetComponent<HotSpot>().ActionsOnClick.methodName = "TellFriend";
		}
        
        if (BFGButtons.Rating != null)
		{
	        BFGButtons.Rating.GetComponent<HotSpot>().ActionsOnClick.reflectTo = VersionManager.instance.GetComponent<MonoBehaviour>();
	        BFGButtons.Rating.ActionsOnClick.methodName = "ShowRating";
		}
        
        if (BFGButtons.MoreGames != null)
		{
	        BFGButtons.MoreGames.GetComponent<HotSpot>().ActionsOnClick.reflectTo = VersionManager.instance.GetComponent<MonoBehaviour>();
	        BFGButtons.MoreGames.ActionsOnClick.methodName = "ShowMoreGames";
		}
        
        if (BFGButtons.Support != null)
		{
	        BFGButtons.Support.GetComponent<HotSpot>().ActionsOnClick.reflectTo = VersionManager.instance.GetComponent<MonoBehaviour>();
	        BFGButtons.Support.ActionsOnClick.methodName = "ShowSupportPage";
		}
       
	    if (BFGButtons.PurchaseGame != null)
		{
	        BFGButtons.PurchaseGame.GetComponent<HotSpot>().ActionsOnClick.reflectTo = VersionManager.instance.GetComponent<MonoBehaviour>();
	        BFGButtons.PurchaseGame.ActionsOnClick.methodName = "MakePurchase";
		}
    }
	
	public void LaunchTutorial()
	{
		GameSave.GamePlayMode = global::PlayMode.TimeMode;
		EtceteraAndroid.showProgressDialog("Loading Tutorial", string.Empty);
		VersionManager.instance.SubmitFlurryEvent("Started Tutorial");
		Application.LoadLevel("Tutorial");
	}
}

/// <summary>
/// Serializable, so the menu buttons can be assigned as one group in the inspector. InitMenuItems
/// wires six of them.
/// </summary>
[System.Serializable]
public class BFGItems
{
    public ShowHide iSplash; 
    public HotSpot TellAFriend; 
    public HotSpot Rating; 
    public HotSpot MoreGames; 
    public HotSpot Support; 
    public HotSpot About; 
    public HotSpot GetHelp;
    public ShowHide UpgradeButton;
    public HotSpot PurchaseGame; 
}
