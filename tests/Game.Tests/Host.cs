using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What every test starts from: an empty engine, empty saved data kept in memory, the data files.
static class Host
{
	public static string Data(string file) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", file); }

	public static void Reset()
	{
		Engine.Reset();
		PlayerPrefs.FilePath = null;
		PlayerPrefs.DeleteAll();
		Application.isEditor = false;
		Application.OpenedURLs.Clear();
		Application.systemLanguage = SystemLanguage.English;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		TitleScene.Platform = Platform_t.Google_Free;
		IABAndroid.Paid = AmazonIAP.Paid = false;
		IABAndroid.Purchased.Clear();
		foreach (var calls in new[] { BFG.Calls, FlurryAndroid.Calls, EtceteraAndroid.Calls, IABAndroid.Calls, AmazonIAP.Calls, Nook.Calls }) calls.Clear();
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	public static TextAsset Text(string name, string text) { return new TextAsset(name, text); }

	// A player's tap on an object (through the camera that sees it), then a frame.
	public static void Tap(GameObject go)
	{
		UIManager.instance.Tap(UIManager.instance.ScreenPointOf(go));
		Engine.Frame();
	}

	// Press on one object, drag over in steps and release on another, a frame after each step.
	public static void Drag(GameObject from, GameObject to, int steps = 4)
	{
		Vector3 a = UIManager.instance.ScreenPointOf(from), b = UIManager.instance.ScreenPointOf(to);
		UIManager.instance.PointerDown(a);
		Engine.Frame();
		for (int i = 1; i <= steps; i++) { UIManager.instance.PointerMove(Vector3.Lerp(a, b, i / (float)steps)); Engine.Frame(); }
		UIManager.instance.PointerUp(b);
		Engine.Frame();
	}
}
