/*
 * Holds the text for one scene item, read from one CSV row. The Add methods drop empty strings.
 * Look always exists, while Hints, Look1 and Look2 stay null until their first Add call. Each
 * ShowLook method shows the entry at its own counter, advances it and wraps it to 0 past the end.
 * The classes that follow describe inventory and state preconditions. ConditionalStringAction
 * shows its string when ConditionHelper accepts them, and otherwise lets ConditionHelper report
 * the failed precondition.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneObjectStrings
{
	public Scene_Items_t scene_item;
	
	public List<string> Look = new List<string>();
	
	//multiple possible values that will be sequenced to
	//create a not very random mumble
	public List<string> Hints;
	public List<string> Look1;
	public List<string> Look2;
	
	public int lookCount = 0;
	public int look1Count = 0;
	public int look2Count = 0;

	public string not_enough_to_drop = string.Empty;
	public string pickup = string.Empty;
	
	public void AddHint(string s)
	{
		if(Hints == null)
		{
			Hints = new List<string>();
		}
		if(s.Length >0)
			Hints.Add(s);
	}
	public void AddLook1(string s)
	{
		if(Look1 == null)
		{
			Look1 = new List<string>();
		}
		if(s.Length >0)
			Look1.Add(s);
	}
	public void AddLook2(string s)
	{
		if(Look2 == null)
		{
			Look2 = new List<string>();
		}
		if(s.Length >0)
			Look2.Add(s);
	}
	
	public void AddLook(string s)
	{
		if(s.Length > 0)
			Look.Add(s);
	}
	
	/// <summary>
	/// With two looks, the first call shows entry 0 and the second shows entry 1, after which the
	/// counter wraps to 0. An empty Look shows nothing.
	/// </summary>
	public void ShowLookString(DialogBox theBox)
	{
		{
			if(lookCount < Look.Count)
			{
				DialogBox.ShowText(theBox,Look[lookCount]);
				lookCount ++;
			}
			if(lookCount >=Look.Count)
			{
				lookCount = 0;
			}
		}
	}
	
	public void ShowLook1String(DialogBox theBox)
	{
		{
			if(look1Count < Look1.Count)
			{
				DialogBox.ShowText(theBox,Look1[look1Count]);
				look1Count ++;
			}
			if(look1Count >=Look1.Count)
			{
				look1Count = 0;
			}
		}
	}
	
	public void ShowLook2String(DialogBox theBox)
	{
		{
			if(look2Count < Look2.Count)
			{
				DialogBox.ShowText(theBox,Look2[look2Count]);
				look2Count ++;
			}
			if(look2Count >=Look2.Count)
			{
				look2Count = 0;
			}
		}
	}	
}

[System.Serializable]
public class InventoryPrecondition
{
	public Inventory_Items_t Inventory;
	public StringAction_t StringAction;
	public int InventoryCount = 1;
}

[System.Serializable]
public class StatePrecondition
{
	public States_t State;
	public StringAction_t StringAction;
}


[System.Serializable]
public class Precondition
{
	public InventoryPrecondition Inventory;
	public StatePrecondition State;
}

[System.Serializable]
public class ConditionalStringAction
{
	public ConditionHelper Conds;
	public ShowString str = null;
	
	/// <summary>
	/// Returns true when the string is shown. When a precondition fails, it returns whatever
	/// Conds.ShowString gives for that failure, and false if no failed precondition was reported.
	/// </summary>
	public bool TryShowString(DialogBox theBox, Inventory_Items_t inv)
	{
		bool bResult = false;
		
		Precondition failed = null;
		if(Conds.CheckConditions(ref failed))
		{
			str.Show(theBox,inv);
			bResult = true;
		}
		else
		{
			if(failed != null)
			{
				bResult = Conds.ShowString(theBox,failed,str.scene_item,inv);
			}
		}
		
		return bResult;
	}
}
