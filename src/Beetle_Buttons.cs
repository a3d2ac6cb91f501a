/*
 * Passes this button's ButtonIndex, as a grid slot, to Great_Puzzle_Doors.ProcessClick on
 * GameManager.
 */
using UnityEngine;

public class Beetle_Buttons : MonoBehaviour {
	
	
	public int ButtonIndex = -1;
	
	public MonoBehaviour GameManager;

	public void ButtonPressed()
	{
		GameManager.GetComponent<Great_Puzzle_Doors>().ProcessClick( ButtonIndex );
	}
}
