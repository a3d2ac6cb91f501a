using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J38 cut scenes and movies, J39 the timed mode, J40 two players on one device, J41 the end-of-chapter score.
public class CutSceneModeTests
{
	// A cut scene ("chapter_0N_cs") as its scene holds it: a camera, the input manager, the heads-up text,
	// one CutScene (+ ShowHide) per CSV row, the Next and Skip buttons under the button bar, and the load
	// screen whose fade-in sends fadeInCompletion to the controller.
	static void CutScene(string csv, string next)
	{
		Camera cam = Host.Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Host.Add<UIManager>("UIManager");
		Host.Add<SpriteText>("HudText", Host.Add<HeadsUpText>("HeadsUpText").transform).gameObject.AddComponent<MeshRenderer>();
		CutSceneController c = Host.Add<CutSceneController>("CutSceneController");
		c.CutSceneFile = Host.Text("Cut", csv);
		c.nextLevelLoad = next;
		c.Scenes = new GameObject[csv.Split('\n').Count(l => l.Length > 0) - 1];
		for (int i = 0; i < c.Scenes.Length; i++)
		{
			CutScene cut = ChapterScene.Showable("Picture" + (i + 1), null, false).gameObject.AddComponent<CutScene>();
			cut.TextObject = GameObject.Find("HeadsUpText");
			cut.Delay = 1;
			c.Scenes[i] = cut.gameObject;
		}
		c.buttonController = ChapterScene.Showable("Buttons", null, false).gameObject;
		foreach (string b in new[] { "Next", "Skip" })
		{
			HotSpot h = ChapterScene.Spot<HotSpot>(b, c.buttonController.transform, b == "Next" ? 400 : -400, -300);
			h.ActionsOnClick.reflectTo = c;
			h.ActionsOnClick.methodName = b;
		}
		GroupFader fader = ChapterScene.Showable("LoadScreen", null, false).gameObject.AddComponent<GroupFader>();
		fader.Duration = 1;
		fader.FadeInCompletionMethod = "fadeInCompletion";
		fader.reflectTo = c;
		c.loadScreen = fader.gameObject;
	}

	const string TwoRows = "scene,text1,duration1,text2,duration2\n"
		+ "harbour,The storm is coming.,2,We sail at dawn.,3\n"
		+ "island,The map ends here.,2\n";

	// The heads-up caption while it is on screen (its renderer on), else "".
	static string Hud { get { GameObject t = GameObject.Find("HudText"); return t.renderer.enabled ? t.GetComponent<SpriteText>().Text : ""; } }
	static bool Shown(string name) { return GameObject.Find(name).GetComponent<ShowHide>().Visible; }

	// What the heads-up text shows over some seconds, from now, each change once ("" = nothing).
	static List<string> Captions(float seconds)
	{
		var seen = new List<string> { Hud };
		for (int i = 0; i < seconds * 30; i++)
		{
			Engine.Frame();
			if (seen.Last() != Hud) seen.Add(Hud);
		}
		return seen;
	}

	[Fact]
	public void J38_ACutSceneShowsEachRowsCaptionsInTurnNextMovesOnAndTheLoadScreenLoadsTheNextLevel()
	{
		Host.Reset();
		EtceteraAndroid.Calls.Clear();
		Engine.RegisterLevel("chapter_02_cs", () => CutScene(TwoRows, "Chapter_02"));
		Application.LoadLevel("chapter_02_cs");
		Engine.Frames(2);
		Assert.True(Shown("Buttons") && Shown("Picture1") && !Shown("Picture2"));

		Assert.Equal(new[] { "", "The storm is coming." }, Captions(1.5f));
		Host.Tap(GameObject.Find("Next"));
		Assert.Equal("We sail at dawn.", Hud);
		Engine.Seconds(2.9f);
		Assert.True(Shown("Picture1"));
		Assert.Equal(new[] { "We sail at dawn.", "", "The map ends here." }, Captions(1.5f));
		Assert.True(!Shown("Picture1") && Shown("Picture2") && !Shown("LoadScreen"));
		Engine.Seconds(2);
		Assert.True(Shown("LoadScreen") && !Shown("Buttons"));
		Assert.Empty(Engine.LevelRequests.Skip(1));
		Engine.Seconds(1.1f);
		Assert.Equal(new[] { "chapter_02_cs", "Chapter_02" }, Engine.LevelRequests);
		Assert.Equal(new[] { "hideProgressDialog", "showProgressDialog:Loading|Loading Level..." }, EtceteraAndroid.Calls);
		Assert.Empty(Engine.Errors);
	}

	// The chapter's GameModes (jobs.md J39) with its timer (flashing through its GroupFader, each flash
	// counted by addFlashCount), the fail panel with Retry, the Photos and Hint buttons, a pause button
	// and the cheat time buttons.
	static void Modes(int seconds)
	{
		GameModes m = Host.Add<GameModes>("GameModes");
		m.checkForRewards = "empty";
		m.LevelDuration = seconds;
		GroupFader flash = ChapterScene.Showable("Timer", null, false, 0, 340).gameObject.AddComponent<GroupFader>();
		flash.Duration = 0.5f;
		flash.FadeOutCompletionMethod = "addFlashCount";
		flash.reflectTo = m;
		m.Timer = flash.gameObject.AddComponent<SpriteText>();
		m.TimeModeFail = ChapterScene.Showable("TimeModeFail", null, false);
		m.Photos = ChapterScene.Showable("Photos", null, true);
		m.Hint = ChapterScene.Showable("Hint", null, true);
		m.changeTimeButtons = ChapterScene.Showable("TimeButtons", null, false);
		Wire(ChapterScene.Spot<HotSpot>("Retry", m.TimeModeFail.transform, 0, 0), m, "reloadLevel");
		Wire(ChapterScene.Spot<HotSpot>("Pause", null, 450, 340), m, "PauseTimer");
		Wire(ChapterScene.Spot<HotSpot>("Resume", null, 350, 340), m, "UnpauseTimer");
		string[] cheats = { "addTime", "removeTime", "addTimeSmall", "removeTimeSmall" };
		for (int i = 0; i < 4; i++) Wire(ChapterScene.Spot<HotSpot>(cheats[i], m.changeTimeButtons.transform, -450 + 80 * i, 340), m, cheats[i]);
	}

	static void Wire(HotSpot h, MonoBehaviour to, string method) { h.ActionsOnClick.reflectTo = to; h.ActionsOnClick.methodName = method; }
	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	static string Clock { get { return GameObject.Find("Timer").GetComponent<SpriteText>().Text; } }
	static bool Flashing { get { return GameObject.Find("Timer").GetComponent<GroupFader>().bFadeLoop; } }

	// How often the timer goes dark (a flash) over some seconds.
	static int Flashes(float seconds)
	{
		int n = 0;
		bool dark = false;
		for (int i = 0; i < seconds * 30; i++)
		{
			Engine.Frame();
			bool now = GameObject.Find("Timer").renderer.material.color.a < 0.05f;
			if (now && !dark) n++;
			dark = now;
		}
		return n;
	}

	[Fact]
	public void J39_TheTimedTutorialCountsDownFlashesUnderAMinuteAndFifteenSecondsFailsAtZeroAndRetriesAfresh()
	{
		Host.Reset();
		TitleScene.Register();
		new ChapterScene { Name = "Tutorial", Levels = { { "Office", null } }, Core = () => Modes(75) }.Register();
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Tap("Tutorial");
		Engine.Frames(4);
		Assert.Equal(PlayMode.TimeMode, GameSave.GamePlayMode);
		Assert.True(Shown("Timer") && Shown("Photos") && Shown("Hint") && !Shown("TimeButtons"));
		Assert.Equal("1:15", Clock);
		Engine.Seconds(10);
		Assert.Equal("1:05", Clock);
		Tap("Pause");
		Engine.Seconds(30);
		Tap("Resume");
		Assert.Equal("1:05", Clock);

		Assert.Equal(3, Flashes(10)); // from 1:00 on, three flashes, then the timer stays on, red
		Assert.Equal("0:55", Clock);
		Assert.Equal(Color.red, GameObject.Find("Timer").renderer.material.color);
		Assert.Equal(0, Flashes(39));
		Assert.Equal("0:16", Clock);
		Assert.InRange(Flashes(16), 13, 15); // from 0:15 on, about once a second, past 0:00
		Assert.Equal("", Clock);
		Assert.True(Shown("TimeModeFail"));
		Assert.Equal(1, PlayerPrefs.GetInt("_DefaultTutorialtimed1TimeModeFailSH"));

		Tap("Retry");
		Engine.Frames(4);
		Assert.Equal(new[] { "Main_Menu", "Tutorial", "Inventory", "Office", "Tutorial", "Inventory", "Office" }, Engine.LevelRequests);
		Assert.True(!Shown("TimeModeFail") && Shown("Timer")); // its saved "shown" was cleared with the timed keys
		Assert.Equal("1:15", Clock);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void J39_HardModeHidesPhotosAndHintAndWithCheatsOnTheTimeButtonsMoveTheTimedClock()
	{
		Host.Reset();
		TitleScene.Register();
		foreach (string name in new[] { "Chapter_01", "Tutorial" })
			new ChapterScene { Name = name, Levels = { { "Office", null } }, Core = () => Modes(300) }.Register();
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Tap("cheaters");
		Tap("onHardClick");
		Engine.Frames(4);
		Assert.Equal("Chapter_01", Application.loadedLevelName);
		Assert.True(!Shown("Photos") && !Shown("Hint") && !Shown("Timer") && !Shown("TimeButtons"));

		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Tap("Tutorial");
		Engine.Frames(4);
		Assert.True(Shown("Photos") && Shown("Hint") && Shown("Timer") && Shown("TimeButtons"));
		Assert.Equal("5:00", Clock);
		var clock = new List<string>();
		foreach (string b in new[] { "addTime", "addTime", "removeTime", "removeTimeSmall", "addTimeSmall" }) { Tap(b); clock.Add(Clock); }
		Assert.Equal(new[] { "6:00", "7:00", "4:00", "3:50", "5:10" }, clock); // an add clears a pending subtract and the other way round
		GameObject.Find("GameModes").SendMessage("RatingPauseTimer"); // the rating prompt's pause
		Engine.Seconds(20);
		Assert.Equal("5:10", Clock);
		Assert.Empty(Engine.Errors);
	}
}
