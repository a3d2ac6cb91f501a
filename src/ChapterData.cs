/*
 * Loads the chapter's text from a CSV, using a German or French copy when one exists, and keeps
 * the chapter's list of reached story states. Start reads the CSV into one SceneObjectStrings per
 * item row plus a rotating list of "negative" lines, then reads saved states from GameSave and
 * records the start time. The Show methods search the item rows for a Scene_Items_t and hand
 * matching text to DialogBox.ShowText. AddState and RemoveState change m_states and call
 * NotifyStateChanged, which saves the states, tells every registered listener and refreshes the
 * current mini game. ReadStates runs at most once, so state queries made before Start still see
 * the saved states.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;



public class ChapterData : MonoBehaviour 
{
	public TextAsset ChapterStringsCSV;
	public MiniGame m_CurrentMiniGame;

	public float ChapterStartTime;

	/// <summary>
	/// Position of the next line in NegativeStrings; ShowNegativeString wraps it back to 0 after
	/// the last entry.
	/// </summary>
	private int NegativeStringIdx = 0;
	private bool bReadStrings = false;


	/// <summary>
	/// Filled lazily by the instance getter. It stays null, and the getter returns null, while no
	/// ChapterData is in the scene; the message is logged only in the editor.
	/// </summary>
	private static ChapterData s_Instance = null;
	
	public static ChapterData instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (ChapterData)) as ChapterData;
				if (s_Instance == null && Application.isEditor)
					Debug.Log("Could not locate a Chapter Data object. You have to have exactly one Chapter Data in the scene.");
			}					
			return s_Instance;
		}
	}	
	private List<string> NegativeStrings = new List<string>();
	/// <summary>
	/// One SceneObjectStrings per CSV data row. Several rows may name the same item, and each Show
	/// method then acts on every matching row.
	/// </summary>
	public ArrayList m_SceneObjectStrings = new ArrayList();
	public ArrayList m_StateChangeListeners = new ArrayList();
	public bool DebugCSVStrings = true;
	
	public Object[] Levels;
	
	public List<States_t> m_states = new List<States_t>();
	void Start() 
	{
		ReadCSV();
		ReadStates();
		ChapterStartTime = Time.time;
	}
	
	bool bStatesRead = false;
	/// <summary>
	/// The flag is set even when GameSave.instance is null, so in that case saved states are never
	/// read later. Each stored int is cast straight to States_t.
	/// </summary>
	void ReadStates()
	{
		if(!bStatesRead)
		{
			if (GameSave.instance != null)
			{	
				
				int[] states = GameSave.instance.ReadStates();
				if(states != null)
				{
					for(int i = 0; i < states.Length; i++)
					{
						States_t s = (States_t)states[i];
						m_states.Add(s);
					}
				}
			}
			bStatesRead = true;
		}
	}
	
	public void SetCurrentMiniGame(MiniGame mg)
	{
		m_CurrentMiniGame= mg;
	}
	
	public void RegisterStateListener(ActionOnStateChange theListener)
	{
		m_StateChangeListeners.Add(theListener);
	}
	
	public void UnregisterStateListener(ActionOnStateChange theListener)
	{
		m_StateChangeListeners.Remove(theListener);
	}

	
	/// <summary>
	/// The first line is the header. Each header cell is matched without regard to case against the
	/// known action names, and its column index is mapped to that action; unknown headers get no
	/// mapping, so their columns are ignored. In later lines, a first cell of "negative" adds every
	/// other cell to NegativeStrings. Otherwise cell 1 is the item number and each further cell
	/// goes to the field its header names. Example: header "id,item,look,hint" and row
	/// "a,3,Dusty.,Try it" give item 3, Look "Dusty." and hint "Try it". Lines of one character or
	/// fewer are skipped.
	/// </summary>
	void ReadCSV()
	{
		//only do it once
		
		if(bReadStrings)
			return;
		
		TextAsset chapterString = GetLocalizedTextAsset();

		StringReader csvReader = new StringReader(chapterString.text);

		string line = string.Empty;
		Dictionary<int,StringAction_t> actionColumnMap = null;
		int rowCounter = 0;
        while ((line = csvReader.ReadLine()) != null) 
		{
			if(actionColumnMap ==null)
			{
				// Action Headers
			
				ArrayList headerline = CSVParser.ParseLine(line);
				int headerCounter = 0;
       	        actionColumnMap = new Dictionary<int,StringAction_t>();
				foreach(string h in headerline)
				{
					if(string.Compare("hint",h,true)==0)
					{
						actionColumnMap[headerCounter]=StringAction_t.hint;
					}
					else if(string.Compare("look",h, true)==0)
					{
						actionColumnMap[headerCounter] = StringAction_t.look;
					}
					else if(string.Compare("look1",h, true)==0)
					{
						actionColumnMap[headerCounter] = StringAction_t.look1;
					}
					else if(string.Compare("look2",h, true)==0)
					{
						actionColumnMap[headerCounter] = StringAction_t.look2;
					}
					else if(string.Compare("pickup",h, true)==0)
					{
						actionColumnMap[headerCounter] = StringAction_t.pickup;
					}
					else if(string.Compare("not_enough_to_drop",h, true)==0)
					{
						actionColumnMap[headerCounter] = StringAction_t.not_enough_to_drop;
					}
					headerCounter++;
				}
				rowCounter++;
			}
			else if(line.Length > 1)
			{
				ArrayList lineArray = CSVParser.ParseLine(line);
				if((string)lineArray[0] == "negative" )
				{
					for(int i = 1; i < lineArray.Count; i++)
					{
						string s = (string)lineArray[i];
						NegativeStrings.Add(s);
					}
				}
				else
				{
					// A row needs at least three cells: a label, the item number and one text.
					if(lineArray.Count > 2)
					{
						SceneObjectStrings strings = new SceneObjectStrings();
						for(int i = 1; i < lineArray.Count; i++)
						{
							string s = (string)lineArray[i];
							if(i == 1)
							{
								// Convert.ToInt32 throws a FormatException if this cell is not a
								// number.
								strings.scene_item = (Scene_Items_t)(System.Convert.ToInt32(s));
							}
							else
							{
								StringAction_t action;
								if(actionColumnMap.TryGetValue(i,out action))
								{
									switch(action)
									{
										case StringAction_t.pickup:
											strings.pickup = s;
											break;
										case StringAction_t.hint:
											strings.AddHint(s);
											break;
										case StringAction_t.look:
											strings.AddLook(s);
											break;
										case StringAction_t.look1:
											strings.AddLook1(s);
											break;
										case StringAction_t.look2:
											strings.AddLook2(s);
											break;
										case StringAction_t.not_enough_to_drop:
											strings.not_enough_to_drop = s;
											break;

									}
								}
							}
						}
						m_SceneObjectStrings.Add(strings);
					}
				}				
			}
			rowCounter++;
		}
		
		bReadStrings = true;
	}
	
	/// <summary>
	/// For a CSV asset named "chapter1", a German setup loads "de_chapter1" from Resources and a
	/// French one loads "fr_chapter1". If that asset is not found, or the language is neither, the
	/// assigned asset is used.
	/// </summary>
	private TextAsset GetLocalizedTextAsset()
	{
		TextAsset result = null;
		if(Utils.IsGerman())
		{
			string deFileName = "de_" + ChapterStringsCSV.name;
			result = (TextAsset)Resources.Load(deFileName, typeof(TextAsset));
		}
		else if ( Utils.IsFrench())
		{
			string frFileName = "fr_" + ChapterStringsCSV.name;
			result = (TextAsset)Resources.Load(frFileName, typeof(TextAsset));
		}
		if(result == null)
		{
			result = ChapterStringsCSV;
		}
		return result;
	}
	
	/// <summary>
	/// The negative lines are shown in turn. With three of them, successive calls show entries 0,
	/// 1, 2, 0 and so on.
	/// </summary>
	public void ShowNegativeString(DialogBox theBox)
	{
		if(NegativeStrings.Count > 0)
		{
			DialogBox.ShowText(theBox,NegativeStrings[NegativeStringIdx]);
			NegativeStringIdx ++;
			if(NegativeStringIdx >= NegativeStrings.Count)
			{
				NegativeStringIdx = 0;	
			}
		}
	}

	public void ShowPickupString(DialogBox theBox, Scene_Items_t item)
	{
		foreach(SceneObjectStrings objectStrings in m_SceneObjectStrings )
		{
			if(objectStrings.scene_item == item && objectStrings.pickup != null && objectStrings.pickup.Length > 0)
			{
				DialogBox.ShowText(theBox,objectStrings.pickup);
			}
		}
	}
	
	public void ShowLookString(DialogBox theBox, Scene_Items_t item)
	{
		foreach(SceneObjectStrings objectStrings in m_SceneObjectStrings )
		{
			if(objectStrings.scene_item == item)
			{
				objectStrings.ShowLookString(theBox);
			}
		}
	}
	public void ShowLook1String(DialogBox theBox, Scene_Items_t item)
	{
		foreach(SceneObjectStrings objectStrings in m_SceneObjectStrings )
		{
			if(objectStrings.scene_item == item)
			{
				objectStrings.ShowLook1String(theBox);
			}
		}
	}
	public void ShowLook2String(DialogBox theBox, Scene_Items_t item)
	{
		foreach(SceneObjectStrings objectStrings in m_SceneObjectStrings )
		{
			if(objectStrings.scene_item == item)
			{
				objectStrings.ShowLook2String(theBox);
			}
		}
	}
	
	/// <summary>
	/// idx is a position in the item's Hints list. Hints is null when no hint cell was read for the
	/// row, and an idx past the end shows nothing.
	/// </summary>
	public void ShowHintString(DialogBox theBox, Scene_Items_t item, int idx)
	{
		foreach(SceneObjectStrings objectStrings in m_SceneObjectStrings )
		{
			if(objectStrings.scene_item == item )
			{
				if(objectStrings.Hints != null 
					&& objectStrings.Hints.Count > idx)
				{
					if(objectStrings.Hints[idx].Length > 0)
						DialogBox.ShowText(theBox,objectStrings.Hints[idx]);
				}
			}
		}
	}
	
	public void ShowNotEnoughInventoryString(DialogBox theBox, Scene_Items_t item)
	{
		foreach(SceneObjectStrings objectStrings in m_SceneObjectStrings )
		{
			if(objectStrings.scene_item == item && objectStrings.not_enough_to_drop.Length > 0)
			{
				DialogBox.ShowText(theBox,objectStrings.not_enough_to_drop);
			}
		}
	}
	

	
	/// <summary>
	/// Sends each action to its matching Show method. A hint always uses hint index 0.
	/// </summary>
	public void ShowString(DialogBox theBox, Scene_Items_t item, StringAction_t action,Inventory_Items_t inv)
	{
		switch(action)
		{
			case StringAction_t.pickup:
			{
				ShowPickupString(theBox,item);
			}
			break;
			
			case StringAction_t.look:
			{
				ShowLookString(theBox,item);
			}
			break;
			
			case StringAction_t.look1:
			{
				ShowLook1String(theBox,item);
			}
			break;
			
			case StringAction_t.look2:
			{
				ShowLook2String(theBox,item);
			}
			break;
			
			case StringAction_t.hint:
			{
				ShowHintString(theBox, item,0);
			}
			break;
			
			case StringAction_t.not_enough_to_drop:
			{
				ShowNotEnoughInventoryString(theBox,item);
			}
			break;			
		}
	}
	
	/// <summary>
	/// ReadStates is called first, so this also works before Start has run.
	/// </summary>
	public bool HasState(States_t inState)
	{
		bool found = false;
		ReadStates();
		foreach(States_t s in m_states)
		{
			if(inState == s)
			{
				found = true;
				break;
			}
		}
		return found;
	}
	
	/// <summary>
	/// A state already present is not added again and triggers no notification.
	/// </summary>
	public void AddState(States_t inState)
	{
		ReadStates();
		foreach(States_t s in m_states)
		{
			if(inState == s)
			{
                return;
			}
			
		}
		m_states.Add(inState);
		NotifyStateChanged(inState);
	}	
	
	/// <summary>
	/// The states are saved before listeners run. m_StateChangeListeners is walked with foreach, so
	/// a listener must not register or unregister during this callback, or the enumeration throws.
	/// The mini game is refreshed only once ReadCSV has finished.
	/// </summary>
	public void NotifyStateChanged(States_t inState)
	{
		if (GameSave.instance != null)
		{	
			GameSave.instance.WriteStates(m_states);
		}
		foreach(ActionOnStateChange theListener in m_StateChangeListeners)
		{
			theListener.StateChanged(inState);
		}

		if(bReadStrings && m_CurrentMiniGame != null)
		{
			m_CurrentMiniGame.UpdateMiniGame();
		}
	}
	

	
	/// <summary>
	/// Saves the whole inventory from InventoryController, not just the item that changed.
	/// </summary>
	public void NotifyInventoryChanged(Inventory_Items_t item)
	{
		if (GameSave.instance != null)
			GameSave.instance.SaveInventory(InventoryController.instance.Inventory);

		foreach(ActionOnStateChange theListener in m_StateChangeListeners)
		{
			theListener.InventoryChanged(item);
		}
		if(bReadStrings && m_CurrentMiniGame != null)
		{
			m_CurrentMiniGame.UpdateMiniGame();
		}
	}
	
	/// <summary>
	/// Only the first match is removed. The break right after RemoveAt is needed, because going on
	/// with a foreach over a list just changed would throw. Listeners are notified only when a
	/// state was actually removed.
	/// </summary>
	public void RemoveState(States_t inState)
	{
		ReadStates();
		int i = 0;
		foreach(States_t s in m_states)
		{
			if(inState == s)
			{
				m_states.RemoveAt(i);
				NotifyStateChanged(inState);
				break;
			}
			i ++;
		}
		
		
	}	
}
