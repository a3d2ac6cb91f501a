/*
 * Tests that build Unity-style scenes in code and drive them through a test host, covering cut
 * scenes, movies, the timed mode, the two-player mode and the end-of-chapter score. Static helpers
 * create each scene's objects and wire hot spots to controller methods by name. Each fact loads
 * levels, advances frames or seconds, taps buttons by name, and then asserts on visibility,
 * caption and clock text, textures, PlayerPrefs keys, requested levels and recorded platform
 * calls. Lookups go through GameObject.Find, so the names given when building must match the names
 * later tapped and asserted. Every fact starts with Host.Reset, and Engine.Reset inside a fact
 * marks a later launch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Cut scenes and movies, the timed mode, two players on one device, the end-of-chapter score.
public class CutSceneModeTests
{
	// A cut scene ("chapter_0N_cs") as its scene holds it: a camera, the input manager, the heads-up text,
	// one CutScene (+ ShowHide) per CSV row, the Next and Skip buttons under the button bar, and the load
	// screen whose fade-in sends fadeInCompletion to the controller.
	static void CutScene(string csv, string next)
	{
		// The camera is tagged MainCamera and pulled back on z so that objects built at z 0 lie in
		// front of it.
		Camera cam = Host.Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Host.Add<UIManager>("UIManager");
		// HudText is a SpriteText placed under HeadsUpText and given its own MeshRenderer, and Hud
		// reads that renderer to tell whether the caption is on screen.
		Host.Add<SpriteText>("HudText", Host.Add<HeadsUpText>("HeadsUpText").transform).gameObject.AddComponent<MeshRenderer>();
		CutSceneController c = Host.Add<CutSceneController>("CutSceneController");
		c.CutSceneFile = Host.Text("Cut", csv);
		c.nextLevelLoad = next;
		// The scene count is the number of non-empty CSV lines minus the header. TwoRows has three
		// non-empty lines (its trailing newline yields an empty piece that is filtered out), so
		// this gives 2 scenes.
		c.Scenes = new GameObject[csv.Split('\n').Count(l => l.Length > 0) - 1];
		for (int i = 0; i < c.Scenes.Length; i++)
		{
			// Pictures are named Picture1, Picture2 and so on and start hidden, which lets Shown
			// track which cut scene is up.
			CutScene cut = ChapterScene.Showable("Picture" + (i + 1), null, false).gameObject.AddComponent<CutScene>();
			cut.TextObject = GameObject.Find("HeadsUpText");
			// With a one-second delay, the first fact sees a blank heads-up text before the first
			// caption appears within 1.5 s.
			cut.Delay = 1;
			c.Scenes[i] = cut.gameObject;
		}
		c.buttonController = ChapterScene.Showable("Buttons", null, false).gameObject;
		foreach (string b in new[] { "Next", "Skip" })
		{
			// Next sits at x 400 and Skip at x -400, both at y -300. A click calls the controller
			// method that has the button's own name.
			HotSpot h = ChapterScene.Spot<HotSpot>(b, c.buttonController.transform, b == "Next" ? 400 : -400, -300);
			h.ActionsOnClick.reflectTo = c;
			h.ActionsOnClick.methodName = b;
		}
		GroupFader fader = ChapterScene.Showable("LoadScreen", null, false).gameObject.AddComponent<GroupFader>();
		fader.Duration = 1;
		// The load screen's fade-in calls fadeInCompletion on the controller. With Duration 1, the
		// first fact sees the next level requested only about a second after the load screen
		// shows.
		fader.FadeInCompletionMethod = "fadeInCompletion";
		fader.reflectTo = c;
		c.loadScreen = fader.gameObject;
	}

	/// <summary>
	/// The header is followed by two rows: harbour has two captions (2 s and 3 s) and island has
	/// one (2 s).
	/// </summary>
	const string TwoRows = "scene,text1,duration1,text2,duration2\n"
		+ "harbour,The storm is coming.,2,We sail at dawn.,3\n"
		+ "island,The map ends here.,2\n";

	// The heads-up caption while it is on screen (its renderer on), else "".
	static string Hud { get { GameObject t = GameObject.Find("HudText"); return t.renderer.enabled ? t.GetComponent<SpriteText>().Text : ""; } }
	static bool Shown(string name) { return GameObject.Find(name).GetComponent<ShowHide>().Visible; }

	// What the heads-up text shows over some seconds, from now, each change once ("" = nothing).
	static List<string> Captions(float seconds)
	{
		// The loop assumes 30 frames per second (1.5 s gives 45 frames). It keeps the starting
		// value and each change, so a value that returns after another one is listed again.
		var seen = new List<string> { Hud };
		for (int i = 0; i < seconds * 30; i++)
		{
			Engine.Frame();
			if (seen.Last() != Hud) seen.Add(Hud);
		}
		return seen;
	}

	[Fact]
	public void ACutSceneShowsEachRowsCaptionsInTurnNextMovesOnAndTheLoadScreenLoadsTheNextLevel()
	{
		Host.Reset();
		EtceteraAndroid.Calls.Clear();
		Engine.RegisterLevel("chapter_02_cs", () => CutScene(TwoRows, "Chapter_02"));
		Application.LoadLevel("chapter_02_cs");
		// Two frames give the loaded scene time to start before anything is checked.
		Engine.Frames(2);
		Assert.True(Shown("Buttons") && Shown("Picture1") && !Shown("Picture2"));

		Assert.Equal(new[] { "", "The storm is coming." }, Captions(1.5f));
		// Next jumps straight to harbour's second caption without waiting out the first caption's
		// 2 s.
		Tap("Next");
		Assert.Equal("We sail at dawn.", Hud);
		// At 2.9 s into the 3 s caption, harbour's picture is still up.
		Engine.Seconds(2.9f);
		Assert.True(Shown("Picture1"));
		// When the caption ends, the text blanks, then island's caption comes up and Picture2
		// replaces Picture1.
		Assert.Equal(new[] { "We sail at dawn.", "", "The map ends here." }, Captions(1.5f));
		Assert.True(!Shown("Picture1") && Shown("Picture2") && !Shown("LoadScreen"));
		// After island's 2 s, the load screen shows and the buttons hide, but no level beyond the
		// first has been requested yet.
		Engine.Seconds(2);
		Assert.True(Shown("LoadScreen") && !Shown("Buttons"));
		Assert.Empty(Engine.LevelRequests.Skip(1));
		// The next level is requested only once the one-second fade-in completes.
		Engine.Seconds(1.1f);
		Assert.Equal(new[] { "chapter_02_cs", "Chapter_02" }, Engine.LevelRequests);
		Assert.Equal(new[] { "hideProgressDialog", "showProgressDialog:Loading|Loading Level..." }, EtceteraAndroid.Calls);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SkippingTheLastCutSceneLoadsTheTitleAtOnceWhichCountsTheFinishedGameOnce()
	{
		Host.Reset();
		TitleScene.Register();
		Engine.RegisterLevel("chapter_07c_cs", () => CutScene(TwoRows, "Main_Menu"));
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		// The title's LevelLoader is sent loadCineChapter07c, which starts the last cut scene, as
		// the requested-levels list shows.
		GameObject.Find("LevelLoader").SendMessage("loadCineChapter07c");
		Engine.Seconds(1.5f);
		Assert.Equal("The storm is coming.", Hud);
		// Skip shows the load screen immediately instead of waiting for the rows to play out.
		Tap("Skip");
		Assert.True(Shown("LoadScreen") && !Shown("Buttons"));
		Engine.Seconds(1.1f);
		Assert.Equal(new[] { "Main_Menu", "chapter_07c_cs", "Main_Menu" }, Engine.LevelRequests);
		Assert.Equal(0, PlayerPrefs.GetInt("BeatGame"));
		Assert.Equal(2, PlayerPrefs.GetInt("_Defaultbeat_count"));
		Assert.Equal("_Default2", GameSave.PlayerKey); // a new playthrough: fresh chapter keys
		// Loading the title again must leave the beat count at 2, so it is counted per finish and
		// not per title load.
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Assert.Equal(2, PlayerPrefs.GetInt("_Defaultbeat_count"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EachTravelMoviePlaysOnceTillItsStateIsSavedTheEndingMovieEachTime()
	{
		Host.Reset();
		iPhoneUtils.PlayedMovies.Clear();
		var chapter = new ChapterScene
		{
			Levels =
			{
				{ "Dock", dock =>
					{
						// Both travel movies sit on the Dock level, each with the state it saves
						// once played.
						dock.gameObject.AddComponent<Travel1Movie>().MovieOneState = States_t.LEFT_WIN;
						dock.gameObject.AddComponent<Travel2Movie>().MovieTwoState = States_t.RIGHT_WIN;
					} },
			},
		};
		chapter.Load();
		Assert.True(ChapterScene.Data.HasState(States_t.LEFT_WIN) && ChapterScene.Data.HasState(States_t.RIGHT_WIN));
		Engine.Reset(); // a later launch
		// On the second launch both states are already saved, so neither travel movie plays again.
		// PlayedMovies holds one of each, while the ending movie plays on each of its two loads.
		chapter.Load();
		Engine.RegisterLevel("Ending", () => Host.Add<EndingMovie>("EndingMovie"));
		for (int i = 0; i < 2; i++) { Application.LoadLevel("Ending"); Engine.Frames(2); }
		Assert.Equal(new[] { "travel1.mp4", "travel2.mp4", "ending.mp4", "ending.mp4" }, iPhoneUtils.PlayedMovies);
		Assert.Empty(Engine.Errors);
	}

	// The chapter's GameModes with its timer (flashing through its GroupFader, each flash
	// counted by addFlashCount), the fail panel with Retry, the Photos and Hint buttons, a pause button
	// and the cheat time buttons.
	static void Modes(int seconds)
	{
		GameModes m = Host.Add<GameModes>("GameModes");
		// LevelDuration is in seconds. The tutorial uses 75 (shown as 1:15) and the hard-mode fact
		// uses 300 (5:00).
		m.checkForRewards = "empty";
		m.LevelDuration = seconds;
		// The timer starts hidden at (0, 340), and its GroupFader produces the flashes.
		GroupFader flash = ChapterScene.Showable("Timer", null, false, 0, 340).gameObject.AddComponent<GroupFader>();
		flash.Duration = 0.5f;
		// Each completed fade-out calls addFlashCount on GameModes, and this is how the flashes
		// are counted.
		flash.FadeOutCompletionMethod = "addFlashCount";
		flash.reflectTo = m;
		m.Timer = flash.gameObject.AddComponent<SpriteText>();
		m.TimeModeFail = ChapterScene.Showable("TimeModeFail", null, false);
		m.Photos = ChapterScene.Showable("Photos", null, true);
		m.Hint = ChapterScene.Showable("Hint", null, true);
		m.changeTimeButtons = ChapterScene.Showable("TimeButtons", null, false);
		// Retry sits under the fail panel, so it can only be tapped while that panel is up.
		Wire(ChapterScene.Spot<HotSpot>("Retry", m.TimeModeFail.transform, 0, 0), m, "reloadLevel");
		Wire(ChapterScene.Spot<HotSpot>("Pause", null, 450, 340), m, "PauseTimer");
		Wire(ChapterScene.Spot<HotSpot>("Resume", null, 350, 340), m, "UnpauseTimer");
		string[] cheats = { "addTime", "removeTime", "addTimeSmall", "removeTimeSmall" };
		// The cheat buttons are spaced 80 apart from x -450 (-450, -370, -290, -210) at y 340.
		// They are parented to TimeButtons, so they show and hide with it, and each calls the
		// GameModes method of its own name.
		for (int i = 0; i < 4; i++) Wire(ChapterScene.Spot<HotSpot>(cheats[i], m.changeTimeButtons.transform, -450 + 80 * i, 340), m, cheats[i]);
	}

	/// <summary>
	/// A click on the hot spot calls the method named here on the given component.
	/// </summary>
	static void Wire(HotSpot h, MonoBehaviour to, string method) { h.ActionsOnClick.reflectTo = to; h.ActionsOnClick.methodName = method; }
	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	static string Clock { get { return GameObject.Find("Timer").GetComponent<SpriteText>().Text; } }

	// How often the timer goes dark (a flash) over some seconds.
	static int Flashes(float seconds)
	{
		int n = 0;
		bool dark = false;
		for (int i = 0; i < seconds * 30; i++)
		{
			Engine.Frame();
			// Alpha below 0.05 counts as dark. A flash is counted on the frame the timer turns
			// dark, so a timer that stays dark counts only once.
			bool now = GameObject.Find("Timer").renderer.material.color.a < 0.05f;
			if (now && !dark) n++;
			dark = now;
		}
		return n;
	}

	[Fact]
	public void TheTimedTutorialCountsDownFlashesUnderAMinuteAndFifteenSecondsFailsAtZeroAndRetriesAfresh()
	{
		Host.Reset();
		TitleScene.Register();
		// The tutorial chapter has one level, Office, and a 75-second timed GameModes.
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
		// The 30 s spent paused must not move the clock, which still reads 1:05 on resume.
		Tap("Pause");
		Engine.Seconds(30);
		Tap("Resume");
		Assert.Equal("1:05", Clock);

		Assert.Equal(3, Flashes(10)); // from 1:00 on, three flashes, then the timer stays on, red
		Assert.Equal("0:55", Clock);
		Assert.Equal(Color.red, GameObject.Find("Timer").renderer.material.color);
		// From 0:55, 39 seconds later gives 0:16 with no flashes, because the timer stays on in
		// red.
		Assert.Equal(0, Flashes(39));
		Assert.Equal("0:16", Clock);
		// Frame timing around each second can shift the count, so a range is accepted over the
		// last 16 seconds.
		Assert.InRange(Flashes(16), 13, 15); // from 0:15 on, about once a second, past 0:00
		Assert.Equal("", Clock);
		Assert.True(Shown("TimeModeFail"));
		// The fail panel's shown state is saved under a key built from the player, chapter and
		// timed-mode prefix.
		Assert.Equal(1, PlayerPrefs.GetInt("_DefaultTutorialtimed1TimeModeFailSH"));

		Tap("Retry");
		Engine.Frames(4);
		// Retry reloads Tutorial, Inventory and Office in the same order as the first load from
		// the title.
		Assert.Equal(new[] { "Main_Menu", "Tutorial", "Inventory", "Office", "Tutorial", "Inventory", "Office" }, Engine.LevelRequests);
		Assert.True(!Shown("TimeModeFail") && Shown("Timer")); // its saved "shown" was cleared with the timed keys
		Assert.Equal("1:15", Clock);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HardModeHidesPhotosAndHintAndWithCheatsOnTheTimeButtonsMoveTheTimedClock()
	{
		Host.Reset();
		TitleScene.Register();
		foreach (string name in new[] { "Chapter_01", "Tutorial" })
			new ChapterScene { Name = name, Levels = { { "Office", null } }, Core = () => Modes(300) }.Register();
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		// Cheats are turned on first, so that the later tutorial shows the time buttons.
		Tap("cheaters");
		Tap("onHardClick");
		Engine.Frames(4);
		Assert.Equal("Chapter_01", Application.loadedLevelName);
		// In hard mode the timer stays hidden along with Photos, Hint and the time buttons.
		Assert.True(!Shown("Photos") && !Shown("Hint") && !Shown("Timer") && !Shown("TimeButtons"));

		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Tap("Tutorial");
		Engine.Frames(4);
		Assert.True(Shown("Photos") && Shown("Hint") && Shown("Timer") && Shown("TimeButtons"));
		Assert.Equal("5:00", Clock);
		var clock = new List<string>();
		// The clock is read after every tap, so the list traces its value step by step.
		foreach (string b in new[] { "addTime", "addTime", "removeTime", "removeTimeSmall", "addTimeSmall" }) { Tap(b); clock.Add(Clock); }
		Assert.Equal(new[] { "6:00", "7:00", "4:00", "3:50", "5:10" }, clock); // an add clears a pending subtract and the other way round
		// RatingPauseTimer is sent directly, as the rating prompt would do. The clock then holds
		// at 5:10 through 20 s.
		GameObject.Find("GameModes").SendMessage("RatingPauseTimer"); // the rating prompt's pause
		Engine.Seconds(20);
		Assert.Equal("5:10", Clock);
		Assert.Empty(Engine.Errors);
	}

	// The two-player screen as its scene holds it: the level list (a ScrollListController whose MenuButtons
	// carry a MultiplayerButton and the level's picture), the level preview, three timer buttons, the timer
	// arrow and Play.
	static void TwoPlayerScreen()
	{
		Camera cam = Host.Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Host.Add<UIManager>("UIManager");
		Host.Add<GameSave>("GameSave");
		MultiplayerController mp = Host.Add<MultiplayerController>("MultiplayerController");
		Transform list = Host.Add<ScrollListController>("LevelList").transform;
		mp.MPButtons = new[] { "Hall", "Cellar" }.Select((level, i) =>
		{
			// Level_Hall sits at x -300 and Level_Cellar at x -100 (y 250). Each button carries
			// Chapter_01 and its level, plus a child picture whose texture is the lower-case name
			// with _thumb, such as cellar_thumb.
			MenuButton b = ChapterScene.Spot<MenuButton>("Level_" + level, list, -300 + 200 * i, 250);
			MultiplayerButton info = b.gameObject.AddComponent<MultiplayerButton>();
			info.MPChapter = "Chapter_01";
			info.MPLevel = level;
			TitleScene.Picture(level + "Picture", level.ToLower() + "_thumb").transform.parent = b.transform;
			return b;
		}).ToArray();
		// The preview starts on no_level, and the fact expects it to show the thumb of the last
		// level tapped.
		mp.CurrentLevel = TitleScene.Picture("Preview", "no_level");
		mp.TimerArrow = new GameObject("TimerArrow");
		// Timer120, Timer300 and Timer600 sit at x -300, -100 and 100. Each carries its index and
		// its value in seconds, and the fact expects the arrow to reach a tapped button within
		// about a second.
		mp.TimerSlots = new[] { 120, 300, 600 }.Select((t, i) =>
		{
			MultiplayerTimerButton b = ChapterScene.Spot<MultiplayerTimerButton>("Timer" + t, null, -300 + 200 * i, 0);
			b.buttonIndex = i;
			b.buttonValue = t;
			return b;
		}).ToArray();
		mp.PlayButton = ChapterScene.Spot<HotSpot>("Play", null, 0, -250);
		Wire(mp.PlayButton, mp, "LoadMPLevel");
	}

	// A hidden-object level: Lamp, Key and Rope to find, their labels under "_TextObjects".
	static void HiddenObjectLevel(Transform level)
	{
		HiddenObjectGame game = level.gameObject.AddComponent<HiddenObjectGame>();
		// The GUID is the level name plus HO, for example CellarHO.
		game.objGUID = level.name + "HO";
		game.StringsCSV = Host.Text("HOStrings", "name,text\nLamp,an oil lamp\nKey,a brass key\nRope,a coil of rope");
		// All three items are required, so the count and the number remaining both start at 3.
		game.ObjectCount = game.NumberRemaining = 3;
		// The strike-through object is placed far off to the side at x 5000.
		game.strikeThrough = ChapterScene.Add<MeshRenderer>("StrikeThrough", level, 5000, 0).gameObject;
		game.SceneObjectController = new[] { new GameObject("Items") };
		game.SceneObjectController[0].transform.parent = level;
		Transform labels = new GameObject("_TextObjects").transform;
		labels.parent = level;
		string[] items = { "Lamp", "Key", "Rope" };
		for (int i = 0; i < 3; i++)
		{
			// Lamp, Key and Rope sit at x -200, 0 and 200 (y 100) under Items. Label0 to Label2
			// sit below them at y -250 under _TextObjects.
			HiddenObjects h = ChapterScene.Spot<HiddenObjects>(items[i], game.SceneObjectController[0].transform, -200 + 200 * i, 100);
			h.Required = true;
			h.dragObj = h.gameObject;
			ChapterScene.Spot<HiddenObjectText>("Label" + i, labels, -200 + 200 * i, -250).gameObject.AddComponent<SpriteText>();
		}
	}

	// The two-player inventory ("MPInv") adds the result screen: a background and a result picture per player.
	static void Results()
	{
		InventoryController ic = GameObject.Find("InventoryController").GetComponent<InventoryController>();
		ic.MPResults = ChapterScene.Showable("MPResults", ic.transform, false);
		// Backgrounds index 0 is plain and index 1 is winner. The six result textures follow in
		// the order draw, lose, win, each for player 1 then player 2.
		ic.Backgrounds = new Texture[] { new Texture2D("plain"), new Texture2D("winner") };
		ic.Results = "draw_1 draw_2 lose_1 lose_2 win_1 win_2".Split(' ').Select(n => (Texture)new Texture2D(n)).ToArray();
		// The background meshes start plain and the result meshes start on none, so the asserted
		// names come only from the result screen.
		ic.BackgroundMeshes = new[] { "Background1", "Background2" }.Select(n => TitleScene.Picture(n, "plain")).ToArray();
		ic.ResultsMeshes = new[] { "Result1", "Result2" }.Select(n => TitleScene.Picture(n, "none")).ToArray();
		ic.Score = new[] { Host.Add<SpriteText>("Score1", ic.transform), Host.Add<SpriteText>("Score2", ic.transform) };
	}

	// The two players' cameras ("Main Camera02" is player 1's). The stand-in has no split screen, so a
	// player's tap reaches the level through his own camera alone.
	static void PlayerCameras()
	{
		// Multiplayer is switched on in the scene controller before the two player cameras are
		// added.
		GameObject.Find("_SceneController").GetComponent<SceneController>().Multiplayer = true;
		foreach (string name in new[] { "Main Camera01", "Main Camera02" })
		{
			Camera c = Host.Add<Camera>(name);
			c.depth = 0.5f;
			// The mask covers every layer except ChapterScene.UILayer, so these cameras do not see
			// the UI layer.
			c.cullingMask = ~(1 << ChapterScene.UILayer);
			c.transform.position = new Vector3(0, 0, -10);
		}
	}
	static void TapAs(int player, string name)
	{
		// The other player's camera is turned off only for the tap and then back on. Player 1
		// therefore taps through Main Camera02, and player 2 through Main Camera01.
		Camera other = GameObject.Find(player == 1 ? "Main Camera01" : "Main Camera02").GetComponent<Camera>();
		other.enabled = false;
		Tap(name);
		other.enabled = true;
	}
	/// <summary>
	/// This returns the name of the texture on the object's material, such as cellar_thumb or
	/// win_1.
	/// </summary>
	static string Picture(string name) { return GameObject.Find(name).renderer.material.mainTexture.name; }

	[Theory]
	[InlineData("2:Lamp 1:Key 1:Rope", "winner win_1 plain lose_2")]
	[InlineData("1:Lamp 2:Key 2:Rope", "plain lose_1 winner win_2")]
	public void TwoPlayersPickALevelAndATimeThatTheChapterReadsBackAndTheResultShowsWhoWon(string finds, string shown)
	{
		Host.Reset();
		Engine.RegisterLevel("Multiplayer", TwoPlayerScreen);
		new ChapterScene { Levels = { { "Hall", null }, { "Cellar", HiddenObjectLevel } }, Core = PlayerCameras, Inv = Results }.Register();
		Application.LoadLevel("Multiplayer");
		Engine.Frames(2);
		Tap("Level_Hall");
		Tap("Level_Cellar");
		Assert.Equal("cellar_thumb", Picture("Preview"));
		Tap("Timer300");
		Engine.Seconds(1.1f);
		Assert.Equal(GameObject.Find("Timer300").transform.position, GameObject.Find("TimerArrow").transform.position);
		Tap("Play");
		Engine.Frames(4);
		Assert.Equal("Cellar", PlayerPrefs.GetString("MPLevel"));
		Assert.Equal(300, PlayerPrefs.GetInt("MPTimer"));
		Assert.Equal("Cellar", PlayerPrefs.GetString("_Default1MPLevel"));
		Assert.Equal(new[] { "Multiplayer", "Chapter_01", "MPInv", "Cellar" }, Engine.LevelRequests);
		HiddenObjectGame game = GameObject.Find("/Cellar").GetComponent<HiddenObjectGame>();
		// MPTime is private, so it is read by reflection to confirm that the level got the chosen
		// 300 s.
		Assert.Equal(300, typeof(HiddenObjectGame).GetField("MPTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(game));

		// Each find is written as player digit, colon, item, so "2:Lamp" means player 2 taps Lamp.
		// With "2:Lamp 1:Key 1:Rope", player 1 has two finds and player 2 has one, which gives
		// winner, win_1, plain, lose_2.
		foreach (string find in finds.Split(' ')) TapAs(find[0] - '0', find.Substring(2));
		Engine.Seconds(3);
		Assert.True(Shown("MPResults"));
		Assert.Equal(shown, string.Join(" ", new[] { "Background1", "Result1", "Background2", "Result2" }.Select(Picture)));
		// The expected score is 100 per find for each player. The first case gives Score1 200 and
		// Score2 100.
		Assert.Equal(new[] { '1', '2' }.Select(p => (100 * finds.Split(' ').Count(f => f[0] == p)).ToString()), // each his own finds
			new[] { "Score1", "Score2" }.Select(n => GameObject.Find(n).GetComponent<SpriteText>().Text));
		Assert.Empty(Engine.Errors);
	}

	// The end-of-chapter screen (hidden till the chapter ends): the five score texts, the three ranks and
	// Continue, which it points at the next chapter; the exit in the first level ends the chapter.
	static void ResultScreen()
	{
		GameResolutionScreen r = Panel("ResultScreen", null).gameObject.AddComponent<GameResolutionScreen>();
		r.ChapterToLoad = "Chapter_02";
		// The ID 7 is what the fact expects in SubmitAchievement:7.
		r.ChapterCompleteOFID = 7;
		r.ContinueButton = ChapterScene.Spot<HotSpot>("Continue", r.transform, 0, -200);
		SpriteText[] texts = "TimeScore HintScore TotalScore HighScore OverallScore".Split(' ').Select(n => Host.Add<SpriteText>(n, r.transform)).ToArray();
		// The five texts are assigned in the same order that Scores reads them back.
		r.TimeScoreObj = texts[0]; r.HintScoreObj = texts[1]; r.TotalScoreObj = texts[2]; r.HighScoreObj = texts[3]; r.OverallScoreObj = texts[4];
		r.DayHiker = Panel("DayHiker", r.transform);
		r.Adventurer = Panel("Adventurer", r.transform);
		r.Legendary = Panel("Legendary", r.transform);
	}
	/// <summary>
	/// Panels start hidden and have Persist set to false.
	/// </summary>
	static ShowHide Panel(string name, Transform parent) { ShowHide sh = ChapterScene.Showable(name, parent, false); sh.Persist = false; return sh; }
	static string Scores() { return string.Join(" ", "TimeScore HintScore TotalScore HighScore OverallScore".Split(' ').Select(n => GameObject.Find(n).GetComponent<SpriteText>().Text)); }
	/// <summary>
	/// This lists, in fixed order, whichever rank panels are showing.
	/// </summary>
	static string Rank() { return string.Join(" ", new[] { "DayHiker", "Adventurer", "Legendary" }.Where(Shown)); }

	[Fact]
	public void FinishingAChapterScoresTimeAndHintsRanksTheTotalMarksItCompleteAndContinuesToTheNext()
	{
		Host.Reset();
		OpenFeint.Calls.Clear();
		// Two hints left gives the 500 hint bonus (2 × 250) on both runs.
		PlayerPrefs.SetInt("_DefaultChapter_011hints_left", 2);
		var chapter = new ChapterScene
		{
			Levels = { { "Hall", hall => Wire(ChapterScene.Spot<HotSpot>("Exit", hall, 300, 0), GameObject.Find("ResultScreen").GetComponent<GameResolutionScreen>(), "GameResultScreen") }, { "Cellar", null } },
			Core = ResultScreen,
		};
		chapter.Load();
		Engine.Seconds(10);
		Tap("Exit"); // after 10 s: time bonus 8000 * 2 levels / (1 + 10 / 2 / 180), hint bonus 2 * 250
		// On a first completion the total, 15566 + 500 = 16066, is also the high score and the
		// overall score.
		Assert.Equal("15566 500 16066 16066 16066", Scores());
		Assert.Equal("Legendary", Rank());
		Assert.Equal(1, PlayerPrefs.GetInt("_Default1Chapter_01_complete"));
		Assert.Equal(3, PlayerPrefs.GetInt("_Default1Chapter_01_ranking"));
		Assert.Equal(16066, PlayerPrefs.GetInt("_DefaultChapter_011highscore"));
		Assert.Contains("ReportEvent:Chapter Completed Chapter_01", BFG.Calls);
		Assert.Contains("logEvent:Chapter Completed Chapter_01", FlurryAndroid.Calls);
		Assert.Single(OpenFeint.Calls, "SubmitAchievement:7");

		Engine.Reset(); // a later launch, the chapter played again slowly
		chapter.Load();
		Engine.Seconds(850);
		Tap("Exit"); // 4760 alone would be a Day Hiker's; the hint bonus makes it an Adventurer's
		// At 850 s: 16000 / (1 + 850 / 2 / 180) ≈ 4760, and adding 500 gives 5260. The high score
		// stays at 16066, and the overall score becomes 16066 + 5260 = 21326.
		Assert.Equal("4760 500 5260 16066 21326", Scores());
		Assert.Equal("Adventurer", Rank());
		Assert.Equal(16066, PlayerPrefs.GetInt("_DefaultChapter_011highscore"));
		Assert.Equal(21326, PlayerPrefs.GetInt("_Default1_overallscore"));
		// Continue requests ChapterToLoad, which is Chapter_02.
		Tap("Continue");
		Assert.Equal("Chapter_02", Engine.LevelRequests.Last());
		Assert.Empty(Engine.Errors);
	}
}
