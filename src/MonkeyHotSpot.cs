using UnityEngine;


public class MonkeyHotSpot : MonoBehaviour
{
	public int MonkeyWeight;
	public GameObject OriginalLocation;
	public MonoBehaviour GameManager;
	
	private int CurrentColumnIndex = -1;
	
	
	
	public void MonkeyDropped()
	{
		Dragger d = GetComponent<Dragger>();
		GameObject be = d.m_lastHit;
		
		// With no hit, the piece keeps its parent and column and nothing is reported.
		if(be != null)
		{
			// An unknown hot spot name still reparents and reports, with column -1.
			int RowIndex = DetermineDroppedColumn(be.name);
			
			// let's place it.
			transform.parent = be.transform;
			
			// record where we dropped him.
			CurrentColumnIndex = RowIndex;
			
			// let Game Manager know about it:
			GameManager.GetComponent<Monkey_Puzzle>().ProcessMonkeyDropped(MonkeyWeight, RowIndex);
		}
	}
	
	public void MonkeyReturned()
	{
		transform.parent = OriginalLocation.transform;
		// Reports the previous column before resetting it; if never placed, that is -1.
		GameManager.GetComponent<Monkey_Puzzle>().ProcessMonkeyReturned(MonkeyWeight, CurrentColumnIndex);
		CurrentColumnIndex = -1;
	}
	
	public void ReturnMonkeyButDontMoveHim()
	{
		// Resets the column without telling the manager.
		transform.parent = OriginalLocation.transform;
		CurrentColumnIndex = -1;
	}
	
	/// <summary>
	/// Maps "MonkeyHotSpot_0" to "_3" onto 0 to 3, anything else to -1.
	/// </summary>
	private int DetermineDroppedColumn(string HotSpotName)
	{	
		int RowIndex = -1;
		
		switch(HotSpotName)
		{
			case "MonkeyHotSpot_0":
				RowIndex = 0;
				break;
			case "MonkeyHotSpot_1":
				RowIndex = 1;
				break;
			case "MonkeyHotSpot_2":
				RowIndex = 2;
				break;
			case "MonkeyHotSpot_3":
				RowIndex = 3;
				break;
			default:
				RowIndex = -1;
				break;
		}
		return RowIndex;
	}
	
}
