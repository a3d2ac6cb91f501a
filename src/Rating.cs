/*
 * On Android only, asks the current Unity activity to show its rating dialog for a fixed package
 * name.
 */
using UnityEngine;
public class Rating {

	private const string appName = "Nightmare Adventures: The Witch's Prison";
	private const string packageName = "com.galvevelentertainment.androind.aedummytest";

	private const string altpackageName = "com.galvevelentertainment.androind.aedummytest";

	public Rating()
	{
	}

	public static void ShowDialog() {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		// GetInt returns 0 when the key is missing, so a dialog appears only when gameversion is 4
		// or 5, and both send the same package name.
		if (PlayerPrefs.GetInt("gameversion") == 4) {
			currentActivity.Call("ShowRateDialog", new object[]{packageName}); 
		}
		 
		if (PlayerPrefs.GetInt("gameversion") == 5) {
			currentActivity.Call("ShowRateDialog", new object[]{packageName}); 
		}
	}
}
