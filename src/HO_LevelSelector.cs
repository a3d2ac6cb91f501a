/*
 * Decides, from chapter progress states, whether a map hotspot leads to its first or second
 * hidden-object level or is closed, and shows a marker particle on it when it is open. Start wires
 * the hotspot's click to HideHOParticle and to FirstLevel, shrinks its BoxCollider to zero, then
 * restores the saved size and moves the shared particle onto this object only in the open cases.
 * The particle is found by scene name and shared with other selectors, so OnDestroy and
 * HideHOParticle return it to its remembered starting position and clear its particles.
 */
using UnityEngine;

public class HO_LevelSelector: MonoBehaviour
{
	private HotSpot 	CurrentHotSpot;
	
	public int			FirstLevel;
	public States_t		FirstLevelNeeds;
	public States_t		FirstLevelState;
	public int			SecondLevel;
	public States_t		SecondLevelState;
	public States_t		HOClosedState;
	public Vector3		CurHotSpotSize;
	
	private GameObject	HOParticle;
	private Vector3		HOPartOrigPos;
	private ParticleEmitter	HOParticleEmitter;
	
	public void Start()
	{
		HOParticle = GameObject.Find("HOParticleSystem");
		//game object of the particle emitter
		//this particle emitter will not be visible unless it is
		//positioned in the right location
		GameObject HOPartEmit = GameObject.Find("HOParticle");
		HOParticleEmitter = HOPartEmit.GetComponent<ParticleEmitter>();
		// The starting position is kept so the particle can be parked back there, where it is not
		// visible, by every path that hides it.
		HOPartOrigPos = HOParticle.transform.position;
		Vector3 HOPartNewPos = gameObject.transform.position;
		
		CurrentHotSpot = gameObject.GetComponent<HotSpot>();
		CurrentHotSpot.ActionsOnClick.reflectTo = gameObject.GetComponent<MonoBehaviour>();
		CurrentHotSpot.ActionsOnClick.methodName = "HideHOParticle";
		CurrentHotSpot.ActionsOnClick.GoToLevel = FirstLevel;
		// The real collider size is saved before it is zeroed; a zero-size BoxCollider cannot be
		// clicked, so zero size means closed.
		CurHotSpotSize = CurrentHotSpot.GetComponent<BoxCollider>().size;
		Vector3 CurSmallerHotSpotSize = new Vector3(0.0f, 0.0f, 0.0f);
		CurrentHotSpot.GetComponent<BoxCollider>().size = CurSmallerHotSpotSize;
		
		// States are tested from most progress to least: both levels done plus the closed state
		// keeps the hotspot shut for good.
		if(ChapterData.instance.HasState(FirstLevelState) && 
			ChapterData.instance.HasState(SecondLevelState)	&&
			ChapterData.instance.HasState (HOClosedState))
		{
			Vector3 Really_Small_HotSpot_Size = new Vector3(0.0f, 0.0f, 0.0f);
			CurrentHotSpot.GetComponent<BoxCollider>().size = Really_Small_HotSpot_Size;
		}
		else if(ChapterData.instance.HasState(FirstLevelState) && ChapterData.instance.HasState(SecondLevelState))
		{
			CurrentHotSpot.ActionsOnClick.GoToLevel = SecondLevel;
			CurrentHotSpot.GetComponent<BoxCollider>().size = CurHotSpotSize;
			HOParticle.transform.position = HOPartNewPos;
		}
		else if(ChapterData.instance.HasState(FirstLevelState))
		{
			Vector3 Really_Small_HotSpot_Size = new Vector3(0.0f, 0.0f, 0.0f);
			CurrentHotSpot.GetComponent<BoxCollider>().size = Really_Small_HotSpot_Size;
		}
		else if(FirstLevelNeeds == States_t.No_Need_For_This_State)
		{
			CurrentHotSpot.GetComponent<BoxCollider>().size = CurHotSpotSize;
			HOParticle.transform.position = HOPartNewPos;
		}
		else if(ChapterData.instance.HasState(FirstLevelNeeds))	
		{
			CurrentHotSpot.GetComponent<BoxCollider>().size = CurHotSpotSize;
			HOParticle.transform.position = HOPartNewPos;
		}		
		else
		{
			//you need to get another state in order for this to work
			HOParticle.transform.position = HOPartOrigPos;
		}
	}
	
	void OnDestroy()
	{
		HOParticle.transform.position = HOPartOrigPos;
		HOParticleEmitter.ClearParticles();
	}
	
	/// <summary>
	/// Hooked up as the hotspot's click method in Start, so clicking an open selector removes its
	/// marker.
	/// </summary>
	public void HideHOParticle()
	{
		HOParticle.transform.position = HOPartOrigPos;
		HOParticleEmitter.ClearParticles();
	}
}
