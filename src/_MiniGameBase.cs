/*
 * Gives a minigame with no rules of its own the base setup on Start; CheckWin records a win and
 * runs ActionOnWin.
 */
using UnityEngine;

public class _MiniGameBase : MiniGame {
	public ActionOnHelper	ActionOnWin;

	// Use this for initialization
	void Start () {
		MiniGame_Initialize(gameObject);
	}
	
	public void CheckWin()
	{
		MiniGame_Win();
		ActionOnWin.RunAction(this.gameObject, null);
	}
}
