/*
 * Shows at most one of several images on top of this object. Start replaces each theImageList
 * entry with a clone under the same parent and records the clones' local positions as their rest
 * spots; Toggle sends the previous clone back to its rest spot and moves the chosen one onto this
 * object. ImageIndex0Based of -1 means none is shown. With Persist the chosen index and a
 * destroyed flag are kept in chapter save keys built from objGUID.
 */
using UnityEngine;
using System;

public class MultiStateToggle : MonoBehaviour
{

	public bool Persist = false;
	public string objGUID = Guid.NewGuid().ToString();
	
	public int ImageIndex0Based = -1;
    public GameObject[] theImageList;

    public ActionOnHelper ActionOnToggle;

    private Vector3[] localPositions;
    private int bDestroyed = 0;

	public int TogglePosition
	{
        get { return ImageIndex0Based; }
    }
	
	// Use this for initialization
	void Start()
	{
        if (Persist)
        {
            ImageIndex0Based = GameSave.GetChapterInt(objGUID, ImageIndex0Based);
            bDestroyed = GameSave.GetChapterInt(objGUID + "destroyed", 0);
        }

        for (int i = 0; i < theImageList.Length; i++)
        {
            GameObject go = theImageList[i];
            theImageList[i] = (GameObject)UnityEngine.Object.Instantiate(go);
            theImageList[i].transform.parent = go.transform.parent;
            theImageList[i].transform.localPosition = go.transform.localPosition;
        };

        localPositions = new Vector3[theImageList.Length];
        for (int i = 0; i < theImageList.Length; i++)
        {
            localPositions[i] = theImageList[i].transform.localPosition;
        };

		if (ImageIndex0Based != -1)
		{
		    ShowIt();
        }
	}

	public void DisableToggle()
	{
		ImageIndex0Based = -1;
        bDestroyed = 1;
        if (Persist)
        {
            GameSave.SetChapterInt(objGUID + "destroyed", bDestroyed);
        }
	}

	public void Toggle(int imageIndex)
	{
		if (theImageList == null)
			return;
			
		// Choosing the shown index again does nothing, so ActionOnToggle does not run twice;
		// Toggle(-1) returns the current clone and runs no action.
		if (imageIndex != ImageIndex0Based)
		{
			// Turn itoff again
			if (ImageIndex0Based != -1)
			{
				theImageList[ImageIndex0Based].transform.localPosition = localPositions[ImageIndex0Based];
			}
		
			ImageIndex0Based = imageIndex;
			if (Persist)
			{
				GameSave.SetChapterInt(objGUID, imageIndex);
			}
            if (ImageIndex0Based != -1)
            {
                ShowIt();
            }

            if (ImageIndex0Based != -1)
            {
                if (ActionOnToggle != null)
                {
                    ActionOnToggle.RunAction(this.gameObject, null);
                }
            }
		}
	}

    public void ToggleNext()
    {
        int nextIndex = ImageIndex0Based;
        // Wraps at the end: with 3 images, index 2 goes to 0, and -1 also goes to 0.
        if (ImageIndex0Based + 1 == theImageList.Length)
        {
            nextIndex = 0;
        }
        else
        {
            nextIndex++;
        }
        Toggle(nextIndex); 
    }

    private void ShowIt()
    {
        GameObject clone = this.theImageList[this.ImageIndex0Based];
        // Uses world position and keeps the clone's own z, so only x and y follow the toggle.
        Vector3 toggleLocation = this.gameObject.transform.position;
        toggleLocation.z = clone.transform.position.z;
        clone.transform.position = toggleLocation;
    }
}
