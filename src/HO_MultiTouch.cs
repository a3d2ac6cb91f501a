/*
 * Moves a sprite through its animations, one step per NextAnim call, starting from its default
 * animation.
 */
using UnityEngine;

public class HO_MultiTouch : MonoBehaviour {
	
	//	Hold the current item
	PackedSprite CurrentGO;
	
	public int currentAnim = -1;

	// Use this for initialization
	void Start ()
	{
		CurrentGO = gameObject.GetComponent<PackedSprite>();
		
		currentAnim = CurrentGO.defaultAnim;
	}

	/// <summary>
	/// Wraps after the last animation; with three animations, index 2 goes to 0.
	/// </summary>
	public void NextAnim()
	{
		if(currentAnim == (CurrentGO.textureAnimations.Length - 1))
		{
			CurrentGO.PlayAnim(0);
			currentAnim = 0;
		}else
		{
			CurrentGO.PlayAnim(currentAnim + 1);
			currentAnim = currentAnim + 1;
		}
	}
}
