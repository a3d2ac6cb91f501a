/*
 * Keeps each player's settings and progress in PlayerPrefs, with one GameSave component found
 * lazily in the scene serving as the shared instance. Keys are built from prefixes: PlayerKey
 * joins the current player GUID, the mode prefix and the game count, and PrefKey adds the chapter
 * name and replay prefix. Changing the player, mode, count or replay therefore moves every later
 * read and write to a different set of keys. The player list is stored as two parallel string
 * arrays, and CheckReadPlayerList loads it and the prefixes once before most accessors use them.
 * In time mode, each chapter key written through SaveKeyForPlayer is logged so ClearPlayerKeys can
 * delete it later.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

class GameSave : MonoBehaviour
{
	#region Static Methods & Variables

	private static GameSave s_Instance = null;
	
	public static GameSave instance{
	    get
	    {
	        // The scene is searched only while nothing is cached; if no GameSave exists, null
	        // comes back and the static accessors that go through instance fail.
	        if(s_Instance == null)
	        {
	            s_Instance = FindObjectOfType(typeof (GameSave)) as GameSave;
	        }

	        return s_Instance;
	    }
	}


	public static bool FreemiumEnabled{
		// The default of 1 turns freemium on for a player with no stored value, and any nonzero
		// stored value reads as true.
		get{return PlayerPrefs.GetInt(PlayerKey + "freemium_on",1) == 0 ? false : true;}
		set{if(value)
			PlayerPrefs.SetInt(PlayerKey + "freemium_on",1);
		else
			PlayerPrefs.SetInt(PlayerKey + "freemium_on",0);
		}
	}
	
	public static PlayMode GamePlayMode{
		get
		{
			// Stored under a global key rather than under PlayerKey, so all players share one
			// mode.
			int modeIndex = PlayerPrefs.GetInt("GamePlayMode",0);
			return (PlayMode) modeIndex;
		}
		set
		{
			PlayerPrefs.SetInt("GamePlayMode",(int) value);
			// PlayerKey and PrefKey read the mode prefix and game count, so both must be refreshed
			// as soon as the mode changes.
			instance.UpdatePlayerPrefix();
			
			if(value == PlayMode.TimeMode)
			{
				// UpdatePlayerPrefix has already switched PlayerKey to the timed prefix, so this
				// wipes the keys logged by the previous timed run.
				instance.ClearPlayerKeys();
			}	
		}
	}

	public static bool Handidness{
		// Defaults to 0, so right-handed is off until it is set.
		get{return PlayerPrefs.GetInt(PlayerKey + "righthanded_on",0) == 0 ? false : true;}
		set{if(value)
			PlayerPrefs.SetInt(PlayerKey + "righthanded_on",1);
		else
			PlayerPrefs.SetInt(PlayerKey + "righthanded_on",0);
		}
	}
	
	public static bool TutorialsEnabled{
		get{return PlayerPrefs.GetInt(PlayerKey + "tutorial_on",1) == 0 ? false : true;}
		set{if(value)
			PlayerPrefs.SetInt(PlayerKey + "tutorial_on",1);
		else
			PlayerPrefs.SetInt(PlayerKey + "tutorial_on",0);
		}
	}
	
	public static bool HintsEnabled{
		get{return PlayerPrefs.GetInt(PlayerKey + "hints_on",1) == 0 ? false : true;}
		set{if(value)
			PlayerPrefs.SetInt(PlayerKey + "hints_on",1);
		else
			PlayerPrefs.SetInt(PlayerKey + "hints_on",0);
		}
	}
	
	public static int PlayerScore{
		get{return PlayerPrefs.GetInt(PlayerKey + "score");}
		set{PlayerPrefs.SetInt(PlayerKey + "score",value);}
	}

	public static string PlayerURL{
		get{return PlayerPrefs.GetString(PlayerKey + "playerURL");}
		set{PlayerPrefs.SetString(PlayerKey + "playerURL",value);}
	}

	#endregion

	void Start ()
	{
		CheckReadPlayerList();
        // Reads the stored GUID and player list again, because CheckReadPlayerList skips its load
        // once bReadPlayerList is already set, for example when another script triggered it
        // earlier.
        CurrentPlayerGUID = PlayerPrefs.GetString("CurrentPlayerGUID","_Default");
		ReadPlayers();	

		if (SaveChapterOnLoad)
			WriteCurrentChapter();	
	}

	/// <summary>
	/// The replay prefix counts up from the named chapter's own: empty becomes "1", then "2", and
	/// so on. Each replay therefore gets a new set of chapter keys in PrefKey, while older ones are
	/// left in place. This throws if the stored prefix is not a number.
	/// </summary>
	public void ChapterReplayFromMain(string curChapterName){
			PlayerReplayPrefix = PlayerPrefs.GetString(CurrentPlayerGUID + curChapterName + "replay",string.Empty);
			if(PlayerReplayPrefix == string.Empty){
				PlayerReplayPrefix = "1";
			} else {
				int pReplay = Convert.ToInt32(PlayerReplayPrefix);
				pReplay += 1;
				PlayerReplayPrefix = pReplay.ToString();
			}
			PlayerPrefs.SetString(CurrentPlayerGUID + curChapterName + "replay",PlayerReplayPrefix);
			PlayerReplayPrefix = PlayerPrefs.GetString(CurrentPlayerGUID + curChapterName + "replay",string.Empty);
	}
	
	public void ChapterReplay(){
		// Unlike ChapterReplayFromMain, this counts up from the prefix already in memory for
		// ChapterName, so "2" becomes "3". It then flushes PlayerPrefs to disk. A non-numeric
		// prefix makes Convert.ToInt32 throw.
		if(PlayerReplayPrefix == string.Empty){
			PlayerReplayPrefix = "1";
		} else {
			int pReplay = Convert.ToInt32(PlayerReplayPrefix);
			pReplay += 1;
			PlayerReplayPrefix = pReplay.ToString();
		}
		PlayerPrefs.SetString(CurrentPlayerGUID + ChapterName + "replay",PlayerReplayPrefix);
		PlayerReplayPrefix = PlayerPrefs.GetString(CurrentPlayerGUID + ChapterName + "replay",string.Empty);
		PlayerPrefs.Save();
	}
	void UpdatePlayerPrefix()
	{
		// SaveKeyForPlayer checks this cached copy, so it only sees a mode change after this
		// method runs.
		cachedPlayMode = GamePlayMode;
		
		if(cachedPlayMode == PlayMode.HardMode)
			PlayerModePrefix = "hard";
		else if(cachedPlayMode == PlayMode.TimeMode)
			PlayerModePrefix = "timed";
		else
			PlayerModePrefix = string.Empty;

		// The game count is kept per GUID and mode, so it is reloaded whenever either of them
		// changes.
		gameCount = GetPlayerGameCountFromPref();
	}

    private void CheckReadPlayerList()
    {
        // Runs once per component. The flag is set before WriteCurrentChapter because that method
        // uses PlayerKey, which calls back into this method and would otherwise start the load
        // again.
        if(!bReadPlayerList)
        {
            CurrentPlayerGUID = PlayerPrefs.GetString("CurrentPlayerGUID","_Default");
            ReadPlayers();
			UpdatePlayerPrefix();
			PlayerReplayPrefix = PlayerPrefs.GetString(CurrentPlayerGUID + ChapterName + "replay",string.Empty);
            bReadPlayerList = true;

			if(SaveChapterOnLoad)
				WriteCurrentChapter();
        }
    }

    public void NewGameForPlayer()
    {
        instance.CheckReadPlayerList();

        // create new GUID for player
        foreach(PlayerData pData in Players)
        {
            // Only a player already in the list is changed, so a current GUID missing from the
            // list leaves everything as it is. A new GUID points every key at an empty slot: the
            // old progress is no longer read, but it stays in PlayerPrefs.
            if(pData.playerGUID == CurrentPlayerGUID)
            {
                CurrentPlayerGUID = System.Guid.NewGuid().ToString();
                pData.playerGUID = CurrentPlayerGUID;
                CurrentPlayerName = pData.playerName;
                WritePlayerInfo();
                break;
            }
        }
    }

	public void WriteCurrentChapter()
	{
			PlayerPrefs.SetString(PlayerKey + "CurrentChapter",ChapterName);
	}

	public string GetCurrentChapter() {
		
		return PlayerPrefs.GetString(PlayerKey + "CurrentChapter",string.Empty);
	}


    public void AddPlayer(string playerName, bool makeCurrentPlayer)
    {
        instance.CheckReadPlayerList();

        PlayerData newPlayer = new PlayerData(playerName,System.Guid.NewGuid().ToString());
        // Names are not checked for duplicates, so two players can share a name and only the GUID
        // tells them apart.
        Players.Add(newPlayer);

        if(makeCurrentPlayer)
        {
            CurrentPlayerGUID = newPlayer.playerGUID;
            CurrentPlayerName = newPlayer.playerName;
        }
        WritePlayerInfo();
    }

    public void SetCurrentPlayer(string playerGUID)
    {
        instance.CheckReadPlayerList();

        // An unknown GUID leaves the current player unchanged and writes nothing.
        foreach(PlayerData pData in Players)
        {
            if(pData.playerGUID == playerGUID)
            {
                CurrentPlayerGUID = pData.playerGUID;
                CurrentPlayerName = pData.playerName;
                WritePlayerInfo();
                break;
            }
        }
    }

    public List<PlayerData> GetPlayers()
    {
        return Players;
    }

    public void RemovePlayer(string playerGUID)
    {
        instance.CheckReadPlayerList();

        int pDataIndex = 0;
        for(; pDataIndex<Players.Count; ++pDataIndex)
        {
            if(Players[pDataIndex].playerGUID == playerGUID)
                break;
        }
        if(pDataIndex < Players.Count)
        {
            // Removing the current player falls back to the "_Default" identity.
            if(CurrentPlayerGUID == playerGUID)
            {
                CurrentPlayerGUID = "_Default";
                CurrentPlayerName = "_Default";
            }
            Players.RemoveAt(pDataIndex);
        }
        // Runs even when the GUID was not found.
        WritePlayerInfo();
    }
    
    private void WritePlayerInfo()
    {
        PlayerPrefs.SetString("CurrentPlayerGUID",CurrentPlayerGUID);
        // The game count and the replay prefix are kept per player, so they are read again for
        // the player who is now current.
        UpdatePlayerPrefix();
        PlayerReplayPrefix = PlayerPrefs.GetString(CurrentPlayerGUID + ChapterName + "replay",string.Empty);

        // An empty list deletes both keys, and ReadPlayers then finds no saved list.
        if(Players.Count > 0)
        {
            string[] names = new string[Players.Count];
            string[] guids = new string[Players.Count];
            for(int pIndex=0;pIndex<Players.Count;++pIndex)
            {
                names[pIndex] = Players[pIndex].playerName;
                guids[pIndex] = Players[pIndex].playerGUID;
            }
    
            GameDataSaver.WriteStringArray("Players",names);
            GameDataSaver.WriteStringArray("PlayerGUIDs",guids);
        }
        else
        {
            PlayerPrefs.DeleteKey("Players");
            PlayerPrefs.DeleteKey("PlayerGUIDs");
        }
    }

    private void ReadPlayers()
    {
        // Both arrays must exist; otherwise Players keeps whatever it already holds.
        if(PlayerPrefs.HasKey("Players") &&
           PlayerPrefs.HasKey("PlayerGUIDs"))
        {
            string[] names = GameDataSaver.ReadStringArray("Players");
            string[] guids = GameDataSaver.ReadStringArray("PlayerGUIDs");
            Players.Clear();
            // Names and GUIDs are paired by index and cut at the shorter array, so 3 names and 2
            // GUIDs give 2 players.
            for(int pIndex=0;pIndex<names.Length && pIndex < guids.Length;++pIndex)
            {
                PlayerData pData = new PlayerData(names[pIndex],guids[pIndex]);
                Players.Add(pData);
                if(pData.playerGUID == CurrentPlayerGUID)
                {
                    CurrentPlayerName = pData.playerName;
                }
            }
        }
    }
    
    public string PlayerName    {
        get {
            instance.CheckReadPlayerList();
            return CurrentPlayerName;
        }
    }

    public string PlayerGUID    {
        get {
            instance.CheckReadPlayerList();
            return CurrentPlayerGUID;
        }
    }

    public void WriteShowHideState( string objId, bool bShowState )
    {
        // Registering the key lets ClearPlayerKeys erase it in time mode.
        SaveKeyForPlayer(PrefKey + objId + "SH");
        PlayerPrefs.SetInt(PrefKey + objId + "SH",Convert.ToInt32(bShowState));
    }
    
    
    public bool ReadShowHideState( string objId, out bool bValue )
    {
        // A stored bool is 0 or 1, so -1 marks a missing value; in that case bValue is set to true
        // and false is returned to say nothing was stored.
        int tempValue = PlayerPrefs.GetInt(PrefKey + objId + "SH",-1);
        if(tempValue == -1)
        {
            bValue = true;
            return false;
        }
        
        bValue = (tempValue == 0) ? false : true;
        return true;
    }

    public void WriteLevel( int levelIndex )
    {
        PlayerPrefs.SetInt(PrefKey + "LEVEL",levelIndex);
		SaveKeyForPlayer(PrefKey + "LEVEL");        
    }
    
    public int ReadLevel( int defaultLevel )
    {
        return PlayerPrefs.GetInt(PrefKey + "LEVEL", defaultLevel );
    }

    public void WriteMovedState( string objId, bool bMoved)
    {
        int writeInt = Convert.ToInt32(bMoved);
        PlayerPrefs.SetInt(PrefKey + objId + "MV",writeInt);
		SaveKeyForPlayer(PrefKey + objId + "MV");
    }
    
    public bool ReadMovedState( string objId, out bool bMoved)
    {
        // Uses the same -1 sentinel as ReadShowHideState: when nothing is stored, bMoved is true
        // and the method returns false.
        int intMoved = PlayerPrefs.GetInt(PrefKey + objId + "MV",-1);
        if(intMoved == -1)
        {
            bMoved = true;
            return false;
        }
        
        bMoved = (intMoved == 0) ? false : true;
        return true;
    }
            
    public void SaveInventory( List<InvItem> Inventory )
    {
        // Null and empty lists both store empty strings, and both keys are registered either way.
        if(Inventory == null || Inventory.Count == 0)
        {
            PlayerPrefs.SetString(PrefKey + "Inv",string.Empty);
            PlayerPrefs.SetString(PrefKey + "InvCount",string.Empty);
        }
        else
        {
            // IDs and counts go into two parallel arrays at matching indexes.
            int[] inv = new int[Inventory.Count];
            int[] count = new int[Inventory.Count];
            int index = 0;
            foreach( InvItem item in Inventory )
            {
                inv[index] = (int)item.ID;
                count[index] = item.Count;
                index++;
            }
    
            GameDataSaver.WriteIntArray( PrefKey + "Inv", inv );
            GameDataSaver.WriteIntArray( PrefKey + "InvCount", count );
        }
        SaveKeyForPlayer( PrefKey + "Inv" );
        SaveKeyForPlayer( PrefKey + "InvCount" );
    }
    
    public void ReadInventory( out int[] InvIds, out int[] InvCounts )
    {
        InvIds = null;
        InvCounts = null;
        InvIds = GameDataSaver.ReadIntArray( PrefKey + "Inv");
        InvCounts = GameDataSaver.ReadIntArray( PrefKey + "InvCount");
    }

    public int[] ReadStates( )
    {
        return GameDataSaver.ReadIntArray( PrefKey + "States");
    }
    
    public void WriteStates( List<States_t> states )
    {
        int[] ints = new int[states.Count];
        int index = 0;
        foreach( States_t state in states )
        {
            ints[index] = (int)state;
            index++;
        }

        GameDataSaver.WriteIntArray( PrefKey + "States", ints );
        SaveKeyForPlayer( PrefKey + "States" );
    }

    public bool ReadVector3( string objId, ref Vector3 v )
    {
        // GetString returns an empty string for a missing key, so v keeps the caller's value and
        // false is returned.
        string s = PlayerPrefs.GetString(PrefKey + objId + "V3");
        if(s != null && s.Length > 0)
        {
            v = GameDataSaver.ParseVector3(s);
            return true;
        }
        return false;
    }

    public void WriteVector3( string objId, Vector3 v )
    {
        GameDataSaver.WriteVector3( PrefKey + objId + "V3",v);
        SaveKeyForPlayer(PrefKey + objId + "V3");
    }
    
    public void SetChapterStringList (string key,List<string> list)
    {
        // Keys written here are not passed to SaveKeyForPlayer, so ClearPlayerKeys leaves them in
        // place.
        string[] stringList = new string[list.Count];
        for(int i=0;i<list.Count;i++){
            stringList[i]= list[i];
        }
        GameDataSaver.WriteStringArray( instance.PrefKey + key, stringList );
    }
    
    public List<string> GetChapterStringList (string key)
    {
        string[] stringList = GameDataSaver.ReadStringArray( instance.PrefKey + key);
        List<string> tempList = new List<string>();
        for(int i=0;i<stringList.Length;i++){
            tempList.Add(stringList[i]);
        }
        return tempList;
    }
    public static int GetChapterInt(string key, int val = 0)
    {
        return PlayerPrefs.GetInt(instance.PrefKey + key, val);
    }
    
    public static void SetChapterInt(string key, int val)
    {
		instance.SaveKeyForPlayer(instance.PrefKey + key);
        PlayerPrefs.SetInt(instance.PrefKey + key, val);
    }

    public static string GetChapterString(string key, string val)
    {
        return PlayerPrefs.GetString(instance.PrefKey + key, val);
    }
    
    public static void SetChapterString(string key, string val)
    {
		instance.SaveKeyForPlayer(instance.PrefKey + key);
        PlayerPrefs.SetString(instance.PrefKey + key, val);
    }
	
	public static void SetOverallScore (int val)
	{
		// Keyed by PlayerKey without a chapter, so there is one value per player, mode and game
		// count, and it is not logged for clearing.
		PlayerPrefs.SetInt(PlayerKey + "_overallscore", val);
	}
	
	public static int GetOverallScore (int val)
	{
		return PlayerPrefs.GetInt(PlayerKey + "_overallscore", val);
	}
	
	public void SaveKeyForPlayer(string key)
	{
		// Only time mode logs keys. The count defaults to -1 so the first key goes into slot 0 and
		// the second into slot 1. A key written twice is logged twice.
		if(cachedPlayMode == PlayMode.TimeMode)
		{
			int numActiveKeys = PlayerPrefs.GetInt(PlayerKey + NumActiveKeysStr,-1);
			numActiveKeys++;
			PlayerPrefs.SetInt(PlayerKey + NumActiveKeysStr,numActiveKeys);
			
			PlayerPrefs.SetString(PlayerKey + ActiveKeysStr + numActiveKeys.ToString(),key);
		}
	}

	public static void SetChapterComplete()
	{
		// Uses the instance's ChapterName, while the getters take the chapter name as an argument
		// so results for other chapters can be read.
		PlayerPrefs.SetInt(PlayerKey + instance.ChapterName + "_complete",1);
	}
	
	public static int GetChapterComplete(string strChName, int val)
	{
		return PlayerPrefs.GetInt(PlayerKey + strChName + "_complete", val);
	}

	public static void SetChapterRanking(int val)
	{
		PlayerPrefs.SetInt(PlayerKey + instance.ChapterName + "_ranking",val);
	}
	
	public static int GetChapterRanking(string strChName, int val)
	{
		return PlayerPrefs.GetInt(PlayerKey + strChName + "_ranking", val);
	}
	public void ClearPlayerKeys()
	{
		// The loop includes numActiveKeys because slots run from 0 up to the count. After a clear
		// the count is 0, so the next key goes into slot 1, and slot 0 reads empty and is skipped.
		int numActiveKeys = PlayerPrefs.GetInt(PlayerKey + NumActiveKeysStr,0);
		for(int keysIdx = 0; keysIdx<=numActiveKeys;++keysIdx)
		{
			string tempKey = PlayerPrefs.GetString(PlayerKey + ActiveKeysStr + keysIdx.ToString());
			if(tempKey.Length > 0)
			{
				PlayerPrefs.DeleteKey(tempKey);
			}
			PlayerPrefs.DeleteKey(PlayerKey + ActiveKeysStr + keysIdx.ToString());
		}
		
		PlayerPrefs.SetInt(PlayerKey + NumActiveKeysStr,0);
	}
	
	/// <summary>
	/// Defaults to 1, so a new GUID or mode starts at game count 1.
	/// </summary>
	private int GetPlayerGameCountFromPref() { return PlayerPrefs.GetInt(CurrentPlayerGUID + PlayerModePrefix + "beat_count", 1); }
	public int PlayerGameCount { get {
            CheckReadPlayerList();
        return gameCount;
        } set {
        // Writes to the same key that GetPlayerGameCountFromPref reads. The new count also changes
        // PlayerKey, so GUID "abc" in hard mode moves from "abchard1" to "abchard2".
        PlayerPrefs.SetInt(instance.PlayerGUID + instance.PlayerModePrefix + "beat_count", value);
            gameCount= value;
        } }

    public static string PlayerKey { get {
            instance.CheckReadPlayerList();
            // For GUID "abc" in timed mode with count 1 this gives "abctimed1"; normal mode adds
            // no mode prefix.
            return instance.PlayerGUID + instance.PlayerModePrefix + instance.PlayerGameCount.ToString(); } }
    string PrefKey { get {
            CheckReadPlayerList();
        // For GUID "abc", chapter "Ch1", hard mode, no replay and count 1 this gives
        // "abcCh1hard1".
        return PlayerGUID +
            ChapterName +
			PlayerModePrefix +
			PlayerReplayPrefix +
            PlayerGameCount.ToString();
        } }

    /// <summary>
    /// Slot names are these strings appended to PlayerKey, with the slot number following
    /// ActiveKeysStr.
    /// </summary>
    private const string ActiveKeysStr = "active_keys";
    private const string NumActiveKeysStr = "num_active_keys";
    
	/// <summary>
	/// When set, the chapter name is stored as the player's current chapter at load.
	/// </summary>
	public bool SaveChapterOnLoad = false;
	public string ChapterName = string.Empty;

    private List<PlayerData> Players = new List<PlayerData>();
    private bool bReadPlayerList = false;

	public PlayMode cachedPlayMode;

    public string CurrentPlayerName = "_Default";
    /// <summary>
    /// Loaded from PlayerPrefs, or "_Default" when nothing is stored.
    /// </summary>
    public string CurrentPlayerGUID;
	private int gameCount = 1;
	
	public string PlayerModePrefix = string.Empty;
	/// <summary>
	/// Empty until the chapter is replayed, then a number held as text.
	/// </summary>
	public string PlayerReplayPrefix = string.Empty;
}


/// <summary>
/// One entry of the player list; its name and GUID are saved in separate arrays at the same index.
/// </summary>
public class PlayerData
{
    public string playerName = string.Empty;
    public string playerGUID = string.Empty;
    public PlayerData(string _playerName, string _playerGuid)
    {
        playerGUID = _playerGuid;
        playerName = _playerName;
    }
}
