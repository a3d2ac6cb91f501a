/*
 * Sets up the guards from chapter state when the scene starts. If any of WearableStates is
 * missing, arms 0 and 1 show, arms 2 and 3 hide, and the first guard's line is shown. If every
 * state is present, or the list is empty, the arm sets swap, PlayerPrefName is stored as 1 and the
 * second guard's line is shown.
 */
using UnityEngine;

public class GuardChecker : MonoBehaviour
{
	public States_t[] WearableStates;
	public ShowHide[] GuardArms;
	public string PlayerPrefName;

    public StateMachineHotSpot[] Guards;

    public bool bIsArmored;
	
	public GuardChecker() {}
	public void Start()
    {
		foreach(States_t item in WearableStates)
		{
			if(ChapterData.instance.HasState(item))
			{
				Debug.Log("State "+item+" is active");
			}else
			{
				GuardArms[0].Show(true, true);
				GuardArms[1].Show(true, true);
				
				GuardArms[2].Hide(true, true);
				GuardArms[3].Hide(true, true);

				ChapterData.instance.ShowString(Guards[0].TextBox, Guards[0].scene_item, Guards[0].clickStringAction, Inventory_Items_t.NONE);
				
				return;
			}
		}
		
		Debug.Log("All the items are on, we can move on");
		
		GuardArms[2].Show(true, true);
		GuardArms[3].Show(true, true);
		
		GuardArms[1].Hide(true, true);
		GuardArms[0].Hide(true, true);

		PlayerPrefs.SetInt(PlayerPrefName, 1);


        ChapterData.instance.ShowString(Guards[1].TextBox, Guards[1].scene_item, Guards[1].clickStringAction, Inventory_Items_t.NONE);

        return;
    }
}
