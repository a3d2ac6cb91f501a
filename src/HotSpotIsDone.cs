/*
 * Saves a killed flag under this object's GUID and shrinks the BoxCollider to zero size. Start
 * reapplies the shrink after a reload.
 */
using System;
using UnityEngine;

public class HotSpotIsDone : MonoBehaviour
{
  public string objGUID = Guid.NewGuid().ToString();

	void Start () {
	  if (GameSave.GetChapterInt(objGUID + "hotspotkilled") != 0)
	  {
		gameObject.GetComponent<BoxCollider>().size = new Vector3(0f, 0f, 0f);
	  }
	}

  public void KillHotSpot()
  {
	GameSave.SetChapterInt(objGUID+"hotspotkilled", 1);
	gameObject.GetComponent<BoxCollider>().size = new Vector3(0f,0f,0f);
  }
}
