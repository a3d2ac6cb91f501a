/*
 * Adds StateToAdd to ChapterData.instance each time QuickStateAdd is called.
 */
using UnityEngine;

public class MiniStateAdder : MonoBehaviour {
	
	public States_t StateToAdd;
	
	public void QuickStateAdd()
	{
		ChapterData.instance.AddState(StateToAdd);	
	}
	
}
