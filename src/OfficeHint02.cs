/*
 * Shows this object's second hint 20 seconds after the first hint was used and its window closed,
 * then sets Hint02State, which stops all later checks.
 */
using UnityEngine;

public class OfficeHint02 : MonoBehaviour {

	public States_t Hint01State;
	public States_t Hint02State;
	
	public ShowHide Hint01Window;
	public bool Hint01Used = false;
	
	public float TimeHintUsed = 0;
	
	// Update is called once per frame
	void Update () 
	{
		if( ChapterData.instance.HasState( Hint02State ) )
			return;
		
		if( !Hint01Used && ChapterData.instance.HasState( Hint01State ) && !Hint01Window.Visible )
		{
			// Example: if the window closes at Time.time 100, the second hint appears at 120.
			TimeHintUsed = Time.time;
			Hint01Used = true;
		}
		
		if( Hint01Used && Time.time >= TimeHintUsed + 20.0f )
		{
			GetComponent<ShowHide>().Show( true, true );
			ChapterData.instance.AddState( Hint02State );
		}
	}
}
