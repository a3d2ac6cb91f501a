/*
 * Removes every item listed in itemTake from the inventory, passing false for each.
 */
using UnityEngine;

public class RemoveInventory : MonoBehaviour {
	
	public Inventory_Items_t[] itemTake;
	
	public void processRemove()
	{
		for(int i=0; i < itemTake.Length; i++)
		{
			InventoryController.instance.RemoveFromInventory(itemTake[i],false);
		}
	}
	
}
