/*
 * Sends this button's ButtonIndex to Simon_Puzzle.ProcessClick on GameManager, where index 10
 * starts a round.
 */
using UnityEngine;

public class Simon_Button : MonoBehaviour {
	
	public MonoBehaviour GameManager;
	public int ButtonIndex = -1;
	
	public void ButtonPressed()
	{
		GameManager.GetComponent<Simon_Puzzle>().ProcessClick( ButtonIndex );
		
	}
}
