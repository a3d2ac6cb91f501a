/*
 * Holds an inventory item's type and picks the hotspot it is dropped on. A hotspot that wants this
 * item wins at once; otherwise the overlapping hotspot with the lowest z is chosen.
 */
using UnityEngine;

public class InventoryItem : MonoBehaviour
{
	public Inventory_Items_t Item;

	public GameObject DragObject;

	public Vector3 OriginalSize;

	public int count = 1;

	void Start()
	{
		if (DragObject != null)
		{
			OriginalSize = transform.localScale;
		}
	}

	public HotSpot HitTest(ref Vector3 pos, HotSpot[] HotSpots)
	{
		HotSpot best = null;
		foreach (HotSpot h in HotSpots)
		{
			if (Utils.BoxCollide(h.gameObject, ref pos))
			{
				if (h.HitTestWantsInventory(Item))
				{
					return h;
				}
			
				// If nothing overlaps, this returns null.
				if (best == null || (best.transform.position.z > h.transform.position.z))
				{
					best = h;
				}
			}
		}

		return best;
	}
}
