/*
 * Drives the title scene through a scripted host and checks the results in sprite texts,
 * PlayerPrefs and GameSave. Each test resets the host, registers the title scene and loads
 * "Main_Menu". It then taps named objects and types into the on-screen keyboard. OpenTitle runs
 * two frames after the load, and the tests repeat that wait after every later reload of
 * "Main_Menu" before tapping again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The title screen of the start (example/TitleScene.cs), played by taps.
public class TitleTests
{
	/// <summary>
	/// With reset false, the host is not reset and the scene is not registered again, so a reload
	/// keeps the prefs and profiles set earlier in the test.
	/// </summary>
	static void OpenTitle(bool reset = true)
	{
		if (reset) { Host.Reset(); TitleScene.Register(); }
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
	}

	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	/// <summary>
	/// Reads the label of a named object through its SpriteText component.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name).GetComponent<SpriteText>().Text; }
	/// <summary>
	/// Tapping "newPlayer" opens the keyboard. The name is set as its text, the keyboard is marked
	/// done, and one frame runs so the title can take the input.
	/// </summary>
	static void NewPlayer(string name)
	{
		Tap("newPlayer");
		iPhoneKeyboard.Current.text = name;
		iPhoneKeyboard.Current.done = true;
		Engine.Frame();
	}

	[Fact]
	public void ProfilesAreCreatedSelectedAndDeleted()
	{
		OpenTitle();
		Assert.Equal("_Default", Text("CurrentPlayer"));
		NewPlayer("Ann");
		NewPlayer("Bartholomew Jr");
		Assert.Equal("Ann", Text("slot00"));
		// Names are cut to ten characters, so "Bartholomew Jr" shows as "Bartholome", and the
		// newest profile becomes the current one.
		Assert.Equal("Bartholome", Text("slot01"));
		Assert.Equal("Bartholome", Text("CurrentPlayer"));

		Tap("slot00");
		Tap("playerOK");
		Assert.Equal("Ann", Text("CurrentPlayer"));
		// Picking a slot and confirming with "playerOK" stores that profile's GUID under
		// "CurrentPlayerGUID".
		Assert.Equal(GameSave.instance.GetPlayers()[0].playerGUID, PlayerPrefs.GetString("CurrentPlayerGUID"));

		Tap("slot01");
		Tap("removePlayer");
		// Removing a profile that is not current empties its slot and leaves the current player
		// unchanged.
		Assert.Equal("", Text("slot01"));
		Assert.Equal("Ann", Text("CurrentPlayer"));

		// Ann beat the game, so her keys count 2; a new or a picked profile keys its own count.
		string ann = GameSave.instance.PlayerGUID;
		PlayerPrefs.SetInt("BeatGame", 1);
		OpenTitle(false);
		// The key is the GUID followed by the count, so a GUID "g" with "BeatGame" set to 1 gives
		// "g2".
		Assert.Equal(ann + "2", GameSave.PlayerKey);
		NewPlayer("Cy");
		string cy = GameSave.instance.PlayerGUID;
		Assert.Equal(cy + "1", GameSave.PlayerKey);
		Tap("slot00");
		Tap("playerOK");
		Assert.Equal(ann + "2", GameSave.PlayerKey);
		// A removal before the next scene's GameSave has read the profiles keeps the others.
		Application.LoadLevel("Chapter_01");
		Engine.Frame();
		GameSave.instance.RemovePlayer(cy);
		// The "Players" list holds names, and after the removal only "Ann" is left in it.
		Assert.Equal(new[] { "Ann" }, GameDataSaver.ReadStringArray("Players"));
		Assert.Equal(ann, PlayerPrefs.GetString("CurrentPlayerGUID"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEmptyNameOrAnEighthProfileAddsNothing()
	{
		OpenTitle();
		// Tapping an empty slot also opens the keyboard. Finishing with no text adds no profile.
		Tap("slot03");
		Assert.NotNull(iPhoneKeyboard.Current);
		iPhoneKeyboard.Current.done = true;
		Engine.Frames(2);
		Assert.Empty(GameSave.instance.GetPlayers());
		Tap("removePlayer"); // the picked slot is still empty
		Assert.Empty(Engine.Errors);

		// Seven profiles fill slot00 to slot06. An eighth tap on "newPlayer" opens no keyboard, so
		// Current stays the same object.
		for (int i = 0; i < 7; i++) NewPlayer("P" + i);
		iPhoneKeyboard keyboard = iPhoneKeyboard.Current;
		Tap("newPlayer");
		Assert.Same(keyboard, iPhoneKeyboard.Current);
		Assert.Equal(7, GameSave.instance.GetPlayers().Count);
		Assert.Equal("P6", Text("slot06"));
	}

	[Fact]
	public void RemovingTheLastProfileShowsTheCreatePrompt()
	{
		OpenTitle();
		NewPlayer("Ann");
		Tap("slot00");
		Tap("removePlayer");
		// With no profiles left, the label asks for a new one and the stored GUID goes back to
		// "_Default".
		Assert.Equal("Create a profile", Text("CurrentPlayer"));
		Assert.Equal("_Default", PlayerPrefs.GetString("CurrentPlayerGUID"));
	}

	[Fact]
	public void NewGameAsksFirstThenStartsChapterOneWithAFreshProfileAndContinueFindsIt()
	{
		OpenTitle();
		NewPlayer("Ann");
		string ann = GameSave.instance.PlayerGUID;
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Tap("Load");
		// When a profile exists, "Load" first shows an Android alert, and no level is requested
		// until OK is clicked.
		Assert.Equal("showAlert:Start New Game|Alert: This will delete  your saved game progress!|OK|Cancel", EtceteraAndroid.Calls.Last());
		Assert.DoesNotContain("Chapter_01", Engine.LevelRequests);
		EtceteraAndroidManager.ClickAlertButton("OK");
		Engine.Frames(2);
		Assert.Equal("Chapter_01", Application.loadedLevelName);
		// OK creates a new profile and saves "Chapter_01" under its GUID plus "1CurrentChapter".
		string fresh = PlayerPrefs.GetString("CurrentPlayerGUID");
		Assert.NotEqual(ann, fresh);
		Assert.Equal("Chapter_01", PlayerPrefs.GetString(fresh + "1CurrentChapter"));

		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Assert.True(GameObject.Find("TitleManager").GetComponent<TitleManager>().ContinueButton.Visible);
		Tap("Continue");
		Assert.Equal("Chapter_01", Application.loadedLevelName);
	}

	[Fact]
	public void WithoutAProfileContinueIsHiddenAndNewGameStartsAtOnce()
	{
		OpenTitle();
		// Without a profile, "Continue" is hidden and "Load" goes straight to the chapter with no
		// alert.
		Assert.False(GameObject.Find("TitleManager").GetComponent<TitleManager>().ContinueButton.Visible);
		Tap("Load");
		Assert.Equal("Chapter_01", Application.loadedLevelName);
	}

	[Fact]
	public void TheTutorialRunsTimedAndTheTitleSetsNormalAgain()
	{
		OpenTitle();
		Tap("Tutorial");
		Assert.Equal("Tutorial", Application.loadedLevelName);
		// The tutorial switches to TimeMode, and loading the title again sets Normal.
		Assert.Equal(PlayMode.TimeMode, GameSave.GamePlayMode);
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Assert.Equal(PlayMode.Normal, GameSave.GamePlayMode);
	}

	[Fact]
	public void ThePlayModeChangesEverySaveKeyAndStartsChapterOne()
	{
		OpenTitle();
		NewPlayer("Ann");
		string guid = GameSave.instance.PlayerGUID;
		Tap("onHardClick");
		Assert.Equal("Chapter_01", Application.loadedLevelName);
		Assert.Equal(PlayMode.HardMode, GameSave.GamePlayMode);
		// Hard mode puts "hard" before the count, so "g" becomes "ghard1" and the normal key
		// "g1CurrentChapter" stays empty.
		Assert.Equal(guid + "hard1", GameSave.PlayerKey);
		Assert.Equal("Chapter_01", PlayerPrefs.GetString(guid + "hard1CurrentChapter"));
		Assert.Equal("", PlayerPrefs.GetString(guid + "1CurrentChapter"));

		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		ShowHide tick = GameObject.Find("HardCheck").GetComponent<ShowHide>();
		// "hardCheatClick" toggles HardMode together with the HardCheck tick. "resetGameMode" sets
		// Normal and moves the tick to its hidden position.
		Tap("hardCheatClick");
		Assert.True(tick.Visible);
		Tap("hardCheatClick");
		Assert.Equal(PlayMode.Normal, GameSave.GamePlayMode);
		Assert.False(tick.Visible);
		Tap("hardCheatClick");
		Assert.Equal(PlayMode.HardMode, GameSave.GamePlayMode);
		Tap("resetGameMode");
		Assert.False(tick.Visible);
		Assert.Equal(tick.HidePos, tick.transform.localPosition);
		Assert.Equal(PlayMode.Normal, GameSave.GamePlayMode);
		Tap("onNormalClick");
		// "onNormalClick" brings the key back to the GUID plus "1".
		Assert.Equal(guid + "1", GameSave.PlayerKey);
	}

	[Fact]
	public void CheatsToggleWithTheirButtons()
	{
		OpenTitle();
		Tap("cheaters");
		// The first tap on "cheaters" sets "cheats_on" to 1 and shows level select. A second tap
		// sets it back to 0 and hides "cheatX".
		Assert.Equal(1, PlayerPrefs.GetInt("cheats_on"));
		Assert.True(GameObject.Find("levelSelect").GetComponent<ShowHide>().Visible);
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Tap("Chapter03"); // not complete, but cheats open every chapter
		Engine.Frame();
		Assert.Equal("Chapter_03", Application.loadedLevelName);
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Tap("cheaters");
		Assert.Equal(0, PlayerPrefs.GetInt("cheats_on"));
		Assert.False(GameObject.Find("cheatX").GetComponent<ShowHide>().Visible);
	}
}
