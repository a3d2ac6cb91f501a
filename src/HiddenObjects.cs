/*
 * A hot spot in a hidden-object scene that adds PointValue to the saved chapterScore on each
 * click. Items tied to an inventory item run a chain of iTween steps, each started by the previous
 * step's oncomplete: punch scale, move to the centre, punch again, then move to the open inventory
 * slot. MoveFinal then adds the item, releases blockInput, reports to theGame and checks for a
 * win. Other items disable their collider, report the click at once and leave a growing, fading
 * clone that HOFound destroys. In multiplayer, the clicking camera's name decides which player's
 * score grows.
 */
using UnityEngine;
using System;

public class HiddenObjects : HotSpot {
	public HiddenObjectGame theGame;
	public GameObject dragObj;
	public GameObject hintObj;
	public bool Multitouch;
	public bool Required;
	public bool Disabled;
	public Inventory_Items_t InvItem;

	private int currentScore;
	private GameObject tempParticle;
	public GameObject tempHOItem;
	float endTime;
	public bool bEndingInvDrop;
	
	public string objGUID = System.Guid.NewGuid().ToString();
	
	public int PointValue = 100;

	public void Start() {
		if(dragObj == null) {
			string name = gameObject.name;
			// Without an assigned dragObj, the object named like this one plus _U is looked up.
			dragObj = GameObject.Find(name+"_U");
		}
	}


	public void Update() {
		// Brings the text bar back one second after the item lands in the inventory, unless the
		// game is already won.
		if(bEndingInvDrop && Time.time > endTime + 1 && !theGame.gameWon) {
			InventoryController.instance.TextBar.Show(true, true);
			bEndingInvDrop = false;
		}
	}

	protected override bool ClickActionSubclass(ref POINTER_INFO ptr) {
		// Both branches end with PointValue added to the stored score, and a missing value reads
		// as 0.
		if(GameSave.GetChapterInt("chapterScore", 0) == 0) {
			GameSave.SetChapterInt("chapterScore", PointValue);
		} else {
			currentScore = GameSave.GetChapterInt("chapterScore", 0);
			GameSave.SetChapterInt("chapterScore", currentScore + PointValue);
		}


		if(InvItem != Inventory_Items_t.NONE) {
			InventoryController.instance.TextBar.Hide(true, true);
			Vector3 newPosition = transform.position;
			newPosition.z -= 400;
			transform.position = newPosition;
			tempParticle = (GameObject)Instantiate(InventoryController.instance.inventoryParticle);
			tempParticle.transform.position = newPosition;
			tempParticle.transform.parent = transform;
			tempParticle.particleEmitter.emit = true;
			// iTween looks up the oncomplete method names on the target by name, so renaming
			// PunchComplete, MoveComplete, PunchMiddle or MoveFinal breaks the chain.
			invPunchScale(new Vector3(100, 100, 100), 1, "PunchComplete", gameObject);
			// Input stays blocked until MoveFinal, so no other click lands during the animation.
			UIManager.instance.blockInput = true;
		} else {
			gameObject.GetComponent<BoxCollider>().enabled = false;
			Vector3 newPosition = transform.position;
			newPosition.z -= 400;
			transform.position = newPosition;
			tempHOItem = (GameObject)Instantiate(gameObject);
			tempHOItem.transform.position = transform.position;
			// The clone, not the item, is scaled and faded, and HOFound on the original then
			// destroys it.
			iTween.ScaleBy(tempHOItem, iTween.Hash("name", tempHOItem + "punchscale", "amount", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.5f, "oncomplete", "HOFound", "oncompletetarget", gameObject));
			iTween.FadeTo(tempHOItem, 0.0f, .5f);
			theGame.Click (this, ref ptr);
		}
		
		if(SceneController.instance.Multiplayer) {
			if (ptr.camera.name == "Main Camera02") {
				theGame.Player1Score += PointValue;
				InventoryController.instance.Score[0].Text = theGame.Player1Score.ToString();
			} else if (ptr.camera.name == "Main Camera01") {
				theGame.Player2Score += PointValue;
				InventoryController.instance.Score[1].Text = theGame.Player2Score.ToString();
			}
		}
		
		return(true);
	}

	//Used to show object being picked up before it goes into inventory
	public void PunchComplete() {
		iTween.MoveTo(gameObject,iTween.Hash("name",gameObject.name+"moveTo","easetype","linear","position",new Vector3(0, 0, -250),"time",0.75f,"oncomplete","MoveComplete","oncompletetarget",gameObject));
		iTween.RotateBy(gameObject, iTween.Hash("name",gameObject.name+"rotateBy","easetype","linear","amount",new Vector3(0,0,1.0f),"time",0.75f,"looptype","none"));
	}

	public void PunchMiddle() {
		Vector3 newPosition = InventoryController.instance.GetOpenSlotPosition(InvItem);
		// Subtracts the UI camera's x so the slot position is taken relative to that camera.
		newPosition.x -= SceneController.instance.UICamera.transform.position.x;
		iTween.MoveTo(gameObject,iTween.Hash("name",gameObject.name+"moveTo","easetype","linear","position", newPosition, "time",0.75f,"oncomplete","MoveFinal","oncompletetarget",gameObject));
		iTween.RotateBy(gameObject, iTween.Hash("name",gameObject.name+"rotateBy","easetype","linear","amount",new Vector3(0,0,1.0f),"time",0.75f,"looptype","none"));
	}
	
	public void invPunchScale(Vector3 v, float punchTime, string compMethod, GameObject compTarget) {
		iTween.PunchScale(gameObject,iTween.Hash("name",gameObject.name+"punchscale","amount",v,"time",punchTime,"oncomplete",compMethod,"oncompletetarget",compTarget));
	}
	
	public void MoveComplete() {
		invPunchScale(new Vector3(100, 100, 100), 1, "PunchMiddle", gameObject);
	}

	public void MoveFinal() {
		InventoryController.instance.AddToInventory(InvItem, 1);
		UIManager.instance.blockInput = false;
		theGame.HiddenObjectFound(theGame.GetHiddenItem(gameObject.name), true);
	
		Destroy(tempParticle);
				
		endTime = Time.time;
		bEndingInvDrop = true;

		theGame.CheckWin();
	}

	public void HOFound() {
		Destroy(tempHOItem);
	}
}
