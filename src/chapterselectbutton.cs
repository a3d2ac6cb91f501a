/*
 * Sets up a chapter button from saved progress. The button's collider is enabled when the chapter
 * is complete or the cheats pref is 1, and sibling objects named after it with _Play and _Rank
 * suffixes get their textures from ButtonStates.
 */
using UnityEngine;

public class ChapterSelectButton : MonoBehaviour {

	public string ChapterName;
	public Texture[] ButtonStates;
	
	private GameObject ChapterImageObj;
	private GameObject ChapterRankingObj;
	
	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt("cheats_on", 0) == 1)
		{
			CheatModeActivated(1);	
		}
		ChapterImageObj = GameObject.Find(gameObject.name + "_Play");
		ChapterRankingObj = GameObject.Find(gameObject.name + "_Rank");
		
		if (GameSave.GetChapterComplete(ChapterName,0) == 1)
		{
			// sharedMaterial changes the material asset, so every renderer sharing it shows the
			// new texture.
			ChapterImageObj.renderer.sharedMaterial.mainTexture = ButtonStates[0];
			gameObject.GetComponent<BoxCollider>().enabled = true;
		}
		
		// Rankings 1 to 3 map to ButtonStates[1] to [3]; any other value leaves the rank texture
		// alone.
		if (GameSave.GetChapterRanking(ChapterName,0) == 1)
		{
			ChapterRankingObj.renderer.sharedMaterial.mainTexture = ButtonStates[1];
		}
		else if (GameSave.GetChapterRanking(ChapterName,0) == 2)
		{			
			ChapterRankingObj.renderer.sharedMaterial.mainTexture = ButtonStates[2];
		}
		else if (GameSave.GetChapterRanking(ChapterName,0) == 3)
		{
			ChapterRankingObj.renderer.sharedMaterial.mainTexture = ButtonStates[3];
		}
	}
	
	public void testClick()
	{
		PlayerPrefs.SetInt(GameSave.PlayerKey + ChapterName + "_complete", 1);
		PlayerPrefs.SetInt(GameSave.PlayerKey + ChapterName + "_ranking", 3);
	}
	
	public void CheatModeActivated(int mode)
	{
		if (mode == 1)
		{
			GetComponent<BoxCollider>().enabled = true;
		}
		else if (mode == 0)
		{
			GetComponent<BoxCollider>().enabled = false;
		}
	}
}
