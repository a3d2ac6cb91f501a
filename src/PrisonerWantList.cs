/*
 * On scene start the prisoner's hand is always shown. It holds the unicorn horn when both
 * FirstObjectState and WantsItemState are set, and the helmet otherwise.
 */
using UnityEngine;
public class PrisonerWantList : MonoBehaviour
{
	public StateMachineHotSpot Prisoner;
	
	public ShowHide HandOut;

	public ShowString FirstObjectString;
	public States_t FirstObjectState;

	public States_t WantsItemState;

	public ShowHide Helmet;

	public ShowString SecondObjectString;
	public ShowHide UnicornHorn;

	// Use this for initialization
	void Start () 
	{
	    //  item gotten is the horn 
		if(ChapterData.instance.HasState(FirstObjectState) && ChapterData.instance.HasState(WantsItemState) )
		{
			HandOut.Show(true,true);
            UnicornHorn.Show(true, true);
		}else
		{
			HandOut.Show(true,true);
			Helmet.Show(true,true);
		}
	}
}
