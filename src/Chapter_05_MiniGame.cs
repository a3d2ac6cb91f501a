/*
 * Runs the snake-raising music puzzle. MusicGameButton reports which item sits on a button, and a
 * correct item raises that button's snake one location and plays its instrument note. Each snake's
 * raise count doubles as its index into its location array and wraps back to 0. When the counts
 * reach 5, 4 and 6, CheckWin starts a looping up-and-down dance driven from Update, which runs the
 * win action after TimeToKeepAnimatingSnakes seconds. CheckWin is named as each tween's completion
 * callback and is also called after clicks, so it guards against a restart.
 */
using UnityEngine;

public class Chapter_05_MiniGame : MiniGame {
	
	public ActionOnHelper ActionOnWin;
	
	public Inventory_Items_t[] itemGive;
	
	public GameObject Oswald;
	public GameObject Fabiano;
	public GameObject Ringo;
	public int OswaldWinningPosition;
	public int FabianoWinningLocation;
	public int RingoWinningPosition;
	
	/// <summary>
	/// True while the win dance runs; it gates both the dance legs and the end-of-dance timer in
	/// Update.
	/// </summary>
	private bool AnimateSnakes = false;
	
	public GameObject[] OswaldLocations;
	public GameObject[] FabianoLocations;
	public GameObject[] RingoLocations;
	/// <summary>
	/// Each count is how many steps that snake has been raised and is also the index of its current
	/// location; it resets to 0 when it reaches 6.
	/// </summary>
	public int Oswald_Raised_Times;
	public int Fabiano_Raised_Times;
	public int Ringo_Raised_Times;
	
	public AudioClip[] AccordionSounds;
	public AudioClip[] MelodicaSounds;
	public AudioClip[] PanfluteSounds;
	
	public AudioClip WinSound;
	
	/// <summary>
	/// For each snake at most one of Up and Down is set: while Down is set its animation heads to
	/// location 6, while Up is set it heads to location 0, and each finished leg starts the other.
	/// </summary>
	private bool OswaldUp = false;
	private bool OswaldDown = false;
	private bool FabianoUp = false;
	private bool FabianoDown = false;
	private bool RingoUp = false;
	private bool RingoDown = false;
	
	private SnakeAnimate AnimateOswald;
	private SnakeAnimate AnimateFabiano;
	private SnakeAnimate AnimateRingo;
	
	/// <summary>
	/// Seconds since the dance began; CheckWin resets it to 0, so the dance length is measured from
	/// the win.
	/// </summary>
	private float fTimer = 0.0f;
	public float TimeToKeepAnimatingSnakes = 5.0f;
	
	void Start () 
	{
		MiniGame_Initialize( this.gameObject );
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The timer grows every frame, even when no dance is running.
		fTimer += Time.deltaTime;
		
		if (AnimateSnakes)
		{
			// fTimer % 60 stays below 60, so TimeToKeepAnimatingSnakes must be below 60 to ever
			// end the dance; with the default 5 the win fires about five seconds after CheckWin.
			if ((fTimer % 60) >= TimeToKeepAnimatingSnakes) 
			{
				// The dance checks below still run this frame, but nothing drives them once
				// AnimateSnakes is false.
				fTimer = 0;
				AnimateSnakes = false;
				MiniGame_Win();
				ActionOnWin.RunAction( gameObject, null ); 
			}
			
			// Each Up check comes before its Down check, so a leg started here gets its first
			// Animate step in the same frame, while a leg started by the Down check waits for the
			// next frame.
			if( OswaldUp && AnimateOswald.OnUpdate() ) 
			{	
				OswaldUp = false;
				AnimateOswald = new SnakeAnimate(this.Oswald, Oswald.transform.position, OswaldLocations[6].transform.position, 0, 0.5f, 0 );
				OswaldDown = true;
			}
			
			if( OswaldDown && AnimateOswald.OnUpdate() ) 
			{	
				OswaldDown = false;
				AnimateOswald = new SnakeAnimate( Oswald, Oswald.transform.position, OswaldLocations[0].transform.position, 0, 0.5f, 0);
				OswaldUp = true;
			}
		
			if( FabianoUp && AnimateFabiano.OnUpdate() ) 
			{	
				FabianoUp = false;
				AnimateFabiano = new SnakeAnimate(Fabiano, Fabiano.transform.position, FabianoLocations[6].transform.position, 0, 0.5f, 0 );
				FabianoDown = true;
			}
			
			if( FabianoDown && AnimateFabiano.OnUpdate() ) 
			{	
				FabianoDown = false;
				AnimateFabiano = new SnakeAnimate( Fabiano, Fabiano.transform.position, FabianoLocations[0].transform.position, 0, 0.5f, 0);
				FabianoUp = true;
			}
			
			if( RingoUp && AnimateRingo.OnUpdate() ) 
			{	
				RingoUp = false;
				AnimateRingo = new SnakeAnimate(Ringo, Ringo.transform.position, RingoLocations[6].transform.position, 0, 0.5f, 0 );
				RingoDown = true;
			}
			
			if( RingoDown && AnimateRingo.OnUpdate() ) 
			{	
				RingoDown = false;
				AnimateRingo = new SnakeAnimate( Ringo, Ringo.transform.position, RingoLocations[0].transform.position, 0, 0.5f, 0);
				RingoUp = true;
			}
		}
	}

	
	/// <summary>
	/// Starts the dance: each snake animates from where it stands toward location 6 with Down set,
	/// and the win sound plays once.
	/// </summary>
	public void CheckWin()
	{
		

		// Winning counts: Oswald 5, Fabiano 4, Ringo 6. CheckWin can be called more than once for
		// a click; once the dance has started, the calls after it start nothing again.
		if( !AnimateSnakes && Oswald_Raised_Times == 5 && Fabiano_Raised_Times == 4 && Ringo_Raised_Times == 6)
		{
			 AnimateOswald = new SnakeAnimate(Oswald, Oswald.transform.position, OswaldLocations[6].transform.position, 0, 0.5f, 0 );
			 AnimateFabiano = new SnakeAnimate(Fabiano, Fabiano.transform.position, FabianoLocations[6].transform.position, 0, 0.5f, 0 );
			 AnimateRingo = new SnakeAnimate(Ringo, Ringo.transform.position, RingoLocations[6].transform.position, 0, 0.5f, 0 );
		
			OswaldDown = true;
			FabianoDown = true;
			RingoDown = true;
			AnimateSnakes = true;
			fTimer = 0;
			
			// Win sound
			SceneController.instance.sfxAudioSource.audio.PlayOneShot(WinSound);
		}
		
	}
	
	/// <summary>
	/// Only a matching item raises the snake; CheckWin runs either way.
	/// </summary>
	public void ProcessClick(int ButtonIndex, Inventory_Items_t CurrentItem, Inventory_Items_t CorrectItem )
	{
		if( CurrentItem == CorrectItem )
		{
			RaiseSnake( ButtonIndex );
		}
		
		CheckWin();
	}
	
	/// <summary>
	/// Buttons 1, 2 and 3 map to Oswald, Fabiano and Ringo; any other index does nothing. The note
	/// is chosen by the count before the raise, so each sound array needs entries 0 to 5.
	/// </summary>
	void RaiseSnake( int ButtonIndex )
	{
		switch( ButtonIndex )
		{
		case 1:
			// Example with seven locations: at count 5 a click plays note 5 and moves to location
			// 6; the next click sees 6, resets to 0, plays note 0 and moves to location 1.
			if(Oswald_Raised_Times == 6)
				{
					Oswald_Raised_Times = 0;
				}
			
			//Oswald sound per raise
			SceneController.instance.sfxAudioSource.audio.PlayOneShot(AccordionSounds[Oswald_Raised_Times]);
			
			// The wrap branch is reached only when the count sits at the last index; with seven or
			// more locations the reset above keeps that from happening.
			if( Oswald_Raised_Times < OswaldLocations.Length - 1 )
			{
				Oswald_Raised_Times++;
				// The move takes 0.25 s and names CheckWin as its completion callback.
				iTween.MoveTo(Oswald, iTween.Hash("position", OswaldLocations[Oswald_Raised_Times].transform.position, "time", 0.25f, "easetype", "linear", "oncomplete", "CheckWin" ) );
			}
			else
			{
				Oswald_Raised_Times = 0; 
				iTween.MoveTo(Oswald, iTween.Hash("position", OswaldLocations[0].transform.position, "time", 0.25f, "easetype", "linear", "oncomplete", "CheckWin"  ) );
			}
			
		break;
		
		case 2:
			if(Fabiano_Raised_Times == 6)
				{
					Fabiano_Raised_Times = 0;
				}
			
			//Fabiano sound per raise
			SceneController.instance.sfxAudioSource.audio.PlayOneShot(MelodicaSounds[Fabiano_Raised_Times]);
			
			
			
			if( Fabiano_Raised_Times < FabianoLocations.Length - 1 )
			{
				
				
				Fabiano_Raised_Times++;
				iTween.MoveTo(Fabiano, iTween.Hash("position", FabianoLocations[Fabiano_Raised_Times].transform.position, "time", 0.25f, "easetype", "linear", "oncomplete", "CheckWin" ) );
			}
			else
			{
					
				Fabiano_Raised_Times = 0; 
				iTween.MoveTo(Fabiano, iTween.Hash("position", FabianoLocations[0].transform.position, "time", 0.25f, "easetype", "linear", "oncomplete", "CheckWin"  ) );
			}
			
			// Fabiano and Ringo also check for a win right away, so for one click CheckWin runs
			// here and again in ProcessClick.
			CheckWin();
			
		break;
		
		case 3:
			if(Ringo_Raised_Times == 6)
				{
					Ringo_Raised_Times = 0;
				}
			
			//Ringo sound per raise
			SceneController.instance.sfxAudioSource.audio.PlayOneShot(PanfluteSounds[Ringo_Raised_Times]);
			
			if( Ringo_Raised_Times < RingoLocations.Length - 1 )
			{
				
				
				Ringo_Raised_Times++;
				
				
				iTween.MoveTo(Ringo, iTween.Hash("position", RingoLocations[Ringo_Raised_Times].transform.position, "time", 0.25f, "easetype", "linear", "oncomplete", "CheckWin" ) );
				
				
				
				
				
			}
			else
			{
					
				Ringo_Raised_Times = 0; 
				iTween.MoveTo(Ringo, iTween.Hash("position", RingoLocations[0].transform.position, "time", 0.25, "easetype", "linear", "oncomplete", "CheckWin"  ) );
			}
			
			CheckWin();
		break;	
		}
	}
	
	/// <summary>
	/// Adds one of each item in itemGive to the inventory; a duplicate entry adds one more per
	/// entry.
	/// </summary>
	public void processGive()
	{
		for(int i=0; i < itemGive.Length; i++)
		{
			InventoryController.instance.AddToInventory(itemGive[i],1);
		}
	}
	
}
