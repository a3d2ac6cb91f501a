/*
 * Holds one inventory item placed in the scene, as a clone of the item's prefab with a Dragger
 * added. Depending on siType, the player drags it to another such spot or taps it back into the
 * inventory. Initialize restores the held item id and the disabled flag, both saved under objGUID.
 * When a Displays entry matches the item, LoadInvItem shows that display object and keeps the
 * clone raised 1000 units out of view until a drag starts. The Dragger calls OnDraggerDrop or
 * OnDraggerMissDrop, and both end the drag.
 */
using System;
using UnityEngine;

public class SceneInventoryHotSpot : HotSpotInvDrop
{
  public enum TYPE
  {
	None,
	Dragger,
	TapBackToInventory,
	TapBackAndDragger, // general case
	Tap
  };

  /// <summary>
  /// In LoadInvItem, the last entry whose Inventory equals the item wins.
  /// </summary>
  public ScreenInventoryProxy[] Displays;
  /// <summary>
  /// Null when the spot is empty, and click handling does nothing without it.
  /// </summary>
  public GameObject cloneObj;
  public GameObject cloneDisplayObj;
  
  public SceneInventoryHotSpot.TYPE siType = SceneInventoryHotSpot.TYPE.Dragger;

  public Inventory_Items_t CurrentItem = Inventory_Items_t.NONE;

  public ConditionalStringAction[] DropStrings = null;
  
  /// <summary>
  /// Counts DRAG events that arrive within 0.25 s of the previous one. Any other event resets it to
  /// 0.
  /// </summary>
  private int nDragEvents = 0;
  private float lastDragTime = 0.0f;
  
  /// <summary>
  /// Set when a drag starts and cleared on a drop or a miss. While it is set, taps don't return the
  /// item and ShowingInventory is false.
  /// </summary>
  private bool bDragging = false;
  public bool Disabled = false;
  /// <summary>
  /// Records that HideObject raised the object, so ShowObject lowers it only once.
  /// </summary>
  public bool bOffsetHide = false;

  public bool bRunAction = false;

  public string objGUID = Guid.NewGuid().ToString();

  void Start()
  {
	Initialize();
  }

  protected void Initialize()
  {
	if (GameSave.instance != null)
	{
	  // A nonzero value is the id of the item to rebuild, and 0 means nothing was held.
	  int saveInv = GameSave.GetChapterInt(objGUID);
	  if (saveInv != 0)
	  {
		LoadInvItem((Inventory_Items_t)saveInv);
	  }

	  // The inspector's Disabled value is the default when nothing is saved.
	  int saveDisabled = GameSave.GetChapterInt(objGUID + "disabled", Disabled ? 1 : 0);
	  if (saveDisabled != 0)
	  {
		Disabled = true;
	  }
	  else
	  {
		Disabled = false;
	  }
	}
  }

  public void Disable()
  {
	Disabled = true;
	GameSave.SetChapterInt(objGUID+"disabled", 1);
  }

  public bool ShowingInventory
  {
	get { return CurrentItem != Inventory_Items_t.NONE && !bDragging; }
  }

  public GameObject DisplayObject
  {
	get { return cloneDisplayObj; }
  }

  public Inventory_Items_t CurrentInventory
  {
	get { return CurrentItem; }
  }

  virtual public void MouseForwarding(ref POINTER_INFO ptr)
  {
	ClickActionSubclass(ref ptr);
  }

  /// <summary>
  /// For None, Disabled or a bad touch it returns true without acting. Otherwise it returns whether
  /// a drag started or the item went back.
  /// </summary>
  override protected bool ClickActionSubclass(ref POINTER_INFO ptr)
  {
    if (siType == TYPE.None)
	  return true;

    if (Disabled == true)
	  return true;

    if (!Utils.GoodTouch(ref ptr))
	  return true;

    bool bHandled = false;

    if (cloneObj != null)
    {
      bool bInvToTap = false;
      bool bBackAndDrag = false;
      
      // Example: DRAG events at 10.0, 10.1, 10.2 and 10.3 s give counts 0, 1, 2 and 3. So under
      // TapBackAndDragger the fourth rapid drag event starts the drag.
      if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG &&
          lastDragTime + 0.25f > Time.time)
        nDragEvents++;
      else
        nDragEvents = 0;
        
      if (siType == TYPE.Dragger)
      {
        bBackAndDrag = true;
      }
      else if (siType == TYPE.TapBackToInventory && 
        	   ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
      {
        bInvToTap = true;
      }
      else if (siType == TYPE.TapBackAndDragger && 
      	       ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && nDragEvents > 2)
      {
        bBackAndDrag = true;
      }
      else if (siType == TYPE.TapBackAndDragger &&
      	       ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
      {
        bInvToTap = true;
      }
      else if (siType == TYPE.Tap &&
      	       ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
      {
        bRunAction = true;
      }
    	
      if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        lastDragTime = Time.time;
      
      // Showing the clone undoes the display-object hide so the Dragger moves something visible.
      // bDragging stops a second start.
      if (bBackAndDrag)
      {
        Dragger dragger = cloneObj.GetComponent<Dragger>();
        if (dragger != null && !bDragging)
        {
		  bDragging = true;
		  ShowObject(cloneObj);
          dragger.StartDrag();
		  StartDragOverride();
          bHandled = true;
        }
      
      }

      else if (bInvToTap && cloneObj != null)
      {
         // Ignored during a drag. Otherwise the item flies back and the saved id is cleared.
         if (!bDragging)
         {
			// Just hiding doesn't work. You need to explicitly detach and destroy the inventory drop object
			// that you were dragging around.
			PutBackToInventory();
			GameSave.SetChapterInt(objGUID, 0);
			cloneObj = null;
			bHandled = true;
         }
      }

      else if (bRunAction)
      {
        // Cleared here, so the action runs once per tap and not again on later events.
        bRunAction = false;
        ActionsOnClick.RunAction(gameObject, null);
      }
    }
  
    return bHandled;
  }

  override public int OnDropInventoryItem(Inventory_Items_t item)
  {
	// Any item already held goes back to the inventory first, so the spot holds only one item.
	PreconditionAID prec = FindValidInventoryItem(item);

	// look for a valid drop.
	if (prec.validInventory != null)
	{
	  
	  PutBackToInventory();

	  LoadInvItem(item);
	  
	  if (DropStrings != null)
	  {
		// Only the first entry that reports it showed text is used.
		foreach (ConditionalStringAction drop in DropStrings)
		{
		  if (drop.TryShowString(null, item))
			break;
		}
	  }

	  if (prec.validInventory.InvDropAction != null)
		prec.validInventory.InvDropAction.RunAction(gameObject, null);

	  // Returning nonzero here destroys the Inventory Item widget.
	  return 1;
	}
	
	return 0;
  }

  protected virtual void AfterLoadInvItem() { }
  /// <summary>
  /// Clearing and starting a drag both end in ItemRemovedFromHotSpot, a hook for subclasses.
  /// </summary>
  protected virtual void AfterClearInvItem() { ItemRemovedFromHotSpot(); }

  protected virtual void StartDragOverride()
  {
	ItemRemovedFromHotSpot();
  }

  protected virtual void ItemRemovedFromHotSpot() { }

  public void HideObject(GameObject go)
  {
	// Example: an object at y=5 moves to 1005, and ShowObject puts it back at 5.
	Vector3 v = go.transform.position;
	v.y += 1000.0f;
	go.transform.position = v;
	bOffsetHide = true;
  }

  public void ShowObject(GameObject go)
  {
	Vector3 v = go.transform.position;
	if (bOffsetHide)
	  v.y -= 1000.0f;

	bOffsetHide = false;
	go.renderer.enabled = true;
	go.transform.position = v;
  }

  public void LoadInvItem(Inventory_Items_t item)
  {
    // The id is saved first so that a reload rebuilds this spot.
    GameSave.SetChapterInt(objGUID, (int)item);

    InventoryItemDef invItemPrefab = InventoryController.instance.FindInventoryItem((int)item); //it's safe to just use the find method rather than the ability to access the one loaded in the scene
	GameObject clone = (GameObject)GameObject.Instantiate(invItemPrefab.gameObject);

	// Add our own dragger drop event to the clone.
	clone.AddComponent(typeof(Dragger));
	Dragger dragger = clone.GetComponent<Dragger>();

	// The Dragger calls back by method name, so renaming OnDraggerDrop or OnDraggerMissDrop stops
	// the callbacks.
	dragger.FindScreenInvObjects = true;
	dragger.MethodName = "OnDraggerDrop";
	dragger.MissDropMethod = "OnDraggerMissDrop";
	dragger.NotifyObj = gameObject;

	GameObject displayClone = null;

	if (Displays != null)
	{
	  foreach (ScreenInventoryProxy pair in Displays)
	  {
		if (pair.Inventory == item)
		  displayClone = pair.SceneGameObject;
	  }
	}

	Vector3 v = transform.position;
	// The clone sits one unit lower in z than the spot, parented to it.
	v.z--;

	if (displayClone != null)
	{
	  cloneDisplayObj = (GameObject)GameObject.Instantiate(displayClone);
	  cloneDisplayObj.transform.position = v;
	  cloneDisplayObj.transform.parent = gameObject.transform;

	  clone.transform.position = v;
	  clone.transform.parent = gameObject.transform;

	  HideObject(clone);
	}
	else
	{
	  ShowObject(clone);
	  clone.transform.position = v;
	  clone.transform.parent = gameObject.transform;
	}
    
	cloneObj = clone;
	CurrentItem = item;

	AfterLoadInvItem();
  }

  /// <summary>
  /// Acts only when the clone carries an InventoryItem. It then flies one item back, destroys both
  /// objects and calls the clear hook. It leaves the saved id to its callers.
  /// </summary>
  private void PutBackToInventory()
  {
	if (cloneObj != null)
	{
	  InventoryItem invItem = cloneObj.GetComponent<InventoryItem>();
	
	  if (invItem != null)
	  {
		InventoryItemDef invPick = InventoryController.instance.FindInventoryItem((int)invItem.Item);

		if (invPick != null)
		  InventoryController.instance.StartItemToInventory(1, gameObject, invPick.gameObject, invItem.Item, null, false);

		GameObject.DestroyObject(cloneObj);

		if (cloneDisplayObj != null)
		  GameObject.DestroyObject(cloneDisplayObj);

		cloneObj = null;
		cloneDisplayObj = null;
		CurrentItem = Inventory_Items_t.NONE;

		AfterClearInvItem();
	  }
	}
  }
  
  /// <summary>
  /// Destroys the held objects without returning the item. It does not clear the saved id or call
  /// the clear hook.
  /// </summary>
  public void DitchCurrentObject()
  {
	if (cloneObj != null)
	{
	  GameObject.DestroyObject(cloneObj);

	  if (cloneDisplayObj != null)
		GameObject.DestroyObject(cloneDisplayObj);

	  cloneObj = null;
	  cloneDisplayObj = null;
	  CurrentItem = Inventory_Items_t.NONE;
	}
  }

  public Inventory_Items_t InventoryItem
  {
	// read-only property.
	get { return CurrentItem; }
  }

  /// <summary>
  /// Only a drop onto another SceneInventoryHotSpot moves the item; that spot's own checks decide
  /// whether it accepts it. A refused drop fails, so the item flies back and stays here.
  /// </summary>
  public void OnDraggerDrop(DraggingParams parms)
  {
	InventoryItem invItem = parms.dragObject.GetComponent<InventoryItem>();
	SceneInventoryHotSpot sceneHotSpot = parms.droppedOn.GetComponent<SceneInventoryHotSpot>();

	// Check to see if we've dropped it on a scene inventory hotspot that takes it.
	if (invItem != null && sceneHotSpot != null && sceneHotSpot.HitTestWantsInventory(invItem.Item))
	{
	  // get rid of the clone
	  if (cloneObj != null)
	  {
		GameObject.DestroyObject(cloneObj);
	  }
	  if (cloneDisplayObj != null)
	  {
		GameObject.DestroyObject(cloneDisplayObj);
	  }
	  cloneObj = null;
	  cloneDisplayObj = null;
	  CurrentItem = Inventory_Items_t.NONE;
	  // The saved id is cleared before the target loads the item through its own
	  // OnDropInventoryItem.
	  GameSave.SetChapterInt(objGUID, 0);

	  sceneHotSpot.OnDropInventoryItem(invItem.Item);
	}
	else
	  parms.bSucceedDrop = false;
	
	bDragging = false;
  }

  public void OnDraggerMissDrop()
  {
	// A drop on nothing ends the drag and leaves the clone in place.
	bDragging = false;
  }
}

[Serializable]
public class ScreenInventoryProxy
{
  /// <summary>
  /// The object instantiated to show this item while the spot holds it.
  /// </summary>
  public GameObject SceneGameObject;
  public Inventory_Items_t Inventory;
}
