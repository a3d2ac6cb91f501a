/*
 * Counts hint bugs caught in one level, saved per chapter under LevelName plus bugcount, and shows
 * the matching HintBugHits indicator. Every fifth catch adds one to hints_left, updates the hint
 * counter and resets the count to zero.
 */
using UnityEngine;

public class HintBugController : MonoBehaviour {
	public string LevelName;
	
	public int currentBugCount = 0;
	
	void Start () {
		if(LevelName == string.Empty) {
			LevelName = transform.root.name;
		}
		
		for(int i = 0; i < InventoryController.instance.HintBugHits.Length; i++) {
			InventoryController.instance.HintBugHits[i].Hide(true,true);
		}
		
		Debug.Log("Getting bug count for " + LevelName + "bugcount which = " + GameSave.GetChapterInt(LevelName+"bugcount",0));
		
		// The -1 default tells a missing key apart from a saved zero. A saved count n shows
		// indicator n-1.
		if(GameSave.GetChapterInt(LevelName+"bugcount",-1) == -1) {
			GameSave.SetChapterInt(LevelName+"bugcount",0);
		} else {
			currentBugCount = GameSave.GetChapterInt(LevelName+"bugcount",0);
			
			if(currentBugCount == 0)
				return;
				
			InventoryController.instance.HintBugHits[currentBugCount-1].Show(true,true);
		}
	}
	
	public void BugCaught() {
		if(currentBugCount < InventoryController.instance.HintBugHits.Length) {
			if(currentBugCount == 0) {
				InventoryController.instance.HintBugHits[currentBugCount].Show(true,true);
			} else {
				InventoryController.instance.HintBugHits[currentBugCount].Show(true,true);
				InventoryController.instance.HintBugHits[currentBugCount-1].Hide(true,true);
			}
			
			GameSave.SetChapterInt(LevelName+"bugcount",currentBugCount+1);
			currentBugCount++;
			
			// Example: at count 4, a catch shows indicator 4, hides indicator 3 and reaches 5.
			// That grants the hint, saves 0 and hides indicator 4.
			if(currentBugCount == 5) {
				int hintCt = GameSave.GetChapterInt("hints_left",0);
				GameSave.SetChapterInt("hints_left",hintCt+1);
				
				InventoryController.instance.HintCount = hintCt + 1;
				InventoryController.instance.HintCounter.Text = (hintCt+1).ToString();
				
				currentBugCount = 0;
				GameSave.SetChapterInt(LevelName+"bugcount",0);
				InventoryController.instance.HintBugHits[4].Hide(true,true);
			}
		}

	}
}
