/*
 * Singleton controller for the dress-up screen, whose arrays are parallel and indexed by position
 * in Items. ShowDressupScreen finds the chosen item, shows its RightSideItem and remembers the
 * index in curObj; DressUp then shows the matching DressupItem, hides HideItems and adds the
 * matching DressedStates entry, and CloseWindow hides the screen and that item. curObj stays -1
 * until a match is found.
 */
using UnityEngine;

public class ScreenToDressup : MonoBehaviour {
	
	public Dressup_Items_t[] Items;
	public ShowHide[] RightSideItem;
	
	public ShowHide[] DressupItem;
	public ShowHide[] HideItems;
	
	public States_t[] DressedStates;
	
	public HotSpot CloseButton;
	
	
	private static ScreenToDressup s_Instance = null;
	
	public int curObj = -1;
	
	public static ScreenToDressup instance
	{
		get {
			// Found once by FindObjectOfType and cached; the error is logged only in the editor.
			if (s_Instance == null)
            {
				s_Instance = FindObjectOfType(typeof (ScreenToDressup)) as ScreenToDressup;
                if (s_Instance == null && Application.isEditor)
                    Debug.LogError("Could not locate a ScreenToDressup object. You have to have exactly one ScreenToDressup in the scene.");
            }
            return s_Instance;
		}
	}

	public bool bInHOGame;
	
	private HiddenObjectGame HOController;
	
	public void ShowDressupScreen(Dressup_Items_t selectedObject)
	{
		GameObject curLevel = SceneController.instance.GetCurrentLevel();
		HOController = curLevel.GetComponent<HiddenObjectGame>();
				
		for (int i = 0; i < Items.Length; i++)
		{
			string selObjName = selectedObject.ToString();
			
			// Compares enum names; if several match, all are shown and the last becomes curObj.
			if (Items[i].ToString() == selObjName)
			{
				RightSideItem[i].Show(true, true);
				curObj = i;
			}
		}
	}
	
	public void DressUp()
	{
		DressupItem[curObj].Show(true, true);	
		
		if (HideItems != null)
		{
			for (int i = 0; i < HideItems.Length; i++)
			{
				HideItems[i].Hide(true, true);
			}
		}
		
		ChapterData.instance.AddState(DressedStates[curObj]);
	}
		
	
	public void CloseWindow()
	{
		ScreenToDressup.instance.GetComponent<ShowHide>().Hide(true, true);
		RightSideItem[curObj].Hide(true, true);
		
		if (HOController != null)
		{
		}
	}
	
}
