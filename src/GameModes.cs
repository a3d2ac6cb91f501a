using UnityEngine;

public class GameModes : MonoBehaviour {
	
	/// <summary>
	/// Total seconds allowed for the level in timed mode; TimeRemaining counts down from this
	/// value.
	/// </summary>
	public int  LevelDuration;
	public ShowHide TimeModeFail;
	public ShowHide MainMenu;
	public ShowHide Photos;
	public ShowHide Hint;
	public SpriteText Timer;
	public int LoadedLevel;
	private int LevelStartTime;
	private bool isTimedOn = false;
	private bool isHardOn = false;
	public bool hintsUsed;
	public bool tutorialUsed;
	public string checkForRewards;
	
	//For changing time in timed mode.
	public int addToTime;
	public int subFromTime;
	public ShowHide changeTimeButtons;
	
	public int flashCount;
	
	
	/// <summary>
	/// Runs once per scene load. The level index and start time are captured last, so the countdown
	/// starts after any setup done here.
	/// </summary>
	void  Start()
	{	if(checkForRewards != "empty"){
			// The string is sent as a method name on this object. Leaving it at "empty" skips the
			// message.
			gameObject.SendMessage (checkForRewards);
		}
		if(GameSave.GamePlayMode == PlayMode.TimeMode)
		{
			if(Timer != null)
			{
				Timer.Text = PrintTimer();
				//The timer object is not visible in the initial scene for some goofy reason. This was an easy fix.
				Timer.gameObject.GetComponent<ShowHide>().Show(true,true);
			}
			//For changing time in timed mode.
			if(PlayerPrefs.GetInt("cheats_on") == 1 && changeTimeButtons != null){
				changeTimeButtons.Show(true,true);
			}
			
			isTimedOn = true;
		}
		if(GameSave.GamePlayMode == PlayMode.HardMode)
		{
			// Hard mode hides the photo and hint UI at start, and Update has no hard-mode work.
			isHardOn = true;
			if(Photos != null)
			{
				Photos.Hide(true, true);
			}
			
			if(Hint != null)
			{
				Hint.Hide(true, true);
			}
			
		}
		LoadedLevel = Application.loadedLevel;
		LevelStartTime = (int) Time.time;
    }
	
	
	// builds a string for the timer. All the nasty manipulation is in here.
	string PrintTimer()
	{
		string tempSec;
		string tempMin;
		// Worked example: 125 seconds left gives Minutes 2 and Seconds 5, so the text reads
		// "2:05".
		tempMin = (Minutes()).ToString();
		tempMin += ":";
		tempSec = (Seconds()).ToString();
		if(Seconds() < 10)
		{
			tempMin += "0";  //make sure that we always print two digits for the seconds.
			tempMin += tempSec;
		}
		else
		{
			tempMin += tempSec;
		}
		return tempMin;
	}
	
	
	
	void Update()
	{
		
		if(isTimedOn)
		{
			if(!Paused)
			{
				if(Timer != null)
				{
					Timer.Text = PrintTimer();
				}
				
				// Under 60 seconds the timer turns red and starts a fade loop. The loop only
				// restarts while flashCount is not 3, so it flashes a limited number of times.
				if(Timer != null && (TimeRemaining() <= 60))
				{
					if(!Timer.gameObject.GetComponent<GroupFader>().bFadeLoop && (flashCount != 3))
					{
						Timer.gameObject.renderer.material.SetColor("_Color",Color.red);
						Timer.gameObject.GetComponent<GroupFader>().bFadeLoop = true;
						Timer.gameObject.GetComponent<GroupFader>().FadeOut();
					}	
				}
				
				// Once flashCount reaches 3 the loop stops and the timer is shown solid again.
				// addFlashCount must be called from outside to advance it.
				if(Timer != null && Timer.gameObject.GetComponent<GroupFader>().bFadeLoop && (flashCount == 3))
				{
					Timer.gameObject.GetComponent<GroupFader>().bFadeLoop = false;
					Timer.gameObject.GetComponent<ShowHide>().Show(true,true);
				}
				
				// Under 15 seconds the fade loop restarts no matter what flashCount is.
				if(Timer != null && (TimeRemaining() <= 15))
				{
					if(!Timer.gameObject.GetComponent<GroupFader>().bFadeLoop)
					{
						Timer.gameObject.GetComponent<GroupFader>().bFadeLoop = true;
						Timer.gameObject.GetComponent<GroupFader>().FadeOut();
					}
				}
					
				// This keeps running every frame while the time is at or below 0, so the fail
				// panel's Show is called again each frame until something pauses or leaves.
				if(Timer != null && (TimeRemaining() <= 0))
				{
					Timer.Text = string.Empty;
					TimeModeFail.Show(true,true);
				}
			}
		}
		if(isHardOn)
		{
		}

	}
	public void addFlashCount()
	{
		flashCount += 1;
	}
	
	//need to reset player keys in case we used a key making the level get harder.
	public void reloadLevel()
	{
		GameSave.instance.ClearPlayerKeys();
		Application.LoadLevel(LoadedLevel);
	}
	
	
	// this works because it is integer so we drop decimal.
	public int Minutes()
	{
		return TimeRemaining() / 60;
	}
	public int Seconds()
	{
		return TimeRemaining() % 60;
	}
	/// <summary>
	/// Remaining seconds = LevelDuration - (now - start - time spent paused). Example: a duration
	/// of 300, now 200, start 50 and 30 seconds paused gives 300 - 120 = 180. Every step uses whole
	/// seconds, so fractions are dropped.
	/// </summary>
	public int TimeRemaining()
	{
		int now, elapsed;
		now = (int) Time.time;
		elapsed = now - (LevelStartTime + pauseTime);
		int retVal = LevelDuration - elapsed;
		
		//This is used to add or subtract time in timed mode. Handy helper for the Testing phase. addToTime and subFromTime are public; switch in inspector for objects host.
		//Not, that this way you can only add or take away when you are watching the clock and not in an animation/loop (like in Hints/shortcuts.
		if(addToTime != 0){
			return retVal + addToTime;
		} else if(subFromTime != 0) {
			return retVal - subFromTime;
		} 
		
		return retVal;
	}
	
	/// <summary>
	/// Each add clears any pending subtract, and each subtract clears any pending add, so only one
	/// direction is active at a time.
	/// </summary>
	public void addTimeSmall()
	{
		subFromTime = 0;
		addToTime += 10;
	}
	
	public void removeTimeSmall()
	{
		addToTime = 0;
		subFromTime += 10;
	}
	
	public void addTime()
	{
		subFromTime = 0;
		addToTime += 60;
	}
	
	public void removeTime()
	{
		addToTime = 0;
		subFromTime += 60;
	}
	
	private bool bPaused = false;
	private int pauseTime = 0;
	private int pauseStartTime;
	public bool Paused
	{
		get {return bPaused;}
		// Only a real change of state counts. Setting true twice keeps the first start time, and
		// setting false while not paused adds nothing.
		set
		{
			bool bNewPaued = value;
			if(bNewPaued && !bPaused)
			{
				pauseStartTime = (int) Time.time;
				bPaused = true;
			}
			else if(!bNewPaued && bPaused)
			{
				// Paused time builds up across pauses and is removed from the elapsed time in
				// TimeRemaining.
				pauseTime += (int) Time.time - pauseStartTime;
				bPaused = false;
			}
		}
	}
	public void PauseTimer()
	{			
		// Expects an object named "InventoryController" in the scene; without it this throws. It
		// also toggles the inventory before pausing.
		GameObject controller = GameObject.Find("InventoryController");
		InventoryController inv = controller.GetComponent<InventoryController>();
		inv.ShowHideInventory();
		Paused = true;
	}
	
	
	public void RatingPauseTimer()
	{
		Paused = true;
	}
	public void UnpauseTimer()
	{
		Paused = false;
	}
	
	public void globalAchievements() {
	}
}
