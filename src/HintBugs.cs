/*
 * A bug hot spot that, when clicked, counts a catch with the scene's HintBugController, hides
 * itself and sends a clone of the inventory beetle sprite toward bugDestination over 20 seconds.
 * Clicking the clone calls BugSquashed, which plays the second animation, stops the move by its
 * name and fades the clone. Either the move or the fade ends in BugFadeDone, which destroys the
 * clone.
 */
using UnityEngine;

public class HintBugs : HotSpot {
	public HintBugController BugManager;
	public float StartTime;

	PackedSprite hintBug;
	public GameObject bugClone;
	public Vector3 bugDestination = new Vector3(-450, 215, -350);
	
	void Start () {
		hintBug = InventoryController.instance.Beetle;

		if(SceneController.instance.Multiplayer) {
			GetComponent<BoxCollider>().enabled = false;
		}

		BugManager = FindObjectOfType(typeof(HintBugController)) as HintBugController;
		
		// Routes this hot spot's own click to BeginBugMove.
		ActionsOnClick.reflectTo = gameObject.GetComponent<MonoBehaviour>();
		ActionsOnClick.methodName = "BeginBugMove";
	}
	
	public void BeginBugMove() {
		BugManager.BugCaught();

		bugClone = (GameObject)Instantiate(hintBug.gameObject);
		bugClone.GetComponent<HotSpot>().ActionsOnClick.reflectTo = this;
		bugClone.GetComponent<HotSpot>().ActionsOnClick.methodName = "BugSquashed";
		bugClone.GetComponent<PackedSprite>().PlayAnim(0);
		bugClone.transform.position = transform.position;

		GetComponent<ShowHide>().Hide(false, true);

		iTween.MoveTo(bugClone,iTween.Hash("name",name+"bugMover","position",bugDestination,"oncomplete","BugFadeDone","oncompletetarget",gameObject,"time", (float)20));
	}
	
	public void BugSquashed() {
		bugClone.GetComponent<PackedSprite>().PlayAnim(1);
		bugClone.GetComponent<BoxCollider>().enabled = false;
		iTween.StopByName(bugClone, name+"bugMover");

		iTween.FadeTo(bugClone, iTween.Hash("name",bugClone.name+"bugFader","time",1.0f,"alpha",0.0f,"oncomplete","BugFadeDone","oncompletetarget",gameObject));
	}
	
	public void BugFadeDone() {
		Destroy(bugClone);
	}

}
