/*
 * Base clickable scene object, fed by input and by list containers. OnInput first passes each
 * event to the registered delegates. For a matching event on this object's own collider, it lets a
 * subclass veto the click, checks EnabledWhen, shows the item's text and runs ActionsOnClick.
 * Disabling shrinks the box collider to zero so hit tests miss it; enabling restores the size
 * cached in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class HotSpot : MonoBehaviour, IUIObject
{
	public Scene_Items_t scene_item;
	public StringAction_t clickStringAction = StringAction_t.look;
	
	public ConditionHelper EnabledWhen;
	public ActionOnHelper ActionsOnClick;
	
	public UIListItemContainer container;

	public DialogBox TextBox;
	
	public bool m_bEnabled = true;

	private Vector3 colliderSize;
	protected List<EZInputDelegate> inputDelegates;

	public POINTER_INFO.INPUT_EVENT Type = POINTER_INFO.INPUT_EVENT.TAP;

	/// <summary>
	/// The size is cached only when a BoxCollider exists, and EnableDisable restores that cached
	/// value.
	/// </summary>
	protected void Start()
	{		
		var box = GetComponent<BoxCollider>();
		if(box != null)
		{
			colliderSize = GetComponent<BoxCollider>().size;
		}
		
		if(container != null)
		{
			container.AddInputDelegate(MyInputDelegate);
		}
	}
	
	public void MyInputDelegate(ref POINTER_INFO ptr)
	{
		OnInput(ptr);
	}

	public virtual bool controlIsEnabled
	{
		get
		{
			return m_bEnabled;
		}
		set
		{
			EnableDisable(value);
		}
	}
	
	public virtual bool DetargetOnDisable
	{
		get;
		set;
	}

	/// <summary>
	/// Acts only when the requested state differs from m_bEnabled; both branches need a BoxCollider
	/// on the object.
	/// </summary>
	protected virtual void EnableDisable(bool bEnable)
	{
		if(m_bEnabled)
		{
			//	Disable this thing
			if(!bEnable)
			{	
				//	do the work
				GetComponent<BoxCollider>().size = new Vector3(0f, 0f, 0f);
				m_bEnabled = false;
			}

		}else
		{
			if(bEnable)
			{
				//	do the work
				GetComponent<BoxCollider>().size = colliderSize;
				m_bEnabled = true;
			}
		}	
	}

	public virtual bool HitTestWantsInventory(Inventory_Items_t item)
	{
		return false;
	}
	
	public virtual int OnDropInventoryItem(Inventory_Items_t item)
	{
		return 0;
	}
		
	public virtual IUIContainer Container { 
		get{return null;}
		set{}
	}

	public virtual bool RequestContainership(IUIContainer cont)
	{
		return false;
	}
	
	public virtual bool GotFocus()
	{
		return false;
	}

	public virtual void OnInput(POINTER_INFO ptr)
	{
		if(inputDelegates != null)
		{
			foreach(EZInputDelegate del in inputDelegates)
			{
				del(ref ptr);
			}
		}
		
		// NO_CHANGE events still reach the delegates above but never count as a click.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
			return;
		
		// A hot spot set to DRAG also accepts a plain TAP.
		if(ptr.evt == Type || (Type == POINTER_INFO.INPUT_EVENT.DRAG && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP))
		{
			if(ptr.hitInfo.collider == null)
			{
				return;	
			}

			// ClickActionSubclass runs only when this object was hit, and before the enable
			// conditions, so a subclass can take over the click; LockPicker does this while
			// dragging.
			if((ptr.hitInfo.collider.gameObject == gameObject) && (ClickActionSubclass(ref ptr)))
			{
				Precondition precond = null;
				if(EnabledWhen.CheckConditions(ref precond))
				{
					if(scene_item != Scene_Items_t.NONE)
					{
						ChapterData.instance.ShowString(TextBox, scene_item, clickStringAction, Inventory_Items_t.NONE);
					}

					// ClickActionSubclass2 runs after the item text is shown and can stop only the
					// click actions.
					if (ClickActionSubclass2(ref ptr))
					{
						if (ActionsOnClick != null)
						{
							ActionsOnClick.RunAction(gameObject, TextBox);
						}
					}
				}else
				{
					// On failure, a message appears only if CheckConditions named the blocking
					// precondition.
					if(precond != null)
					{
						EnabledWhen.ShowString(TextBox, precond, scene_item, Inventory_Items_t.NONE);
					}
				}
			}
		}
	}

	protected virtual bool ClickActionSubclass(ref POINTER_INFO ptr)
	{
		return true;
	}
	protected virtual bool ClickActionSubclass2(ref POINTER_INFO ptr)
    {
        return true;
    }

	/// <summary>
	/// Replaces any existing delegates with this one.
	/// </summary>
	public virtual void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegates = new List<EZInputDelegate>();
		inputDelegates.Add(del);
	}
	
	public virtual void AddInputDelegate(EZInputDelegate del)
	{
		if(inputDelegates == null)
		{
			inputDelegates = new List<EZInputDelegate>();
		}
		inputDelegates.Add(del);
	}
	
	public virtual void RemoveInputDelegate(EZInputDelegate del)
	{
		if(inputDelegates != null)
		{
			inputDelegates.Remove(del);
			// The list is dropped when it empties, so OnInput skips the loop.
			if(inputDelegates.Count == 0)
			{
				inputDelegates = null;
			}
		}
	}
	
	public virtual void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
	}
	
	public virtual void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
	}
	
	public virtual void RemoveValueChangedDelegate(EZValueChangedDelegate del)
	{
	}

    /// <summary>
    /// Runs the click actions without input or condition checks.
    /// </summary>
    public void RunAction()
    {
        ActionsOnClick.RunAction(gameObject, null);
    }

    GameObject IUIObject.gameObject
    {
		get{ return gameObject;}
	}
	
	Transform IUIObject.transform
	{
		get{ return transform;}
	}
}
