using UnityEngine;

public class InventoryItemDef
{
	public Inventory_Items_t item;
	public GameObject gameObject;
	/// <summary>
	/// Count defaults to 1, so a new definition stands for a single item.
	/// </summary>
	public GameObject dragObject;  // the object drawn under inventory items, if it exists
	public int count = 1;
}
