/*
 * Counts presses up to RotateTimes; once equal, further presses leave RotatedTimes unchanged.
 */
using UnityEngine;

public class Rotate_Icons : MonoBehaviour {
	
	public MonoBehaviour GameManager;
	private int RotatedTimes = 0;
	public int ButtonIndex = -1;
	
	public int RotateTimes = -1;
	
	public void ButtonPressed()
	{
		if( RotatedTimes != RotateTimes )
			RotatedTimes++;
	}
	
}
