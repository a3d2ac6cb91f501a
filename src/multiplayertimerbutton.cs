/*
 * Timer button that wires its own click to SetTimer by name and forwards its index and value to
 * the scene's MultiplayerController.
 */
using UnityEngine;

public class MultiplayerTimerButton : HotSpot {
	
	public MultiplayerController MPController;
	public int buttonIndex = -1;
	public int buttonValue = -1;
	// Use this for initialization
	void Start () {
		ActionsOnClick.reflectTo = GetComponent<MonoBehaviour>();
		ActionsOnClick.methodName = "SetTimer";
		MPController = (MultiplayerController)GameObject.FindObjectOfType(typeof(MultiplayerController));
	}

	private void SetTimer()
	{
		MPController.SetTimer(buttonIndex,buttonValue);
	}
}
