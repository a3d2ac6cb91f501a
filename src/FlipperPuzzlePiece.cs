/*
 * One tile of the flipper puzzle. Start finds the controller through the object named
 * FlipperPuzzle_Minigame, routes its own click action to FlipPiece and records its collider size
 * for the controller's Reset.
 */
using UnityEngine;

public class FlipperPuzzlePiece : HotSpot
{
		public int CurrentAnim;
		
		public Vector3 ColliderSize;
	
	public FlipperPuzzleGame GameController;
	
	// Use this for initialization
	public void Start()
		{
		GameObject go = GameObject.Find("FlipperPuzzle_Minigame");
		GameController = go.GetComponent<FlipperPuzzleGame>();

		gameObject.GetComponent<HotSpot>().ActionsOnClick.methodName =
							"FlipPiece";
			gameObject.GetComponent<HotSpot>().ActionsOnClick.reflectTo =
				gameObject.GetComponent<MonoBehaviour>();
		
        ColliderSize = gameObject.GetComponent<BoxCollider>().size;
    }
	
	public void FlipPiece()
	{
		// Only a flip from 0 to 1 asks for a win check; flipping back just plays animation 1.
		if (CurrentAnim == 0)
		{
			gameObject.GetComponent<PackedSprite>().PlayAnim(0);
			CurrentAnim = 1;
		
			GameController.CheckWin();
		}
		else if (CurrentAnim == 1)
		{
			gameObject.GetComponent<PackedSprite>().PlayAnim(1);
			CurrentAnim = 0;
		}
	}
}
