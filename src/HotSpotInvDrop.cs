/*
 * Accepts inventory items dropped on this object, and flashes a hint particle when the object is
 * clicked. Start points the inherited click action at ItemClicked by name. ItemClicked moves the
 * shared hint particle 15 units down z from the object and starts it emitting, and Update stops
 * the emission about a second later. Hit tests and drops both pick their entry through
 * FindValidInventoryItem.
 */
using System;
using UnityEngine;

public class HotSpotInvDrop : HotSpot
{
  /// <summary>
  /// Each entry pairs one item with the conditions for accepting it and the action to run on a good
  /// drop. Several entries may name the same item.
  /// </summary>
  public AcceptInventoryData[] Inventory = new AcceptInventoryData[1]; // Convert to default array size of 1.

  public bool bConsumeInv = false;
  private float hintStartTime;
  private bool bItemTapped;
  private Vector3 hintObjPos;

  void Start()
  {
    base.Start();
    ActionsOnClick.reflectTo = this;

    ActionsOnClick.methodName = "ItemClicked";
  }

  void Update()
  {
	if (bItemTapped && Time.time >= hintStartTime + 1.0f)
	{
	  bItemTapped = false;

	  InventoryController.instance.HintParticle.particleEmitter.emit = false;
	}
  }

  void ItemClicked()
  {
	Vector3 hintPos = gameObject.transform.position;
	hintPos.z -= 15.0f;
	InventoryController.instance.HintParticle.transform.position = hintPos;

	InventoryController.instance.HintParticle.particleEmitter.emit = true;

	bItemTapped = true;
	hintStartTime = Time.time;
  }

  override public bool HitTestWantsInventory(Inventory_Items_t item)
  {
	PreconditionAID validInv = FindValidInventoryItem(item);
	
	if (validInv.validInventory != null)
	  return true;

	return false;
  }

  protected PreconditionAID FindValidInventoryItem(Inventory_Items_t item)
  {
	Precondition prec = null;
	PreconditionAID precAndInv = new PreconditionAID();
	
	foreach (AcceptInventoryData inv in Inventory)
	{
	  // The first entry that names the item and whose conditions pass is returned at once. A
	  // matching entry that fails with a reported precondition is only remembered, and a later one
	  // replaces an earlier one.
	  if (inv.Item == item && inv.WantsInventoryWhen.CheckConditions(ref prec))
	  {
		precAndInv.validInventory = inv;

		return precAndInv;
	  }
	  else if (inv.Item == item && prec != null)
	  {
		precAndInv.prec = prec;
		precAndInv.precInventory = inv;
	  }

	}

	return precAndInv;
  }

  override public int OnDropInventoryItem(Inventory_Items_t item)
  {
	PreconditionAID precAndInv = FindValidInventoryItem(item);

	if (precAndInv.validInventory != null)
	{
	  AcceptInventoryData inventory = precAndInv.validInventory;

	  ChapterData.instance.ShowLook1String(TextBox, scene_item);

	  inventory.InvDropAction.RunAction(this.gameObject, TextBox);

	  // Example: if CountInventory gives 0, count becomes 1. If bConsumeInv is set, the method
	  // returns 0 whatever the count was.
	  int count = inventory.WantsInventoryWhen.CountInventory(item);

	  // count may be 0 if the 'any' flag is set! This means we're good to destroy the inventory count.
	  if (count == 0)
		count = 1;

	  if (bConsumeInv)
		count = 0;

	  return count;
	}
	else
	{
	  // A remembered failing precondition may show its own text. The generic negative text appears
	  // only when there is none, or when ShowString returns false.
	  if (precAndInv.prec != null && precAndInv.precInventory.WantsInventoryWhen.ShowString(TextBox, precAndInv.prec, scene_item, item)) 
	  {
	  }
	  else
	    ChapterData.instance.ShowNegativeString(TextBox);
	}

	return 0;
  }
}

[Serializable]
public class AcceptInventoryData
{
  public Inventory_Items_t Item;
  public ConditionHelper WantsInventoryWhen;
  public ActionOnHelper InvDropAction;
}

[Serializable]
public class PreconditionAID
{
  public AcceptInventoryData precInventory;
  public AcceptInventoryData validInventory;
  public Precondition prec;
}
