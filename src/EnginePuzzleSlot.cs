using UnityEngine;

/// <summary>
/// Inventory slot of the engine puzzle; taking an item back out runs InventoryPickupAction.
/// </summary>
public class EnginePuzzleSlot : SceneInventoryHotSpot {
	
	public ActionOnHelper InventoryPickupAction;
	
	// Use this for initialization
	void Start () {
		
		Initialize();
		
	}
	
	protected override void ItemRemovedFromHotSpot()
	{
		InventoryPickupAction.RunAction( gameObject, null );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
