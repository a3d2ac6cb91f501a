/*
 * A serializable scene item and string action pair, forwarded with a dialog box and inventory item
 * to ChapterData.instance.ShowString.
 */
using UnityEngine;

[System.Serializable]
public class ShowString
{
	public Scene_Items_t scene_item;
	public StringAction_t StringAction;

    public void Show(DialogBox theBox, Inventory_Items_t InvItem)
    {
        ChapterData.instance.ShowString(theBox, scene_item, StringAction, InvItem);
    }
}
