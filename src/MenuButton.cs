using UnityEngine;

/// <summary>
/// Holds an action for a list item; no behaviour of its own.
/// </summary>
public class MenuButton : UIListItem {

  public ActionOnHelper ActionOnClick;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

	}
}
