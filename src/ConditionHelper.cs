using UnityEngine;

// a helper class that just made Visual representation of the condition much simpler
[System.Serializable]
public class ConditionHelper
{
    // This data is set to the display object, not for the HotSpot
    // HotSpot conditions are actually the display conditions
    public Precondition[] RequiredALL;
    /// <summary>
    /// Each array of conditions is checked as a group; a null array counts as met.
    /// </summary>
    public Precondition[] RequiredANY;
    public Precondition[] NotALL;
    public Precondition[] NotANY;

    /// <summary>
    /// Reports whether any condition in any group refers to the given state. All four arrays must
    /// be non-null.
    /// </summary>
    public bool CaresAbout(States_t item)
    {
        int i = 0;

        for(i = 0;i < RequiredALL.Length;i++)
        {
            if(RequiredALL[i].State.State == item)
                return true;
        }

        for(i = 0;i < RequiredANY.Length;i++)
        {
            if(RequiredANY[i].State.State == item)
                return true;
        }

        for(i = 0;i < NotALL.Length;i++)
        {
            if(NotALL[i].State.State == item)
                return true;
        }

        for(i = 0;i < NotANY.Length;i++)
        {
            if(NotANY[i].State.State == item)
                return true;
        }
        return false;
    }

    public bool CaresAbout(Inventory_Items_t item)
    {
        int i = 0;

        for(i = 0;i < RequiredALL.Length;i++)
        {
            if(RequiredALL[i].Inventory.Inventory == item)
                return true;
        }

        for(i = 0;i < RequiredANY.Length;i++)
        {
            if(RequiredANY[i].Inventory.Inventory == item)
                return true;
        }

        for(i = 0;i < NotALL.Length;i++)
        {
            if(NotALL[i].Inventory.Inventory == item)
                return true;
        }

        for(i = 0;i < NotANY.Length;i++)
        {
            if(NotANY[i].Inventory.Inventory == item)
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Returns the count from the first RequiredALL entry for this item, or 0 when there is none.
    /// </summary>
    public int CountInventory(Inventory_Items_t item)
    {
        if(RequiredALL != null)
        {
            for(int i = 0;i < RequiredALL.Length;i++)
            {
                if(RequiredALL[i].Inventory.Inventory == item)
                    return RequiredALL[i].Inventory.InventoryCount;
            }
        }
        
        return 0;
    }

    /// <summary>
    /// A condition can test an inventory item and a state together, and both must hold. NONE in
    /// either field skips that part.
    /// </summary>
    bool CheckCondition(Precondition cond)
    {
        // Check for Inventory Items or if the count needed is great than One
        if(cond.Inventory.Inventory != Inventory_Items_t.NONE)
        {
            // A count of 0 or 1 only needs the item to be present; higher counts also compare the
            // held amount.
            if( (InventoryController.instance.HasInventoryItem( cond.Inventory.Inventory ) == false) ||
                 (cond.Inventory.InventoryCount > 1 && InventoryController.instance.GetInventoryItemCount( cond.Inventory.Inventory ) < cond.Inventory.InventoryCount))
            {
                return false;
            }
        }

        // Check for state
        if(cond.State.State != States_t.NONE)
        {
            if(ChapterData.instance.HasState(cond.State.State) == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// failPrec receives the failing condition in all mode, or the last one tried in any mode.
    /// </summary>
    bool CheckConditions(Precondition[] cond, bool bAll, ref Precondition failPrec)
    {
        if(cond == null)
            return true;

        if(bAll == true)
        {
            for(int i = 0;i < cond.Length; i++)
            {
                // check to see if this condition is met
                if(CheckCondition(cond[i]) == false)
                {
                    failPrec = cond[i];
                    return false;
                }
            }
            return true;
        }
        // else only one of these conditions need to be met
        else
        {
            for(int i = 0;i < cond.Length; i++)
            {
                if(CheckCondition(cond[i]) == true)
                {
                    return true;
                }
                failPrec = cond[i];

            }

            // An empty array in any mode is not met, whereas a null array is met.
            return false;
        }
    }
    
    public bool CheckConditions(ref Precondition failingPrecondition)
    {
        bool bRet = true;

        // RequiredALL must be met, and so must RequiredANY when it holds any conditions.
        bRet = bRet && CheckConditions(RequiredALL, true, ref failingPrecondition) && (RequiredANY == null || RequiredANY.Length == 0 || CheckConditions(RequiredANY, false, ref failingPrecondition));
        
        // NotANY fails if any of its conditions holds.
        if(bRet == true && NotANY != null && NotANY.Length > 0 )
            bRet = !(CheckConditions(NotANY, false, ref failingPrecondition));

        // NotALL fails only if every one of its conditions holds.
        if(bRet == true && NotALL != null && NotALL.Length > 0)
            bRet = !(CheckConditions(NotALL, true, ref failingPrecondition));

        return bRet;
    }

    /// <summary>
    /// Shows the inventory string first, then the state string. Returns false when neither has a
    /// string action.
    /// </summary>
    public bool ShowString(DialogBox theBox, Precondition prec, Scene_Items_t scene_item, Inventory_Items_t inv)
    {

        // start with inventory as it's more likely to have a unique string and action associated with it.
        if(prec != null && prec.Inventory.StringAction != StringAction_t.NONE)
        {
            ChapterData.instance.ShowString(theBox, scene_item, prec.Inventory.StringAction, inv);
        }
        else if(prec != null && prec.State.StringAction != StringAction_t.NONE)
        {
            ChapterData.instance.ShowString(theBox, scene_item, prec.State.StringAction, inv);
        }
        else
            return false;

        return true;
    }

}
