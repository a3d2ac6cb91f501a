/*
 * Drives the engine mini-game: Start disables camera controls, CheckWin runs the win action once
 * every WinStates state is recorded in ChapterData, and Skip does the same as soon as the first
 * two NeedStates are present.
 */
using UnityEngine;

public class Engine_Puzzle : MiniGame {
	
	
	public ActionOnHelper ActionOnWin;
	
	public States_t[] WinStates;
	public States_t[] NeedStates;
	
	
	// Use this for initialization
	void Start () 
	{
		MiniGame_Initialize( this.gameObject );
		SceneController.instance.GameCamera.GetComponent<CameraControls>().bDisabled = true;
	}
	
	public void CheckWin()
	{
		// An empty WinStates array wins at once.
		for( int i=0; i < WinStates.Length; i++ )
		{
			if( !ChapterData.instance.HasState( WinStates[i] ) )
				return;
		} 
		
		ActionOnWin.RunAction( this.gameObject, null );
		MiniGame_Win();
	}

	public void Skip ()
	{
		if (ChapterData.instance.HasState(NeedStates[0])&&ChapterData.instance.HasState(NeedStates[1])) 
		{
			ActionOnWin.RunAction( gameObject, null );
			MiniGame_Win();
		}
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
