/*
 * Drives the multiplayer setup screen. Level buttons report their chapter and level here, timer
 * buttons set LevelDuration and move an arrow, and LoadMPLevel stores the choice in PlayerPrefs
 * and opens the chapter scene.
 */
using UnityEngine;

public class MultiplayerController : MonoBehaviour {

	public MenuButton[] MPButtons;
	public string ActiveChapter;
	public string ActiveLevel;
	public int LevelDuration;
	public GameObject CurrentLevel;
	public ShowHide OverTapPenalty;
	public MultiplayerTimerButton[] TimerSlots;
	public GameObject TimerArrow;
	public HotSpot PlayButton;
	public HotSpot QuitButton;
	
	private string LevelName;
	
	public ActionOnHelper ActionsOnClick;
	// Use this for initialization
	void Start () {
		for (int i=0; i<MPButtons.Length; i++)
		{
			// The click is routed by method name, so ReturnMPInfo must keep that name.
			MPButtons[i].ActionOnClick.reflectTo = MPButtons[i].GetComponent<MonoBehaviour>();
			MPButtons[i].ActionOnClick.methodName = "ReturnMPInfo";
			MPButtons[i].GetComponent<MultiplayerButton>().MPController = GetComponent<MultiplayerController>();
		}
	}
	
	public void SetTimer(int buttonIdx, int timerVal)
	{
		LevelDuration = timerVal;
		iTween.MoveTo(TimerArrow,TimerSlots[buttonIdx].transform.position,1.0f);
	}
	
	private void LoadMPLevel()
	{
		// SceneController.Awake reads MPLevel back to pick its starting level.
		PlayerPrefs.SetString("MPLevel", ActiveLevel);
		PlayerPrefs.SetInt("MPTimer",LevelDuration);
		
		GameSave.SetChapterString("MPLevel", ActiveLevel);
		Application.LoadLevel(ActiveChapter);
	}
	
	public void QuitMPScreen()
	{			
      
	}
		
	
}
