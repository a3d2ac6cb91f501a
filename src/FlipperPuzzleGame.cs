/*
 * Checks a set of flip pieces against a target. Each flip to state 1 calls CheckWin, which
 * compares pieces 6, 11, 12, 13 and 18 with WinConditions at the same indexes, so both arrays need
 * at least 19 entries. CurrentStep counts failed checks. Reset returns flipped pieces to state 0,
 * restores their colliders and clears the count.
 */
using UnityEngine;
public class FlipperPuzzleGame : MiniGame
{
		public FlipperPuzzlePiece[] FlipperPieces;

		public int[] WinConditions;

		public int CurrentStep;

		public Vector3 ColliderSize;
		
		public Mover GameOver;

		public ActionOnHelper ActionOnWin;
	
		void Start()
		{
			MiniGame_Initialize(gameObject);
		}

	
		void Update()
		{
		
		}
	
		public void Skip()
		{
			//trigger ActionOn. 
			ActionOnWin.RunAction(gameObject, null);

			MiniGame_Win();
		}
	
		public void CheckWin()
		{
				// After four failed checks, the next check gives every piece's collider
				// ColliderSize and moves GameOver; the win test below still runs.
				if (CurrentStep == 4)
				{
				
						for (int i = 0; i < FlipperPieces.Length; i++)
						{
								FlipperPieces [i].GetComponent<BoxCollider>().size = ColliderSize;
						}

						GameOver.Move();
				}
		
				if (FlipperPieces [6].CurrentAnim == WinConditions [6] &&
						FlipperPieces [11].CurrentAnim == WinConditions [11] &&
						FlipperPieces [12].CurrentAnim == WinConditions [12] &&
						FlipperPieces [13].CurrentAnim == WinConditions [13] &&
						FlipperPieces [18].CurrentAnim == WinConditions [18])
				{
						Debug.Log("Game won!");
						//trigger ActionOn. 
						ActionOnWin.RunAction(gameObject, null);

						MiniGame_Win();
				}
				else
				{
						Debug.Log("Not all the pieces are aligned");

						CurrentStep = CurrentStep + 1;
				}
		}
	
		public void Reset()
		{
				for (int i = 0; i < FlipperPieces.Length; i++)
				{
						if (FlipperPieces [i].CurrentAnim == 1)
						{
								FlipperPieces [i].GetComponent<PackedSprite>().PlayAnim(1);
								FlipperPieces [i].CurrentAnim = 0;
						}

			FlipperPieces [i].GetComponent<BoxCollider>().size = FlipperPieces [i].ColliderSize;

						CurrentStep = 0;
				}
		}
}
