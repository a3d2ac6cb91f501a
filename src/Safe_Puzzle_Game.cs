/*
 * Runs the two-part safe code. Each press is stored in the first empty (zero) slot of the active
 * side and compared with the expected value at the same position; a wrong press clears that side
 * and restarts the count. The left side must read 3, 9, 4, 9, 3 before presses go to the right
 * side, which must read 3, 9, 4, 14, 9, 4, 3.
 */
using UnityEngine;

public class Safe_Puzzle_Game : MiniGame {
	
	
	
	public int[] LeftSide;
	public int[] LeftSideValues;
		
	public int[] RightSide;
	public int[] RightSideValues;
	/// <summary>
	/// Presses is the zero-based position of the current press, -1 before the first; it is
	/// increased before use.
	/// </summary>
	public int Presses = -1;
	public bool LeftSideWin = false;
	public bool RightSideWin = false;
	
	public States_t Left_Win;
	public States_t Right_Win;
	
	public ActionOnHelper ActionOnWin;
	
	

	public void ButtonPressed(int keyValue) 
	{
		Presses +=1;
		
		Debug.Log("In ButtonPressed!" +keyValue);
		
			// LEFT SIDE
		if( !LeftSideWin )
		{
			for(int i=0; i<LeftSide.Length; i++)
			{
				if( LeftSide[i] == 0 ) 
				{
					LeftSide[i] = keyValue;
					break;
				}
			}
		  
			if( LeftSideValues[Presses] != LeftSide[Presses] ) 
			{
				ResetValues();
				Presses = -1;
			}
			
			else 
			{
				CheckWin();
			}
		}
		
		// On the press that completes the left side this block also runs: the key lands in
		// RightSide[0] while Presses is 4, so unless RightSideValues[4] is 0 the right side is
		// cleared and counting restarts.
		if( LeftSideWin )
		{
			// RIGHT SIDE
			for(int j=0; j<RightSide.Length; j++)
			{
		   		if( RightSide[j] == 0 ) 
				{
					RightSide[j] = keyValue;
					break;
				}
			}
			
		  
			if( RightSideValues[Presses] != RightSide[Presses] ) 
			{
				ResetValuesRight();
				Presses = -1;
			}
			
			else 
			{
				CheckWin();
			}
		}
		
	}

	public void ResetValuesRight()
	{
		for(int i=0; i<RightSide.Length; i++)
		{
		    RightSide[i] = 0;
		}
	}

	public void ResetValues()
	{
		for(int i=0; i<LeftSide.Length; i++)
		{
		    LeftSide[i] = 0;
		}
	}
	
	public void CheckWin () 
	{
		if( LeftSide[0] == 3 && LeftSide[1] == 9 && LeftSide[2] == 4 && LeftSide[3] == 9 && LeftSide[4] == 3 )
		{		
			
			LeftSideWin = true;
			
			ChapterData.instance.AddState(Left_Win);
		}		

		if( RightSide[0]==3 && RightSide[1]==9 && RightSide[2]==4 && RightSide[3]==14 && RightSide[4]==9 &&
		    RightSide[5]==4 && RightSide[6]==3)
		{		
			RightSideWin = true;
			ChapterData.instance.AddState(Right_Win);
			Presses = -1;
			return;
		}
	
	}
	
	// Use this for initialization
	void Start () 
	{
		SceneController.instance.GameCamera.GetComponent<CameraControls>().bDisabled = true;
		MiniGame_Initialize( this.gameObject );
	}
	
	public void Skip ()
	{
		MiniGame_Win();
		ActionOnWin.RunAction( gameObject, null );
	}

	
	// Update is called once per frame
	void Update () {
		
	}
}
