using System;
using UnityEngine;

[Serializable]
public class EZSimpleState
{
  public Inventory_Items_t Inventory;
  public int InventoryCount;
  public States_t State;

  public ActionOnHelper Precondition;
  public ActionOnHelper Postcondition;
  public bool Any;
  public bool Done;

  private int index;

  public int DefaultAnimation = -1;

  public bool WantsInventory(Inventory_Items_t Inv)
  {
	// An entry with NONE never wants any item.
	if (Inventory != Inventory_Items_t.NONE && Inv == Inventory)
	  return true;

	return false;
  }

  public int StateIndex
  {
	get { return index; }
	set { index = value; }
  }

  public bool SuccessState
  {
	get
	{
	  if (State != States_t.NONE && ChapterData.instance.HasState(State))
		return true;

	  return false;
	}
  }
}


public class StateMachineHotSpot : HotSpot
{
  public EZSimpleState[] States = new EZSimpleState[1];
  public int StateIndex = 0;

  public string objGUID = Guid.NewGuid().ToString();

  // This loads the saved state and sets up the default animation.
  void Awake()
  {
	// With no states the GUID is cleared, so nothing is loaded and the HotSpot base behaviour is
	// used throughout.
	if (States.Length == 0)
	{
	  objGUID = String.Empty;
	}


	if (objGUID.Length != 0)
	{
	  //Load our state locations.
	  StateIndex = GameSave.GetChapterInt(objGUID);
	  for (int i = 0; i < States.Length; i++)
	  {
		States[i].StateIndex = i; //start our independent storage in the hotspot
		States[i].Done = ReadStateDone(i);
	  }
	  // We need to see what animation we are to use at this point as well.
	  if (StateIndex >= 0 && StateIndex < States.Length && States[StateIndex].DefaultAnimation != -1
		  && gameObject.GetComponent<PackedSprite>() != null)
	  {
		gameObject.GetComponent<PackedSprite>().defaultAnim = States[StateIndex].DefaultAnimation;
	  }
	}
  }

  // Specific to this StateMachine.
  public void WriteStateDone(int i)
  {
	GameSave.SetChapterInt(objGUID + "state_done" + i, 1);
  }

  private bool ReadStateDone(int i)
  {
	return (GameSave.GetChapterInt(objGUID + "state_done" + i) == 1);
  }

  /// <summary>
  /// Saves the enabled flag only when a BoxCollider exists; without one nothing changes.
  /// </summary>
  override protected void EnableDisable(bool bEnable)
  {
	if (States.Length == 0)
	{
	  base.EnableDisable(bEnable);
	  return;
	}
	BoxCollider box = gameObject.GetComponent<BoxCollider>();

	if (box != null && bEnable == false)
	{
	  box.enabled = false;
	  m_bEnabled = false;
	  GameSave.SetChapterInt(objGUID + "enabled", 0);
	}
	else if (box != null)
	{
	  box.enabled = true;
	  m_bEnabled = true;
	  GameSave.SetChapterInt(objGUID + "enabled", 1);
	}
  }


  /// <summary>
  /// The current state comes first; any other unfinished state flagged Any can also take the item.
  /// </summary>
  private EZSimpleState GetActiveInventory(Inventory_Items_t item)
  {
	if (States.Length > StateIndex && !States[StateIndex].Done && States[StateIndex].WantsInventory(item))
	  return States[StateIndex];

	foreach (EZSimpleState state in States)
	{
	  if (!state.Done && state.Any && state.WantsInventory(item))
		return state;
	}

	return null;
  }

  private EZSimpleState GetActiveState()
  {
	if (States.Length > StateIndex && !States[StateIndex].Done)
	  return States[StateIndex];

	foreach (EZSimpleState state in States)
	{
	  if (!state.Done && state.Any && state.SuccessState)
		return state;
	}

	return null;
  }

  /// <summary>
  /// Only advances StateIndex when the finished state is the current one, so Any states can finish
  /// out of order without moving the sequence; it then skips the states already finished.
  /// </summary>
  public void ExecuteDone(int _stateIdx)
  {
	if (States.Length > _stateIdx)
	{
	  States[_stateIdx].Done = true;

	  // New serialization.
	  WriteStateDone(_stateIdx);

	  if (_stateIdx == StateIndex)
	  {
		while (StateIndex < States.Length && States[StateIndex].Done)
		  StateIndex++;

		GameSave.SetChapterInt(objGUID, StateIndex);
	  }

	  States[_stateIdx].Postcondition.RunAction(gameObject, TextBox);
	}
  }

  override public bool HitTestWantsInventory(Inventory_Items_t item)
  {
	if (States.Length == 0)
	  return base.HitTestWantsInventory(item);

	EZSimpleState state = GetActiveInventory(item);
	if (state != null)
	  return true;

	return false;
  }

  // Returns whether to destroy the inventory object or not.
  override public int OnDropInventoryItem(Inventory_Items_t item)
  {
	if (States.Length == 0)
	  return base.OnDropInventoryItem(item);

	EZSimpleState state = GetActiveInventory(item);

	if (state != null)
	{
	  // Check to see if we have the correct quantity of whatever is being dropped first.
	  int inventoryCount = InventoryController.instance.GetInventoryItemCount(item);
	  // Needs at least InventoryCount of the item; e.g. 3 needed with 2 held shows the not-enough
	  // string.
	  if (state.InventoryCount <= inventoryCount)
	  {
		int retVal = state.InventoryCount;

		ExecuteDone(state.StateIndex);

		// A count of 0 still removes one item.
		if (retVal == 0)
		  retVal = 1; // if they are using 'any' we still need to remove an inventory item when they drop it.

		return retVal;
	  }
	  else
	  {
		ChapterData.instance.ShowNotEnoughInventoryString(TextBox, scene_item);
	  }
	}
	else
	{
	  ChapterData.instance.ShowNegativeString(TextBox);
	}

	return 0;
  }

  public override void OnInput(POINTER_INFO ptr)
  {
	if (States.Length == 0)
	{
	  base.OnInput(ptr);
	  return;
	}

	if (inputDelegates != null)
	{
	  foreach (EZInputDelegate del in inputDelegates)
	  {
		del(ref ptr);
	  }
	}

	// If no event, don't process.
	if (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
	  return;

	// With Type set to DRAG, a tap is accepted as well.
	if (ptr.evt == Type || 
		(Type == POINTER_INFO.INPUT_EVENT.DRAG && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP))
	{
	  if (ptr.hitInfo.collider != null &&
		  ptr.hitInfo.collider.gameObject == gameObject)
	  {
		//Ok. Find our current state's info and check our success state

		EZSimpleState state = GetActiveState();

		// NULL is a signal that you have done all the states of this object
		if (state != null && StateIndex < States.Length)
		{
		  // A state already met is completed; otherwise its precondition action runs, usually to
		  // give feedback.
		  if (state.SuccessState)
		  {
			// We can say they are 'done'
			ExecuteDone(state.StateIndex);
		  }
		  else
		  {
			state.Precondition.RunAction(gameObject, TextBox);
		  }
		}

	  }
	}
  }
}
