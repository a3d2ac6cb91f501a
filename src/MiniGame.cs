using System;
using UnityEngine;


// This file is to be used on all items that the user will interact with to solve a mini-game. 
// The object which holds this file should also have a corresponding skip object
// which has an associated texture for the "Skip" button. Make sure you build the
// scene, hierarchically, like this.
//
// "MiniGame_Initialize" is the initializer. We only use it once, but it ties all we needs.
// "WinGame_HasWon" is the end-Boolean, and we need it to set the completion properly.


[System.Serializable]
public class MiniGame : MonoBehaviour
{
	//Declare Vars...
	private GameObject m_go;
	public ShowHide GameOwner;
	private SkipButton skipButton;
	public string objGUID = System.Guid.NewGuid().ToString();
	public bool bWon;
	private GameObject ListbuttonFind;
	
	// On creation....
	public void MiniGame_Initialize( GameObject go)
	{
		// The won flag is kept per objGUID in the chapter save, so a game that was already won
		// stays won when the scene loads again.
		if(GameSave.GetChapterInt(objGUID + "won",0) == 1)
		{
			bWon = true;
		}
		
		m_go = go;
	
		// Walks up the parents to the first ShowHide that has MiniGameAware set. If none is found,
		// GameOwner stays null and InstallMiniGame throws.
		if(GameOwner == null)
		{
			Transform t = m_go.transform;
			while(GameOwner == null)
			{
				GameOwner = t.gameObject.GetComponent<ShowHide>();
				if(GameOwner != null && !GameOwner.MiniGameAware)
				{
					GameOwner = null;
				}

				if(GameOwner == null)
				{
					t = t.transform.parent;
					if(t == null)
						break;
				}
			}
		}
		
		// Needs objects named "GlobalSkipButton" and "ButtonList" in the scene; without them the
		// following lines throw.
		GameObject skipButtonObj = GameObject.Find("GlobalSkipButton");
		skipButton = skipButtonObj.GetComponent<SkipButton>();
		GameOwner.InstallMiniGame(this);
		
		InventoryController.instance.ShowPack();
		//globally disable the list button if we are in a skip game, since we can't have splores of gestures lying around in the middle of a level.
		ListbuttonFind = GameObject.Find("ButtonList");
		ListbuttonFind.collider.enabled = false;
	}
	
	public bool WinGame_HasWon
	{
		get {return bWon;}
	}
	
	public void ShowMiniGame()
	{
		Precondition reason = null;
		
		SkipRequiredAction skipRequiredAction = GameOwner.GetComponent<SkipRequiredAction>();
		if(!bWon)
		{
			// The skip button is shown only for an unwon game whose skip conditions are met, or
			// when no SkipRequiredAction exists.
			if(skipRequiredAction == null || skipRequiredAction.SkipAction.CheckConditions(ref reason))
			{
				skipButton.gameObject.GetComponent<ShowHide>().Show(true, true);
			}
		}
		
		skipButton.SetGame(m_go);
		ChapterData.instance.SetCurrentMiniGame(this);
	}
	
	public void HideMiniGame()
	{
		ChapterData.instance.SetCurrentMiniGame(null);
		skipButton.gameObject.GetComponent<ShowHide>().Hide(false, true);
	}

	public void MiniGame_Win()
	{
		bWon = true;
		GameSave.SetChapterInt(objGUID + "won", 1);
	}

	/// <summary>
	/// Meant to be called repeatedly. It shows the skip button as soon as its conditions are met
	/// while the game is still unwon and the button is hidden.
	/// </summary>
	public void UpdateMiniGame()
	{
		if(!bWon && skipButton != null)
		{
			ShowHide skipShowHide = skipButton.gameObject.GetComponent<ShowHide>();
			if(!skipShowHide.Visible)
			{
				Precondition reason = null;
				SkipRequiredAction skipRequiredAction = GameOwner.GetComponent<SkipRequiredAction>();
				if(skipRequiredAction == null || skipRequiredAction.SkipAction.CheckConditions(ref reason))
				{
					skipButton.gameObject.GetComponent<ShowHide>().Show(true, true);
				}
			}
		}
	}
	
	//We didn't have this in here before and were doing it in Show Hide, but that was in every chapter and we didn't know if it was too late in the other chapter because it was early or late in a given chapter.
	void OnDestroy() {
		//globally enable the list button if we are in a skip game, since we can't have splores of gestures lying around in the middle of a level.
		if(ListbuttonFind != null){
			ListbuttonFind.collider.enabled = true;
		}
	}
}
