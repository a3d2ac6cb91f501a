/*
 * Arrow button for the dragon chest puzzle. A click sends index to the game's top, bottom, left or
 * right handler, testing the flags in that order so only the first one set acts.
 */
using UnityEngine;

public class DragonChestButton : HotSpot
{
	public bool IsTop;
	public bool IsBottom;
	public bool IsRight;
	public bool IsLeft;

	public int index;

	public DragonChest theGame;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	protected override bool ClickActionSubclass(ref POINTER_INFO ptr)
	{
		if(IsTop)
		{
			theGame.ClickTopArrow(index);
		}else if(IsBottom)
		{
			theGame.ClickBottomArrow(index);
		}else if(IsLeft)
		{
			theGame.ClickLeftArrow(index);
		}else if(IsRight)
		{
			theGame.ClickRightArrow(index);
		}

		return true;
	}
}
