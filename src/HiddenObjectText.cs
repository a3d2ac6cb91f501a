using UnityEngine;

/// <summary>
/// Sends each click on a label to its game's ClickText.
/// </summary>
public class		HiddenObjectText : HotSpot
{
	public	HiddenObjectGame	theGame;
	
	protected override bool ClickActionSubclass(ref POINTER_INFO ptr) {
		theGame.ClickText(this);
		return true;
	}
}
