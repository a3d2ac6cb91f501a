/*
 * Beetle piece that reports drag results to the Electric_Beetle component on GameManager. A drop
 * onto a target with an Item_Drop_Location snaps the piece to it and reports the piece and slot
 * indices. A return reports the last slot and then clears it.
 */
using UnityEngine;

public class Beetle_Item : MonoBehaviour
{	
	public MonoBehaviour GameManager;
	
	public int Beetle_Piece_Index = -1;
	
	/// <summary>
	/// Stays -1 until a drop succeeds, and is reset to -1 after each return, so a return before any
	/// drop reports -1.
	/// </summary>
	int DropIndex = -1;
	
	public Beetle_Item()
	{		
	}	
	
	public void ItemDropped()
	{
	    Dragger dragScript = GetComponent<Dragger>();
	    GameObject dropTarget = dragScript.m_lastHit;			
				
		// A null last hit means the drop missed, so nothing is moved or reported.
		if(dropTarget != null)
		{						
			Item_Drop_Location dropScript = dropTarget.GetComponent<Item_Drop_Location>();
			DropIndex = dropScript.DropIndex;			
			
            var position = dropTarget.transform.position;
			// The piece takes the target's x and y, with z set 30 below the target's z.
			position.z = position.z - 30;
			transform.position = position;
			
			// Parenting to the target makes the piece move with it from now on.
			transform.parent = dropTarget.transform;
			
			GameManager.GetComponent<Electric_Beetle>().ProcessDroppedItem(Beetle_Piece_Index, DropIndex);			
			SceneController.instance.sfxAudioSource.audio.PlayOneShot(dropScript.SoundToPlayOnDrop);
		}				
	}
	
	public void ItemReturned()
	{
	    Dragger dragScript = this.GetComponent<Dragger>();
		// The report is sent only if a Dragger is present on this object.
		if(dragScript != null)
		{
			GameManager.GetComponent<Electric_Beetle>().ProcessReturnedItem(Beetle_Piece_Index, DropIndex);			
			DropIndex = -1;
		}				
	}
}
