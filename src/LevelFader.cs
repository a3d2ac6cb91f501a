/*
 * Keeps one of the levels objects visible and moves between them behind a fade screen.
 * PreviousLevel, NextLevel and GoToLevel set txToIndex and show the fader.
 * LevelFader_FadeInCompletion hides the old level, shows the new one and hides the fader again.
 * LevelFader_FadeOutCompletion saves the level and re-enables navigation through m_bFadeComplete,
 * which blocks new moves while a fade is in progress. It also shows a hint glint once the interval
 * has passed.
 */
using UnityEngine;

public class LevelFader : MonoBehaviour 
{
	public GameObject[] levels;
	public int currentLevel;
	private int txToIndex;
	private bool m_bFadeComplete = true;
	
	//1 minute between glints
	private float glintLast;
	/// <summary>
	/// In seconds.
	/// </summary>
	private float glintInterval = (60);

	private static LevelFader s_Instance = null;
	
	public static LevelFader instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (LevelFader)) as LevelFader;
				if (s_Instance == null && Application.isEditor)
					Debug.LogError("Could not locate a LevelFader object. You have to have exactly one LevelFader in the scene.");
			}					
			return s_Instance;
		}
	}
	
	
	
	public void ShowHint()
	{
		if(GetCurrentLevel() != null)
		{
			LevelHints hints = GetCurrentLevel().GetComponent<LevelHints>();
			if(hints)
			{
				hints.ShowHint();
			}
		}
	}
	
	public void ShowGlint()
	{
		if(GetCurrentLevel() != null)
		{
			LevelHints hints = GetCurrentLevel().GetComponent<LevelHints>();
			if(hints)
			{				
				hints.ShowGlint();
				// The timer is reset only when the level has LevelHints. Without them, Update
				// calls ShowGlint again every frame once the interval has passed.
				glintLast = Time.time;
			}
		}
	}
	
	/// <summary>
	/// currentLevel is not bounds-checked here.
	/// </summary>
	public static GameObject GetCurrentLevel()
	{
		LevelFader l = LevelFader.instance;
		// the current level the index into an array so the actual object is 
		// whatever has the index
		return l.levels[ l.currentLevel];
	}
	
	public static int LevelIndex{   get{ return LevelFader.instance.currentLevel ; } }
	
	// Use this for initialization
	void Start () 
	{
		// Seeds Random from the milliseconds since startup.
		Random.seed = (int)(Time.time * 1000);
		if (GameSave.instance != null)
		{	
			currentLevel = GameSave.instance.ReadLevel(currentLevel);
		}
		
		// Both branches set txToIndex equal to currentLevel and run the fade-in completion
		// directly. The completion therefore hides no other level, only shows the restored one.
		// Navigation stays blocked until LevelFader_FadeOutCompletion runs.
		if(currentLevel == 0)
		{
			txToIndex = currentLevel;
			m_bFadeComplete = false;
			
			GetComponent<ShowHide>().Show(false, true);
			
			LevelFader_FadeInCompletion();
		}
		else
		{
			GetComponent<ShowHide>().Show(false, true);
			// Any level other than 0 also hides level 0.
			levels[0].GetComponent<ShowHide>().Hide(false, true);	
			txToIndex = currentLevel;
			m_bFadeComplete = false;
			GetComponent<ShowHide>().Show(false, true);
			LevelFader_FadeInCompletion();
		}
		glintLast = Time.time;
	}
	
	void Update()
	{
		if(Time.time > glintLast + glintInterval)
		{
			ShowGlint();
		}
	}

	public void PreviousLevel()
	{
		if(!m_bFadeComplete)
			return;
		
		if(currentLevel != 0)
		{
			
			m_bFadeComplete = false;
			txToIndex = currentLevel - 1;
			GetComponent<ShowHide>().Show(true, true);
		}
	}
	
	public void GoToLevel(int levelNum)
	{
		if(!m_bFadeComplete)
			return;

		if(levelNum != currentLevel && levelNum < levels.Length)
		{
			m_bFadeComplete = false;
			txToIndex = levelNum;
			GetComponent<ShowHide>().Show(true, true);
		}
	}
	public void NextLevel()
	{
		if(!m_bFadeComplete)
			return;

		if(currentLevel + 1 < levels.Length)
		{
			m_bFadeComplete = false;
			txToIndex = currentLevel + 1;
			GetComponent<ShowHide>().Show(true, true);
		}
	}
	
	//Callback from FadeScreen
	public void LevelFader_FadeInCompletion()
	{
		//another level is shown, hide it
		if(txToIndex != currentLevel)
		{
			levels[currentLevel].GetComponent<ShowHide>().Hide(false, true);
		}
		currentLevel = txToIndex;
		levels[currentLevel].GetComponent<ShowHide>().Show(false, true);
		GetComponent<ShowHide>().Hide(true, true);
	}
	
	//Callback from FadeScreen
	public void LevelFader_FadeOutCompletion()
	{
		if (GameSave.instance != null)
		{	
			GameSave.instance.WriteLevel(currentLevel);
		}	
		m_bFadeComplete = true;
	}
}
