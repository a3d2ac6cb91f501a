/*
 * Clickable button that reloads the chapter named in the save when the button started, after
 * showing a loading dialog and calling the save's replay step.
 */
using UnityEngine;

public class ChapterReplayButton : HotSpot
{
	public string CurrentChapter;

	public void Start()
	{
		ActionsOnClick.reflectTo = this;
		ActionsOnClick.methodName = "ReplayChapter";

		CurrentChapter = GameSave.instance.ChapterName;
	}

	public void ReplayChapter()
	{
		EtceteraAndroid.showProgressDialog("Loading...", string.Empty);
		GameSave.instance.ChapterReplay();

		Application.LoadLevel(CurrentChapter);
	}
}
