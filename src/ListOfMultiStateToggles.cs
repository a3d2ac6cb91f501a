/*
 * Fills a row of MultiStateToggle objects one at a time: each Toggle call sets the current
 * toggle's image, then moves to the next toggle and places Cursor at the matching CursorPositions
 * entry. On the last toggle ActionOnComplete runs instead and the position stays, so later calls
 * keep re-toggling it. With Persist the position is kept in the chapter save under objGUID and
 * restored in Start.
 */
using UnityEngine;
using System;

public class ListOfMultiStateToggles : MonoBehaviour
{  
    public bool Persist;
	public string objGUID = Guid.NewGuid().ToString();
	
    public MultiStateToggle[] Toggles;
    public int CurrentPosition = 0;

    public GameObject Cursor;
    public Vector3[] CursorPositions;

    public ActionOnHelper ActionOnComplete;

    // Use this for initialization
    void Start()
    {
        if (Persist)
        {
            CurrentPosition = GameSave.GetChapterInt(objGUID, CurrentPosition);
        }
        if (Cursor != null && CurrentPosition < CursorPositions.Length)
        {
            Cursor.transform.localPosition = CursorPositions[CurrentPosition];
        }
    }

    public void Toggle(int toggleIndex)
    {
        Toggles[CurrentPosition].Toggle(toggleIndex);
        // Example: with 3 toggles, position 2 gives 2+1 == 3, so the action runs and
        // CurrentPosition remains 2.
        if (CurrentPosition + 1 == Toggles.Length)
        {
            if (ActionOnComplete != null)
            {
                ActionOnComplete.RunAction(this.gameObject, null);
            }
        }
        else
        {
            CurrentPosition++;
            if (Persist)
            {
                GameSave.SetChapterInt(objGUID, CurrentPosition);
            }
            if (Cursor != null && CursorPositions != null && CurrentPosition < CursorPositions.Length)
            {
                Cursor.transform.localPosition = CursorPositions[CurrentPosition];
            }
        }
    }

    public void SetCurrentPosition(int index)
    {
        CurrentPosition = index;
        if (Cursor != null && CurrentPosition < CursorPositions.Length)
        {
            Cursor.transform.localPosition = CursorPositions[CurrentPosition];
        }
        if (Persist)
        {
            GameSave.SetChapterInt(objGUID, CurrentPosition);
        }
    }
}
