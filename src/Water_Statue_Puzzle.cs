/*
 * Runs the water statue puzzle in stages. Start points every Rotator's completion action at
 * CheckWin on GameOwner and turns each aquatic piece to a random step. Once Stage02On is called,
 * Update scrambles the column faces; stage two passes when every face is at step 3, and stage
 * three wins when the aquatic pieces read 1, 3 and 3.
 */
using UnityEngine;

public class Water_Statue_Puzzle : MiniGame {
	
	public Rotator[] ColumnFaces;
	public Rotator[] AquaticPieces;
	public bool bHeadsRotating;
	public int RotationCount = 0;
	public bool bStage02 = false;
	public bool bStage03 = false;

	public ActionOnHelper StageTwoActionOnWin;
	public ActionOnHelper StageThreeActionOnWin;

	// Use this for initialization
	void Start () 
	{
		MiniGame_Initialize( this.gameObject );
		
		for( int i=0; i < ColumnFaces.Length; i++ )
		{
			ColumnFaces[i].ActionsAfter.reflectTo = GameOwner;
			ColumnFaces[i].ActionsAfter.methodName = "CheckWin";
		}
		
		for( int i=0; i < AquaticPieces.Length; i++ )
		{
			AquaticPieces[i].ActionsAfter.reflectTo = GameOwner;
			AquaticPieces[i].ActionsAfter.methodName = "CheckWin";
		}
		
		// randomize positions
		for( int i=0; i < AquaticPieces.Length; i++ )
		{
			// Random.Range with ints excludes the upper bound, so each piece starts at step 0 to
			// 3.
			int CurrentCount = Random.Range( 0, 4 );
			AquaticPieces[i].RotateToTime( CurrentCount, 0.1f, false );
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each frame in which the first face is idle triggers another scramble, until
		// RotationCount reaches 6.
		if( bStage02 && ColumnFaces[0].IsRotating() == false )
		{ 
			RotateHeads();
		}
		
	} 
	
	public void Stage02On()
	{
		bStage02 = true;
	}
	
	public void CheckWin()
	{
		if( bStage02 )
		{
			for( int i=0; i < ColumnFaces.Length; i ++)
			{
				if( ColumnFaces[i].currentStep != 3 )
				{
					return;
				}
			}
			StageTwoActionOnWin.RunAction( gameObject, null );
			bStage02 = false;
			bStage03 = true;
		}
		
		// This is checked in the same call that passes stage two, so pieces already at 1, 3 and 3
		// win at once.
		if( bStage03 && AquaticPieces[0].currentStep == 1 && AquaticPieces[1].currentStep == 3  && AquaticPieces[2].currentStep == 3)
		{
			MiniGame_Win();
			StageThreeActionOnWin.RunAction( gameObject, null );
		}
	}
	
	//Random rotation of the heads, at most six times
	public void RotateHeads()
	{
		if(RotationCount < 6)
		{
			for( int i=0; i < ColumnFaces.Length; i ++)
			{
				int RandomRotation = Random.Range( 0, 4 );
				
				ColumnFaces[i].RotateToTime( RandomRotation, 0.5f, false );
			}
			RotationCount++;
		}
	}
}
