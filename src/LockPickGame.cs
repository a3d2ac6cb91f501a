/*
 * Lock-pick mini-game that records the order in which springs are pressed. Each press moves a
 * spring that has not moved yet, along with the pick. Update waits for the pick to stop, calls
 * Move on it again and checks the sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockPickGame : MiniGame
{
	public Mover LockPick;
	public Mover[] Springs;

	private bool MovingSpring = false;

	public ActionOnHelper ActionOnWin;

	private List<int> Moves = new List<int>();

	void Start()
	{
		MiniGame_Initialize(gameObject);
	}

	public void PressSpring(int i)
	{
		if(!Springs[i].bMoved)
		{
			Springs[i].Move();
			LockPick.Move();

			Moves.Add(i);

			MovingSpring = true;
		}
	}

	private void Skip()
	{
		MiniGame_Win();

		//trigger ActionOn. 
		ActionOnWin.RunAction(gameObject, null);
	}

	private void CheckWin()
	{
		//winning combo is 2-4-1
		
		if(Moves.Count == 3 && Moves[0] == 2 && Moves[1] == 4 && Moves[2] == 1)
		{
			Debug.Log("Win");

			MiniGame_Win();

			//trigger ActionOn. 
			ActionOnWin.RunAction(gameObject, null);
		}else
		{
			// A wrong sequence is kept until a fourth press; 2-4-3, for example, stays. Then every
			// spring marked as moved gets Move called again and the record is cleared.
			if(Moves.Count >= 4)
			{
				Moves.Clear();

				foreach(Mover m in Springs)
				{
					if(m.bMoved)
					{
						m.Move();
					}
				}
			}
		}
	}

	void Update()
	{
		if(MovingSpring && !LockPick.IsMoving())
		{
			LockPick.Move();
			MovingSpring = false;

			CheckWin();
		}
	}
}
