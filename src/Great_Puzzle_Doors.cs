/*
 * Holds three stages of the door puzzle and records each as a ChapterData state. Stage one is a
 * sliding line of beetles in Grid with one empty slot, marked by the object named InvisibleBeetle,
 * and Beetle_Buttons clicks move a beetle into it. Stage two compares rotated icons with target
 * steps, and stage three reads five toggles sent by Match_Buttons to light two statues. Within
 * this class CheckWin is reached when stage three completes, and it finishes the mini-game only
 * once every WinStates state is held.
 */
using UnityEngine;

public class Great_Puzzle_Doors : MiniGame {
	
	public ActionOnHelper ActionOnWin;
	
	public States_t[] WinStates;
	
	/// <summary>
	/// Grid is the current order of beetle objects by slot, and FixedPositions gives the scene
	/// position of each slot, so the two share indexes.
	/// </summary>
	public GameObject[] Grid;
	
	public GameObject[] Beetles;
	public GameObject[] FixedPositions;
	public States_t CH_18_STAGE1_COMPLETE;
	public Rotator[] Icons;
	public int[] RotateValues;
	
	public States_t CH_18_STAGE2_COMPLETE;
	
	/// <summary>
	/// CurrentValues holds the latest toggle of each Match_Buttons, indexed by its MyButtonIndex;
	/// entries 0 to 4 are read.
	/// </summary>
	public bool[] SolvedPosition;
	public bool[] CurrentValues;
	public GameObject[] MatchButtons;
	/// <summary>
	/// StatueOne and StatueTwo latch true when their pattern is seen and are not cleared here, so
	/// later toggles do not undo a lit statue.
	/// </summary>
	public bool StatueOne = false;
	public bool StatueTwo = false;
	public bool Presses = false;
	public States_t CH_18_STAGE3_COMPLETE;
	public ShowHide Glow1;
	public ShowHide Pulse1;
	public ShowHide Glow2;
	public ShowHide Pulse2;
	
	/// <summary>
	/// Only one beetle move is driven at a time; a click during a move replaces AnimateBeetle, and
	/// the earlier beetle is no longer driven.
	/// </summary>
	private Beetle_Door_Animate AnimateBeetle;
	private bool MovingBeetle = false;
	
	// Use this for initialization
	void Start () {
		MiniGame_Initialize( this.gameObject );
		
		InitializeGrid();
	}
	
	public void CheckWin()
	{
		for( int i=0; i < WinStates.Length; i++ )
		{
			if( !ChapterData.instance.HasState( WinStates[i] ) )
				return;
		} 
		
		ActionOnWin.RunAction( this.gameObject, null );
		MiniGame_Win();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		// When the move reports done, the reference is dropped so Update stops polling it.
		if( MovingBeetle && AnimateBeetle.OnUpdate() ) 
		{	
			MovingBeetle = false;
			AnimateBeetle = null;
		}
		
	}
	
	/// <summary>
	/// Stage one holds when slots 0 to 2 each hold one of the beetles named GreenBeetle0_4,
	/// GreenBeetle0_5 or GreenBeetle0_6, in any order, and slot 3 is the empty slot.
	/// </summary>
	void CheckWinStage1()
	{
		bool CheckSpot1 = false;
		bool CheckSpot2 = false;
		bool CheckSpot3 = false;
		bool CheckSpot4 = false;
		
		if( Grid[0].name == "GreenBeetle0_4" || Grid[0].name == "GreenBeetle0_5" 
		   || Grid[0].name == "GreenBeetle0_6" )
		
		{	
			CheckSpot1 = true;
		}
		
		if( Grid[1].name == "GreenBeetle0_4" || Grid[1].name == "GreenBeetle0_5" 
		   || Grid[1].name == "GreenBeetle0_6" )
			
		{
			CheckSpot2 = true;
		}
		
		if( Grid[2].name == "GreenBeetle0_4" || Grid[2].name == "GreenBeetle0_5" 
		   || Grid[2].name == "GreenBeetle0_6" )
		{
			CheckSpot3 = true;
		}
		
		if( Grid[3].name == "InvisibleBeetle" ) 
			
		{
			CheckSpot4 = true;
		}
		
		if( CheckSpot1 && CheckSpot2 && CheckSpot3 && CheckSpot4)
		{
			ChapterData.instance.AddState(CH_18_STAGE1_COMPLETE);
		}
	
	}

	/// <summary>
	/// The two patterns are exact opposites: false, true, false, false, false lights statue one,
	/// and true, false, true, true, true lights statue two.
	/// </summary>
	void CheckWinStage3()
	{
		if(CurrentValues[0]==false && CurrentValues[1]==true && CurrentValues[2]==false
		   && CurrentValues[3]==false && CurrentValues[4]==false)
		{
			StatueOne = true;
			Glow1.Show(true, true);
			Pulse1.Show(true, true);
			CheckWiniMinigame3();
		}
		
		if(CurrentValues[0]==true && CurrentValues[1]==false && CurrentValues[2]==true
		   && CurrentValues[3]==true && CurrentValues[4]==true)
		{
			StatueTwo = true;
			Glow2.Show(true, true);
			Pulse2.Show(true, true);
			CheckWiniMinigame3();
		}
	}
	
	/// <summary>
	/// The stage three state is added and CheckWin called only once both statues are lit.
	/// </summary>
	private void CheckWiniMinigame3()
	{
		if(StatueOne == true && StatueTwo == true)
		{
			ChapterData.instance.AddState(CH_18_STAGE3_COMPLETE);
			
			CheckWin();
		}
	}
	
	/// <summary>
	/// Grid must hold exactly one InvisibleBeetle. A beetle moves only when the empty slot is one
	/// or two places to either side; e.g. with the empty slot at 3, clicking 1 gives 1+2 == 3, so
	/// beetle 1 animates to slot 3 and the two Grid entries swap. Any other click moves nothing,
	/// but stage one is still checked.
	/// </summary>
	public void ProcessClick( int ButtonIndex )
	{
		int EmptyLocation = FindEmptySpot();
		// SwapHolder keeps the empty marker so it lands in the clicked slot; the empty object
		// itself is not animated.
		GameObject SwapHolder = Grid[EmptyLocation];
		
		
		if( ButtonIndex+1 == EmptyLocation ) 
		{
			AnimateBeetle = new Beetle_Door_Animate(Grid[ButtonIndex], Grid[ButtonIndex].transform.position, FixedPositions[EmptyLocation].transform.position, 0, 0.5f, 0 );
			MovingBeetle = true;
			
			Grid[EmptyLocation] = Grid[ButtonIndex];
			Grid[ButtonIndex] = SwapHolder;
						
		}
		else if( ButtonIndex+2 == EmptyLocation ) 
		{
			AnimateBeetle = new Beetle_Door_Animate(Grid[ButtonIndex], Grid[ButtonIndex].transform.position, FixedPositions[EmptyLocation].transform.position, 0, 0.5f, 0 );
			MovingBeetle = true;
			
			Grid[EmptyLocation] = Grid[ButtonIndex];
			Grid[ButtonIndex] = SwapHolder;
	
		}
		else if( ButtonIndex-1 == EmptyLocation )
		{
			AnimateBeetle = new Beetle_Door_Animate(Grid[ButtonIndex], Grid[ButtonIndex].transform.position, FixedPositions[EmptyLocation].transform.position, 0, 0.5f, 0 );
			MovingBeetle = true;
			
			Grid[EmptyLocation] = Grid[ButtonIndex];
			Grid[ButtonIndex] = SwapHolder;
			
		}
		else if( ButtonIndex-2 == EmptyLocation ) 
		{
			AnimateBeetle = new Beetle_Door_Animate(Grid[ButtonIndex], Grid[ButtonIndex].transform.position, FixedPositions[EmptyLocation].transform.position, 0, 0.5f, 0 );
			MovingBeetle = true;
			
			Grid[EmptyLocation] = Grid[ButtonIndex];
			Grid[ButtonIndex] = SwapHolder;
			
		}
		
		CheckWinStage1();
	}
	
	/// <summary>
	/// Records one toggle and rechecks both statue patterns.
	/// </summary>
	public void ButtonPressed(bool currentbool, int currentindex)
	{
		CurrentValues[currentindex] = currentbool;
		
		CheckWinStage3();
	}
	
	/// <summary>
	/// Stage two holds when every icon's currentStep equals its RotateValues entry; the first
	/// mismatch returns, so AllCorrect is always true at the final check.
	/// </summary>
	void CheckWinState()
	{
		bool AllCorrect = true;
		for(int i=0; i < Icons.Length; i++ )
		{
			if( Icons[i].currentStep != RotateValues[i] )
			{
				AllCorrect = false;
				return;
			}
		}
		
		if( AllCorrect )
		{
			ChapterData.instance.AddState(CH_18_STAGE2_COMPLETE);
		
		}
	}
	
	/// <summary>
	/// Copies the first seven Beetles into Grid by slot, so both arrays need at least seven
	/// entries, one of them the InvisibleBeetle.
	/// </summary>
	void InitializeGrid()
	{
		Grid[0] = Beetles[0];
		Grid[1] = Beetles[1];
		Grid[2] = Beetles[2];
		Grid[3] = Beetles[3];
		Grid[4] = Beetles[4];
		Grid[5] = Beetles[5];
		Grid[6] = Beetles[6];
		
	}
	
	/// <summary>
	/// Returns the first slot holding InvisibleBeetle, or -1 when none does.
	/// </summary>
	int FindEmptySpot()
	{
		int EmptyLocation = -1;
		
		for(int i=0; i < Grid.Length; i++ )
		{
			if( Grid[i].name == "InvisibleBeetle" )
			{
				EmptyLocation=i;
				break;
			}
		}
		
		return EmptyLocation;		
	}
}
