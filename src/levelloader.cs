/*
 * Holds menu handlers that unload unused assets and replace the current scene with a chapter,
 * cutscene or title scene by name. It also has a hard-mode toggle that is kept in step with the
 * HardCheck indicator.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour
{ 
    /// <summary>
    /// Check mark shown while hard mode is selected; hardCheatClick reads its Visible flag as the
    /// current mode.
    /// </summary>
    public ShowHide HardCheck;
    public SpriteTextlLocalized LoaderText;

	// Use this for initialization
	public void Start () {
        // Overrides any LoaderText assigned in the inspector only when an object named
        // Strings_Loader exists.
        GameObject loaderText = GameObject.Find("Strings_Loader");
        if (loaderText != null)
        {
            LoaderText = loaderText.GetComponent<SpriteTextlLocalized>();
        }
	}
	
    /// <summary>
    /// Returns to normal play and hides the check mark; a missing HardCheck is tolerated.
    /// </summary>
    public void resetGameMode()
    {
        GameSave.GamePlayMode = PlayMode.Normal;

        if (HardCheck != null)
        {
            HardCheck.Hide(true, true);
        }
    }

    public void checkLoadType()
    {
    }
    
    public void loadChapter01()
    {
        // Frees assets that are no longer referenced before the next scene is loaded.
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("Chapter_01");
    }
    
    public void loadChapter02()
    {
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("Chapter_02");
    }
    
    public void loadChapter03()
    {
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("Chapter_03");
    }
    
    public void loadChapter04()
    {
        // This handler loads without calling Resources.UnloadUnusedAssets first.
        Application.LoadLevel("Chapter_04");
    }
    
    public void loadChapter05()
    {
        Resources.UnloadUnusedAssets();
        // Chapters 05 to 07 and the cutscenes use lower-case scene names, unlike chapters 01 to
        // 04.
        Application.LoadLevel("chapter_05");
    }
    
    public void loadChapter06()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_06");
    }
    
    
    public void loadChapter07()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_07");
    }
    
    public void loadCineChapter01()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_01_cs");
    }

    public void loadCineChapter02()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_02_cs");
    }
    
    public void loadCineChapter02a()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_02a_cs");
    }

    public void loadCineChapter03()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_03_cs");
    }
    
    public void loadCineChapter04()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_04_cs");
    }

    public void loadCineChapter05()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_05_cs");
       
    }
    
    public void loadCineChapter06()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_06_cs");
    }

    public void loadCineChapter06b()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_06b_cs");
    }

    public void loadCineChapter07()
    {
        Resources.UnloadUnusedAssets();
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_07_cs");
    }
    
    /// <summary>
    /// This handler also skips the asset unload.
    /// </summary>
    public void loadCineChapter07b()
    {      
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_07b_cs");
    }
    
    public void loadCineChapter07c()
    {      
        // Records that the game has been finished before the final cutscene loads.
        PlayerPrefs.SetInt("BeatGame", 1);
        if (Utils.IsGerman())
        {
        }
        else if (Utils.IsFrench())
        {
        }
        Application.LoadLevel("chapter_07c_cs");
        // Runs after LoadLevel is requested, the reverse of the order in the other handlers.
        Resources.UnloadUnusedAssets();
    }
    
    public void loadTitle()
    {
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("title");
    }
    
    /// <summary>
    /// HardCheck's visibility is the toggle state, with visible meaning hard mode; the two branches
    /// cover every case, so each click flips both the indicator and GamePlayMode.
    /// </summary>
    void hardCheatClick()
    {
        if (HardCheck.Visible)
        {
            HardCheck.Hide(true, true);
            GameSave.GamePlayMode = PlayMode.Normal;
        }
        else if (!HardCheck.Visible)
        {
            HardCheck.Show(true, true);
            GameSave.GamePlayMode = PlayMode.HardMode;
        }
    }
}
