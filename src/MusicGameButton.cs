/*
 * Reports the item under this button: takes the first InventoryItem on this object or its children
 * and passes it, ButtonIndex and CorrectItem to Chapter_05_MiniGame.
 */
using UnityEngine;

public class MusicGameButton : MonoBehaviour {
	

	public int ButtonIndex = -1;
	
	public MonoBehaviour GameManager;
	
	public Inventory_Items_t CorrectItem;

	public void CastToManager()
	{
		Component itemComponent = GetComponentInChildren( typeof( InventoryItem ) );
		InventoryItem item = itemComponent.GetComponent<InventoryItem>();
		GameManager.GetComponent<Chapter_05_MiniGame>().ProcessClick( ButtonIndex, item.Item, CorrectItem );
	}

}
