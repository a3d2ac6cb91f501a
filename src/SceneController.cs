/*
 * Runs the level flow for a chapter scene. Awake adapts fonts and camera sizes to the device and
 * screen shape, reads the starting level index, and starts an asynchronous additive load of the
 * inventory scene. Update waits until no load is in progress, then additively loads
 * levels[currentLevel] and, once loading has settled, runs the first fade-in.
 * Previous/Next/GoToLevel record a target in txToIndex and show the fader.
 * SceneController_FadeInCompletion swaps the level's root object for the target scene, and
 * SceneController_FadeOutCompletion saves progress and reopens the m_bFadeComplete gate that
 * NextLevel and PreviousLevel wait on.
 */
using UnityEngine;

/// <summary>
/// This controller changes levels
/// </summary>
/// 

public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Cached result of the scene search in instance, filled on first access.
    /// </summary>
    private static SceneController s_Instance = null;
    public TextAsset iPhone4Font;
    public Material iPhone4FontMat;
    /// <summary>
    /// Cleared when NextLevel, PreviousLevel or GoToLevel start a transition, and set again only in
    /// SceneController_FadeOutCompletion; while it is false, NextLevel and PreviousLevel return at
    /// once.
    /// </summary>
    private bool m_bFadeComplete = true;

    public Camera GameCamera;

    public Camera UICamera;

    public float iPadOrthoSize = 384f;

    public AudioSource sfxAudioSource;
    public AudioSource envAudioSource;

    /// <summary>
    /// Each entry is used both as a scene name for LoadLevelAdditive and as a root object name for
    /// GetCurrentLevel, so the two must match.
    /// </summary>
    public string[] levels;
    public int currentLevel;

    public ShowHide MapBar;
    public ShowHide ChapterLogo;

    /// <summary>
    /// PlayerPrefs key of a flag that Awake sets to 1 the first time it runs.
    /// </summary>
    public string CHPlayedOnce;
    
    public bool Multiplayer;

    /// <summary>
    /// Index the pending transition moves to; SceneController_FadeInCompletion compares it with
    /// currentLevel.
    /// </summary>
    private int txToIndex;
    /// <summary>
    /// Seconds without a glint before Update calls ShowGlint.
    /// </summary>
    private float glintInterval = 60f;

    private float glintLast;
    /// <summary>
    /// Set after the inventory load starts; Update loads the level scene once loading has finished,
    /// then clears it.
    /// </summary>
    private bool m_bLoadingInventory;

    /// <summary>
    /// True until Update has run the first fade-in, which happens once after each Awake.
    /// </summary>
    private bool bFirstLaunch;
    private float startTime;

    /// <summary>
    /// Lazily looks up the single SceneController in the scene; a failed search logs only in the
    /// editor and returns null, and the search repeats on the next access.
    /// </summary>
    public static SceneController instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(SceneController)) as SceneController;
                if (s_Instance == null && Application.isEditor)
                {
                    Debug.LogError("Could not locate a SceneController object. You have to have exactly one UIManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    public GameObject GetCurrentLevel()
    {
        // The leading slash restricts GameObject.Find to root objects, so the level object must
        // sit at the top of the hierarchy; this returns null while that object does not exist.
        return GameObject.Find( "/" + levels[currentLevel] );
    }

    public string GetCurrentLevelName()
    {
        return levels[ currentLevel ];
    }

    public string GetSelectedLevelName(int currentLevelInt)
    {
        // There is no bounds check, so an index outside levels throws IndexOutOfRangeException.
        return levels[currentLevelInt];
    }

    void Awake()
    {
        GetComponent<ShowHide>().Show(false, true);

        // The flag only records the first run; bFirstLaunch below is set on every Awake
        // regardless.
        int playedOnce = PlayerPrefs.GetInt(CHPlayedOnce, 0);
        if (playedOnce == 0)
        {
            PlayerPrefs.SetInt(CHPlayedOnce, 1);
        }
        bFirstLaunch = true;

        iPhoneGeneration generation = Utils.Device();
        // The font swap also runs on an unrecognised device, but only if a fallback font was
        // assigned.
        if (generation == iPhoneGeneration.iPhone4	||
            generation == iPhoneGeneration.iPodTouch4Gen ||
            generation == iPhoneGeneration.iPad1Gen ||
            (generation == iPhoneGeneration.Unknown && iPhone4Font != null))
        {
            SpriteText spriteText = this.gameObject.GetComponent< SpriteText >();
            if( spriteText != null )
            {
                spriteText.SetFont(iPhone4Font, iPhone4FontMat);
            }
        }

        // iPad sizes are applied first and the aspect-ratio checks below may overwrite them; for
        // example, 1024 by 768 gives 1.333, which matches neither range and keeps iPadOrthoSize.
        if( generation == iPhoneGeneration.iPad1Gen ||
            generation == iPhoneGeneration.iPad2Gen )
        {
            Vector3 campos = GameCamera.transform.position;
            campos.y = 1.0f;
            GameCamera.transform.position = campos;
            GameCamera.orthographicSize = iPadOrthoSize;
            UICamera.orthographicSize = iPadOrthoSize;
            CameraControls camControls = GameCamera.GetComponent< CameraControls >();
            if( camControls != null )
            {
                camControls.CamMaxOrtho = iPadOrthoSize;
            }
        }
        
        // Cast to float so integer division does not truncate the ratio; 1280 by 768 gives about
        // 1.667 and takes the first branch, 2160 by 1170 gives about 1.846 and takes the second,
        // and ratios from 1.7 to 1.8 change nothing.
        float ASPECT_RATIO = Screen.width / (float)Screen.height;
        Debug.Log(Screen.width + " " + Screen.height + " is th current screen size");
        Debug.Log("Camera aspect ratio is " + ASPECT_RATIO);

        if(ASPECT_RATIO > 1.6f && ASPECT_RATIO < 1.7f)
        {
            GameCamera.orthographicSize = 255f;
            UICamera.orthographicSize = 355f;
            // CamMaxOrtho is kept equal to the new game camera size.
            GameCamera.GetComponent< CameraControls >().CamMaxOrtho = 255f;
        }

        if(ASPECT_RATIO > 1.8f && ASPECT_RATIO < 1.9f)
        {
            GameCamera.orthographicSize = 247f;
            UICamera.orthographicSize = 326f;
            Vector3 campos = UICamera.transform.position;
            campos.y = 60f;
            UICamera.transform.position = campos;
            GameCamera.GetComponent< CameraControls >().CamMaxOrtho = 247f;
        }
        Debug.Log(GameCamera.orthographicSize);
        Debug.Log(UICamera.orthographicSize);
        
        /////MULTIPLAYER?/////
        if (Multiplayer)
        {
            // If the stored name matches no entry, currentLevel keeps its inspector value;
            // otherwise the matched index goes through ReadLevel.
            string gPlayerLevel = PlayerPrefs.GetString("MPLevel", string.Empty);
            for (int i = 0; i < levels.Length; i++)
            {
                if (gPlayerLevel == levels[i])
                {
                    currentLevel = GameSave.instance.ReadLevel(i);
                    break;
                }
            }
        }
        else
        {
            currentLevel = GameSave.instance.ReadLevel( currentLevel );
        }

        if( Multiplayer )
        {
            // The additive load keeps this scene; Update finishes the sequence once
            // Application.isLoadingLevel turns false.
            Application.LoadLevelAdditiveAsync("MPInv");
        }
        else
        {
            Application.LoadLevelAdditiveAsync("Inventory");
        }

        m_bLoadingInventory = true;
    }

    public void ShowHint()
    {
        // GetCurrentLevel runs a search on each call; this first call only guards against a
        // missing level object.
        if( GetCurrentLevel() != null )
        {
            LevelHints levelHints = GetCurrentLevel().GetComponent<LevelHints>();

            if (levelHints)
                levelHints.ShowHint();
        }
    }

    public void ShowGlint()
    {
        if( GetCurrentLevel() != null )
        {
            LevelHints levelHints = GetCurrentLevel().GetComponent<LevelHints>();

            // glintLast moves only when a LevelHints exists, so without one Update calls ShowGlint
            // again on every frame after the interval.
            if( levelHints )
            {
                levelHints.ShowGlint();
                glintLast = Time.time;
            }
        }
    }

    /// <summary>
    /// Goes through instance, so it triggers the scene search if nothing is cached yet.
    /// </summary>
    public static int LevelIndex { get { return instance.currentLevel; } }

    void Start()
    {
        startTime = Time.time;
        // Seeds Unity's Random from the elapsed time in milliseconds at Start.
        Random.seed = (int)(Time.time * 1000);
        glintLast = Time.time;
    }


    void Update()
    {
        if (Time.time > glintLast + glintInterval)
        {
            ShowGlint();
        }


        // If the next level is ready, start loading it
        if (m_bLoadingInventory && !Application.isLoadingLevel)
        {
            // Load next level additively (without removing the Inventory - level 0)
            Application.LoadLevelAdditive(levels[currentLevel]);

            // Don't run this again
            m_bLoadingInventory = false;

            // The progress dialog is dismissed once the level load has been issued.
            EtceteraAndroid.hideProgressDialog();

        }

        // If the current level is finished loading, and we don't need to load the next one
        if (!Application.isLoadingLevel && bFirstLaunch)
        {
            //Fade in next level
            txToIndex = currentLevel;

            // txToIndex equals currentLevel here, so this call skips the swap and only hides the
            // fader; the 0.5 s duration set next applies to later fades.
            SceneController_FadeInCompletion();
            GetComponent<GroupFader>().Duration = 0.5f;

            bFirstLaunch = false;
        }

        // Hides the chapter logo 4 s after Start; the Visible check keeps this from repeating.
        if( Time.time >= startTime + 4f && ChapterLogo.Visible )
        {
            ChapterLogo.Hide(true, true);
        }


        

    }

    public void PreviousLevel()
    {
        if( !m_bFadeComplete )
            return;

        // At index 0 nothing happens, so there is no wrap-around.
        if (currentLevel != 0)
        {
            m_bFadeComplete = false;
            //Fade to black, when finished go to last level
            txToIndex = currentLevel - 1;
            GetComponent<ShowHide>().Show(true, true);
        }
    }

    /// <summary>
    /// Quickly go to a level!
    /// </summary>
    public void GoToLevel(int levelNum)
    {
        // Unlike NextLevel and PreviousLevel, this does not wait on m_bFadeComplete; it rejects
        // only the current index and indices at or past levels.Length.
        if (levelNum != currentLevel && levelNum < levels.Length)
        {
            m_bFadeComplete = false;
            txToIndex = levelNum;
            //Fade to black, when finished go to next level
            GetComponent<ShowHide>().Show(true, true);
        }
    }

    public void NextLevel()
    {
        if( !m_bFadeComplete )
            return;

        // From the last index this does nothing.
        if (currentLevel + 1 < levels.Length)
        {
            m_bFadeComplete = false;
            txToIndex = currentLevel + 1;
            //Fade to black, when finished go to next level
            GetComponent<ShowHide>().Show(true, true);

        }
    }



    public void SceneController_FadeInCompletion()
    {
        // Example: at level 2, NextLevel sets txToIndex to 3; here the root object named levels[2]
        // is destroyed, levels[3] is loaded additively, and currentLevel becomes 3.
        if (txToIndex != currentLevel)
        {
            // The lookup must run before currentLevel is reassigned below, or it would find the
            // target level instead.
            GameObject currentLevelObject = GetCurrentLevel();
            string loadToLevelName = levels[txToIndex];
            Destroy(currentLevelObject);
            Application.LoadLevelAdditive(loadToLevelName);
        }

        currentLevel = txToIndex;
        GetComponent<ShowHide>().Hide(true, true);
    }

    /// <summary>
    /// Fade-out handler: saves the level (single-player only) and lets the next transition start.
    /// </summary>
    public void SceneController_FadeOutCompletion()
    {
        if (!Multiplayer)
        {
            if (GameSave.instance != null)
                GameSave.instance.WriteLevel(currentLevel);
        }

        m_bFadeComplete = true;
    }

    void OnApplicationPause(bool pause)
    {
        // Unity passes true on pause and false on resume; the dialog is hidden on pause and the
        // log line runs on resume.
        if (!pause)
        {
            Debug.Log("We're pausing");
        }
        else
        {
            EtceteraAndroid.hideProgressDialog();
        }
    }
}
