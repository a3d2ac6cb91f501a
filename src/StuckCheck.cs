/*
 * Shows this object's panel once, when the hidden object game reaches 8 taps, hint two was used
 * and its panel is closed.
 */
using UnityEngine;

public class StuckCheck : MonoBehaviour {
	
	public HiddenObjectGame theGame;
	public bool StuckShown = false;
	public States_t Hint02StateUsed;
	public ShowHide Hint02Panel;
	
	// Update is called once per frame
	void Update () {
		if ( theGame.TotalTapCount >= 8 && !StuckShown && ChapterData.instance.HasState( Hint02StateUsed ) && !Hint02Panel.Visible)
		{
			GetComponent<ShowHide>().Show( true, true );
			StuckShown = true;
		}
	
	}
}
