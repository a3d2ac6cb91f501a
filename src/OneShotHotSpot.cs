/*
 * Allows one click. The first click saves a flag under the GUID and zeroes the BoxCollider size,
 * and Start restores that state from the save.
 */
using System;
using System.Linq;
using UnityEngine;

// A HotSpot that only works once.
public class OneShotHotSpot : HotSpot {
  public bool bClickedOnce = false;
  public string objGUID = Guid.NewGuid().ToString();

  void Start()
  {
	// Get from savegame whether this is set.
	if (GameSave.GetChapterInt(objGUID + "click") != 0)
	{
	  bClickedOnce = true;
	}

	if (bClickedOnce)
	{
	  Vector3 vZero = new Vector3(0, 0, 0);
	  
	  gameObject.GetComponent<BoxCollider>().size = vZero;
	}
  }

  /// <summary>
  /// Returns true only for the first click, and false afterwards.
  /// </summary>
  override protected bool ClickActionSubclass2(ref POINTER_INFO ptr)
  {
	if (!bClickedOnce)
	{
	  GameSave.SetChapterInt(objGUID + "click", 1);

	  Vector3 zero = new Vector3(0f, 0f, 0f);
	  gameObject.GetComponent<BoxCollider>().size = zero;
	  bClickedOnce = true;

	  return true;
	}

	return false;
  }
}
