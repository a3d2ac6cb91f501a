/*
 * Tracks which of four column hot spots a monkey piece sits in and reports drops and returns to
 * the Monkey_Puzzle manager. The Dragger's last hit object gives the drop target, whose name maps
 * to a column index. That index is remembered so that a later return can report the same column
 * before it is reset to -1.
 */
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
		GameObject lastHit = d.m_lastHit;
		
		if(lastHit != null)
		{
			// The index is -1 when the hit object's name matches no known hot spot, but the monkey
			// is still reparented and reported.
			int ColumnIndex = DetermineDroppedColumn(lastHit.name);
			
			// let's place it.
			transform.parent = lastHit.transform;
			
			// record where we dropped him.
			CurrentColumnIndex = ColumnIndex;
			
			// let Game Manager know about it:
			GameManager.GetComponent<Monkey_Puzzle>().ProcessMonkeyDropped(MonkeyWeight, ColumnIndex);
		}
	}
	
	public void MonkeyReturned()
	{
		transform.parent = OriginalLocation.transform;
		// Reports -1 as the column if the monkey was never dropped since the last return.
		GameManager.GetComponent<Monkey_Puzzle>().ProcessMonkeyReturned(MonkeyWeight, CurrentColumnIndex);
		CurrentColumnIndex = -1;
	}
	
	/// <summary>
	/// Resets the parent and column without telling Monkey_Puzzle, so the manager's state is left
	/// as it was.
	/// </summary>
	public void ReturnMonkeyButDontMoveHim()
	{
		transform.parent = OriginalLocation.transform;
		CurrentColumnIndex = -1;
	}
	
	private int DetermineDroppedColumn(string HotSpotName)
	{	
		int ColumnIndex = -1;
		
		switch(HotSpotName)
		{
			case "MonkeyHotSpot_0":
				ColumnIndex = 0;
				break;
			case "MonkeyHotSpot_1":
				ColumnIndex = 1;
				break;
			case "MonkeyHotSpot_2":
				ColumnIndex = 2;
				break;
			case "MonkeyHotSpot_3":
				ColumnIndex = 3;
				break;
			default:
				ColumnIndex = -1;
				break;
		}
		return ColumnIndex;
	}
	
}
