/*
 * On selection, runs the selected item's MenuButton click action, passing this list's GameObject
 * and null.
 */
using UnityEngine;

public class ScrollListController : UIScrollList
{
	// Use this for initialization
	void Start ()
	{
		this.scriptWithMethodToInvoke = this;
		this.methodToInvokeOnSelect = "MenuItemClicked";
		
		base.Start();
	}
		
	void MenuItemClicked()
	{
		SelectedItem.gameObject.GetComponent<MenuButton>().ActionOnClick.RunAction(this.gameObject, null);
	}
}
