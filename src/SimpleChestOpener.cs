/*
 * Shows the open chest in place of the closed one when OpenState is set; otherwise it leaves the
 * scene unchanged.
 */
using UnityEngine;

public class SimpleChestOpener : MonoBehaviour
{
	public States_t OpenState;

	public ShowHide ClosedChest;
	public ShowHide OpenChest;

	public SimpleChestOpener() {}
	private void Start()
    {

		if(ChapterData.instance.HasState(OpenState))
		{
			ClosedChest.Hide(true, true);
			OpenChest.Show(true, true);
		}
	}
}
