/*
 * Tracks handle positions for the princess puzzle. When every handle's ItemStep equals the
 * WinValues entry at the same index, it wins and runs ActionOnWin. Handles call CheckWin after
 * each rotation.
 */
using UnityEngine;
public class PrincessPuzzle : MiniGame
{
    public PrincessPuzzleHandles[] GameHandles;
    public int[] WinValues; 

    public ActionOnHelper ActionOnWin;

    public bool bAligned;

    void Start()
    {
        MiniGame_Initialize(gameObject);
    }

    public void CheckWin()
    {
        for(int i = 0; i < GameHandles.Length; i++)
        {
            if(GameHandles[i].ItemStep != WinValues[i])
            {
                return;
            }
        }

        Debug.Log("We've won!!!");

        MiniGame_Win();

        //trigger ActionOn. 
        ActionOnWin.RunAction(gameObject, null);
    }

    private void Skip()
    {
        MiniGame_Win();

		//trigger ActionOn. 
		ActionOnWin.RunAction(gameObject, null);
	}
}
