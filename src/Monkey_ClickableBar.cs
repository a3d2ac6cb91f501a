/*
 * Forwards a click on this bar to Monkey_Puzzle with its BarIndex.
 */
using UnityEngine;

public class Monkey_ClickableBar : MonoBehaviour
{
	public MonoBehaviour GameManager;
	public int BarIndex = -1;
	
	public void ProcessClick()
	{
		GameManager.GetComponent<Monkey_Puzzle>().ProcessClick(BarIndex);
	}
}
