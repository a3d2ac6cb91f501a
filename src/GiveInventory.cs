using UnityEngine;

public class GiveInventory : MonoBehaviour {
	// Use this to make inventory items with ID ints and save their state in save prefs utility.
	public Inventory_Items_t[] itemGive;
	public string SaveID;
	
	public void Start()
	{
		// Items are given only once per chapter save. The flag is stored under SaveID through the
		// chapter key after the items are added.
		if(GameSave.GetChapterInt(SaveID,0) == 0)
		{ 
			processGive();
			GameSave.SetChapterInt(SaveID,1);
		}
	}

	public void processGive()
	{
		for(int i = 0; i < itemGive.Length; i++)
		{
			InventoryController.instance.AddToInventory(itemGive[i], 1);
		}
	}
}
