/*
 * Inventory hot spot that holds slot states and a current index; its AddGear method is empty.
 */
using UnityEngine;

public class GearPuzzleSpot : SceneInventoryHotSpot
{
	public States_t[] SlotStates;
	
	public int CurrentIndex;
	
	public GearPuzzleSpot()
	{
	}
	
	private void AddGear()
	{
	}
}
