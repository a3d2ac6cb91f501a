/*
 * Serves as one key of the safe: Start finds the SAFE_PUZZLE object and redirects this HotSpot's
 * click to onpress, which sends KeyValue to Safe_Puzzle_Game and logs it.
 */
using UnityEngine;

public class Safe_Puzzle_Button : HotSpot {
	
	public int KeyValue;
	
	public Safe_Puzzle_Game TheGame;
	
	public void Start() {
		GameObject g = GameObject.Find("SAFE_PUZZLE");
		TheGame = g.GetComponent<Safe_Puzzle_Game>();
	
	gameObject.GetComponent<HotSpot>().ActionsOnClick.reflectTo = gameObject.GetComponent<MonoBehaviour>();
		gameObject.GetComponent<HotSpot>().ActionsOnClick.methodName = "onpress";
		
	}
	
	public void onpress() {
		
		TheGame.ButtonPressed(KeyValue);
		Debug.Log("Button is pressed "+KeyValue);
	}
}
