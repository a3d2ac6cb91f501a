/*
 * When called, loads Chapter_03 if the saved GAMEUNLOCKED flag is 1; otherwise loads Main_Menu and
 * saves requireupsell as 1.
 */
using UnityEngine;

public class CheckPurchase : MonoBehaviour {
	
	public void CheckPurchaseState ()
	{
		if(PlayerPrefs.GetInt("GAMEUNLOCKED", 0)==1)
			{
				Application.LoadLevel ("Chapter_03");
			}
		else
			{
				Application.LoadLevel ("Main_Menu");
				PlayerPrefs.SetInt ("requireupsell", 1);
			}
	}
}
