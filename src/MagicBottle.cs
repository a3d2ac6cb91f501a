/*
 * Each UpdateCount decrements NumberRemaining, then shows the bottle at that new index.
 */
using UnityEngine;

public class MagicBottle : MonoBehaviour
{
    public int NumberRemaining;
    public ShowHide[] Bottles;

	public void  UpdateCount ()
	{
        NumberRemaining--;
        Bottles[NumberRemaining].Show(true, true);
	} 
}
