/*
 * Seeds three hints the first time a chapter has none and mirrors the saved hints_left into the
 * inventory counter. checkHintState and cancelHintState arm and disarm InventoryController.HOHint.
 */
using UnityEngine;

public class HintButton : MonoBehaviour {

	void Start () {
		// hint_init keeps the three free hints from being granted again once the player spends
		// down to zero.
		if(GameSave.GetChapterInt("hints_left",0) == 0 && GameSave.GetChapterInt("hint_init",0) == 0) {
			GameSave.SetChapterInt("hints_left",3);
			GameSave.SetChapterInt("hint_init",1);
		}
	
		InventoryController.instance.HintCount = GameSave.GetChapterInt("hints_left",0);
		InventoryController.instance.HintCounter.Text = InventoryController.instance.HintCount.ToString();
	}
	
	void Update () {
	
	}

	public void checkHintState() {
		if ( PlayerPrefs.GetInt("cheats_on") == 1 )
		{
			InventoryController.instance.HOHint = true;
			return;
		
		}
				
				if(InventoryController.instance.HintCount >= 1) {
					InventoryController.instance.HintSelectText.Show(true,true);
					InventoryController.instance.HOHint = true;
					
					// Arming a hint also returns the game camera to its default zoom and position.
					SceneController.instance.GameCamera.GetComponent<CameraControls>().Reset();
					
				}
			
	}
	
	public void cancelHintState() {
		InventoryController.instance.HOHint = false;
		InventoryController.instance.HintSelectText.Hide(true,true);
	}
}
