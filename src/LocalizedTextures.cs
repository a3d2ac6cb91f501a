using UnityEngine;
using System.Collections.Generic;

public class LocalizedTextures : MonoBehaviour {

	public GameObject[] SourceObjects;
	/// <summary>
	/// Runs in Awake so the textures are swapped before any Start runs.
	/// </summary>
	void Awake() {
		//This is a list of all of the textures we are localizing per platform which allows us to swap out some different textures for different languages
		//I suppose that it is possible that we might need to get overly picky and do all the textures in the scene
		List<GameObject> FindList = new List<GameObject>();
		//InventoryController texture
		FindList.Add(GameObject.Find("InventoryText"));
		//Hint texture
		FindList.Add(GameObject.Find("hintText"));
		//Main UI (Inventory)
		FindList.Add(GameObject.Find("MenuBtn"));
		//Story
		FindList.Add(GameObject.Find("menuStory"));
		//Camera
		FindList.Add(GameObject.Find("menuCamera"));
		//If ON is clickable you get the SkipTextON texture
		FindList.Add(GameObject.Find("skipTextREADY"));
		//Otherwise you get SkipText texture
		FindList.Add(GameObject.Find("skipTextON"));
		FindList.Add(GameObject.Find("skipText"));
		//Optimal Quantum Pause UI
		FindList.Add(GameObject.Find("resumeGame"));
		FindList.Add(GameObject.Find("quitGame"));
		//Chapter Main Menu UI
		FindList.Add(GameObject.Find("menu"));
		FindList.Add(GameObject.Find("quit"));
		FindList.Add(GameObject.Find("resume"));
		FindList.Add(GameObject.Find("restart"));
		FindList.Add(GameObject.Find("mainMenu"));
		// Chapter time-mode Pause UI
		FindList.Add(GameObject.Find("restartLevel"));
		FindList.Add(GameObject.Find("quitLevel"));
		FindList.Add(GameObject.Find("resumeLevel"));
		// Chapter Timer UI
		FindList.Add(GameObject.Find("timerBG"));
		// Chapter NAWP UI
		FindList.Add(GameObject.Find("nextButton"));
		FindList.Add(GameObject.Find("skipButton"));
		// Chapter timer-mode time's up panel
		FindList.Add(GameObject.Find("TimesUpBG"));
		
		if(Utils.IsFrench())
		{
			
			for (int i = 0; i < FindList.Count; i++) {
				if( FindList[i] != null )
				{
					// A replacement is looked up under the same texture name in the language
					// folder. If none is found, the original texture stays. Objects in
					// SourceObjects must have a renderer with a main texture, because they are not
					// null-checked.
					string texname = FindList[i].renderer.material.mainTexture.name;
					if( (Resources.Load("textures/fr/" + texname) as Texture2D) != null)
						FindList[i].renderer.material.mainTexture = (Resources.Load("textures/fr/" + texname) as Texture2D);
				}
			}
			if(SourceObjects.Length > 0)
			{
				for(int i = 0; i < SourceObjects.Length; i++)
				{
					string texname = SourceObjects[i].renderer.material.mainTexture.name;
					if( (Resources.Load("textures/fr/" + texname) as Texture2D) != null)
						SourceObjects[i].renderer.material.mainTexture = (Resources.Load("textures/fr/" + texname) as Texture2D);
				}
			}
			// Unloads assets that nothing references any more, including the swapped-out
			// originals. Assets that no object holds at this moment are also dropped.
			Resources.UnloadUnusedAssets();
		}
		else if(Utils.IsGerman())
		{
			
			for (int i = 0; i < FindList.Count; i++) {
				if( FindList[i] != null )
				{
					string texname = FindList[i].renderer.material.mainTexture.name;
					if( (Resources.Load("textures/de/" + texname) as Texture2D) != null){
						FindList[i].renderer.material.mainTexture = (Resources.Load("textures/de/" + texname) as Texture2D);
					}
				}
			}
			if(SourceObjects.Length > 0)
			{
				for(int i = 0; i < SourceObjects.Length; i++)
				{
					string texname = SourceObjects[i].renderer.material.mainTexture.name;
					if( (Resources.Load("textures/de/" + texname) as Texture2D) != null)
						SourceObjects[i].renderer.material.mainTexture = (Resources.Load("textures/de/" + texname) as Texture2D);
				}
			}		
			Resources.UnloadUnusedAssets();
		}
	}
	
	//we can add a list of gameobjects to this object via the perfab that replaces any item, UI or not with the correct texture for localization.
	//Is used for objects not on the scene like text that pops up, an item coming off the chapter, or in hand.
	//Best to NOT share these among chapters - like gestures, for example - since Resources.UnloadUnusedAssets() will kill it
}
