using System;
using System.Linq;
using UnityEngine;

public class ScreenToInventory : MonoBehaviour
{
  public string objGUID = Guid.NewGuid().ToString();

  public POINTER_INFO.INPUT_EVENT Type = POINTER_INFO.INPUT_EVENT.TAP;

  public bool EnableMouseEvents = true;

  public GameObject InventoryObject;
  public Inventory_Items_t Inventory;
  public Scene_Items_t SceneItem;

  // If you want to copy object and use proxy for drag animation.
  public GameObject ProxyDragObj;

  public int NumberOfItems = 1;
  
  // The condition for use.
  public ConditionHelper PickupWhen;
  public ActionOnHelper PickUpAction;

  void Start()
  {
	// Throws if the object has no IUIObject component.
	IUIObject uiObject = (IUIObject)GetComponent(typeof(IUIObject));
	uiObject.AddInputDelegate(MouseDelegate);

	InventoryItemDef invProxy = InventoryController.instance.FindInventoryItem(((int)Inventory));
	if (invProxy != null)
	{
	  InventoryObject = invProxy.gameObject;
	}

	// An easy way to get the Hints working: the hint has certain criteria,
	// which prevents it from showing if an inventory is already picked up!
	Hint hint = GetComponent<Hint>();
	bool bVisible = true;

	// A saved hidden state moves the object 10000 units off-screen in x and turns off its hint.
	if (GameSave.instance != null && GameSave.instance.ReadShowHideState(objGUID, out bVisible) && !bVisible)
	{
	  Vector3 v = transform.position;
	  v.x += 10000.0f;
	  transform.position = v;

	  if (hint != null)
		hint.Disabled = true;
	}
	else if (hint == null)
	  gameObject.AddComponent("Hint");
  }
  
  private bool CheckConditions()
  {
	bool canPickup = false;
	Precondition prec = null;
	
	if (PickupWhen.CheckConditions(ref prec))
	  canPickup = true;

	// A failing condition shows its own string; with none, or when it shows nothing, the generic
	// look string is used.
	if (prec == null || !PickupWhen.ShowString(null, prec, SceneItem, Inventory_Items_t.NONE))
	{
		// If there is no condition, then just show a generic 'look' string
		ChapterData.instance.ShowLookString(null, SceneItem);
	}

	return canPickup;
  }
 
  public void AnimateToInventory()
  {
    if (GameSave.instance != null)
	{
	  // Saved hidden before the animation starts, so a reload does not show the item again.
	  GameSave.instance.WriteShowHideState(objGUID, false);
	}

	InventoryController.instance.playPickupSound();

	InventoryController controller = InventoryController.instance;

	if (controller != null)
	{
	  controller.StartItemToInventory(NumberOfItems, gameObject, InventoryObject, Inventory, ProxyDragObj, true);
	  // Blocks further taps so the item cannot be picked up twice.
	  EnableMouseEvents = false;
	}
  }

  /// <summary>
  /// Marks the item picked up in the save without animating it.
  /// </summary>
  public void KillSceneItem()
  {
	if (GameSave.instance != null)
	{
	  GameSave.instance.WriteShowHideState(objGUID, false);
	}
  }

  private void MouseDelegate(ref POINTER_INFO ptr)
  {
    if (EnableMouseEvents == false)
	  return;

	if (ptr.evt == Type)
	{
      // Only a hit on this object's own collider counts.
      if (ptr.hitInfo.collider != null && 
          ptr.hitInfo.collider.gameObject == gameObject)
      {
        if (CheckConditions())
		{
		  ChapterData.instance.ShowPickupString(null, SceneItem);

		  PickUpAction.RunAction(gameObject, null);

		  AnimateToInventory();
		}
      }
    }
  }
}
