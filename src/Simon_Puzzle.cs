/*
 * Runs a four-round memory game. Pressing button 10 builds a random pattern of 3, 4, 5 or 6
 * entries depending on rounds solved, and Update replays it by fading in a bright copy of each
 * button in turn while ProtectScreen is shown. Other presses are matched against the pattern: a
 * full match reveals more cracks, a miss flashes every button and drops the pattern, and the
 * fourth solved round wins.
 */
using UnityEngine;


public class Simon_Puzzle : MiniGame {
	
	public ActionOnHelper ActionOnWin;
	
	public GameObject[] Buttons;
	public GameObject[] ButtonsBright;
	public GameObject[] ButtonsBrightShowAll;
	
	public ShowHide[] Cracks;
	public GameObject BrightHiddenLocation;
	
	/// <summary>
	/// Pattern is null whenever no round is active; CurrentWorkingIndex tracks the replay and
	/// TimesClickedRightButton tracks the player's progress.
	/// </summary>
	private int[] Pattern;
	private int TimesPatternSolved = 0;
	private int TimesClickedRightButton;
	private int CurrentWorkingIndex = 0;
	
	private bool IsSomethingFading = false;
	private bool IsitCycling = false;
	private bool PuzzleSolved = false;
	
	public ShowHide ProtectScreen;
	
	// Use this for initialization
	void Start () 
	{
		MiniGame_Initialize( this.gameObject );
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Only one entry shows at a time: IsSomethingFading stays set until FadeOut clears it and
		// advances CurrentWorkingIndex.
		if( IsitCycling && !IsSomethingFading)
		{
			IsSomethingFading = true;
			if( CurrentWorkingIndex < Pattern.Length )
			{
				int Pat = Pattern[CurrentWorkingIndex];
				ButtonsBright[Pat].transform.position = Buttons[Pat].transform.position;
				GroupFader TheFader = ButtonsBright[Pat].GetComponent<GroupFader>();
				TheFader.FadeIn();
				
			}
			else
			{
				// After the last entry, replay ends and ProtectScreen is hidden.
				IsSomethingFading = false;
				IsitCycling = false;
				DoProtectScreen( false );
			}
			
		}
		
	}
	
	void DoProtectScreen( bool DoProtect )
	{
		if ( DoProtect )
			ProtectScreen.Show( true, true );
		else
			ProtectScreen.Hide(true, true);
	}
	
	public void CheckWin()
	{
		MiniGame_Win();
		ActionOnWin.RunAction( gameObject, null );
	}
	
	public void ProcessClick( int ButtonIndex )
	{
		// Button 10 starts a new round even mid-round, discarding progress; after four solved
		// rounds no case matches and it does nothing.
		if( ButtonIndex == 10 )
		{ 
			switch( TimesPatternSolved )
			{
			case 0:
				CreatePattern( 3 );
			break;
				
			case 1:
				CreatePattern( 4 );
			break;
				
			case 2:
				CreatePattern( 5 );
			break;
				
			case 3:
				CreatePattern( 6 );
			break;
			}
	
		}
		else
		{
			CheckSolution( ButtonIndex );
		}
		
	}
	
	void CheckSolution(int ButtonIndex)
	{
		
		
		
		 // With no pattern (not started, solved, or after a failure), presses are ignored until
		 // button 10 is pressed again.
		 if( Pattern != null )
		{
			if( ButtonIndex == Pattern[TimesClickedRightButton ] )
			{
				TimesClickedRightButton++;
			}
			else
			{
				TimesClickedRightButton = 0;
				Pattern = null;
				ShowAllWhenFail();
			}
		}
		
		// Pattern.Length correct clicks solve the round; its pattern is dropped.
		if( Pattern != null && TimesClickedRightButton == Pattern.Length )
		{
			TimesPatternSolved++;
			ShowCracks();
			Pattern = null;
		}
		
		// This check runs on every press other than 10, so once four rounds are solved each
		// further press calls CheckWin again.
		if(TimesPatternSolved >= 4)
		{
			PuzzleSolved = true;
			CheckWin();
		}
	}
	
	void ShowCracks()
	{
		// Each round reveals more cracks: round 1 shows cracks 0 to 3 and rounds 2 to 4 add two
		// each, so Cracks needs ten entries.
		switch( TimesPatternSolved )
		{
			case 1:
				Cracks[0].Show( true, true );
				Cracks[1].Show( true, true );
				Cracks[2].Show( true, true );
				Cracks[3].Show( true, true );
			break;
			
			case 2:
					Cracks[4].Show( true, true );
					Cracks[5].Show( true, true );
			break;
			
			case 3:
					Cracks[6].Show( true, true );
					Cracks[7].Show( true, true );
			break;
			
			case 4:
					Cracks[8].Show( true, true );
					Cracks[9].Show( true, true );
			break;
		}
		
	}
	
	void ShowAllWhenFail()
	{
		// Each bright copy shows at once and hides after 0.5 s.
		for( int i = 0; i < ButtonsBrightShowAll.Length; i++ )
		{
			ShowHide Hider = ButtonsBrightShowAll[i].GetComponent<ShowHide>();
			Hider.Show( true, true );
			Hider.HideWithDelay( 0.5f );
		}
		
	}
	
	void CreatePattern( int PatternItems )
	{
		// The cast keeps the low 32 bits of the tick count as the seed.
		int time = (int)System.DateTime.Now.Ticks;
		System.Random rndnumber = new System.Random( time );
		CurrentWorkingIndex = 0;
		TimesClickedRightButton = 0;
		
		Pattern = new int[PatternItems];
		
		for( int i=0; i < PatternItems; i++ )
		{
			// Next's upper bound is exclusive, so every entry of Buttons can be chosen; e.g.
			// 4 buttons gives values 0 to 3.
			Pattern[i] = rndnumber.Next( 0, Buttons.Length );
		}
		
		IsitCycling = true;
		DoProtectScreen( true );
	}
	
	/// <summary>
	/// Starts the fade-out of the entry being shown.
	/// </summary>
	public void FadeIn()
	{
		int Pat = Pattern[CurrentWorkingIndex];
		GroupFader TheFader = ButtonsBright[Pat].GetComponent<GroupFader>();
		TheFader.FadeOut();
		
	}
	
	/// <summary>
	/// Ends one entry: clears IsSomethingFading and moves to the next index, letting Update show
	/// it.
	/// </summary>
	public void FadeOut()
	{
		int Pat = Pattern[CurrentWorkingIndex];
		ButtonsBright[Pat].transform.position = Buttons[Pat].transform.position;
		IsSomethingFading = false;
		CurrentWorkingIndex++;
	}
	
	
}
