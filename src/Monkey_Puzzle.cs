/*
 * Runs a three-stage puzzle on four columns of tiles. Each monkey dropped on a column has a weight
 * of 1 to 3. It moves that column's rope down by that many steps, and the same weight shifts which
 * tile of the column belongs to a given row. ProcessMonkeyDropped and ProcessMonkeyReturned track
 * which monkey hangs where and start the rope moves. ProcessClick works out where the clicked row
 * falls in each column, turns that row one column to the right with a sliding animation, and
 * leaves the final layout in NewMaterialLayout and the RowIndex_Col fields. Update runs the rope,
 * door and slide animations, writes the new row when a slide ends and calls VerifySolution, which
 * advances the stage, resets the monkeys and board, and opens the door further.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monkey_Puzzle : MiniGame 
{
	/// <summary>
	/// Stage being played, 1 to 3. VerifySolution raises it after stages 1 and 2. It picks the
	/// board in SetBoard, the row offsets in ProcessClick and CheckSolution, and the target rows
	/// that are checked.
	/// </summary>
	private int CurrentStage = 1;	
	
	/// <summary>
	/// Action that CheckWin runs after reporting the win to the MiniGame base.
	/// </summary>
	public ActionOnHelper ActionOnWin; 
	
	/// <summary>
	/// Reference tiles whose names GetGlowingMaterialOn searches. The index found picks the
	/// matching entry of GlowingPieces, so the two arrays must line up entry for entry.
	/// </summary>
	public GameObject[] Pieces;
	public GameObject[] GlowingPieces;
	
	/// <summary>
	/// Live tiles of column 0, indexed by row; Column1 to Column3 work the same way. All four need
	/// at least Column0.Length entries, because SetColums walks them with that bound.
	/// </summary>
	public GameObject[] Column0;
	public GameObject[] Column1;
	public GameObject[] Column2;
	public GameObject[] Column3;
	
	/// <summary>
	/// Starting layout of each column for stage 1. SetColums copies material and name from these
	/// into the live columns, and the stage 2 and stage 3 sets below follow the same shape.
	/// </summary>
	public GameObject[] Col0_Stage1;
	public GameObject[] Col1_Stage1;
	public GameObject[] Col2_Stage1;
	public GameObject[] Col3_Stage1;
	
	public GameObject[] Col0_Stage2;
	public GameObject[] Col1_Stage2;
	public GameObject[] Col2_Stage2;
	public GameObject[] Col3_Stage2;
	
	public GameObject[] Col0_Stage3;
	public GameObject[] Col1_Stage3;
	public GameObject[] Col2_Stage3;
	public GameObject[] Col3_Stage3;
	
	/// <summary>
	/// Target tiles, one per column, whose main texture names CheckSolution compares with the live
	/// row. Stage 3 has two targets: A for row GlowBarRowIndexA and B for row GlowBarRowIndexB.
	/// </summary>
	public GameObject[] ToSolve_Stage1;
	public GameObject[] ToSolve_Stage2;
	public GameObject[] ToSolve_Stage3_A;
	public GameObject[] ToSolve_Stage3_B;
	
	/// <summary>
	/// Its material marks a blank tile during slides. The object itself is stored in MonkeyInColumn
	/// to mark a column with no monkey.
	/// </summary>
	public GameObject HiddenLocation;
	
	public GameObject[] LowerPositions;
	
	/// <summary>
	/// Only the active stage's solution is shown, through its ShowHide component.
	/// </summary>
	public GameObject SolutionStage1;
	public GameObject SolutionStage2;
	public GameObject SolutionStage3;
	
	/// <summary>
	/// Indexed 0 to 3. SetBoard shows bar 0 for stage 1, bar 1 for stage 2, and bars 2 and 3
	/// together for stage 3.
	/// </summary>
	public GameObject[] GlowBars;
	public GameObject Clickable_Bar0;
	public GameObject Clickable_Bar1;
	/// <summary>
	/// Row checked against the first target: 4 in stages 1 and 2, and 2 in stage 3.
	/// </summary>
	private int GlowBarRowIndexA;
	/// <summary>
	/// Second target row: 4 in stage 3, and -1 in the other stages, where VerifySolution never
	/// checks it.
	/// </summary>
	private int GlowBarRowIndexB;
	
	/// <summary>
	/// Stored in MonkeyInColumn for weights 3, 2 and 1 respectively.
	/// </summary>
	public GameObject BigMonkey;
	public GameObject MedMonkey;
	public GameObject SmallMonkey;
	
	/// <summary>
	/// One rope per column. Update's completion test reads exactly four flags, so four ropes are
	/// expected.
	/// </summary>
	public GameObject[] Ropes;
	/// <summary>
	/// Monkey object hanging in each column. Every emptiness test here compares the stored object's
	/// name with "EmptyBlock", and emptying a column stores HiddenLocation.
	/// </summary>
	public GameObject[] MonkeyInColumn;
	
	public GameObject Door;

	/// <summary>
	/// Door targets for clearing stages 1, 2 and 3.
	/// </summary>
	public GameObject DoorPos1;
	public GameObject DoorPos2;
	public GameObject DoorPos3;
	
	/// <summary>
	/// True while Update lerps ropes toward NewRopePosition. It turns itself off once all four
	/// ropes have arrived.
	/// </summary>
	private bool MoveRope = false;
	/// <summary>
	/// Per rope. Vector3.zero in NewRopePosition means no pending move, so a real target at the
	/// world origin would be read as idle.
	/// </summary>
	public Vector3[] OriginalRopePosition;
	public Vector3[] NewRopePosition;
	
	private bool MoveDoor = false;	
	private Vector3 DoorOriginalLocation;
	private Vector3 DoorNewLocation;
	
	/// <summary>
	/// World units a rope moves per point of monkey weight. With the default 25, a weight 3 monkey
	/// moves a rope 75 units.
	/// </summary>
	public int IncrementTolowerRaiseColumns = 25;
	
	/// <summary>
	/// Lerp factor for rope moves. Each frame covers Time.deltaTime * smooth of the remaining gap,
	/// about 8 percent at 60 frames per second with the default 5.
	/// </summary>
	public float smooth = 5f;
	/// <summary>
	/// Rest positions of the ropes. ReturnMonkeys puts rope i at this point shifted 60 units along
	/// x.
	/// </summary>
	public Vector3[] StaticRopeLocations;
	
	/// <summary>
	/// Slide helpers for the lower and upper row; each array needs at least six entries. Entries 0
	/// to 3 stand over the columns, 4 carries a copy of the wrapping tile and slides into spot 0,
	/// and 5 is where the tile leaving on the right ends.
	/// </summary>
	public GameObject[] SlotsToAnimateDown;
	public GameObject[] SlotsToAnimateUp;
	/// <summary>
	/// Points at whichever helper array the current slide uses, so Update blanks and resets the
	/// right objects.
	/// </summary>
	private GameObject[] SlotsToAnimate;
	/// <summary>
	/// True while SlotAnimations are running. ProcessClick refuses clicks for the whole time.
	/// </summary>
	private bool AnimateSlots = false;
	
	/// <summary>
	/// Row passed to the last ProcessClick. Update uses the value 4 to choose the lower row's
	/// cached positions when resetting helpers.
	/// </summary>
	private int RowIndexClicked;
	/// <summary>
	/// Index into each column for the clicked row, after the weight and stage offsets. A negative
	/// value means that column has no tile in the row, and Update then leaves the column unchanged.
	/// </summary>
	private int RowIndex_Col0;
	private int RowIndex_Col1;
	private int RowIndex_Col2;
	private int RowIndex_Col3;
	
	/// <summary>
	/// Material each column receives in the turned row when the slide ends, indexed by destination
	/// column.
	/// </summary>
	private Material[] NewMaterialLayout = new Material[4];
	
	/// <summary>
	/// Positions of the six helpers in each row, captured in Start and restored after every slide.
	/// </summary>
	private Vector3[] OriginalSlotPositionsDown = new Vector3[6];
	private Vector3[] OriginalSlotPositionsUp = new Vector3[6];
	
	/// <summary>
	/// Fifth MonkeyAnimate argument for a one-column slide. Jumps over empty columns pass multiples
	/// of it.
	/// </summary>
	public float SlideSpeed = 0.5f;
	/// <summary>
	/// Running slide animations. Update removes each one as it finishes.
	/// </summary>
	private List<MonkeyAnimate> SlotAnimations = new List<MonkeyAnimate>();
	
	public AudioClip RopeSound;
	public AudioClip DoorMoveSound;
	public AudioClip SolutionFoundSound;
	
	/// <summary>
	/// Door animation while MoveDoor is true. Update drops it once OnUpdate reports it done.
	/// </summary>
	private MonkeyAnimate AnimateDoor;
	
	public ShowHide EnableDisableInput;
	
	/// <summary>
	/// Weight and column of a dropped monkey, kept across the raise tween that IsMonkeyInColumn
	/// starts. DoneRaisingColumnFromMonkeyInCol reads them to finish the drop.
	/// </summary>
	private int iTweenMonkeyWeight;
	private int iTweenColumn;
	/// <summary>
	/// Counters kept by DoneMovingRope. ReturnMonkeys adds one to iMonkeysToReturn per monkey it
	/// sends back.
	/// </summary>
	private int iReturnedMonkeys;
	private int iMonkeysToReturn;
	
	/// <summary>
	/// Set by ReturnMonkeys. While true, DoneMovingRope counts returns instead of resetting both
	/// counters.
	/// </summary>
	private bool IsReturningMonkeys = false;
	
	void Start () 
	{
		MiniGame_Initialize(this.gameObject);
		
		// Turns off the scene camera's controls while the puzzle runs.
		SceneController.instance.GameCamera.GetComponent<CameraControls>().bDisabled = true;
	
		SetBoard(CurrentStage);
		
		DoEnableDisableInput(false);
		
		// Both position arrays hold six entries, so both helper arrays must have at least six
		// objects.
		for(int i = 0; i < OriginalSlotPositionsDown.Length; i++)
		{
			OriginalSlotPositionsDown[i] = SlotsToAnimateDown[i].transform.position;
			OriginalSlotPositionsUp[i] = SlotsToAnimateUp[i].transform.position;
		}
	}
	
	/// <summary>
	/// Advances three independent animations each frame: the rope lerps, the door, and the row
	/// slide. The end of the slide commits the new row layout.
	/// </summary>
	void Update () 
	{
		// One flag per rope, set when that rope has no move left this frame.
		bool[] IsMoveCompleted = new bool[4];
		
		if(MoveRope)
		{
			for(int i = 0; i < Ropes.Length; i++)
			{
				// Only ropes with a pending target move; a zero target means idle.
				if(NewRopePosition[i] != Vector3.zero)
				{
					Ropes[i].transform.position = Vector3.Lerp (Ropes[i].transform.position, NewRopePosition[i], Time.deltaTime * smooth);
				}
				// Unity's Vector3 == is an approximate test. The lerp only closes a fraction of
				// the gap each frame, yet it still counts as arrived once the rope is close
				// enough.
				if(Ropes[i].transform.position == NewRopePosition[i] || NewRopePosition[i] == Vector3.zero)					
				{					
					NewRopePosition[i] = new Vector3(0f, 0f, 0f);
					OriginalRopePosition[i] = new Vector3(0f, 0f, 0f);
					
					IsMoveCompleted[i] = true;
				}
			}

			// All four flags must be set, so one slow rope keeps MoveRope on for all of them.
			if(IsMoveCompleted[0] && IsMoveCompleted[1] && IsMoveCompleted[2] && IsMoveCompleted[3])
			{
				MoveRope = false;
				
				DoEnableDisableInput(false);
			}
		}
		
		if(MoveDoor)
		{
			// OnUpdate returning true marks the door animation as finished.
			if(AnimateDoor.OnUpdate())
			{
				MoveDoor = false;
				AnimateDoor = null;
			}
		}
				
		if(AnimateSlots)
		{
			// The loop walks a copy of the list, so a finished animation can be removed from it
			// while every other one still moves this frame.
			try
			{
				foreach(MonkeyAnimate MA in SlotAnimations.ToArray())
				{
					if(MA.OnUpdate())
					{
						SlotAnimations.Remove(MA);
						
						// The last slide has ended. The helpers are blanked and put back, then the
						// turned row's materials are written into the columns.
						if(SlotAnimations.Count <= 0)
						{
							AnimateSlots = false;
							
							for(int i = 0; i < SlotsToAnimate.Length; i++)
							{
								// Helpers return to the lower row's cached spots when row 4 was
								// clicked, otherwise to the upper row's.
								if(RowIndexClicked == 4)
								{
									SlotsToAnimate[i].renderer.material = HiddenLocation.renderer.material;
									SlotsToAnimate[i].transform.position = OriginalSlotPositionsDown[i];
								}
								else
								{
									SlotsToAnimate[i].renderer.material = HiddenLocation.renderer.material;
									SlotsToAnimate[i].transform.position = OriginalSlotPositionsUp[i];
								}
							}
							// Only columns that have a tile in the clicked row take a new
							// material. The negative index left by a heavy monkey skips that
							// column.
							if(RowIndex_Col0 > -1)
							{	
								Column0[RowIndex_Col0].renderer.material = NewMaterialLayout[0];
							}							
							if(RowIndex_Col1 > -1)
							{	
								Column1[RowIndex_Col1].renderer.material = NewMaterialLayout[1];
							}							
							if(RowIndex_Col2 > -1)
							{	
								Column2[RowIndex_Col2].renderer.material = NewMaterialLayout[2];
							}							
							if(RowIndex_Col3 > -1)
							{	
								Column3[RowIndex_Col3].renderer.material = NewMaterialLayout[3];
							}							
							// Runs only after the materials are written, so the texture names
							// compared are the final ones.
							VerifySolution(CurrentStage);
						}
					}
				}
			}
			catch{}
		}
	}
	
	/// <summary>
	/// Reports the win to the MiniGame base, then runs the configured win action. VerifySolution
	/// calls it when stage 3 is solved.
	/// </summary>
	public void CheckWin()
	{
		MiniGame_Win();
		
		ActionOnWin.RunAction(this.gameObject, null);
	}
	
	private void DoEnableDisableInput(bool DoEnable)
	{
	}
	
	/// <summary>
	/// Turns the tiles of one row a column to the right, with column 3 wrapping to column 0, and
	/// starts the slide. It returns false and does nothing while a slide is running, otherwise
	/// true. In stages 1 and 2 only row 4 turns; other rows just re-check the solution.
	/// </summary>
	public bool ProcessClick(int RowIndex)
	{
		if(AnimateSlots)
			return false;
		
		// Each column's index for the row starts at RowIndex. It is reduced below by that column's
		// monkey weight, and by one more for columns 1 and 2 in stages 2 and 3, which SetBoard
		// lowers one step.
		RowIndexClicked = RowIndex;
		RowIndex_Col0 = RowIndex;
		RowIndex_Col1 = RowIndex;
		RowIndex_Col2 = RowIndex;
		RowIndex_Col3 = RowIndex;
		
		bool IsMovingRight = false;
		
		if(CurrentStage == 1)
		{			
			if(RowIndex == 4)
			{				
				RowIndex_Col0 -= GetMonkeyWeight(0);
				RowIndex_Col1 -= GetMonkeyWeight(1);
				RowIndex_Col2 -= GetMonkeyWeight(2);
				RowIndex_Col3 -= GetMonkeyWeight(3);
				
				IsMovingRight = true;
			}			
		}
		else if(CurrentStage == 2)
		{	
			if(RowIndex == 4)
			{				
				// Example: stage 2, row 4, medium monkey on column 1. 4 - 1 - 2 gives index 1 in
				// Column1.
				RowIndex_Col1 -= 1;
				RowIndex_Col2 -= 1;
				RowIndex_Col0 -= GetMonkeyWeight(0);
				RowIndex_Col1 -= GetMonkeyWeight(1);
				RowIndex_Col2 -= GetMonkeyWeight(2);
				RowIndex_Col3 -= GetMonkeyWeight(3);
				
				IsMovingRight = true;
			}			
		}
		else if(CurrentStage == 3)
		{			
			// Stage 3 turns any clicked row, using the same offsets as stage 2.
			RowIndex_Col1 -= 1;
			RowIndex_Col2 -= 1;
			RowIndex_Col0 -= GetMonkeyWeight(0);
			RowIndex_Col1 -= GetMonkeyWeight(1);
			RowIndex_Col2 -= GetMonkeyWeight(2);
			RowIndex_Col3 -= GetMonkeyWeight(3);
			
			IsMovingRight = true;	
		}		
		
		if(IsMovingRight)
		{						
			// In stage 3, row 2 uses the upper helpers and may meet columns with no tile in the
			// row. Every other stage 3 row, and row 4 in stages 1 and 2, takes the full
			// four-column turn with the lower helpers.
			if(CurrentStage == 3)
			{
				// Two-empty-column cases are tested before single ones, so a single-column branch
				// runs only when none of the listed pairs matched. Example: a big monkey on column
				// 0 gives 2 - 3 = -1, and a medium one on column 1 gives 2 - 1 - 2 = -1.
				if(RowIndex == 2)
				{	
					// Column 2 + Column 3 Move
					if(RowIndex_Col0 < 0 && RowIndex_Col1 < 0)
					{	
						// Columns 0 and 1 have no tile here, so columns 2 and 3 just trade tiles.
						Material m0 = Column2[RowIndex_Col2].renderer.material;
						Material m1 = Column3[RowIndex_Col3].renderer.material;						
						
						NewMaterialLayout[0] = HiddenLocation.renderer.material;
						NewMaterialLayout[1] = HiddenLocation.renderer.material;
						NewMaterialLayout[2] = m1;
						NewMaterialLayout[3] = m0;
						
						// Helpers take the row's current materials before the columns are blanked.
						// The slide therefore shows the old tiles while the columns show
						// HiddenLocation's material.
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[1].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[2].renderer.material = Column2[RowIndex_Col2].renderer.material;
						SlotsToAnimate[3].renderer.material = Column3[RowIndex_Col3].renderer.material;
						// Helper 4 carries a second copy of the wrapping tile and slides to helper
						// 0's spot, while helper 3 slides out to helper 5.
						SlotsToAnimate[4].renderer.material = Column3[RowIndex_Col3].renderer.material;
						
						Column2[RowIndex_Col2].renderer.material = HiddenLocation.renderer.material;
						Column3[RowIndex_Col3].renderer.material = HiddenLocation.renderer.material;
						
						// The Length - 1 bound leaves helper 5 only as a target. Helpers 0 to 2
						// each slide one spot right.
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{							
							if(i < 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
					
					// Column 1 + Column 3 Move
					else if(RowIndex_Col0 < 0 && RowIndex_Col2 < 0)
					{
						// Columns 0 and 2 are empty in this row, so columns 1 and 3 trade tiles.
						Material m0 = Column1[RowIndex_Col1].renderer.material;
						Material m1 = Column3[RowIndex_Col3].renderer.material;						
						
						NewMaterialLayout[0] = HiddenLocation.renderer.material;
						NewMaterialLayout[1] = m1;
						NewMaterialLayout[2] = HiddenLocation.renderer.material;
						NewMaterialLayout[3] = m0;
						
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[1].renderer.material = Column1[RowIndex_Col1].renderer.material;
						SlotsToAnimate[2].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[3].renderer.material = Column3[RowIndex_Col3].renderer.material;
						SlotsToAnimate[4].renderer.material = Column3[RowIndex_Col3].renderer.material;
						
						Column1[RowIndex_Col1].renderer.material = HiddenLocation.renderer.material;
						Column3[RowIndex_Col3].renderer.material = HiddenLocation.renderer.material;
						
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{							
							if(i < 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
					
					// Column 0 + Column 2 Move
					else if(RowIndex_Col3 < 0 && RowIndex_Col1 < 0)
					{				
						// Columns 1 and 3 are empty in this row, so columns 0 and 2 trade tiles.
						Material m0 = Column0[RowIndex_Col0].renderer.material;
						Material m1 = Column2[RowIndex_Col2].renderer.material;						
						
						NewMaterialLayout[0] = m1;
						NewMaterialLayout[1] = HiddenLocation.renderer.material;
						NewMaterialLayout[2] = m0;
						NewMaterialLayout[3] = HiddenLocation.renderer.material;
						
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = Column0[RowIndex_Col0].renderer.material;
						SlotsToAnimate[1].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[2].renderer.material = Column2[RowIndex_Col2].renderer.material;
						SlotsToAnimate[3].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[4].renderer.material = Column2[RowIndex_Col2].renderer.material;
						
						Column0[RowIndex_Col0].renderer.material = HiddenLocation.renderer.material;
						Column2[RowIndex_Col2].renderer.material = HiddenLocation.renderer.material;
						
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{							
							if(i == 0)
							{
								// Column 1 is empty here, so the column 0 tile skips over it to column 2.
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[2].transform.position, 0f, SlideSpeed * 2, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i < 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
					
					// Column 0 + Column 1 Move
					else if(RowIndex_Col3 < 0 && RowIndex_Col2 < 0)
					{			
						// Columns 2 and 3 are empty in this row, so columns 0 and 1 trade tiles.
						Material m0 = Column0[RowIndex_Col0].renderer.material;
						Material m1 = Column1[RowIndex_Col1].renderer.material;						
						
						NewMaterialLayout[0] = m1;
						NewMaterialLayout[1] = m0;
						NewMaterialLayout[2] = HiddenLocation.renderer.material;
						NewMaterialLayout[3] = HiddenLocation.renderer.material;
						
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = Column0[RowIndex_Col0].renderer.material;
						SlotsToAnimate[1].renderer.material = Column1[RowIndex_Col1].renderer.material;
						SlotsToAnimate[2].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[3].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[4].renderer.material = Column1[RowIndex_Col1].renderer.material;
						
						Column0[RowIndex_Col0].renderer.material = HiddenLocation.renderer.material;
						Column1[RowIndex_Col1].renderer.material = HiddenLocation.renderer.material;
						
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{							
							if(i < 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
					
					// Column 0 + Column 3 Move
					else if(RowIndex_Col1 < 0 && RowIndex_Col2 < 0)
					{			
						// Columns 1 and 2 are empty in this row, so columns 0 and 3 trade tiles.
						Material m0 = Column0[RowIndex_Col0].renderer.material;
						Material m1 = Column3[RowIndex_Col3].renderer.material;						
						
						NewMaterialLayout[0] = m1;
						NewMaterialLayout[1] = HiddenLocation.renderer.material;
						NewMaterialLayout[2] = HiddenLocation.renderer.material;
						NewMaterialLayout[3] = m0;
						
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = Column0[RowIndex_Col0].renderer.material;
						SlotsToAnimate[1].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[2].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[3].renderer.material = Column3[RowIndex_Col3].renderer.material;
						SlotsToAnimate[4].renderer.material = Column3[RowIndex_Col3].renderer.material;
						
						Column0[RowIndex_Col0].renderer.material = HiddenLocation.renderer.material;
						Column3[RowIndex_Col3].renderer.material = HiddenLocation.renderer.material;
						
						// Helpers 1 and 2 hold blank material here and get no slide of their own.
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{
							if(i == 0)
							{								
								// Columns 1 and 2 are empty in this row, so the column 0 tile
								// jumps straight to column 3's spot. The fifth argument is scaled
								// to SlideSpeed * 4 here, against plain SlideSpeed for a
								// one-column slide.
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[3].transform.position, 0f, SlideSpeed * 4, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
					
					else if(RowIndex_Col1 < 0)
					{			
						// Only column 1 is empty. The three filled columns turn among themselves:
						// column 0 to 2, column 2 to 3, and column 3 back to 0.
						Material m0 = Column0[RowIndex_Col0].renderer.material;
						Material m1 = Column2[RowIndex_Col2].renderer.material;
						Material m2 = Column3[RowIndex_Col3].renderer.material;
						
						NewMaterialLayout[0] = m2;
						NewMaterialLayout[1] = HiddenLocation.renderer.material;
						NewMaterialLayout[2] = m0;
						NewMaterialLayout[3] = m1;
						
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = Column0[RowIndex_Col0].renderer.material;
						SlotsToAnimate[1].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[2].renderer.material = Column2[RowIndex_Col2].renderer.material;
						SlotsToAnimate[3].renderer.material = Column3[RowIndex_Col3].renderer.material;
						SlotsToAnimate[4].renderer.material = Column3[RowIndex_Col3].renderer.material;
						
						Column0[RowIndex_Col0].renderer.material = HiddenLocation.renderer.material;
						Column2[RowIndex_Col2].renderer.material = HiddenLocation.renderer.material;
						Column3[RowIndex_Col3].renderer.material = HiddenLocation.renderer.material;
						
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{
							if(i == 0)
							{								
								// The column 0 tile skips empty column 1, using double the
								// one-column argument.
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[2].transform.position, 0f, SlideSpeed * 2, 0f);
								SlotAnimations.Add(MA);
							}if(i == 2)
							{								
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
					
					else if(RowIndex_Col2 < 0)
					{			
						// Only column 2 is empty. Column 0 goes to 1, column 1 skips to 3, and
						// column 3 wraps back to 0.
						Material m0 = Column0[RowIndex_Col0].renderer.material;
						Material m1 = Column1[RowIndex_Col1].renderer.material;
						Material m2 = Column3[RowIndex_Col3].renderer.material;
						
						NewMaterialLayout[0] = m2;
						NewMaterialLayout[1] = m0;
						NewMaterialLayout[2] = HiddenLocation.renderer.material;
						NewMaterialLayout[3] = m1;
						
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = Column0[RowIndex_Col0].renderer.material;
						SlotsToAnimate[1].renderer.material = Column1[RowIndex_Col1].renderer.material;
						SlotsToAnimate[2].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[3].renderer.material = Column3[RowIndex_Col3].renderer.material;
						SlotsToAnimate[4].renderer.material = Column3[RowIndex_Col3].renderer.material;
						
						Column0[RowIndex_Col0].renderer.material = HiddenLocation.renderer.material;
						Column1[RowIndex_Col1].renderer.material = HiddenLocation.renderer.material;
						Column3[RowIndex_Col3].renderer.material = HiddenLocation.renderer.material;
						
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{
							if(i == 0)
							{								
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 1)
							{
								// Column 1's tile jumps over empty column 2 to column 3's spot.
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[3].transform.position, 0f, SlideSpeed * 2, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
					
					else if(RowIndex_Col3 < 0)
					{			
						// Only column 3 is empty. Column 0 goes to 1 and 1 to 2, while column 2
						// wraps back to 0, so helper 4 copies column 2's tile.
						Material m0 = Column0[RowIndex_Col0].renderer.material;
						Material m1 = Column1[RowIndex_Col1].renderer.material;
						Material m2 = Column2[RowIndex_Col2].renderer.material;
						
						NewMaterialLayout[0] = m2;
						NewMaterialLayout[1] = m0;
						NewMaterialLayout[2] = m1;
						NewMaterialLayout[3] = HiddenLocation.renderer.material;
						
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = Column0[RowIndex_Col0].renderer.material;
						SlotsToAnimate[1].renderer.material = Column1[RowIndex_Col1].renderer.material;
						SlotsToAnimate[2].renderer.material = Column2[RowIndex_Col2].renderer.material;
						SlotsToAnimate[3].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[4].renderer.material = Column2[RowIndex_Col2].renderer.material;
						
						Column0[RowIndex_Col0].renderer.material = HiddenLocation.renderer.material;
						Column1[RowIndex_Col1].renderer.material = HiddenLocation.renderer.material;
						Column2[RowIndex_Col2].renderer.material = HiddenLocation.renderer.material;
						
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{							
							if(i < 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
					
					else if(RowIndex_Col0 < 0)
					{
						// Only column 0 is empty. Column 1 goes to 2 and 2 to 3, while column 3
						// wraps round to column 1.
						Material m0 = Column1[RowIndex_Col1].renderer.material;
						Material m1 = Column2[RowIndex_Col2].renderer.material;
						Material m2 = Column3[RowIndex_Col3].renderer.material;
						
						NewMaterialLayout[0] = HiddenLocation.renderer.material;
						NewMaterialLayout[1] = m2;
						NewMaterialLayout[2] = m0;
						NewMaterialLayout[3] = m1;
						
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = HiddenLocation.renderer.material;
						SlotsToAnimate[1].renderer.material = Column1[RowIndex_Col1].renderer.material;
						SlotsToAnimate[2].renderer.material = Column2[RowIndex_Col2].renderer.material;
						SlotsToAnimate[3].renderer.material = Column3[RowIndex_Col3].renderer.material;
						SlotsToAnimate[4].renderer.material = Column3[RowIndex_Col3].renderer.material;
						
						Column1[RowIndex_Col1].renderer.material = HiddenLocation.renderer.material;
						Column2[RowIndex_Col2].renderer.material = HiddenLocation.renderer.material;
						Column3[RowIndex_Col3].renderer.material = HiddenLocation.renderer.material;
						
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{							
							if(i < 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
					
					// Move everything
					else					
					{	
						// No column is empty here, so this is a plain four-way turn with column 3
						// wrapping to column 0.
						Material m0 = Column0[RowIndex_Col0].renderer.material;
						Material m1 = Column1[RowIndex_Col1].renderer.material;
						Material m2 = Column2[RowIndex_Col2].renderer.material;
						Material m3 = Column3[RowIndex_Col3].renderer.material;
						
						NewMaterialLayout[0] = m3;
						NewMaterialLayout[1] = m0;
						NewMaterialLayout[2] = m1;
						NewMaterialLayout[3] = m2;
						
						SlotsToAnimate = SlotsToAnimateUp;
						SlotsToAnimate[0].renderer.material = Column0[RowIndex_Col0].renderer.material;
						SlotsToAnimate[1].renderer.material = Column1[RowIndex_Col1].renderer.material;
						SlotsToAnimate[2].renderer.material = Column2[RowIndex_Col2].renderer.material;
						SlotsToAnimate[3].renderer.material = Column3[RowIndex_Col3].renderer.material;
						SlotsToAnimate[4].renderer.material = Column3[RowIndex_Col3].renderer.material;
						
						Column0[RowIndex_Col0].renderer.material = HiddenLocation.renderer.material;
						Column1[RowIndex_Col1].renderer.material = HiddenLocation.renderer.material;
						Column2[RowIndex_Col2].renderer.material = HiddenLocation.renderer.material;
						Column3[RowIndex_Col3].renderer.material = HiddenLocation.renderer.material;
						
						for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
						{
							if(i < 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 3)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
							else if(i == 4)
							{
								MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
								SlotAnimations.Add(MA);
							}
						}
						AnimateSlots = true;
					}
				}
				else
				{	
					// Stage 3 rows other than 2 always turn all four columns, so every computed
					// index must fall inside its column.
					Material m0 = Column0[RowIndex_Col0].renderer.material;
					Material m1 = Column1[RowIndex_Col1].renderer.material;
					Material m2 = Column2[RowIndex_Col2].renderer.material;
					Material m3 = Column3[RowIndex_Col3].renderer.material;
					
					NewMaterialLayout[0] = m3;
					NewMaterialLayout[1] = m0;
					NewMaterialLayout[2] = m1;
					NewMaterialLayout[3] = m2;
					
					SlotsToAnimate = SlotsToAnimateDown;
					SlotsToAnimate[0].renderer.material = Column0[RowIndex_Col0].renderer.material;
					SlotsToAnimate[1].renderer.material = Column1[RowIndex_Col1].renderer.material;
					SlotsToAnimate[2].renderer.material = Column2[RowIndex_Col2].renderer.material;
					SlotsToAnimate[3].renderer.material = Column3[RowIndex_Col3].renderer.material;
					SlotsToAnimate[4].renderer.material = Column3[RowIndex_Col3].renderer.material;
					
					Column0[RowIndex_Col0].renderer.material = HiddenLocation.renderer.material;
					Column1[RowIndex_Col1].renderer.material = HiddenLocation.renderer.material;
					Column2[RowIndex_Col2].renderer.material = HiddenLocation.renderer.material;
					Column3[RowIndex_Col3].renderer.material = HiddenLocation.renderer.material;
					
					for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
					{
						if(i < 3)
						{
							MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
							SlotAnimations.Add(MA);
						}
						else if(i == 3)
						{
							MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
							SlotAnimations.Add(MA);
						}
						else if(i == 4)
						{
							MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
							SlotAnimations.Add(MA);
						}
					}
					AnimateSlots = true;					
				}
			}
			else
			{	
				// Row 4 in stages 1 and 2: a full four-way turn with the lower helpers.
				Material m0 = Column0[RowIndex_Col0].renderer.material;
				Material m1 = Column1[RowIndex_Col1].renderer.material;
				Material m2 = Column2[RowIndex_Col2].renderer.material;
				Material m3 = Column3[RowIndex_Col3].renderer.material;
				
				NewMaterialLayout[0] = m3;
				NewMaterialLayout[1] = m0;
				NewMaterialLayout[2] = m1;
				NewMaterialLayout[3] = m2;
				
				SlotsToAnimate = SlotsToAnimateDown;
				SlotsToAnimate[0].renderer.material = Column0[RowIndex_Col0].renderer.material;
				SlotsToAnimate[1].renderer.material = Column1[RowIndex_Col1].renderer.material;
				SlotsToAnimate[2].renderer.material = Column2[RowIndex_Col2].renderer.material;
				SlotsToAnimate[3].renderer.material = Column3[RowIndex_Col3].renderer.material;
				SlotsToAnimate[4].renderer.material = Column3[RowIndex_Col3].renderer.material;
				
				Column0[RowIndex_Col0].renderer.material = HiddenLocation.renderer.material;
				Column1[RowIndex_Col1].renderer.material = HiddenLocation.renderer.material;
				Column2[RowIndex_Col2].renderer.material = HiddenLocation.renderer.material;
				Column3[RowIndex_Col3].renderer.material = HiddenLocation.renderer.material;
				
				for(int i = 0; i < SlotsToAnimate.Length - 1; i++)
				{					
					if(i < 3)
					{
						MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[i + 1].transform.position, 0f, SlideSpeed, 0f);
						SlotAnimations.Add(MA);
					}
					else if(i == 3)
					{
						MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[5].transform.position, 0f, SlideSpeed, 0f);
						SlotAnimations.Add(MA);
					}
					else if(i == 4)
					{
						MonkeyAnimate MA = new MonkeyAnimate(SlotsToAnimate[i], SlotsToAnimate[i].transform.position, SlotsToAnimate[0].transform.position, 0f, SlideSpeed, 0f);
						SlotAnimations.Add(MA);
					}
				}
				AnimateSlots = true;
			}
		}
		
		// During the slide the turned row's tiles hold HiddenLocation's material, so a turned row is
		// checked again in Update once its materials are in place.
		VerifySolution(CurrentStage);
		return true;
	}
	
	/// <summary>
	/// Checks the active stage's target rows. On success it resets the monkeys and board, moves the
	/// door and plays the door and solution sounds. Every caller in this class passes CurrentStage.
	/// </summary>
	private void VerifySolution(int stage)
	{		
		// Verify Solution Stage 1
		if(stage == 1)
		{
			if(CheckSolution(ToSolve_Stage1, GlowBarRowIndexA))
			{
				// The stage is raised before ReturnMonkeys, so the SetBoard call inside it loads
				// the next stage's layout.
				CurrentStage = CurrentStage + 1;
				ReturnMonkeys();				
				// The door move is handed to Update through AnimateDoor and MoveDoor.
				AnimateDoor = new MonkeyAnimate(Door, Door.transform.position, DoorPos1.transform.position, 0f, 0.5f, 0f);
				MoveDoor = true;
				SceneController.instance.sfxAudioSource.audio.PlayOneShot(DoorMoveSound);
				SceneController.instance.sfxAudioSource.audio.PlayOneShot(SolutionFoundSound);
			}
		}
		// Verify Solution Stage 2
		else if(stage == 2)
		{
			if(CheckSolution(ToSolve_Stage2, GlowBarRowIndexA))
			{
				CurrentStage = CurrentStage + 1;
				ReturnMonkeys();
				AnimateDoor = new MonkeyAnimate(Door, Door.transform.position, DoorPos2.transform.position, 0f, 0.5f, 0f);
				MoveDoor = true;
				SceneController.instance.sfxAudioSource.audio.PlayOneShot(DoorMoveSound);
				SceneController.instance.sfxAudioSource.audio.PlayOneShot(SolutionFoundSound);
			}		
		}
		// Verify Solution Stage 3
		else if(stage == 3)
		{
			// Both target rows must match. CurrentStage stays at 3, so ReturnMonkeys reloads the
			// stage 3 board before CheckWin runs.
			if(CheckSolution(ToSolve_Stage3_A, GlowBarRowIndexA) && CheckSolution(ToSolve_Stage3_B, GlowBarRowIndexB))
			{
				ReturnMonkeys();
				AnimateDoor = new MonkeyAnimate(Door, Door.transform.position, DoorPos3.transform.position, 0f, 0.5f, 0f);
				MoveDoor = true;
				SceneController.instance.sfxAudioSource.audio.PlayOneShot(DoorMoveSound);
				SceneController.instance.sfxAudioSource.audio.PlayOneShot(SolutionFoundSound);
				CheckWin();
			}
		}
	}
	
	/// <summary>
	/// Clears all pending rope moves and parks each rope at its static spot. It then sends every
	/// hung monkey back, marks its column empty and reloads the board for CurrentStage.
	/// </summary>
	private void ReturnMonkeys()
	{
		// Stopping the lerp first keeps Update from pulling the ropes toward old targets after
		// they are placed below.
		MoveRope = false;
		for(int i = 0; i <	NewRopePosition.Length; i++)
		{
			NewRopePosition[i] = new Vector3(0f,0f,0f);
			OriginalRopePosition[i] = new Vector3(0f,0f,0f);
		}
		for(int i = 0; i < MonkeyInColumn.Length; i++)
		{
			// The loop bound is MonkeyInColumn.Length, so Ropes and StaticRopeLocations need at
			// least as many entries.
			Vector3 MoveToPos = StaticRopeLocations[i];
			MoveToPos.x = MoveToPos.x + 60;
			Ropes[i].transform.position = MoveToPos;
			
			// Only occupied columns add to iMonkeysToReturn and set IsReturningMonkeys.
			if(MonkeyInColumn[i].name != "EmptyBlock")
			{
				iMonkeysToReturn++;
				IsReturningMonkeys = true;	
				Dragger MonkDragger = MonkeyInColumn[i].GetComponent<Dragger>();
				MonkeyHotSpot MHotSpot = MonkeyInColumn[i].GetComponent<MonkeyHotSpot>();
				MHotSpot.ReturnMonkeyButDontMoveHim();
				MonkDragger.GoBackToHotSpot();
				MonkeyInColumn[i] = HiddenLocation;
			}
		}
		SetBoard(CurrentStage);
	}
	
	/// <summary>
	/// Rebuilds each column's index for RowIndex with the same offsets as ProcessClick and compares
	/// main texture names with the four target tiles. It returns true only if all four match.
	/// Example: stage 3, row 2, no monkeys gives index 2 for columns 0 and 3 and index 1 for
	/// columns 1 and 2.
	/// </summary>
	private bool CheckSolution(GameObject[] Stage, int RowIndex)
	{	
		bool CorrectSolution = false;
		
		bool CorrectColumn0 = false;
		bool CorrectColumn1 = false;
		bool CorrectColumn2 = false;
		bool CorrectColumn3 = false;
		
		int RowIndexReal_Col0 = RowIndex;
		int RowIndexReal_Col1 = RowIndex;
		int RowIndexReal_Col2 = RowIndex;
		int RowIndexReal_Col3 = RowIndex;
		
		// Uses CurrentStage rather than the passed stage for the one-step offset of columns 1 and
		// 2.
		if(CurrentStage == 2 || CurrentStage == 3)
		{
			RowIndexReal_Col1 = RowIndexReal_Col1 
								- 1;
			RowIndexReal_Col2 = RowIndexReal_Col2 
								- 1;
		}		
		
		RowIndexReal_Col0 = RowIndexReal_Col0 
								- GetMonkeyWeight(0);
		RowIndexReal_Col1 = RowIndexReal_Col1 
								- GetMonkeyWeight(1);
		RowIndexReal_Col2 = RowIndexReal_Col2 
								- GetMonkeyWeight(2);
		RowIndexReal_Col3 = RowIndexReal_Col3
								- GetMonkeyWeight(3);
		
		// Any exception in a lookup, such as a negative index from a heavy monkey, ends the
		// checks. Columns not yet marked stay false, so the row fails.
		try
		{
			// Texture names are compared, so two material instances that share a texture count as
			// equal.
			if(Column0[RowIndexReal_Col0].renderer.material.mainTexture.name == Stage[0].renderer.material.mainTexture.name)
			{
				CorrectColumn0 = true;
			}
			if(Column1[RowIndexReal_Col1].renderer.material.mainTexture.name == Stage[1].renderer.material.mainTexture.name)
			{
				CorrectColumn1 = true;
			}
			if(Column2[RowIndexReal_Col2].renderer.material.mainTexture.name == Stage[2].renderer.material.mainTexture.name)
			{
				CorrectColumn2 = true;
			}
			if(Column3[RowIndexReal_Col3].renderer.material.mainTexture.name == Stage[3].renderer.material.mainTexture.name)
			{
				CorrectColumn3 = true;
			}
		}
		catch{}		
			
		if(CorrectColumn0 && CorrectColumn1 && CorrectColumn2 && CorrectColumn3)
		{
			CorrectSolution = true;
		}
		
		return CorrectSolution;
	}
	
	/// <summary>
	/// Besides answering whether col holds a monkey, sends that monkey back and starts raising the
	/// column by its weight. The raise's completion calls DoneRaisingColumnFromMonkeyInCol, which
	/// hangs the pending monkey; MonkeyInColumn[col] is not changed here.
	/// </summary>
	private bool IsMonkeyInColumn(int col)
	{
		bool MonkeyInCol = false;
		
		if(MonkeyInColumn[col].name != "EmptyBlock")  
		{	
			Dragger MonkDragger = MonkeyInColumn[col].GetComponent<Dragger>();
			MonkDragger.GoBackToHotSpot();
			MonkeyHotSpot MHotSpot = MonkeyInColumn[col].GetComponent<MonkeyHotSpot>();
			MHotSpot.ReturnMonkeyButDontMoveHim();			
			
			MonkeyInCol = true;
			
			switch(col)
			{
				case 0:
					RaiseColumnFromMonkeyInCol(MHotSpot.MonkeyWeight, 0);
					break;
				case 1:
					RaiseColumnFromMonkeyInCol(MHotSpot.MonkeyWeight, 1);
					break;
				case 2:
					RaiseColumnFromMonkeyInCol(MHotSpot.MonkeyWeight, 2);
					break;
				case 3:
					RaiseColumnFromMonkeyInCol(MHotSpot.MonkeyWeight, 3);
					break;
			}
		}
		
		return MonkeyInCol;
	}
	
	/// <summary>
	/// Weight read from the column monkey's MonkeyHotSpot, or 0 when the column is empty.
	/// </summary>
	private int GetMonkeyWeight(int ColIndex)
	{
		int MonkeyWeight = 0;
		
		if(MonkeyInColumn[ColIndex].name != "EmptyBlock")
		{
			MonkeyHotSpot MHotSpot = MonkeyInColumn[ColIndex].GetComponent<MonkeyHotSpot>();
			MonkeyWeight = MHotSpot.MonkeyWeight;
		}
		
		return MonkeyWeight;
	}
	
	/// <summary>
	/// Hangs a monkey of the given weight on a column; a negative column does nothing. An empty
	/// column is lowered at once, while an occupied one is first raised and the drop finishes in
	/// DoneRaisingColumnFromMonkeyInCol.
	/// </summary>
	public void ProcessMonkeyDropped(int MonkeyWeight, int column)
	{		
		if(column > -1)
		{
			// Check if there is a monkey in the column already and remove it, raising the position as well 
			//  then remove the current monkey and insert him in the new column
			iTweenMonkeyWeight = MonkeyWeight;
			iTweenColumn = column;
			
			// iTweenMonkeyWeight and iTweenColumn must be set before this call, because the raise
			// it may start reads them in its completion callback.
			if(!IsMonkeyInColumn(column))
			{
				// Runs before the new monkey is recorded, so the scan cannot find it in the target
				// column. The same monkey hung elsewhere is removed and that column raised.
				RemoveCurrentMonkeyFromOtherColumns( MonkeyWeight);
				
				switch(column)
				{
					case 0:
						LowerColumn(MonkeyWeight, 0);
					break;
					case 1:
						if(CurrentStage > 2)
						{
							LowerColumn(MonkeyWeight, 1);
						}
						else
						{
							LowerColumn(MonkeyWeight, 1);
						}
					break;
					case 2:
						if(CurrentStage > 2)
						{
							LowerColumn(MonkeyWeight, 2);
						}
						else
						{
							LowerColumn(MonkeyWeight, 2);
						}
					break;
					case 3:
						LowerColumn(MonkeyWeight, 3);
					break;
				}				
				
				// Weights outside 1 to 3 leave the column's entry unchanged, and LowerColumn
				// ignores them as well.
				switch(MonkeyWeight)
				{
					case 1:					
						MonkeyInColumn[column] = SmallMonkey;
						break;
					case 2:						
						MonkeyInColumn[column] = MedMonkey;
						break;
					case 3:						
						MonkeyInColumn[column] = BigMonkey;
						break;
				}
				
				VerifySolution(CurrentStage);
			}
			else
			{
				// The target column is raised and lowered again later by the tween callback. Only
				// the monkey's old column is dealt with now.
				RemoveCurrentMonkeyFromOtherColumns( MonkeyWeight);
				VerifySolution(CurrentStage);
			}
		}
	}
	
	/// <summary>
	/// Tween callback after an occupied column has been raised. It lowers the column for the
	/// pending monkey, records that monkey, clears the pending state and re-checks the solution.
	/// </summary>
	public void DoneRaisingColumnFromMonkeyInCol()
	{
		switch(iTweenColumn)
		{
			case 0:
				LowerColumn(iTweenMonkeyWeight, 0);
			break;
			case 1:				
				if(CurrentStage > 2)
				{
					LowerColumn(iTweenMonkeyWeight, 1);
				}
				else
				{
					LowerColumn(iTweenMonkeyWeight, 1);
				}
			break;
			case 2:
				if(CurrentStage > 2)
				{
					LowerColumn(iTweenMonkeyWeight, 2);
				}
				else
				{
					LowerColumn(iTweenMonkeyWeight, 2);
				}
			break;
			case 3:
				LowerColumn(iTweenMonkeyWeight, 3);
			break;
		}				
		
		switch(iTweenMonkeyWeight)
		{
			case 1:					
				MonkeyInColumn[iTweenColumn] = SmallMonkey;
				break;
			case 2:						
				MonkeyInColumn[iTweenColumn] = MedMonkey;
				break;
			case 3:						
				MonkeyInColumn[iTweenColumn] = BigMonkey;
				break;
		}
		
		// Reset to 0, which is also a valid column index. The stored column only means something
		// between a drop and this callback.
		iTweenColumn = 0;
		iTweenMonkeyWeight = 0;
		
		VerifySolution(CurrentStage);
	}	    		
	
	/// <summary>
	/// Finds every column holding the monkey of this weight by its object name, marks it empty and
	/// raises that column by the same weight.
	/// </summary>
	private void RemoveCurrentMonkeyFromOtherColumns(int MonkeyWeight)
	{		
		string MonkeyName = string.Empty;
		
		switch(MonkeyWeight)
		{
			case 1:					
				MonkeyName = "SmallMonkey";
				break;
			case 2:						
				MonkeyName = "MediumMonkey";
				break;
			case 3:						
				MonkeyName = "BigMonkey";
				break;			
		}
		// Every column is scanned, so each entry whose name matches is emptied and raised.
		for(int i = 0; i < MonkeyInColumn.Length; i++)
		{	
			if(MonkeyInColumn[i].name == MonkeyName)
			{
				MonkeyInColumn[i] = HiddenLocation;
				MonkeyHotSpot mh = MonkeyInColumn[i].GetComponent<MonkeyHotSpot>();
				
				if(mh != null)
				{
					mh.ReturnMonkeyButDontMoveHim();
				}
				
				switch(i)
				{
					case 0:
						RaiseColumn(MonkeyWeight, 0);
					break;
					case 1:
						RaiseColumn(MonkeyWeight, 1);
					break;
					case 2:
						RaiseColumn(MonkeyWeight, 2);
					break;
					case 3:
						RaiseColumn(MonkeyWeight, 3);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Takes a monkey off CurrentColumnIndex when that column is occupied: the rope is raised by
	/// MonkeyWeight and the column marked empty. The solution is re-checked whether or not anything
	/// changed.
	/// </summary>
	public void ProcessMonkeyReturned(int MonkeyWeight, int CurrentColumnIndex)
	{
		if(CurrentColumnIndex > -1 && MonkeyInColumn[CurrentColumnIndex].name != "EmptyBlock")
		{
			switch(CurrentColumnIndex)
			{
				case 0:
					RaiseColumn(MonkeyWeight, 0);
				break;
				case 1:
					RaiseColumn(MonkeyWeight, 1);
				break;
				case 2:
					RaiseColumn(MonkeyWeight, 2);
				break;
				case 3:
					RaiseColumn(MonkeyWeight, 3);
				break;
			}
			// Weights 1 to 3 all empty the column. Any other weight leaves the entry as it was,
			// and RaiseColumn above did nothing for it either.
			switch(MonkeyWeight)
			{
				case 1:					
					MonkeyInColumn[CurrentColumnIndex] = HiddenLocation;
					break;
				case 2:						
					MonkeyInColumn[CurrentColumnIndex] = HiddenLocation;
					break;
				case 3:						
					MonkeyInColumn[CurrentColumnIndex] = HiddenLocation;
					break;
			}
		}
		VerifySolution(CurrentStage);
	} 
	
	/// <summary>
	/// Sets a lerped move that Update carries out, lowering the rope by weight times
	/// IncrementTolowerRaiseColumns. Weight 2 with the default 25 gives a target 50 units lower;
	/// other weights do nothing.
	/// </summary>
	private void LowerColumn(int MonkeyWeight, int RopeIndex)
	{
		// The target is measured from where the rope is now, so a call during an unfinished move
		// starts from that midway point.
		Vector3 MoveToPos = Ropes[RopeIndex].transform.position;
		
		switch(MonkeyWeight)
		{
			case 1:
				MoveToPos.y -= IncrementTolowerRaiseColumns;
				OriginalRopePosition[RopeIndex] = Ropes[RopeIndex].transform.position;
				NewRopePosition[RopeIndex] = MoveToPos;
				MoveRope = true;
				SceneController.instance.sfxAudioSource.audio.PlayOneShot(RopeSound);
				DoEnableDisableInput(true);
			break;
			case 2:
				MoveToPos.y -= IncrementTolowerRaiseColumns * 2;
				OriginalRopePosition[RopeIndex] = Ropes[RopeIndex].transform.position;
				NewRopePosition[RopeIndex] = MoveToPos;
				MoveRope = true;
				SceneController.instance.sfxAudioSource.audio.PlayOneShot(RopeSound);
				DoEnableDisableInput(true);
			break;
			case 3:
				MoveToPos.y -= (IncrementTolowerRaiseColumns * 3);
				OriginalRopePosition[RopeIndex] = Ropes[RopeIndex].transform.position;
				NewRopePosition[RopeIndex] = MoveToPos;	
				MoveRope = true;
				SceneController.instance.sfxAudioSource.audio.PlayOneShot(RopeSound);
				DoEnableDisableInput(true);
			break;
		}		
	}
	
	/// <summary>
	/// iTween completion callback for RaiseColumn. It counts a finished return while
	/// IsReturningMonkeys is set, and otherwise resets both counters.
	/// </summary>
	public void DoneMovingRope()
	{
		if(IsReturningMonkeys)
		{		
			iReturnedMonkeys++;
		}
		else
		{
			iReturnedMonkeys = 0;
			iMonkeysToReturn = 0;
		}
	}
	
	/// <summary>
	/// Moves the rope up by weight steps with iTween instead of the Update lerp. Because
	/// NewRopePosition is also set, a lerp already running in Update pulls this rope toward the
	/// same target.
	/// </summary>
	private void RaiseColumn(int MonkeyWeight, int RopeIndex)
	{
		Vector3 MoveToPos = Ropes[RopeIndex].transform.position;
		
		switch(MonkeyWeight)
		{
			case 1:
				MoveToPos.y += IncrementTolowerRaiseColumns;				
				OriginalRopePosition[RopeIndex] = Ropes[RopeIndex].transform.position;
				NewRopePosition[RopeIndex] = MoveToPos;
				// The tween takes 0.5 seconds and calls DoneMovingRope on this object when it
				// ends.
				iTween.MoveTo(Ropes[RopeIndex], iTween.Hash("position", MoveToPos, "time", 0.5f, "onComplete", "DoneMovingRope", "onCompleteTarget", this.gameObject));				
			break;
			case 2:
				MoveToPos.y += (IncrementTolowerRaiseColumns * 2);
				OriginalRopePosition[RopeIndex] = Ropes[RopeIndex].transform.position;
				NewRopePosition[RopeIndex] = MoveToPos;
				iTween.MoveTo(Ropes[RopeIndex], iTween.Hash("position", MoveToPos, "time", 0.5f, "onComplete", "DoneMovingRope", "onCompleteTarget", this.gameObject));				
			break;
			case 3:
				MoveToPos.y += (IncrementTolowerRaiseColumns * 3);
				iTween.MoveTo(Ropes[RopeIndex], iTween.Hash("position", MoveToPos, "time", 0.5f, "onComplete", "DoneMovingRope", "onCompleteTarget", this.gameObject));
				OriginalRopePosition[RopeIndex] = Ropes[RopeIndex].transform.position;
				NewRopePosition[RopeIndex] = MoveToPos;				
			break;
		}
	}
	
	/// <summary>
	/// Same raise as RaiseColumn, but the tween calls DoneRaisingColumnFromMonkeyInCol to continue
	/// a drop onto an occupied column.
	/// </summary>
	private void RaiseColumnFromMonkeyInCol(int MonkeyWeight, int RopeIndex)
	{
		Vector3 MoveToPos = Ropes[RopeIndex].transform.position;
		
		switch(MonkeyWeight)
		{
			case 1:
				MoveToPos.y += IncrementTolowerRaiseColumns;				
				OriginalRopePosition[RopeIndex] = Ropes[RopeIndex].transform.position;
				NewRopePosition[RopeIndex] = MoveToPos;
				iTween.MoveTo(Ropes[RopeIndex], iTween.Hash("position", MoveToPos, "time", 0.5f, "onComplete", "DoneRaisingColumnFromMonkeyInCol", "onCompleteTarget", this.gameObject));				
			break;
			case 2:
				MoveToPos.y += (IncrementTolowerRaiseColumns * 2);
				OriginalRopePosition[RopeIndex] = Ropes[RopeIndex].transform.position;
				NewRopePosition[RopeIndex] = MoveToPos;
				iTween.MoveTo(Ropes[RopeIndex], iTween.Hash("position", MoveToPos, "time", 0.5f, "onComplete", "DoneRaisingColumnFromMonkeyInCol", "onCompleteTarget", this.gameObject));				
			break;
			case 3:
				MoveToPos.y += (IncrementTolowerRaiseColumns * 3);
				iTween.MoveTo(Ropes[RopeIndex], iTween.Hash("position", MoveToPos, "time", 0.5f, "onComplete", "DoneRaisingColumnFromMonkeyInCol", "onCompleteTarget", this.gameObject));
				OriginalRopePosition[RopeIndex] = Ropes[RopeIndex].transform.position;
				NewRopePosition[RopeIndex] = MoveToPos;				
			break;
		}
	}
	
	/// <summary>
	/// Shows the stage's solution and glow bars, loads its column layout and sets the target rows.
	/// Stages 2 and 3 also lower columns 1 and 2 one step, the offset that ProcessClick and
	/// CheckSolution subtract for those columns.
	/// </summary>
	private void SetBoard(int Stage)
	{
		switch(Stage)
		{
			case 1:
				ShowHideSolution(true, SolutionStage1);
				ShowHideSolution(false, SolutionStage2);
				ShowHideSolution(false, SolutionStage3);
				
				ShowGlowBar(true, 0);
				ShowGlowBar(false, 1);
				ShowGlowBar(false, 2);
				ShowGlowBar(false, 3);
				
				SetColums(Col0_Stage1, Col1_Stage1, Col2_Stage1, Col3_Stage1);
				
				GlowBarRowIndexA = 4;
				// -1 marks the second target row as unused in this stage.
				GlowBarRowIndexB = -1;
			break;
			case 2:
				ShowHideSolution(false, SolutionStage1);
				ShowHideSolution(true, SolutionStage2);
				ShowHideSolution(false, SolutionStage3);
				
				ShowGlowBar(false, 0);
				ShowGlowBar(true, 1);
				ShowGlowBar(false, 2);
				ShowGlowBar(false, 3);
				
				SetColums(Col0_Stage2, Col1_Stage2, Col2_Stage2, Col3_Stage2);
				
				// Each call starts a lerped rope move for one weight step, 25 units with the
				// default increment.
				LowerColumn(1, 1);
				LowerColumn(1, 2);
				
				GlowBarRowIndexA = 4;
				GlowBarRowIndexB = -1;
			break;
			case 3:
				ShowHideSolution(false, SolutionStage1);
				ShowHideSolution(false, SolutionStage2);
				ShowHideSolution(true, SolutionStage3);				
				
				ShowGlowBar(false, 0);
				ShowGlowBar(false, 1);
				ShowGlowBar(true, 2);
				ShowGlowBar(true, 3);
				
				SetColums(Col0_Stage3, Col1_Stage3, Col2_Stage3, Col3_Stage3);
				
				LowerColumn(1, 1);
				LowerColumn(1, 2);
				
				GlowBarRowIndexA = 2;
				GlowBarRowIndexB = 4;
			break;
		}
	}
	
	/// <summary>
	/// Shows or hides Sol through its ShowHide component.
	/// </summary>
	private void ShowHideSolution(bool ShowIt, GameObject Sol)
	{
		ShowHide SHSolution = Sol.GetComponent<ShowHide>();
		
		if(ShowIt)
		{
			SHSolution.Show(true, true);
		}
		else
		{
			SHSolution.Hide(true, true);
		}
	}
	
	/// <summary>
	/// Shows or hides GlowBars[index] through its ShowHide component.
	/// </summary>
	private void ShowGlowBar(bool ShowIt, int index)
	{
		ShowHide SHGlowBar = GlowBars[index].GetComponent<ShowHide>();
		
		if(ShowIt)
		{
			SHGlowBar.Show(true, true);
		}
		else
		{
			SHGlowBar.Hide(true, true);
		}
	}
	
	/// <summary>
	/// Copies material and name from each layout array into the live columns row by row. The names
	/// matter because GetGlowingMaterialOn matches tiles by name.
	/// </summary>
	private void SetColums(GameObject[] ColumnSetup_0, GameObject[] ColumnSetup_1, GameObject[] ColumnSetup_2, GameObject[] ColumnSetup_3)
	{
		for(int i = 0; i < Column0.Length; i++)
		{
			Column0[i].renderer.material = ColumnSetup_0[i].renderer.material;
			Column0[i].name = ColumnSetup_0[i].name;
			
			Column1[i].renderer.material = ColumnSetup_1[i].renderer.material;
			Column1[i].name = ColumnSetup_1[i].name;
			
			Column2[i].renderer.material = ColumnSetup_2[i].renderer.material;
			Column2[i].name = ColumnSetup_2[i].name;
			
			Column3[i].renderer.material = ColumnSetup_3[i].renderer.material;
			Column3[i].name = ColumnSetup_3[i].name;
		}
	}
	
	/// <summary>
	/// Swaps each column's tile in row GlowingIndex for its glowing counterpart, found by the
	/// tile's position in Pieces. Every tile name in that row must appear in Pieces, or the -1 from
	/// GetGlowingMaterialOn cannot index GlowingPieces.
	/// </summary>
	private void SetGlowingItems(int GlowingIndex)
	{
		int ChangeMaterialIndex = GetGlowingMaterialOn(Column0[GlowingIndex]);		
		Column0[GlowingIndex].renderer.material = GlowingPieces[ChangeMaterialIndex].renderer.material;
		
		ChangeMaterialIndex = GetGlowingMaterialOn(Column1[GlowingIndex]);		
		Column1[GlowingIndex].renderer.material = GlowingPieces[ChangeMaterialIndex].renderer.material;
		
		ChangeMaterialIndex = GetGlowingMaterialOn(Column2[GlowingIndex]);		
		Column2[GlowingIndex].renderer.material = GlowingPieces[ChangeMaterialIndex].renderer.material;
			
		ChangeMaterialIndex = GetGlowingMaterialOn(Column3[GlowingIndex]);		
		Column3[GlowingIndex].renderer.material = GlowingPieces[ChangeMaterialIndex].renderer.material;
	}
	
	/// <summary>
	/// Index of the first Pieces entry whose name equals go's name, or -1 when none does.
	/// </summary>
	private int GetGlowingMaterialOn(GameObject go)
	{
		int MaterialIndex = -1;
		
		for(int i = 0; i < Pieces.Length; i++)
		{
			if(go.name == Pieces[i].name)
			{
				MaterialIndex = i;
				break;
			}
		}
		return MaterialIndex;
	}
}
