using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The start: plays the part of Unity loading the title scene (scenes are not written here). Each word
// on the command line is a step: NAME taps the object of that name, type:TEXT types into the open
// on-screen keyboard and confirms it, alert:BUTTON taps that button of the open alert, offline cuts the
// network (platform:NAME, anywhere, sets the platform the title opens with). After each step
// it prints what changed: texts shown, objects shown or hidden, PlayerPrefs written, levels requested,
// and what the SDKs were asked.
static class Program
{
	static Dictionary<string, string> texts, prefs;
	static Dictionary<string, bool> shown;
	static int levels, errors;
	static readonly Func<List<string>>[] sdkLogs = { () => BFG.Calls, () => FlurryAndroid.Calls, () => EtceteraAndroid.Calls, () => IABAndroid.Calls, () => AmazonIAP.Calls, () => Nook.Calls, () => Application.OpenedURLs };
	static readonly string[] sdkNames = { "BFG", "Flurry", "Etcetera", "IAB", "AmazonIAP", "Nook", "OpenURL" };
	static int[] sdkSeen = new int[sdkLogs.Length];

	static int Main(string[] args)
	{
		PlayerPrefs.FilePath = "playerprefs.txt";
		TitleScene.Register();
		foreach (string step in args) if (step.StartsWith("platform:")) TitleScene.Platform = (Platform_t)Enum.Parse(typeof(Platform_t), step.Substring(9));
		Snapshot(false);
		Application.LoadLevel("Main_Menu");
		Engine.Frames(3);
		Console.WriteLine("== title screen");
		Snapshot(true);
		foreach (string step in args)
		{
			Console.WriteLine("== " + step);
			if (!Step(step)) return 1;
			Engine.Frames(3);
			Snapshot(true);
		}
		PlayerPrefs.Save();
		return 0;
	}

	static bool Step(string step)
	{
		if (step.StartsWith("platform:")) return true;
		if (step == "offline") { Application.internetReachability = NetworkReachability.NotReachable; return true; }
		if (step.StartsWith("type:"))
		{
			if (iPhoneKeyboard.Current == null) { Console.WriteLine("no keyboard is open"); return false; }
			iPhoneKeyboard.Current.text = step.Substring(5);
			iPhoneKeyboard.Current.done = true;
			return true;
		}
		if (step.StartsWith("alert:"))
		{
			try { EtceteraAndroidManager.ClickAlertButton(step.Substring(6)); }
			catch (InvalidOperationException e) { Console.WriteLine(e.Message); return false; }
			return true;
		}
		GameObject go = GameObject.Find(step);
		if (go == null) { Console.WriteLine("no object named " + step); return false; }
		UIManager.instance.Tap(UIManager.instance.ScreenPointOf(go));
		return true;
	}

	static void Snapshot(bool print)
	{
		var newTexts = UnityEngine.Object.FindObjectsOfType(typeof(SpriteText)).Cast<SpriteText>().GroupBy(t => t.name).ToDictionary(g => g.Key, g => g.First().Text);
		var newShown = UnityEngine.Object.FindObjectsOfType(typeof(ShowHide)).Cast<ShowHide>().GroupBy(t => t.name).ToDictionary(g => g.Key, g => g.First().Visible);
		var newPrefs = PlayerPrefs.All().ToDictionary(p => p.Key, p => Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture));
		if (print)
		{
			foreach (var t in newTexts) if (texts == null || !texts.ContainsKey(t.Key) || texts[t.Key] != t.Value) Console.WriteLine("  text     " + t.Key + ": \"" + t.Value + "\"");
			foreach (var s in newShown) if (shown == null || !shown.ContainsKey(s.Key) || shown[s.Key] != s.Value) Console.WriteLine("  " + (s.Value ? "shown    " : "hidden   ") + s.Key);
			foreach (var p in newPrefs) if (!prefs.ContainsKey(p.Key) || prefs[p.Key] != p.Value) Console.WriteLine("  saved    " + p.Key + " = " + p.Value + (p.Key == "GamePlayMode" ? " (" + (PlayMode)int.Parse(p.Value) + ")" : ""));
			foreach (var p in prefs) if (!newPrefs.ContainsKey(p.Key)) Console.WriteLine("  deleted  " + p.Key);
			foreach (string l in Engine.LevelRequests.Skip(levels)) Console.WriteLine("  level    " + l + " requested");
			foreach (Exception e in Engine.Errors.Skip(errors)) Console.WriteLine("  error    " + e.Message);
			for (int i = 0; i < sdkLogs.Length; i++)
				foreach (string c in sdkLogs[i]().Skip(sdkSeen[i])) Console.WriteLine("  " + sdkNames[i].PadRight(10) + c);
		}
		texts = newTexts; shown = newShown; prefs = newPrefs;
		levels = Engine.LevelRequests.Count; errors = Engine.Errors.Count;
		for (int i = 0; i < sdkLogs.Length; i++) sdkSeen[i] = sdkLogs[i]().Count;
	}
}
