/*
 * Runs a three-stage beetle placement puzzle. Drops and returns arrive through ProcessDroppedItem
 * and ProcessReturnedItem, which route by CurrentStage to handlers that record each slot's beetle
 * item index, with -1 meaning empty. Stage one lights a tile per beetle and compares the slots
 * with a solution array. Stage two queues ring rotations that Update steps every 0.6 seconds,
 * checking the solution whenever a ring stops. Stage three is an Update loop that highlights one
 * slot per interval, draws its patterns and checks the slots when the loop wraps. Progress lives
 * in ChapterData states, which Start reads to resume, and each solved stage opens a door.
 */
using UnityEngine;

public class Electric_Beetle : MiniGame {

	/// <summary>
	/// CheckWin runs this with this object and null once all four CH26_LEVEL states are present.
	/// </summary>
	public ActionOnHelper ActionOnWin;

	/// <summary>
	/// Stage being played: 0, 1 or 2. Start sets it from saved states and it advances when a stage
	/// is solved; ProcessDroppedItem and ProcessReturnedItem ignore any other value.
	/// </summary>
	public int CurrentStage;
	public GameObject[] DropLocation_Stage_1;
	public GameObject[] DropLocation_Stage_3;

	/// <summary>
	/// Seconds each stage-three slot stays highlighted. With the default 4 the loop visits slots 0,
	/// 1, 2 and 3 and wraps after 16 seconds, which is when the solution is checked.
	/// </summary>
	public float LoopIntervalInSeconds = 4f;

	/// <summary>
	/// Draggable beetles indexed by item index; IsBettleInDropLocation reads a Dragger from an
	/// entry to send a displaced beetle home.
	/// </summary>
	public GameObject[] Beetles;

	/// <summary>
	/// Stage-one lights indexed by item index, shown while that beetle sits in any slot;
	/// HideLightsStageOne expects at least nine entries.
	/// </summary>
	public ShowHide[] Lights_Stage_1;
	/// <summary>
	/// Stage-three tiles switched by material swap: entries 0 to 15 form the outer ring driven by
	/// the highlighted slot, and 16 to 31 the inner ring driven by the beetle in that slot.
	/// </summary>
	public GameObject[] Lights_Stage_3;

	//Create an int[] Solution and currentolution index that matches number of drop location
	public int[] Stage_One_IndexSolution;
	/// <summary>
	/// Item index currently in each of the four stage-one slots, or -1 when empty; compared element
	/// by element with Stage_One_IndexSolution.
	/// </summary>
	private int[] Stage_One_CurrentSolIndex;
	public int[] Stage_Two_IndexSolution;
	/// <summary>
	/// Six stage-two slots: slot 0 turns the outer ring, slots 1 and 2 the center ring, and slots 3
	/// to 5 the inner ring.
	/// </summary>
	private int[] Stage_Two_CurrentSolIndex;
	public int[] Stage_Three_IndexSolution;
	private int[] Stage_Three_CurrentSolIndex;

	//Image/board associated with each stage
	public ShowHide[] Boards;

	//loop index for 3rd stage
	private int TimerCountIndex;
	/// <summary>
	/// One highlight per stage-three slot. ShowHideLoopingSlots shows only the one for
	/// TimerCountIndex, and all four are shown once stage three is solved.
	/// </summary>
	public ShowHide[] SlotHightlight;

	//timer variables - 1 = second
	private float fTimer;
	/// <summary>
	/// Paces the half-second blink of stage three, apart from fTimer, which paces both the slot
	/// loop and the ring steps.
	/// </summary>
	private float fAnimationTimer;

	public GameObject TransparentTile;
	public GameObject RedTile;

	//for each slot in level 3 fixed set index
	private int[] Slot1_AnimationIndex;
	/// <summary>
	/// The previous arrays hold the tiles lit on the last step so the next step can set them back
	/// to transparent before lighting new ones; they start as zeros.
	/// </summary>
	private int[] Slot1_PreviousAnimationIndex;

	/// <summary>
	/// Three chaser positions for the inner ring, starting at 16, 21 and 27 and wrapping within 16
	/// to 31; element 2 is also used alone by beetle pattern 1.
	/// </summary>
	private int[] Slot1_AnimationIndex_InnerRing;
	private int[] Slot1_PreviousAnimationIndex_InnerRing;

	/// <summary>
	/// Four inner-ring positions for beetle pattern 4, each jumping back to its start when it
	/// leaves its own range.
	/// </summary>
	private int[] Pattern4_PreviousAnimationIndex_InnerRing;
	private int[] Pattern4_AnimationIndex_InnerRing;

	/// <summary>
	/// Four inner-ring positions for beetle pattern 6; their ranges are traced in case 6 of
	/// AnimateBeetleLights.
	/// </summary>
	private int[] Pattern6_PreviousAnimationIndex_InnerRing;
	private int[] Pattern6_AnimationIndex_InnerRing;

	/// <summary>
	/// Blink phase for stage three, flipped every half second and forced off each time the slot
	/// loop advances.
	/// </summary>
	private bool LightsOn=false;

	/// <summary>
	/// Gates the stage-three loop in Update. Start or CheckStage2Solution sets it, and it is
	/// cleared once stage three is solved.
	/// </summary>
	private bool AnimateStage3=false;

	/// <summary>
	/// Doors 0, 1 and 2 open after stages one, two and three. Each slides to the matching
	/// DoorsOpenPosition entry, or Start places it there directly when resuming past that stage.
	/// </summary>
	public GameObject[] Doors;
	public GameObject[] DoorsOpenPosition;
	private BeetleAnimate AnimateDoor;
	/// <summary>
	/// While true, Update advances AnimateDoor each frame, and clears both once its OnUpdate
	/// returns true.
	/// </summary>
	private bool MoveDoor;

	//Stage 2
	//GameObject List for each ring of tiles
      public ShowHide[] OuterRing;
        /// <summary>
        /// Each ring has eight entries. The ShowHide arrays are highlight tiles lit two at a time
        /// while the ring moves, and the Lights arrays carry the colored materials that get
        /// rotated.
        /// </summary>
        public ShowHide[] CenterRing;
        public ShowHide[] InnerRing;
        public GameObject[] LightsOuterRing;
        public GameObject[] LightsCenterRing;
        public GameObject[] LightsInnerRing;

	/// <summary>
	/// Eight colors indexed 0 to 7, copied onto the ring lights in Start.
	/// </summary>
	public GameObject[] ColoredTilesStage2;

	//For each ring how many lights to move counter-clockwise to get them in the correct spot
	private int OuterRingCurrentLocationIndex =0;
	/// <summary>
	/// Position of the lit highlight pair per ring, kept within 0 to 7 by the Activate methods.
	/// </summary>
	private int CenterRingCurrentLocationIndex =0;
	private int InnerRingCurrentLocationIndex =0;
	
	/// <summary>
	/// Steps still to take for the outer ring. Update takes one per 0.6-second tick and decrements
	/// it, so item index 3 gives 4 steps, about 2.4 seconds.
	/// </summary>
	private int OuterRingTimesToMoveLights;
	private bool AnimateOuterRing;
	/// <summary>
	/// Direction passed to MoveLightsOuterRing; the highlight pair is stepped the opposite way.
	/// </summary>
	private bool OuterRingLightMoveForward;

	private bool AnimateCenterRingLights = false;
	private bool CenterRingLightMoveForward;

	private bool AnimateInnerLights = false;
	private bool InnerRingLightMoveForward;

	private int CenterRingTimesToMoveLights;
	private int InnerRingTimesToMoveLights;
	private bool AnimateInnerRingLights =false;

	/// <summary>
	/// Starts true with zero steps pending, so the first ring tick, after about 0.6 seconds, stops
	/// it at once, plays LightPulsate and runs CheckStage2Solution, which hides DisablePlayerInput.
	/// </summary>
	private bool AnimateOuterRingLights = true;

	//Maps to show on third stage
	public ShowHide[] Maps;
	public AudioClip LightPulsate;
	public AudioClip LightRing;
	public AudioClip DoorOpenSound;
	/// <summary>
	/// Input blocker, shown whenever a ring rotation is queued and hidden by CheckStage2Solution.
	/// </summary>
	public ShowHide DisablePlayerInput;

	// Update is called once per frame
	void Update () {

		// Both timers grow every frame. Each block below resets its timer to zero once its
		// threshold is passed, so any overshoot in that frame is dropped rather than carried over.
		fTimer += Time.deltaTime;
		fAnimationTimer += Time.deltaTime;

		//Electric Beetles Pulsate
		if(AnimateStage3 && ChapterData.instance.HasState(States_t.CH26_LEVEL1) && ChapterData.instance.HasState(States_t.CH26_LEVEL2)){

			// Runs once per LoopIntervalInSeconds, and only while stage three is active with
			// stages one and two recorded as done.
			if(fTimer%60 >=LoopIntervalInSeconds){

				//Time Initializer
				fTimer=0;
				
				// At the last slot the loop wraps to slot 0 and the four slots are compared with
				// Stage_Three_IndexSolution; slots 0 to 2 just advance to the next slot.
				if(TimerCountIndex == 3){
					//If Electrical Pattern are correct the end animation and puzzle
					
					//Electric All Off for next set
					TimerCountIndex = 0;
					ShowHideLoopingSlots(TimerCountIndex);

					if(IsStage_Three_Solved()){
						ChapterData.instance.AddState(States_t.CH26_LEVEL3);
						ChapterData.instance.AddState(States_t.CH26_LEVEL4);
						// 4 lies outside the 0 to 3 loop, and with AnimateStage3 cleared the loop
						// block does not run on later frames, so the four highlights shown below
						// stay lit.
						TimerCountIndex = 4;
						AnimateStage3 = false;
						
						StageThreeAllLightsOff();
						SlotHightlight[0].Show(true,true);
						SlotHightlight[1].Show(true,true);
						SlotHightlight[2].Show(true,true);
						SlotHightlight[3].Show(true,true);

						AnimateDoor = new BeetleAnimate(Doors[2], Doors[2].transform.position, DoorsOpenPosition[2].transform.position, 0, 1, 0);
						MoveDoor = true;
						SceneController.instance.sfxAudioSource.audio.PlayOneShot(DoorOpenSound);
					}

				}
				else if (TimerCountIndex < 3){

				TimerCountIndex ++;
				
				ShowHideLoopingSlots(TimerCountIndex);
			}

				// Every slot change clears all 32 tiles, resets the chaser positions and restarts
				// the blink in the off phase, so each slot's patterns begin from a known state.
				StageThreeAllLightsOff();
				
			LightsOn = false;
			}

			// Every half second the blink phase flips and both patterns are redrawn: the outer
			// ring by slot, and the inner ring only when a beetle sits in the highlighted slot.
			if(fAnimationTimer %60 >=0.5f){
				fAnimationTimer=0;
				LightsOn = !LightsOn;
				
												
				//Outer Ring Pulsate
				AnimateStageThreeLights(TimerCountIndex,LightsOn);
					
					//Beetle Pulsate
					if(Stage_Three_CurrentSolIndex[TimerCountIndex]!=-1){
						AnimateBeetleLights(Stage_Three_CurrentSolIndex[TimerCountIndex],LightsOn);
					}
			}
		}



		// Ring steps share fTimer. Every 0.6 seconds all highlight tiles are cleared, then each
		// animating ring moves its lights one place and lights its highlight pair; a ring with no
		// steps left stops and runs the solution check.
		if(AnimateOuterRingLights || AnimateCenterRingLights || AnimateInnerRingLights){

			if(fTimer %60 >= 0.6f){
				fTimer=0;
				AllRingsOff();
			if(AnimateOuterRingLights){
				if(OuterRingTimesToMoveLights > 0){
				MoveLightsOuterRing(OuterRingLightMoveForward,LightsOuterRing);
				OuterRingTimesToMoveLights -=1;
				ActivateOuterRing(!OuterRingLightMoveForward);
					SceneController.instance.sfxAudioSource.audio.PlayOneShot(LightRing);
				}
				else{
					AnimateOuterRingLights = false;
					OuterRingTimesToMoveLights = 0;
					SceneController.instance.sfxAudioSource.audio.PlayOneShot(LightPulsate);
					CheckStage2Solution();
				}

			}
			if(AnimateCenterRingLights){
				if(CenterRingTimesToMoveLights > 0){
					// MoveLightsOuterRing rotates whatever array it is given, so the same method
					// serves the center and inner rings.
					MoveLightsOuterRing(CenterRingLightMoveForward, LightsCenterRing);
					CenterRingTimesToMoveLights -=1;
					ActivateCenterRing(!CenterRingLightMoveForward);
							SceneController.instance.sfxAudioSource.audio.PlayOneShot(LightRing);
				}
				else{
					AnimateCenterRingLights = false;
					CenterRingTimesToMoveLights =0;
							SceneController.instance.sfxAudioSource.audio.PlayOneShot(LightPulsate);
					CheckStage2Solution();
				}
			}
			if(AnimateInnerRingLights){
				if(InnerRingTimesToMoveLights > 0){
					MoveLightsOuterRing(InnerRingLightMoveForward, LightsInnerRing);
					InnerRingTimesToMoveLights -=1;
					ActivateInnerRing(!InnerRingLightMoveForward);
							SceneController.instance.sfxAudioSource.audio.PlayOneShot(LightRing);
				}
				else{
					AnimateInnerRingLights = false;
					InnerRingTimesToMoveLights = 0;
							SceneController.instance.sfxAudioSource.audio.PlayOneShot(LightPulsate);
					CheckStage2Solution();
				}
			}

			}
		}

		// The && short-circuits, so OnUpdate is only called while a door animation is running.
		if(MoveDoor && AnimateDoor.OnUpdate())
		{
			MoveDoor = false;
			AnimateDoor = null;
		}
	}
	
	private void Start(){
		// The camera controls are disabled for the mini game, and every slot array begins at -1 so
		// all slots read as empty.
		MiniGame_Initialize(gameObject);
		SceneController.instance.GameCamera.GetComponent<CameraControls>().bDisabled = true;

		Stage_One_CurrentSolIndex = new int[4];
		Slot1_PreviousAnimationIndex = new int[4];
		Stage_One_CurrentSolIndex[0] = -1;
		Stage_One_CurrentSolIndex[1] = -1;
		Stage_One_CurrentSolIndex[2] = -1;
		Stage_One_CurrentSolIndex[3] = -1;

		Stage_Two_CurrentSolIndex = new int[6];
		Stage_Two_CurrentSolIndex[0]= -1;
		Stage_Two_CurrentSolIndex[1]= -1;
		Stage_Two_CurrentSolIndex[2]= -1;
		Stage_Two_CurrentSolIndex[3]= -1;
		Stage_Two_CurrentSolIndex[4]= -1;
		Stage_Two_CurrentSolIndex[5]= -1;
		
		Stage_Three_CurrentSolIndex = new int[4];
		Stage_Three_CurrentSolIndex[0]= -1;
		Stage_Three_CurrentSolIndex[1]= -1;
		Stage_Three_CurrentSolIndex[2]= -1;
		Stage_Three_CurrentSolIndex[3]= -1;

		// Starting chaser positions; StageThreeAllLightsOff writes these same values back on every
		// slot change.
		Slot1_AnimationIndex = new int[3];
		Slot1_AnimationIndex[0] = 0;
		Slot1_AnimationIndex[1] = 5;
		Slot1_AnimationIndex[2] = 11;

		Slot1_PreviousAnimationIndex_InnerRing = new int[4];
		Slot1_AnimationIndex_InnerRing = new int[3];
		Slot1_AnimationIndex_InnerRing[0] = 16;
		Slot1_AnimationIndex_InnerRing[1] = 21;
		Slot1_AnimationIndex_InnerRing[2] = 27;

		Pattern4_PreviousAnimationIndex_InnerRing = new int[4];
		Pattern4_AnimationIndex_InnerRing = new int[4];
		Pattern4_AnimationIndex_InnerRing[0] = 28;
		Pattern4_AnimationIndex_InnerRing[1] = 28;
		Pattern4_AnimationIndex_InnerRing[2] = 20;
		Pattern4_AnimationIndex_InnerRing[3] = 20;

		Pattern6_PreviousAnimationIndex_InnerRing = new int[4];
		Pattern6_AnimationIndex_InnerRing = new int[4];
		Pattern6_AnimationIndex_InnerRing[0] = 16;
		Pattern6_AnimationIndex_InnerRing[1] = 16;
		Pattern6_AnimationIndex_InnerRing[2] = 24;
		Pattern6_AnimationIndex_InnerRing[3] = 24;

//ColoredTilesStage2 currentsolindex enumtiles
		LightsOuterRing[0].renderer.material = ColoredTilesStage2[6].renderer.material;

		// Ring lights start with colors offset into ColoredTilesStage2: outer light i takes color
		// (i + 6) mod 8, center (i + 1) mod 8 and inner (i + 5) mod 8. For example, outer light 1
		// gets color 7 and outer light 2 gets color 0.
		LightsOuterRing[1].renderer.material = ColoredTilesStage2[7].renderer.material;
		LightsOuterRing[2].renderer.material = ColoredTilesStage2[0].renderer.material;
		LightsOuterRing[3].renderer.material = ColoredTilesStage2[1].renderer.material;
		LightsOuterRing[4].renderer.material = ColoredTilesStage2[2].renderer.material;
		LightsOuterRing[5].renderer.material = ColoredTilesStage2[3].renderer.material;
		LightsOuterRing[6].renderer.material = ColoredTilesStage2[4].renderer.material;
		LightsOuterRing[7].renderer.material = ColoredTilesStage2[5].renderer.material;

		LightsCenterRing[0].renderer.material = ColoredTilesStage2[1].renderer.material;		
		LightsCenterRing[1].renderer.material = ColoredTilesStage2[2].renderer.material;
		LightsCenterRing[2].renderer.material = ColoredTilesStage2[3].renderer.material;
		LightsCenterRing[3].renderer.material = ColoredTilesStage2[4].renderer.material;
		LightsCenterRing[4].renderer.material = ColoredTilesStage2[5].renderer.material;
		LightsCenterRing[5].renderer.material = ColoredTilesStage2[6].renderer.material;
		LightsCenterRing[6].renderer.material = ColoredTilesStage2[7].renderer.material;
		LightsCenterRing[7].renderer.material = ColoredTilesStage2[0].renderer.material;

		LightsInnerRing[0].renderer.material = ColoredTilesStage2[5].renderer.material;
		LightsInnerRing[1].renderer.material = ColoredTilesStage2[6].renderer.material;
		LightsInnerRing[2].renderer.material = ColoredTilesStage2[7].renderer.material;
		LightsInnerRing[3].renderer.material = ColoredTilesStage2[0].renderer.material;
		LightsInnerRing[4].renderer.material = ColoredTilesStage2[1].renderer.material;
		LightsInnerRing[5].renderer.material = ColoredTilesStage2[2].renderer.material;
		LightsInnerRing[6].renderer.material = ColoredTilesStage2[3].renderer.material;
		LightsInnerRing[7].renderer.material = ColoredTilesStage2[4].renderer.material;

		//If chapter doesnt have level 1, 2 and 3 reset to first stage
		if(!ChapterData.instance.HasState(States_t.CH26_LEVEL1) && !ChapterData.instance.HasState(States_t.CH26_LEVEL2) && !ChapterData.instance.HasState(States_t.CH26_LEVEL3))
		{
			// No stage recorded: begin at stage 0 with only its board and map shown.
			CurrentStage = 0;
			ShowHideBoards(CurrentStage,true);
			ShowHideBoards(1, false);
			ShowHideBoards(2, false);
			
			Maps[0].Show(true,true);
			Maps[1].Hide(true,true);
			Maps[2].Hide(true,true);
		}
		else if(!ChapterData.instance.HasState(States_t.CH26_LEVEL2)){
			// Stage one done but not stage two: resume at stage 1 with door 0 already open and the
			// stage-one lights hidden.
			CurrentStage = 1;
			ShowHideBoards(CurrentStage,true);
			ShowHideBoards(0, false);
			ShowHideBoards(2, false);

			Maps[0].Hide(true,true);
			Maps[1].Show(true,true);
			Maps[2].Hide(true,true);

			//Open Door Stage1
			Doors[0].transform.position = DoorsOpenPosition[0].transform.position;

			HideLightsStageOne();
		}
		else if(!ChapterData.instance.HasState(States_t.CH26_LEVEL3))
		{
			// Stages one and two done but not three: resume at stage 2 with doors 0 and 1 open and
			// the loop at slot 0. If stage three is recorded too, no branch runs and CurrentStage
			// keeps whatever value it had before Start.
			CurrentStage = 2;
			ShowHideBoards(CurrentStage,true);
			ShowHideBoards(0, false);
			ShowHideBoards(1, false);

			TimerCountIndex=0;
			ShowHideLoopingSlots(TimerCountIndex);

			Maps[0].Hide(true,true);
			Maps[1].Hide(true,true);
			Maps[2].Show(true,true);
			
			//Open Door Stage1
			Doors[0].transform.position = DoorsOpenPosition[0].transform.position;
			//Open Door Stage2
			Doors[1].transform.position = DoorsOpenPosition[1].transform.position;

			HideLightsStageOne();
					// Stage three animation starts here on loading, or in CheckStage2Solution in play.
					AnimateStage3 = true;
		}
	}

	private void HideLightsStageOne(){
		// Hides the first nine stage-one lights, whichever beetles were placed.
		for(int i = 0 ; i < 9 ; i++)
		{
			Lights_Stage_1[i].Hide(true,true);
		}
	}

	private void CheckStage2Solution(){
			// Runs whenever any ring runs out of steps, so the blocker is lifted and all six slots
			// are checked each time a ring stops.
			DisableInput(false);
			if(IsStage_Two_Solved()){
							ChapterData.instance.AddState(States_t.CH26_LEVEL2);
							// Sets up stage three as Start does when it loads at that stage.
							CurrentStage = 2;
							ShowHideBoards(CurrentStage,true);
							ShowHideBoards(1, false);
							Maps[1].Hide(true,true);
							Maps[2].Show(true,true);
							// Highlights the slot for the current TimerCountIndex, which is 0
							// unless something has already changed it.
							ShowHideLoopingSlots(TimerCountIndex);
							AnimateStage3 = true;
							AnimateDoor = new BeetleAnimate(Doors[1], Doors[1].transform.position, DoorsOpenPosition[1].transform.position, 0, 1, 0);
							MoveDoor = true;
						SceneController.instance.sfxAudioSource.audio.PlayOneShot(DoorOpenSound);
					}
	}

	private void DisableInput(bool DoDisable){
		if(DoDisable){
			DisablePlayerInput.Show(true,true);
		}
		else{
			DisablePlayerInput.Hide(true,true);
		}
	}
	
	private void ActivateOuterRing(bool MoveForward){
			// Lights the highlight tile at the current index and the one four places round, then
			// steps the index with wraparound. For example, index 6 lights 6 and 2, then moves to
			// 7 forward or 5 backward, and 7 forward wraps to 0.
			if(MoveForward){
			int CurrentOpposite = OuterRingCurrentLocationIndex+4;
			if(CurrentOpposite > 7){
				CurrentOpposite -=8;
			}
			OuterRing[OuterRingCurrentLocationIndex].Show(true,true);
			OuterRing[CurrentOpposite].Show(true,true);
			OuterRingCurrentLocationIndex+=1;

				if(OuterRingCurrentLocationIndex >7){
					OuterRingCurrentLocationIndex = 0;
				}
		}
		else
		{
			int CurrentOpposite = OuterRingCurrentLocationIndex+4;
			if(CurrentOpposite > 7){
				CurrentOpposite -=8;
			}
			OuterRing[OuterRingCurrentLocationIndex].Show(true,true);
			OuterRing[CurrentOpposite].Show(true,true);
			OuterRingCurrentLocationIndex-=1;

			if(OuterRingCurrentLocationIndex <0){
				OuterRingCurrentLocationIndex = 7;
			}
		}
	}
	/// <summary>
	/// Same stepping as ActivateOuterRing, on the center ring's index and tiles.
	/// </summary>
	private void ActivateCenterRing(bool MoveForward){
		if(MoveForward){
			int CurrentOpposite = CenterRingCurrentLocationIndex+4;
			if(CurrentOpposite > 7){
				CurrentOpposite -=8;
			}
			CenterRing[CenterRingCurrentLocationIndex].Show(true,true);
			CenterRing[CurrentOpposite].Show(true,true);

			CenterRingCurrentLocationIndex+=1;

			if(CenterRingCurrentLocationIndex >7){
				CenterRingCurrentLocationIndex = 0;
			}
		}
		else
		{
			int CurrentOpposite = CenterRingCurrentLocationIndex+4;
			if(CurrentOpposite > 7){
				CurrentOpposite -=8;
			}
			CenterRing[CenterRingCurrentLocationIndex].Show(true,true);
			CenterRing[CurrentOpposite].Show(true,true);

			CenterRingCurrentLocationIndex-=1;

			if(CenterRingCurrentLocationIndex < 0){
				CenterRingCurrentLocationIndex = 7;
			}

		}
	}
	/// <summary>
	/// Same stepping as ActivateOuterRing, on the inner ring's index and tiles.
	/// </summary>
	private void ActivateInnerRing(bool MoveForward){

		if(MoveForward){

			int CurrentOpposite = InnerRingCurrentLocationIndex+4;
			if(CurrentOpposite > 7){
				CurrentOpposite -=8;
			}

			InnerRing[InnerRingCurrentLocationIndex].Show(true,true);
			InnerRing[CurrentOpposite].Show(true,true);

			InnerRingCurrentLocationIndex+=1;

			if(InnerRingCurrentLocationIndex >7){
				InnerRingCurrentLocationIndex = 0;
			}
		}
		else
		{
			int CurrentOpposite = InnerRingCurrentLocationIndex+4;
			if(CurrentOpposite > 7){
				CurrentOpposite -=8;
			}

			InnerRing[InnerRingCurrentLocationIndex].Show(true,true);
			InnerRing[CurrentOpposite].Show(true,true);
								
			InnerRingCurrentLocationIndex-=1;
			
			if(InnerRingCurrentLocationIndex <0){
				InnerRingCurrentLocationIndex = 7;
				
			}

		}
	}

	private void MoveLightsOuterRing(bool MoveForward, GameObject[] Lights){

		//Move Light in the right direction
		Material[] CurrentMaterials = new Material[8];
		// All eight materials are read before any is written, so each assignment below uses the
		// value from before the rotation.
		for(int i=0;i<CurrentMaterials.Length;i++){
			CurrentMaterials[i] = Lights[i].renderer.material;
		}

		// Forward moves each color one place toward index 0, with light 7 taking light 0's old
		// color; backward moves each one place toward 7, with light 0 taking light 7's. Eight
		// steps either way restore the start.
		if(MoveForward){
			Lights[0].renderer.material = CurrentMaterials[1];
			Lights[1].renderer.material = CurrentMaterials[2];
			Lights[2].renderer.material = CurrentMaterials[3];
			Lights[3].renderer.material = CurrentMaterials[4];
			Lights[4].renderer.material = CurrentMaterials[5];
			Lights[5].renderer.material = CurrentMaterials[6];
			Lights[6].renderer.material = CurrentMaterials[7];
			Lights[7].renderer.material = CurrentMaterials[0];
		}
		else
		{
			Lights[0].renderer.material = CurrentMaterials[7];
			Lights[1].renderer.material = CurrentMaterials[0];
			Lights[2].renderer.material = CurrentMaterials[1];
			Lights[3].renderer.material = CurrentMaterials[2];
			Lights[4].renderer.material = CurrentMaterials[3];
			Lights[5].renderer.material = CurrentMaterials[4];
			Lights[6].renderer.material = CurrentMaterials[5];
			Lights[7].renderer.material = CurrentMaterials[6];
		}
	}

	private void AllRingsOff(){
		// Assumes all three highlight arrays have eight entries.
		for(int i =0;i<8;i++){
			OuterRing[i].Hide(true,true);
			CenterRing[i].Hide(true,true);
			InnerRing[i].Hide(true,true);
		}
	}

	//0-15
	private void AnimateStageThreeLights(int TimerIndex, bool IsOn){
		// Draws the outer-ring pattern for the highlighted slot every half second. Slot 0 runs
		// three chasers, slot 1 blinks the whole ring, and slots 2 and 3 swap between two groups
		// of tiles.
		switch(TimerIndex){
		case 0:
			//Slot 1 row 2 lights out - previous index
			Lights_Stage_3[Slot1_PreviousAnimationIndex[0]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Slot1_PreviousAnimationIndex[1]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Slot1_PreviousAnimationIndex[2]].renderer.material = TransparentTile.renderer.material;
			//Slot 1 row 1 lights - current index
			Lights_Stage_3[Slot1_AnimationIndex[0]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Slot1_AnimationIndex[1]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Slot1_AnimationIndex[2]].renderer.material = RedTile.renderer.material;


			// Each call moves the three chasers on one tile and wraps past 15 to 0. Case 0 ignores
			// IsOn, so the third chaser goes 11, 12, 13, 14, 15, then 0.
			Slot1_PreviousAnimationIndex[0] = Slot1_AnimationIndex[0];
			Slot1_PreviousAnimationIndex[1] = Slot1_AnimationIndex[1];
			Slot1_PreviousAnimationIndex[2] = Slot1_AnimationIndex[2];

			Slot1_AnimationIndex[0] +=1 ;
			Slot1_AnimationIndex[1] +=1 ;
			Slot1_AnimationIndex[2] +=1 ;


			if(Slot1_AnimationIndex[0] >15){
				Slot1_AnimationIndex[0]-=16;
			}
			if(Slot1_AnimationIndex[1] >15){
				Slot1_AnimationIndex[1]-=16;
			}
			if(Slot1_AnimationIndex[2] >15){
				Slot1_AnimationIndex[2]-=16;
			}
			break;
		case 1:
			if(IsOn){
				for(int i=0;i<16;i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
			}
			else{
				StageThreeOuterRingOff();
			}
			break;
		case 2:
			//Lights off first - then a simple loop
			//Outer 0-15
			if(IsOn){
				
				StageThreeOuterRingOff();
				
				// The on phase lights tiles 0 to 4 and 12 to 15 and the off phase lights 5 to 11,
				// so the lit group swaps every half second.
				for(int i =0; i < 5 ; i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
				
				for(int i =12; i < 16 ; i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
			}
			else{
				
				StageThreeOuterRingOff();
				
				for(int i=5;i<12;i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
			}
			break;
		case 3:
			if(IsOn){
				
				StageThreeOuterRingOff();
				//0-7 then 8-15
				for(int i=0; i<8;i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
			}
			else{
				StageThreeOuterRingOff();
				
				for(int i=8; i<16; i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
				
			}
			break;
		}
	}

	private void AnimateBeetleLights(int BeetleIndex, bool IsOn){
		// Draws the inner-ring pattern chosen by the item index of the beetle in the highlighted
		// slot, cases 0 to 8. Blinking cases use IsOn; moving cases ignore it and advance one step
		// per call.
		switch(BeetleIndex){
		case 0:
			//16-31
			if(IsOn){
				// The on phase lights 16 to 20 and 28 to 31; the off phase lights 21 to 27.
				StageThreeInnerRingOff();
				for(int i = 16; i<21; i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
				for(int i = 28; i<32; i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
			}
			else{
				StageThreeInnerRingOff();
				for(int i = 21; i<28; i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
			}

			break;
		case 1:
			//Slot 2 row 2 lights out - previous index
			Lights_Stage_3[Slot1_PreviousAnimationIndex_InnerRing[2]].renderer.material = TransparentTile.renderer.material;
			//Slot 2 row 1 lights - current index
			Lights_Stage_3[Slot1_AnimationIndex_InnerRing[2]].renderer.material = RedTile.renderer.material;

			// Uses element 2 of the chaser array alone, so one light runs from 27 up to 31 and
			// then to 16, since 31 + 1 - 16 = 16.
			Slot1_PreviousAnimationIndex_InnerRing[2] = Slot1_AnimationIndex_InnerRing[2];
			Slot1_AnimationIndex_InnerRing[2] +=1;

			
			if(Slot1_AnimationIndex_InnerRing[2] >31){
				Slot1_AnimationIndex_InnerRing[2]-=16;
			}
			break;
		case 2:
			//Beetle on the left, indexes to start at 16
			if(IsOn){
				// Odd and even inner tiles swap every half second.
				Lights_Stage_3[16].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[18].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[20].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[22].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[24].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[26].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[28].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[30].renderer.material = RedTile.renderer.material;

				Lights_Stage_3[17].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[19].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[21].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[23].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[25].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[27].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[29].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[31].renderer.material = TransparentTile.renderer.material;
			}
			else{
				Lights_Stage_3[16].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[18].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[20].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[22].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[24].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[26].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[28].renderer.material = TransparentTile.renderer.material;
				Lights_Stage_3[30].renderer.material = TransparentTile.renderer.material;
	
				Lights_Stage_3[17].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[19].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[21].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[23].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[25].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[27].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[29].renderer.material = RedTile.renderer.material;
				Lights_Stage_3[31].renderer.material = RedTile.renderer.material;
			}

			break;
		case 3:
			//All 3 slots row 2 lights out
			Lights_Stage_3[Slot1_PreviousAnimationIndex_InnerRing[0]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Slot1_PreviousAnimationIndex_InnerRing[1]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Slot1_PreviousAnimationIndex_InnerRing[2]].renderer.material = TransparentTile.renderer.material;
			//All 3 slot row 1 lights - current index
			Lights_Stage_3[Slot1_AnimationIndex_InnerRing[0]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Slot1_AnimationIndex_InnerRing[1]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Slot1_AnimationIndex_InnerRing[2]].renderer.material = RedTile.renderer.material;

		

			// After lighting, the three chasers step on by one and wrap within 16 to 31; for
			// example, 27 runs 28, 29, 30, 31 and then 16.
			Slot1_PreviousAnimationIndex_InnerRing[0] = Slot1_AnimationIndex_InnerRing[0];
			Slot1_PreviousAnimationIndex_InnerRing[1] = Slot1_AnimationIndex_InnerRing[1];
			Slot1_PreviousAnimationIndex_InnerRing[2] = Slot1_AnimationIndex_InnerRing[2];

			Slot1_AnimationIndex_InnerRing[0] +=1 ;
			Slot1_AnimationIndex_InnerRing[1] +=1 ;
			Slot1_AnimationIndex_InnerRing[2] +=1 ;

			if(Slot1_AnimationIndex_InnerRing[0] >31){
				Slot1_AnimationIndex_InnerRing[0]-=16;
			}
			if(Slot1_AnimationIndex_InnerRing[1] >31){
				Slot1_AnimationIndex_InnerRing[1]-=16;
			}
			if(Slot1_AnimationIndex_InnerRing[2] >31){
				Slot1_AnimationIndex_InnerRing[2]-=16;
			}
			break;
		case 4:
		
			Lights_Stage_3[Pattern4_PreviousAnimationIndex_InnerRing[0]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Pattern4_PreviousAnimationIndex_InnerRing[1]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Pattern4_PreviousAnimationIndex_InnerRing[2]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Pattern4_PreviousAnimationIndex_InnerRing[3]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Pattern4_AnimationIndex_InnerRing[0]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Pattern4_AnimationIndex_InnerRing[1]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Pattern4_AnimationIndex_InnerRing[2]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Pattern4_AnimationIndex_InnerRing[3]].renderer.material = RedTile.renderer.material;

			
			Pattern4_PreviousAnimationIndex_InnerRing[0] = Pattern4_AnimationIndex_InnerRing[0];
			Pattern4_PreviousAnimationIndex_InnerRing[1] = Pattern4_AnimationIndex_InnerRing[1];
			Pattern4_PreviousAnimationIndex_InnerRing[2] = Pattern4_AnimationIndex_InnerRing[2];
			Pattern4_PreviousAnimationIndex_InnerRing[3] = Pattern4_AnimationIndex_InnerRing[3];

			// Each position moves within its own range and jumps back to its start when it leaves
			// it. Element 0 runs 28 to 31, element 1 runs 28 down to 24, element 2 runs 20 down to
			// 16 and element 3 runs 20 up to 24. For example, element 1 goes 28, 27, 26, 25, 24,
			// and 23 resets it to 28.
			Pattern4_AnimationIndex_InnerRing[0] += 1;
			Pattern4_AnimationIndex_InnerRing[1] -=1;
			Pattern4_AnimationIndex_InnerRing[2] -=1;
			Pattern4_AnimationIndex_InnerRing[3] += 1;


			
			if(Pattern4_AnimationIndex_InnerRing[0] >31){
				Pattern4_AnimationIndex_InnerRing[0]=28;
			}
			if(Pattern4_AnimationIndex_InnerRing[1] <24){
				Pattern4_AnimationIndex_InnerRing[1]=28;
			}
			if(Pattern4_AnimationIndex_InnerRing[2] <16){
				Pattern4_AnimationIndex_InnerRing[2]=20;
			}
			if(Pattern4_AnimationIndex_InnerRing[3] >24){
				Pattern4_AnimationIndex_InnerRing[3]=20;
			}
			
			break;
		case 5:
			//16-31
			if(IsOn){
				StageThreeInnerRingOff();
				
				for(int i = 16; i<24; i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
			}
			else{
				StageThreeInnerRingOff();
				
				for(int i = 24; i<32; i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}
			}
			break;
		case 6:
			

			
			Lights_Stage_3[Pattern6_PreviousAnimationIndex_InnerRing[0]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Pattern6_PreviousAnimationIndex_InnerRing[1]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Pattern6_PreviousAnimationIndex_InnerRing[2]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Pattern6_PreviousAnimationIndex_InnerRing[3]].renderer.material = TransparentTile.renderer.material;
			Lights_Stage_3[Pattern6_AnimationIndex_InnerRing[0]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Pattern6_AnimationIndex_InnerRing[1]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Pattern6_AnimationIndex_InnerRing[2]].renderer.material = RedTile.renderer.material;
			Lights_Stage_3[Pattern6_AnimationIndex_InnerRing[3]].renderer.material = RedTile.renderer.material;



			Pattern6_PreviousAnimationIndex_InnerRing[0] = Pattern6_AnimationIndex_InnerRing[0];
			Pattern6_PreviousAnimationIndex_InnerRing[1] = Pattern6_AnimationIndex_InnerRing[1];
			Pattern6_PreviousAnimationIndex_InnerRing[2] = Pattern6_AnimationIndex_InnerRing[2];
			Pattern6_PreviousAnimationIndex_InnerRing[3] = Pattern6_AnimationIndex_InnerRing[3];


			// Element 1 starts at 16. Each time it is at 16 it is set to 32, so the decrement
			// gives 31, and once it drops below 23 it returns to 16. It therefore cycles 16, 31,
			// 30 down to 23, then 16 again.
			if(Pattern6_AnimationIndex_InnerRing[1] ==16){
				Pattern6_AnimationIndex_InnerRing[1] = 32;
			}
			Pattern6_AnimationIndex_InnerRing[0] += 1;
			Pattern6_AnimationIndex_InnerRing[1] -=1;
			Pattern6_AnimationIndex_InnerRing[2] -=1;
			Pattern6_AnimationIndex_InnerRing[3] += 1;


			// Element 0 counts 16 up to 25, element 2 counts 24 down to 16 and element 3 counts 24
			// up to 31, each returning to its start when it leaves that range.
			if(Pattern6_AnimationIndex_InnerRing[0] >25){
				Pattern6_AnimationIndex_InnerRing[0]=16;
			}
			if(Pattern6_AnimationIndex_InnerRing[1] <23){
				Pattern6_AnimationIndex_InnerRing[1]=16;
			}
			if(Pattern6_AnimationIndex_InnerRing[2] <16){
				Pattern6_AnimationIndex_InnerRing[2]=24;
			}
			if(Pattern6_AnimationIndex_InnerRing[3] >31){
				Pattern6_AnimationIndex_InnerRing[3]=24;
			}

			break;
		case 7:
			if(IsOn){
	                        for(int i =16; i<32;i++){
	                                   Lights_Stage_3[i].renderer.material = RedTile.renderer.material;                                    
				                }
			}
			else{
				StageThreeInnerRingOff();
			}
			break;
		case 8:
			//16-32
			if(IsOn){
				// Case 8 only lights the inner ring. The off phase leaves it lit until the next
				// slot change clears every tile.
				for(int i =16; i<32;i++){
					Lights_Stage_3[i].renderer.material = RedTile.renderer.material;
				}

			}			
			break;
		}
	}

	private void StageThreeAllLightsOff(){
		// Clears all 32 tiles and puts every chaser back at its start. The previous-position
		// arrays are left unchanged, because the tiles they point at are now transparent anyway.
		for(int i=0;i<32;i++){
			Lights_Stage_3[i].renderer.material = TransparentTile.renderer.material;
		}

		Slot1_AnimationIndex[0] = 0;
		Slot1_AnimationIndex[1] = 5;
		Slot1_AnimationIndex[2] = 11;

		Slot1_AnimationIndex_InnerRing[0] = 16;
		Slot1_AnimationIndex_InnerRing[1] = 21;
		Slot1_AnimationIndex_InnerRing[2] = 27;
		
		Pattern4_AnimationIndex_InnerRing[0] = 28;
		Pattern4_AnimationIndex_InnerRing[1] = 28;
		Pattern4_AnimationIndex_InnerRing[2] = 20;
		Pattern4_AnimationIndex_InnerRing[3] = 20;

		Pattern6_AnimationIndex_InnerRing[0] = 16;
		Pattern6_AnimationIndex_InnerRing[1] = 16;
		Pattern6_AnimationIndex_InnerRing[2] = 24;
		Pattern6_AnimationIndex_InnerRing[3] = 24;
	}

	private void StageThreeOuterRingOff(){
		// Clears only outer tiles 0 to 15, leaving the beetle pattern untouched.
		for(int i=0;i<16;i++){
			Lights_Stage_3[i].renderer.material = TransparentTile.renderer.material;
		}
	}

        private void StageThreeInnerRingOff(){
		// Clears only inner tiles 16 to 31, leaving the slot pattern untouched.
		for(int i=16;i<32;i++){
			Lights_Stage_3[i].renderer.material = TransparentTile.renderer.material;
		}
	}

	//Beetle lights 16-31
	//OnUpdate changing Materials of lights to produce animations
	public void CheckWin(){

		//if all the checks are in place for third stage, win the game
		if(ChapterData.instance.HasState(States_t.CH26_LEVEL1) && ChapterData.instance.HasState(States_t.CH26_LEVEL2) && ChapterData.instance.HasState(States_t.CH26_LEVEL3) && ChapterData.instance.HasState(States_t.CH26_LEVEL4)){
			
			// Reached only when all four stage states are recorded; CH26_LEVEL4 is added together
			// with CH26_LEVEL3 when stage three is solved.
			MiniGame_Win();
			ActionOnWin.RunAction(gameObject,null);
		}
	}

	private void ShowHideBoards(int CurrentStageIndex, bool ShowIt ){
		// CurrentStageIndex indexes Boards directly, so Boards needs an entry for each stage 0 to
		// 2.
		if(ShowIt){
			Boards[CurrentStageIndex].Show(true,true);
		}
		else{
			Boards[CurrentStageIndex].Hide(true,true);
		}
	}

	private void ShowHideLoopingSlots(int CurrentLoopIndex){
		// Shows only the highlight for the given slot 0 to 3; any other value changes nothing.
		switch(CurrentLoopIndex){
		case 0:
			SlotHightlight[0].Show(true,true);
			SlotHightlight[1].Hide(true,true);
			SlotHightlight[2].Hide(true,true);
			SlotHightlight[3].Hide(true,true);
			break;
		case 1:
			SlotHightlight[0].Hide(true,true);
			SlotHightlight[1].Show(true,true);
			SlotHightlight[2].Hide(true,true);
			SlotHightlight[3].Hide(true,true);
			break;
		case 2:
			SlotHightlight[0].Hide(true,true);
			SlotHightlight[1].Hide(true,true);
			SlotHightlight[2].Show(true,true);
			SlotHightlight[3].Hide(true,true);
			break;
		case 3:
			SlotHightlight[0].Hide(true,true);
			SlotHightlight[1].Hide(true,true);
			SlotHightlight[2].Hide(true,true);
			SlotHightlight[3].Show(true,true);
			break;
		}
	}

	public void ProcessDroppedItem(int ItemIndex, int DropLocationIndex){
		// Routes a drop to the handler for CurrentStage; any other stage value ignores it.
		switch(CurrentStage){
		case 0:
			Stage_One_Dropped_Action(ItemIndex, DropLocationIndex);
			break;
		case 1:
			Stage_Two_Dropped_Action(ItemIndex, DropLocationIndex);
			break;
		case 2:
			Stage_Three_Dropped_Action(ItemIndex, DropLocationIndex);
			break;
		}
	}		

	public void ProcessReturnedItem(int ItemIndex, int DropLocationIndex){
		// Same routing for a beetle taken back out of a slot.
		switch(CurrentStage){
		case 0:
			Stage_One_Returned_Action(ItemIndex, DropLocationIndex);
			break;
		case 1:
			Stage_Two_Returned_Action (ItemIndex, DropLocationIndex);
			break;
		case 2:
			Stage_Three_Returned_Action(ItemIndex, DropLocationIndex);
			break;
		}
	}

	private void Stage_One_Dropped_Action(int ItemIndex, int DropLocationIndex){

			// If another beetle already holds the slot, it is sent home and its light hidden
			// before the new one is recorded, so each slot holds at most one beetle.
			bool bItemOut = IsBettleInDropLocation(DropLocationIndex,Stage_One_CurrentSolIndex);

			if(bItemOut){
				int curItem = Stage_One_CurrentSolIndex[DropLocationIndex];
				Stage_One_Returned_Action(curItem, DropLocationIndex);
			}

		Stage_One_CurrentSolIndex[DropLocationIndex] = ItemIndex;
		// Lights are indexed by beetle, not by slot, so the light shows which beetle was placed,
		// whatever slot it went to.
		Lights_Stage_1[ItemIndex].Show(true,true);

		// Solving moves CurrentStage from 0 to 1 at once, so the next drop goes to the stage-two
		// handler.
		if(IsStage_One_Solved()){
			ChapterData.instance.AddState(States_t.CH26_LEVEL1);
			// Sets up stage two as Start does when it loads at that stage.
			CurrentStage ++;
			ShowHideBoards(CurrentStage,true);
			ShowHideBoards(0, false);
			Maps[0].Hide(true,true);
			Maps[1].Show(true,true);
			HideLightsStageOne();
			
			//Open Level 1 Door
			AnimateDoor = new BeetleAnimate(Doors[0], Doors[0].transform.position, DoorsOpenPosition[0].transform.position, 0, 1, 0);
			MoveDoor = true;
			SceneController.instance.sfxAudioSource.audio.PlayOneShot(DoorOpenSound);
		}
	}

	private void Stage_One_Returned_Action(int ItemIndex, int DropLocationIndex){

		// Clears the slot and hides the light of the beetle that was in it.
		Stage_One_CurrentSolIndex[DropLocationIndex] = -1;
		Lights_Stage_1[ItemIndex].Hide(true,true);
	}

	private bool IsStage_One_Solved(){
		// Solved only when all four slots match exactly, so an empty slot (-1) fails unless the
		// solution also holds -1 there.
		bool bSolved = true;

		for(int i =0; i <4 ; i++)
		{
			if(Stage_One_IndexSolution[i] != Stage_One_CurrentSolIndex[i])
			{
				bSolved = false;
			}
		}
		
		return bSolved;
	}


	private void Stage_Two_Dropped_Action(int ItemIndex, int DropLocationIndex){

					// A displaced beetle goes through Stage_Two_Returned_Action first, which
					// queues its ring turning back.
					bool bItemOut = IsBettleInDropLocation(DropLocationIndex,Stage_Two_CurrentSolIndex);
		
					if(bItemOut){
						int curItem = Stage_Two_CurrentSolIndex[DropLocationIndex];
						Stage_Two_Returned_Action(curItem, DropLocationIndex);
					}
		
		Stage_Two_CurrentSolIndex[DropLocationIndex] = ItemIndex;
		// Each drop turns its ring ItemIndex + 1 steps; item 0 gives one step and item 6 seven.
		// Outer and inner rings turn forward and the center ring backward. The direction flag is
		// set after the Rotate call, which works because Update reads it only on a later frame.
		switch(DropLocationIndex)
		{
		case 0:
			//OuterMidRingLoc0
			//move outerring counter clockwise to moveLocIndex
			RotateOuterRingLight(ItemIndex+1);
			OuterRingLightMoveForward = true;
			break;
		case 1:
			//CenterRingLoc0
			RotateCenterRingLight(ItemIndex+1);
			CenterRingLightMoveForward = false;
			break;
		case 2:
			//CenterMidRingLoc1
			RotateCenterRingLight(ItemIndex+1);
			CenterRingLightMoveForward = false;
			break;
		case 3:
			//InnerRingLoc0
			RotateInnerRingLight(ItemIndex+1);
			InnerRingLightMoveForward = true;
			break;
		case 4:
			//InnerMidRingLoc1
			RotateInnerRingLight(ItemIndex+1);
			InnerRingLightMoveForward = true;
			break;
		case 5:
			//InnerMidRingLoc2
			RotateInnerRingLight(ItemIndex+1);
			InnerRingLightMoveForward = true;
			break;
		}
	}

	private void Stage_Two_Returned_Action(int ItemIndex, int DropLocationIndex){
		Stage_Two_CurrentSolIndex[DropLocationIndex] = -1;
		
		// Removing a beetle turns the same ring the same number of steps the other way, undoing
		// its drop.
		switch(DropLocationIndex)
		{
		case 0:
			//OuterMidRingLoc0
			//move outerring counter clockwise to moveLocIndex
			RotateOuterRingLight(ItemIndex+1);
			OuterRingLightMoveForward = false;

			break;
		case 1:
			//CenterRingLoc0
			RotateCenterRingLight(ItemIndex+1);
			CenterRingLightMoveForward = true;

			break;
		case 2:
			//CenterMidRingLoc1
			RotateCenterRingLight(ItemIndex+1);
			CenterRingLightMoveForward = true;
			
			break;
		case 3:
			//InnerRingLoc0
			RotateInnerRingLight(ItemIndex+1);
			InnerRingLightMoveForward = false;
			
			break;
		case 4:
			//InnerMidRingLoc1
			RotateInnerRingLight(ItemIndex+1);
			InnerRingLightMoveForward = false;
			
			break;
		case 5:
			//InnerMidRingLoc2
			RotateInnerRingLight(ItemIndex+1);
			InnerRingLightMoveForward = false;
			
			break;
		}

	}

	private bool  IsStage_Two_Solved(){
		// Counts how many of the six slots hold an allowed item index, and all six must match. For
		// example, slots holding 1, 4, 3, 0, 6, 2 pass, while an empty slot (-1) anywhere fails.
		bool bSolved = false;
		//Check only certain combinations that should add up to the correct solution
		//1
		//3 or 4
		//3 or 4
		//6 or 2 or 0
		//6 or 2 or 0
		//6 or 2 or 0
		//if 0,1,2,3,4,5 in currentsolindex contains 1,3/4,3/4,6/0/2,6/0/2,6/0/2
		//then passes
		int LevelPassed=0;
		

		if(Stage_Two_CurrentSolIndex[0]==1){
			LevelPassed +=1 ;
		}
		if(Stage_Two_CurrentSolIndex[1]== 3 || Stage_Two_CurrentSolIndex[1]==4 ){
			LevelPassed +=1 ;
		}
		if(Stage_Two_CurrentSolIndex[2]== 3 || Stage_Two_CurrentSolIndex[2] ==4){
			LevelPassed +=1 ;
		}
		if(Stage_Two_CurrentSolIndex[3]==6 || Stage_Two_CurrentSolIndex[3]==2 || Stage_Two_CurrentSolIndex[3]==0){
			LevelPassed +=1 ;
		}
		if(Stage_Two_CurrentSolIndex[4]==6 || Stage_Two_CurrentSolIndex[4]==2 || Stage_Two_CurrentSolIndex[4]==0){
			LevelPassed +=1 ;
		}
		if(Stage_Two_CurrentSolIndex[5]==6 || Stage_Two_CurrentSolIndex[5]==2 || Stage_Two_CurrentSolIndex[5]==0){
			LevelPassed +=1 ;
		}
		
		if(LevelPassed == 6){
			
			bSolved = true;
		}
		else{
			bSolved = false;
		}
		
		return bSolved;
	}

	/// <summary>
	/// Sets, rather than adds to, the outer ring's pending steps, shows the input blocker and lets
	/// Update take one step per 0.6-second tick.
	/// </summary>
	private void RotateOuterRingLight(int TimesToMove)
	{
		//how far to move index
		OuterRingTimesToMoveLights = TimesToMove;
               	DisableInput(true);
		AnimateOuterRingLights = true;
	}

	/// <summary>
	/// Center-ring counterpart of RotateOuterRingLight.
	/// </summary>
	private void RotateCenterRingLight(int TimesToMove)
	{
		//how far to move index
		CenterRingTimesToMoveLights = TimesToMove;
               	DisableInput(true);
		AnimateCenterRingLights = true;
	
	}
	
	/// <summary>
	/// Inner-ring counterpart of RotateOuterRingLight.
	/// </summary>
	private void RotateInnerRingLight(int TimesToMove)
	{
        	//how far to move index
        	InnerRingTimesToMoveLights = TimesToMove;
               	DisableInput(true);
        	AnimateInnerRingLights = true;

	}

	private void Stage_Three_Dropped_Action(int ItemIndex, int DropLocationIndex){
		bool bItemOut = IsBettleInDropLocation(DropLocationIndex,Stage_Three_CurrentSolIndex);

		if(bItemOut){
			int curItem = Stage_Three_CurrentSolIndex[DropLocationIndex];
			Stage_Three_Returned_Action(curItem, DropLocationIndex);
		}
		
		// Stage three only records the beetle; the Update loop reads the slot on its next
		// half-second tick to pick the beetle pattern.
		Stage_Three_CurrentSolIndex[DropLocationIndex] = ItemIndex;
		
		//Nothing to do since it automatically fires off animation 
		//when you drop given items in their drop locations.
	}

	private void Stage_Three_Returned_Action(int ItemIndex, int DropLocationIndex){
		// An emptied slot stops its beetle pattern being drawn from the next tick.
		Stage_Three_CurrentSolIndex[DropLocationIndex] = -1;
	}

	//Stage 3 Checks beetlespos
	private bool IsStage_Three_Solved(){
		// Checked only when the loop wraps from slot 3, so a correct layout can take up to one
		// full loop of four intervals to register.
		bool bSolved = true;
		
		for(int i =0; i <4 ; i++)
		{
			if(Stage_Three_IndexSolution[i] != Stage_Three_CurrentSolIndex[i])
			{
				bSolved = false;
			}
		}
		
		return bSolved;
	}

	private bool IsBettleInDropLocation(int DropLocationIndex, int[] CurrentSolutionIndex){
			//if a beetle is in the selected dropzone
			//Go back to home hotspot
			//return bItemOut(do action later after something is in the drop location)

			bool bItemOut = false;
			
			// -1 means empty. Otherwise the occupant's Dragger sends it back to its hot spot; the
			// caller must still clear the slot through its Returned action.
			if(CurrentSolutionIndex[DropLocationIndex] != -1){
				int ItemIndex = CurrentSolutionIndex[DropLocationIndex];
				
				Dragger drag = Beetles[ItemIndex].GetComponent<Dragger>();
				drag.GoBackToHotSpot();
				bItemOut=true;
			}
			
		
		return bItemOut;
	}
}
