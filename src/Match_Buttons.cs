/*
 * Acts as a toggle in the door puzzle's third stage: each click flips KeyValue, swaps the scar and
 * statue visuals along with their glows, and reports the new value and MyButtonIndex to
 * Great_Puzzle_Doors.
 */
using UnityEngine;

public class Match_Buttons : HotSpot {
	
	public bool KeyValue;
	
	public Great_Puzzle_Doors TheGame;
	public int MyButtonIndex;
	public ShowHide Scars;
	public ShowHide Statue1;
	public ShowHide Glow1;
	public ShowHide Glow2;
	
	/// <summary>
	/// Looks up the object named Great_Puzzle_Doors and redirects the HotSpot click action to call
	/// onpress by name.
	/// </summary>
	public void Start() {
		GameObject g = GameObject.Find("Great_Puzzle_Doors");
		TheGame = g.GetComponent<Great_Puzzle_Doors>();
		gameObject.GetComponent<HotSpot>().ActionsOnClick.reflectTo = gameObject.GetComponent<MonoBehaviour>();
		gameObject.GetComponent<HotSpot>().ActionsOnClick.methodName = "onpress";
		
	}
	
	public void onpress() {
		
		if (KeyValue == false)
		{
			KeyValue = true;
			// Glow1 and Glow2 are guarded only by the Scars and Statue1 checks, so each glow must
			// be assigned wherever its partner is.
			if(Scars != null)
			{	
				Scars.Show(true, true);
				Glow1.Show(true, true);
			}
			if(Statue1 != null)
			{	
				Statue1.Hide(true, true);
				Glow2.Hide(true, true);
			}
		}
		else
		if (KeyValue == true)
		{
			KeyValue = false;
			if(Scars != null)
			{	
				Scars.Hide(true, true);
				Glow1.Hide(true, true);
			}
			if(Statue1 != null)
			{	
				Statue1.Show(true, true);
				Glow2.Show(true, true);
			}
		}

		
		TheGame.ButtonPressed( KeyValue, MyButtonIndex );
	}
}
