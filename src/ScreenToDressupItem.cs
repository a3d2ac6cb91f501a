/*
 * Hotspot for one dress-up item: a click hides this object, selects ItemReference on the
 * ScreenToDressup singleton, then shows that screen.
 */
using UnityEngine;

public class ScreenToDressupItem : HotSpot {
	
	
	public Dressup_Items_t ItemReference;
	// Use this for initialization
	public void Start(){
			
	}
	
	protected override bool ClickActionSubclass(ref POINTER_INFO ptr)
	{
		gameObject.GetComponent<ShowHide>().Hide(true, true);
		ScreenToDressup.instance.ShowDressupScreen(ItemReference);
		
		ScreenToDressup.instance.GetComponent<ShowHide>().Show(true, true);
		
		return true;
	}
	
}
