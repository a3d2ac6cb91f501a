/*
 * Runs the title screen's profile picker and menu buttons. Start reads flags saved in PlayerPrefs
 * (nag done, splash done, beaten game), writes a numeric "gameversion" from GameVersion, and fills
 * the slot labels through populatePlayerList. Slot buttons call changeSlot, which highlights a
 * slot and stores it in currentPlayerIndex. If that slot is empty it opens the on-screen keyboard,
 * and Update adds the typed name as a profile once the keyboard is done. playerOK and removePlayer
 * act on currentPlayerIndex, then reset it and refresh the list, so a slot must be picked before
 * either one does anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TitleController : MonoBehaviour
{
    GameObject titleController;//holder for the titleControll GameEngine
    public GameObject loadingController;//holder for the load GameEngine
    /// <summary>
    /// One label per profile slot: label i shows the profile at position i of GameSave.GetPlayers.
    /// An empty Text marks a free slot, and changeSlot answers that by opening the keyboard.
    /// </summary>
    public SpriteText[] PlayerSlotList;
    /// <summary>
    /// Indexed the same way as PlayerSlotList. changeSlot hides the previous highlight before
    /// showing the new one, so the visible highlight follows currentPlayerIndex.
    /// </summary>
    public ShowHide[] playerHighlights;

    public SpriteText CurrentPlayer;
    public string CurrentPlayerAlias;
    string gamecenter_CurrentUser;
    
    
    public ShowHide playerSelectScreen;
    

    public ShowHide ratingButton;
    public ShowHide upgradeButton;

    
    
    public ShowHide upgradeScreen;
    /// <summary>
    /// -1 means no slot is picked. changeSlot sets it, and playerOK and removePlayer reset it to
    /// -1, though removePlayer may leave it on the last remaining profile.
    /// </summary>
    public int currentPlayerIndex = -1;
    public int previousPlayerIndex = -1;
    public int upgradeDone = 0;
    /// <summary>
    /// nagDone and splashDone copy the bfgNagDone and bfgSplashDone prefs as 1 or 0. playerOK
    /// writes a 1 back to the prefs.
    /// </summary>
    public int nagDone = 0;
    public int splashDone = 0;

    /// <summary>
    /// Amazon_Free is fixed at 16, so Amazon_Full is 17, while the members before it run from 0 to
    /// 9. The first four values match the 0 to 3 that Start stores as "gameversion".
    /// </summary>
    public enum Version
    {
        iPhone_Free,
        iPhone_Full,
        iPad_Free,
        iPad_Full,
        Android_vLite,
        Android_vFull,
        Android_Free,
        Android_Full,
        Android_bFree,
        Android_bFull,
        Amazon_Free = 16,
        Amazon_Full,
    }
    public Version GameVersion;
    
    public ShowHide cheatX;
    /// <summary>
    /// Kept equal to the cheats_on pref; cheaters flips both together.
    /// </summary>
    public int cheatMode;
    public ShowHide levelSelectButton;
    
    bool canMakePayments = false;
    
    

    /// <summary>
    /// Read by playerOK: 1 starts normal mode, 3 starts hard mode and 2 only clears the value. Each
    /// of these resets it to 0.
    /// </summary>
    public int firstRunNoUser;

    public SpriteTextlLocalized ProfileCreate;
    /// <summary>
    /// Starting text for the keyboard, and the name that Update and TempPlayers pass to AddPlayer.
    /// </summary>
    string newPlayerInputText;
    iPhoneKeyboard keyboard;
    /// <summary>
    /// Set whenever a keyboard is opened. Update polls the keyboard only while this is true.
    /// </summary>
    bool keyboardOpen;
    
    // Use this for initialization
    void Start()
    {
        titleController = GameObject.Find("TitleController");

        string deviceUDID;
        if (Application.isEditor)
        {
            deviceUDID = "dfgljk2rf0rrfjda143e";
        }
        else
        {
            deviceUDID = SystemInfo.deviceUniqueIdentifier;
        }

        char udidEnd = deviceUDID[deviceUDID.Length - 1];
        string udidSwitch = udidEnd.ToString();

        int modechangealert = PlayerPrefs.GetInt("modeChangeAlert");

        // Ads start when the title screen loads, and both mode buttons stop them before leaving
        // the scene.
        turnOniAds();

        if (!PlayerPrefs.HasKey("firstLaunch"))
        {
            PlayerPrefs.SetInt("firstLaunch", 1);
        }
        
        if (GameVersion == Version.iPhone_Free)
        {

        }
        if (GameVersion == Version.iPad_Free)
        {

        }
        if (GameVersion == Version.iPhone_Full)
        {

        }
        if (GameVersion == Version.iPad_Full)
        {

        }
        populatePlayerList();
        
        // bfgNagDone defaults to 0, so a fresh install keeps the rating button visible.
        if (PlayerPrefs.GetInt("bfgNagDone", 0) == 1)
        {
            nagDone = 1;
            ratingButton.Hide(true, true);

        }
        else
        {
            nagDone = 0;
        }
        
        // Until the splash is done, every start of the title screen reports one impression event.
        if (PlayerPrefs.GetInt("bfgSplashDone", 0) != 1)
        {
            BFG.ReportEvent("Newsletter Main-Menu Button Impression");
        }

        if (PlayerPrefs.GetInt("bfgSplashDone", 0) == 1)
        {
            splashDone = 1;
        }
        else
        {
            splashDone = 0;
        }

        // Only the four iPhone and iPad values write gameversion. Any other GameVersion keeps what
        // was stored before, and a missing key reads as 0, the free iPhone value.
        if (GameVersion == Version.iPhone_Free )
        {
            PlayerPrefs.SetInt("gameversion", 0);
        }
        else if (GameVersion == Version.iPhone_Full)
        {
            PlayerPrefs.SetInt("gameversion", 1); 
        }
        else if (GameVersion == Version.iPad_Free)
        {
            PlayerPrefs.SetInt("gameversion", 2);
        }
        else if (GameVersion == Version.iPad_Full)
        {
            PlayerPrefs.SetInt("gameversion", 3);
        }

        // Values 1 and 3 are the full builds, which hide the upgrade button and turn freemium off.
        if (PlayerPrefs.GetInt("gameversion") == 1 || PlayerPrefs.GetInt("gameversion") == 3)
        {
            upgradeButton.Hide(true, true);
            GameSave.FreemiumEnabled = false;
            checkUpgradeStatus();
        }
        // BeatGame works as a one-shot flag. Clearing it right after the increment raises the game
        // count by one each time the flag is set, not on every launch.
        int beatGame = PlayerPrefs.GetInt("BeatGame", 0);
        if(beatGame == 1)
        {
            GameSave.instance.PlayerGameCount = GameSave.instance.PlayerGameCount + 1;
            PlayerPrefs.SetInt("BeatGame", 0);
        }    
    }

    public void SetPlatform()
    {
        string bundleId_ = NativeMethods.GetBundleId();
    }

    void OnDestroy()
    {
    }

    void checkUpgradeStatus()
    {
    }

    void OnApplicationPause(bool pause)
    {
    }

    private void Awake()
    {
    }

	// Update is called once per frame
	void Update ()
	{ 
        if(keyboardOpen)
        {
            // Caps a name at 10 characters by trimming the keyboard's own text, so a 12-character
            // entry keeps only its first 10.
            if (keyboard.text.Length > 10)
            {
                keyboard.text = keyboard.text.Substring(0, 10);
            }

            // An entry that is empty or not yet done keeps polling. The editor has no keyboard
            // input, so there a profile named EditorPlayer is added on the first frame.
            if ((keyboard.done && keyboard.text != string.Empty && keyboard.text != null) || Application.isEditor)
            {
                if (Application.isEditor)
                {
                    newPlayerInputText = "EditorPlayer";
                }
                else
                {
                    newPlayerInputText = keyboard.text;
                }

                GameSave.instance.AddPlayer(newPlayerInputText, true);

                populatePlayerList();
                // Clearing the flag stops polling, so each opened keyboard adds at most one
                // profile.
                keyboardOpen = false;
            }
        }

        
        
	}

    void TempPlayers()
    {
        newPlayerInputText = "TempPlayer";
        GameSave.instance.AddPlayer(newPlayerInputText, true);
    }
    
    
    /// <summary>
    /// Flips cheats_on between 0 and 1, and shows or hides the cheat marker and the level select
    /// button to match.
    /// </summary>
    void cheaters()
    {
        if (PlayerPrefs.GetInt("cheats_on") == 1)
        {
            PlayerPrefs.SetInt("cheats_on", 0);
            cheatMode = 0;
            cheatX.Hide(true, true);
            levelSelectButton.Hide(true, true);
        }
        else
        {
            PlayerPrefs.SetInt("cheats_on", 1);
            cheatMode = 1;
            cheatX.Show(true, true);
            levelSelectButton.Show(true, true);

        }
    }

    public void tellAFriend()
    {
    }

    /// <summary>
    /// The play mode is kept in the static GameSave.GamePlayMode, so it is still set when
    /// Chapter_01 loads.
    /// </summary>
    void onNormalClick()
    {
        turnOffiAds();
        GameSave.GamePlayMode = PlayMode.Normal;
        Application.LoadLevel("Chapter_01");
        
    }
    
    void onHardClick()
    {
        turnOffiAds();
        GameSave.GamePlayMode = PlayMode.HardMode;
        Application.LoadLevel("Chapter_01");
    }

    public void GameplayChangeNotify()
    {
        if (Utils.IsGerman())
        {

        }
        else if (Utils.IsFrench())
        {

        }
        else//en is default
        {

        }
    }

    public void titleAchieve()
    {

    }

    public void newPlayer()
    {
        List<PlayerData> playerList = GameSave.instance.GetPlayers();
        int playerCount = playerList.Count;
        // There are seven slots (0 to 6), so with seven profiles no keyboard opens.
        if (playerCount >= 7)//max slots 0-6
        {
            if (Utils.IsGerman())
            {

            }
            else if (Utils.IsFrench())
            {

            }
            else//en is default
            {

            }
        }
        else
        {
            PlayerPrefs.SetInt("modeChangeAlert", 0);
            // Update finishes the add once the user is done typing.
            keyboard = iPhoneKeyboard.Open(newPlayerInputText, iPhoneKeyboardType.ASCIICapable, false);
            keyboardOpen = true;
        }
    }

    public void removePlayer()
    {
        if(currentPlayerIndex == -1)
        {
            return;
        }
        List<PlayerData> playerList = GameSave.instance.GetPlayers();
        // The slot index matches the order that GetPlayers returns. A picked slot that is still
        // empty has no profile to delete.
        if (currentPlayerIndex >= playerList.Count)
        {
            return;
        }
        string playerGUID = playerList[currentPlayerIndex].playerGUID;
        GameSave.instance.RemovePlayer(playerGUID);
        // The highlight is hidden before the index is cleared, because the index chooses which
        // highlight to hide.
        playerHighlights[currentPlayerIndex].Hide(true, true);
        currentPlayerIndex = -1;

        playerList = GameSave.instance.GetPlayers();
        // The last remaining profile becomes current; with 3 left, the index becomes 2. The index
        // stays set, so a later playerOK confirms that profile.
        if (playerList.Count > 0)
        {
            currentPlayerIndex = playerList.Count - 1;
            string newPlayerGUID = playerList[currentPlayerIndex].playerGUID;
            GameSave.instance.SetCurrentPlayer(newPlayerGUID);
        }

        populatePlayerList();

        // The placeholder name is replaced with the ProfileCreate prompt in German or French, with
        // English as the default.
        if(CurrentPlayer.Text == "_Default")
        {
            if(Utils.IsGerman())
            {
                CurrentPlayer.Text = ProfileCreate.de;
            }
            else if(Utils.IsFrench())
            {
                CurrentPlayer.Text = ProfileCreate.fr;
            }
            else
            {
                CurrentPlayer.Text = ProfileCreate.en;
            }
        }

    }


    public void playerOK()
    {
        // Loading a chapter here does not end this method, which still goes on to confirm any
        // picked slot.
        if(firstRunNoUser == 1)
        {
            onNormalClick();
            firstRunNoUser = 0;
        }
        if(firstRunNoUser == 2)
        {
            firstRunNoUser = 0;
        }
        if(firstRunNoUser == 3)
        {
            onHardClick();
            firstRunNoUser = 0;
        }
        List<PlayerData> playerList = GameSave.instance.GetPlayers();
        // Confirming needs a picked slot that holds a profile. An unpicked or empty slot returns
        // before the flags below are saved.
        if (currentPlayerIndex == -1 || currentPlayerIndex >= playerList.Count)
        {
            return;
        }
        string playerGUID = playerList[currentPlayerIndex].playerGUID;
        GameSave.instance.SetCurrentPlayer(playerGUID);
        playerHighlights[currentPlayerIndex].Hide(true, true);                
        currentPlayerIndex = -1;

        populatePlayerList();
        if(CurrentPlayer.Text == string.Empty)
        {
            return;
        }

        // The flags are saved only after a profile is confirmed, and a 0 never clears a saved 1.
        if (nagDone == 1)
        {
            PlayerPrefs.SetInt("bfgNagDone", 1);
        }

        if (splashDone == 1)
        {
            PlayerPrefs.SetInt("bfgSplashDone", 1);
        }

        // Full builds turn freemium off again after the profile changes.
        if (GameVersion == TitleController.Version.iPad_Full || GameVersion == TitleController.Version.iPhone_Full)
        {
            GameSave.FreemiumEnabled = false;
        }
    }

    /// <summary>
    /// The slots show the profiles in saved order and an empty slot shows empty text. The label
    /// shows the current profile's name, "_Default" when there is none.
    /// </summary>
    public void populatePlayerList()
    {
        string currentName = GameSave.instance.PlayerName;
        List<PlayerData> playerList = GameSave.instance.GetPlayers();
        // Loops over the slot labels, not the profiles, so only the first PlayerSlotList.Length
        // names can appear.
        for (int i = 0; i < PlayerSlotList.Length; i++)
        {
            PlayerSlotList[i].Text = (i < playerList.Count) ? playerList[i].playerName : string.Empty;
        }
        CurrentPlayer.Text = currentName;
    }

    /// <summary>
    /// i must be a valid index into both playerHighlights and PlayerSlotList. The slot buttons pass
    /// 0 to 6.
    /// </summary>
    public void changeSlot(int i)
    {
        if(currentPlayerIndex != -1)
        {
            playerHighlights[currentPlayerIndex].Hide(true, true);
        }
        
        currentPlayerIndex = i;
        playerHighlights[currentPlayerIndex].Show(true, true);
        // Picking an empty slot also starts profile creation, which Update completes.
        if(PlayerSlotList[i].Text == string.Empty)
        {
            keyboard = iPhoneKeyboard.Open(newPlayerInputText);
            keyboardOpen = true;
        }
    }

    /// <summary>
    /// Fixed wrappers that pass slot indices 0 to 6 to changeSlot.
    /// </summary>
    public void slot00Active()
    { 
        changeSlot(0);
    }

    public void slot01Active()
    {
        changeSlot(1);
    }
    
    public void slot02Active()
    {
        changeSlot(2);
    }

    public void slot03Active()
    {
        changeSlot(3);
    }

    public void slot04Active()
    {
        changeSlot(4);
    }

    public void slot05Active()
    {
        changeSlot(5);
    }

    public void slot06Active()
    {
        changeSlot(6);
    }

    public void getActiveGCPlayer()
    {
    }

    public void purchaseFullGame()
    {
    }

    public void onPurchaseSuccessful(string productIdentifier, string receipt, int quantity)
    {
    }

    public void onRestoreSuccessful()
    {
    }

    public void onCancelled(string error)
    {
    }

    public void onFailed(string error)
    {
    }


    public void bfgFeedback()
    {

    }

    public void bfgShowSupport()
    {
        // The Support Activated event is reported only when the internet is unreachable.
        if (!Utils.InternetReachable())
        {
            BFG.ReportEvent("Support Activated");
            if (Utils.IsGerman())
            {
                
            }
            else if (Utils.IsFrench())
            {

            }
            else//en is default
            {
                 
            }
        }
        else
        {
            if (Utils.IsGerman())
            {

            }
            else if (Utils.IsFrench())
            {

            }
            else//en is default
            {

            }
        }
    }

    public void bfgiSplash()
    {

    }

    public void bfgRating()
    {
        BFG.ReportEvent("Rating It Now Activated");
        // Both objects must be active in the scene, because GameObject.Find only returns active
        // objects.
        GameObject text5starsNrm = GameObject.Find("rate5TextNorm");
        GameObject text5starsHD = GameObject.Find("rate5TextHD");

        text5starsNrm.GetComponent<ShowHide>().Hide(true, true);
        text5starsHD.GetComponent<ShowHide>().Hide(true, true);

        if (PlayerPrefs.GetInt("gameversion", 0) == 0)   //iPhone Free
        {
            
        }
        else if (PlayerPrefs.GetInt("gameversion", 0) == 1)//iPhone upgraded
        {
            
        }
        else if (PlayerPrefs.GetInt("gameversion", 0) == 2)//iPad Free
        {
            
        }
        else if (PlayerPrefs.GetInt("gameversion", 0) == 3)//iPad upgraded
        {
            
        }
    }

    public void bfgPrivacyPolicy()
    {

    }

    public void bfgMoreGames()
    {
        if (PlayerPrefs.GetInt("gameversion", 0) == 0)   //iPhone Free
        {
            
        }
        else if (PlayerPrefs.GetInt("gameversion", 0) == 1)//iPhone upgraded
        {
            
        }
        else if (PlayerPrefs.GetInt("gameversion", 0) == 2)//iPad Free
        {
            
        }
        else if (PlayerPrefs.GetInt("gameversion", 0) == 3)//iPad upgraded
        {
            
        }

        BFG.ReportEvent("More Games Activated");

        if (!Utils.InternetReachable())
        {
            if (PlayerPrefs.GetInt("gameversion") == 0)
            {
                
            }
            else if (PlayerPrefs.GetInt("gameversion") == 1)
            {
                
            }
            else if (PlayerPrefs.GetInt("gameversion") == 2)
            {
                
            }
            else if (PlayerPrefs.GetInt("gameversion") == 3)
            {
                
            }
        }
        else
        {
            if (Utils.IsGerman())
            {

            }
            else if (Utils.IsFrench())
            {

            }
            else//en is default
            {

            }
        }
    }

    /// <summary>
    /// Start calls turnOniAds, and onNormalClick and onHardClick call turnOffiAds before they load
    /// a chapter.
    /// </summary>
    public void turnOffiAds()
    {
        BFG.StopAds();
    }

    public void turnOniAds()
    {
        BFG.StartAds();
    }

    public void showNoEmailAlert()
    {
        if (Utils.IsGerman())
        {

        }
        else if (Utils.IsFrench())
        {

        }
        else//en is default
        {

        }
    }

    /*------------------------------------------------------------
    -------------Title Screen Buttons - Keep Here----------------
    --------------------------------------------------------------*/
    public void iSplash()
    {
        BFG.StartNewsletter();
    }

    public void iRating()
    {
        BFG.ShowRating();
    }

    public void iFriends()
    {
        
    }
    
    public void iSupport()
    {
        
    }
}
