/*
 * Tests the title screen's volume and handedness options, the chapter buttons, the cut-scene
 * loaders and chapter replay, all on saved PlayerPrefs, and then the German, French and fallback
 * texts and textures. OpenTitle with no argument resets the host and registers the title levels;
 * OpenTitle(false) reloads the title over what was saved, which is how read-back is checked.
 * LocalizationTests writes its localized files into a fresh temp folder for each test instance,
 * points Resources.Root at it, and puts the old root back in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Options, and chapter select and replay, on the title screen of the start (example/TitleScene.cs).
public class OptionsAndChapterTests
{
	static void OpenTitle(bool reset = true)
	{
		if (reset) { Host.Reset(); TitleScene.Register(); }
		Application.LoadLevel("Main_Menu");
		// Two frames pass after the load before any check.
		Engine.Frames(2);
	}

	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	static float X(string name) { return GameObject.Find(name).transform.localPosition.x; }
	static float Volume(string reader) { return GameObject.Find(reader).audio.volume; }
	static string Texture(string name) { return GameObject.Find(name).renderer.sharedMaterial.mainTexture.name; }

	[Fact]
	public void OptionButtonsStepTheSavedVolumesAndTheHandednessTick()
	{
		OpenTitle();
		// Nothing was saved when the indicators were placed: they show 1, the volume that plays.
		Assert.Equal(0.6, X("MusicVolumeIndicator"), 4);
		Assert.Equal(1f, Volume("MusicVolumeReader"));
		Assert.Equal(0.6, X("SoundVolumeIndicator"), 4);
		// Two music steps down go from 1 to 0.5, while four sound steps down and one up end at
		// 0.7; each step is saved and applied to its reader at once.
		Tap("MusicVolumeDown");
		Tap("MusicVolumeDown");
		Assert.Equal(0.5, PlayerPrefs.GetFloat("MusicVolume"), 4);
		Assert.Equal(0.5, Volume("MusicVolumeReader"), 4);
		Assert.Equal(0, X("MusicVolumeIndicator"), 4);
		for (int i = 0; i < 4; i++) Tap("SoundVolumeDown");
		Tap("SoundVolumeUp");
		Assert.Equal(0.7, PlayerPrefs.GetFloat("SoundVolume"), 4);
		Assert.Equal(0.7, Volume("SoundVolumeReader"), 4);
		Assert.Equal(0.24, X("SoundVolumeIndicator"), 4);
		Assert.Equal(0.5, Volume("MusicVolumeReader"), 4);

		ShowHide tick = GameObject.Find("HandidnessCheck").GetComponent<ShowHide>();
		Tap("setHandidness");
		Assert.True(GameSave.Handidness);
		// The tick is saved per player, under PlayerKey + "righthanded_on".
		Assert.Equal(1, PlayerPrefs.GetInt(GameSave.PlayerKey + "righthanded_on"));
		Assert.True(tick.Visible);
		Tap("setHandidness");
		Assert.False(GameSave.Handidness);
		Assert.False(tick.Visible);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void VolumeStepsStopAtFullAndAtSilence()
	{
		OpenTitle();
		// Already at 1, further steps up stay at 1.
		for (int i = 0; i < 4; i++) Tap("MusicVolumeUp");
		Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(0.6, X("MusicVolumeIndicator"), 4);
		// Enough steps down clamp at 0, and the indicator stops at -0.6.
		for (int i = 0; i < 12; i++) Tap("SoundVolumeDown");
		Assert.Equal(0f, PlayerPrefs.GetFloat("SoundVolume"));
		Assert.Equal(0f, Volume("SoundVolumeReader"));
		Assert.Equal(-0.6, X("SoundVolumeIndicator"), 4);
	}

	[Fact]
	public void TheSliderPlaysTheVolumeWhileDraggedSavesItOnReleaseAndTheTitleReadsItBack()
	{
		OpenTitle();
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("MusicVolume")); // the slider saves its default
		GameObject slider = GameObject.Find("MusicSlider");
		Vector3 at = UIManager.instance.ScreenPointOf(slider);
		UIManager.instance.PointerDown(at);
		UIManager.instance.PointerMove(at - new Vector3(60, 0, 0)); // 60 of the slider's 200 pixels
		Engine.Frame();
		// The 60 pixels count for 0.3 of the range, so 0.7 - 0.3 = 0.4 plays at once, but the
		// saved value changes only on release.
		Assert.Equal(0.4, Volume("MusicVolumeReader"), 4);
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("MusicVolume"));
		UIManager.instance.PointerUp(at - new Vector3(60, 0, 0));
		Assert.Equal(0.4, PlayerPrefs.GetFloat("MusicVolume"), 4);

		Host.Drag(slider, GameObject.Find("Chapter01")); // to the right, released off the slider
		float dragged = slider.GetComponent<UISlider>().Value;
		Assert.True(dragged > 0.4f);
		Assert.Equal(dragged, PlayerPrefs.GetFloat("MusicVolume"));

		// The title read again must set the slider, the reader and the indicator from the saved
		// value.
		OpenTitle(false);
		Assert.Equal(dragged, GameObject.Find("MusicSlider").GetComponent<UISlider>().Value);
		Assert.Equal(dragged, Volume("MusicVolumeReader"));
		Assert.Equal(-0.6 + 1.2 * dragged, X("MusicVolumeIndicator"), 4);
	}

	// The end-of-chapter screen saves completion and ranking in the chapter's scene.
	static void Finish(string chapter, int ranking)
	{
		Application.LoadLevel(chapter);
		Engine.Frames(2);
		GameSave.SetChapterComplete();
		GameSave.SetChapterRanking(ranking);
	}

	[Fact]
	public void CompleteChaptersOpenFromTheirButtonsWhichShowTheRanking()
	{
		OpenTitle();
		for (int i = 0; i < 7; i++)
			if (i != 2) Finish(TitleScene.Chapters[i], i % 3 + 1);
		for (int i = 0; i < 7; i++)
		{
			OpenTitle(false);
			string button = "Chapter0" + (i + 1);
			Assert.Equal(i == 2 ? "chapter_locked" : "chapter_open", Texture(button + "_Play"));
			Assert.Equal(i == 2 ? "rank_none" : "rank_" + (i % 3 + 1), Texture(button + "_Rank"));
			Tap(button);
			Engine.Frame();
			// A locked chapter's button leaves the title loaded.
			Assert.Equal(i == 2 ? "Main_Menu" : TitleScene.Chapters[i], Application.loadedLevelName);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CutSceneLoadersAskForTheirScenesAndTheLastMarksTheGameBeaten()
	{
		OpenTitle();
		string[] scenes = { "01", "02", "02a", "03", "04", "05", "06", "06b", "07", "07b", "07c" };
		GameObject loader = GameObject.Find("LevelLoader");
		foreach (string s in scenes) loader.SendMessage("loadCineChapter" + s);
		// Skip(1) leaves out the title load that OpenTitle requested.
		Assert.Equal(scenes.Select(s => "chapter_" + s + "_cs"), Engine.LevelRequests.Skip(1));
		Assert.Equal(1, PlayerPrefs.GetInt("BeatGame"));
	}

	// A chapter's end screen with its replay button.
	static void ChapterWithReplay()
	{
		// The end screen needs the same camera, input manager and heads-up text as a chapter.
		LocalizationTests.Basics();
		GameSave save = Host.Add<GameSave>("GameSave");
		save.ChapterName = "Chapter_02";
		save.SaveChapterOnLoad = true;
		GameObject replay = new GameObject("Replay");
		// The collider gives Tap something to hit.
		replay.AddComponent<BoxCollider>().size = new Vector3(80, 60, 1);
		replay.AddComponent<ChapterReplayButton>();
	}

	[Fact]
	public void ReplayReloadsTheChapterWithAFreshSetOfChapterKeys()
	{
		OpenTitle();
		Engine.RegisterLevel("Chapter_02", ChapterWithReplay);
		Application.LoadLevel("Chapter_02");
		Engine.Frames(2);
		// Level 3 is written under the first play's keys, which must survive the replays.
		GameSave.instance.WriteLevel(3);
		for (int replay = 1; replay <= 2; replay++)
		{
			Tap("Replay");
			Engine.Frames(2);
			Assert.Equal("Chapter_02", Application.loadedLevelName);
			Assert.Equal("showProgressDialog:Loading...|", EtceteraAndroid.Calls.Last());
			// Each replay raises the chapter's replay count, and the fresh keys read 0 before 5 is
			// written; keys then read "_DefaultChapter_02" + count + "1LEVEL".
			Assert.Equal(replay.ToString(), PlayerPrefs.GetString("_DefaultChapter_02replay"));
			Assert.Equal(0, GameSave.instance.ReadLevel(0));
			GameSave.instance.WriteLevel(5);
		}
		Assert.Equal(3, PlayerPrefs.GetInt("_DefaultChapter_021LEVEL")); // the first play's keys stay
		Assert.Equal(5, PlayerPrefs.GetInt("_DefaultChapter_0211LEVEL"));
		Assert.Equal(5, PlayerPrefs.GetInt("_DefaultChapter_0221LEVEL"));
		OpenTitle(false); // a replay asked for from the title counts on from the chapter's own
		GameSave.instance.ChapterReplayFromMain("Chapter_02");
		Assert.Equal("3", PlayerPrefs.GetString("_DefaultChapter_02replay"));
		Assert.Empty(Engine.Errors);
	}
}

// German and French: the title, a cut scene and a chapter scene as the level builders create them,
// with the localized assets in a resources folder of the test's own.
public class LocalizationTests : IDisposable
{
	/// <summary>
	/// A new folder for each test instance, removed in Dispose; before keeps the root to put back.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), "resources" + Guid.NewGuid().ToString("N")), before = Resources.Root;
	/// <summary>
	/// Objects named as the Chapter builder names them, each checked for a swapped texture.
	/// </summary>
	static readonly string[] pictures = { "menu", "note", "MapButton", "MapPressed", "photo" };

	/// <summary>
	/// A one-row cut-scene CSV: scene "opening", the given text, 2 seconds.
	/// </summary>
	static string Cut(string text) { return "scene,text1,duration1\nopening," + text + ",2\n"; }
	void Put(string path, string text)
	{
		string file = Path.Combine(root, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
	}

	/// <summary>
	/// xUnit builds a new instance for each theory row, so every row gets these files and a
	/// Dispose.
	/// </summary>
	public LocalizationTests()
	{
		// German strings, German and French cut-scene texts, German textures and one French one.
		Put("de_Ch1Strings.csv", "label,id,look\nbarrel,1000,Ein altes Fass.\n");
		Put("de_Ch1Cut.csv", Cut("Der Sturm zieht auf."));
		Put("fr_Ch1Cut.csv", Cut("La tempête arrive."));
		foreach (string t in new[] { "de/menu", "de/note", "de/map_up", "de/map_down", "de/photo1", "fr/menu" })
			Put("textures/" + t + ".png", "");
		Resources.Root = root;
	}

	public void Dispose() { Resources.Root = before; Directory.Delete(root, true); }

	// A camera, the input manager and the heads-up text, as every chapter and cut scene has them.
	internal static void Basics()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		// Placed at z -100, in front of the scene objects at z 0.
		cam.AddComponent<Camera>().transform.position = new Vector3(0, 0, -100);
		new GameObject("UIManager").AddComponent<UIManager>();
		// HudText is a child of HeadsUpText, the object the cut scene writes to.
		Host.Add<SpriteText>("HudText", Host.Add<HeadsUpText>("HeadsUpText").transform);
	}

	static void CutScene()
	{
		Basics();
		// The loader has English and French texts only, so German shows "Loading...". Persist
		// keeps it across the load to Chapter_01.
		SpriteTextlLocalized loading = Host.Add<SpriteText>("Strings_Loader").gameObject.AddComponent<SpriteTextlLocalized>();
		loading.en = "Loading...";
		loading.fr = "Chargement...";
		loading.Persist = true;
		GameObject scene = new GameObject("opening");
		scene.AddComponent<ShowHide>();
		CutScene cut = scene.AddComponent<CutScene>();
		cut.TextObject = GameObject.Find("HeadsUpText");
		cut.Delay = 0.5f;
		CutSceneController controller = Host.Add<CutSceneController>("CutSceneController");
		// The English text given here is what shows when the resources folder has no cut-scene
		// file for the system language, as for Italian.
		controller.CutSceneFile = Host.Text("Ch1Cut", Cut("The storm is coming."));
		controller.Scenes = new[] { scene };
		controller.nextLevelLoad = "Chapter_01";
		controller.buttonController = Host.Add<ShowHide>("Buttons").gameObject;
		controller.loadScreen = Host.Add<ShowHide>("LoadScreen").gameObject;
	}

	static void Chapter()
	{
		Basics();
		Host.Add<GameSave>("GameSave").ChapterName = "Chapter_01";
		// The English strings; the German row expects them to be replaced by de_Ch1Strings.csv.
		Host.Add<ChapterData>("ChapterData").ChapterStringsCSV = Host.Text("Ch1Strings", "label,id,look\nbarrel,1000,An old barrel.\n");
		GameObject barrel = new GameObject("Barrel");
		barrel.AddComponent<BoxCollider>().size = new Vector3(80, 60, 1);
		barrel.AddComponent<HotSpot>().scene_item = Scene_Items_t.PASSPORT;
		TitleScene.Picture("menu", "menu");
		// Five pictures backed by textures menu, note, map_up, map_down and photo1; the note is
		// listed in LocalizedTextures, the pressed map image belongs to the Button, and the photo
		// is a camera hint.
		Host.Add<LocalizedTextures>("LocalizedTextures").SourceObjects = new[] { TitleScene.Picture("note", "note") };
		GameObject map = TitleScene.Picture("MapButton", "map_up");
		map.AddComponent<HotSpot>();
		map.AddComponent<Button>().Pressed = TitleScene.Picture("MapPressed", "map_down");
		GameObject photo = TitleScene.Picture("photo", "photo1");
		Host.Add<CameraHints>("CameraHints").CameraImages = new[] { photo.AddComponent<ShowHide>() };
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<SpriteText>().Text; }
	static Texture Shown(string name) { return GameObject.Find(name).renderer.material.mainTexture; }

	[Theory]
	[InlineData(SystemLanguage.German, "de", "Profil erstellen", "PlayerSelect_de", "ModeScreen_de", "Der Sturm zieht auf.", "Loading...", "Ein altes Fass.", "menu note MapButton MapPressed photo")]
	[InlineData(SystemLanguage.French, "fr", "Créer un profil", "PlayerSelect_fr", "ModeScreen", "La tempête arrive.", "Chargement...", "An old barrel.", "menu")]
	[InlineData(SystemLanguage.Italian, "it", "Create a profile", "PlayerSelect", "ModeScreen", "The storm is coming.", "Loading...", "An old barrel.", "")]
	public void TitleCutSceneAndChapterShowTheSystemLanguageWhereItHasTextsAndTextures(SystemLanguage language, string folder,
		string prompt, string playerSelect, string modeScreen, string caption, string loading, string barrel, string swapped)
	{
		Host.Reset();
		Application.systemLanguage = language;
		TitleScene.Register();
		Engine.RegisterLevel("chapter_01_cs", CutScene);
		Engine.RegisterLevel("Chapter_01", Chapter);
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Assert.Equal(prompt, Text("ProfileCreate"));
		Assert.Equal(playerSelect, Shown("PlayerSelect").name);
		Assert.Equal(modeScreen, Shown("ModeScreen").name);

		GameObject.Find("LevelLoader").SendMessage("loadCineChapter01");
		// One second is past the 0.5 s delay, so the opening caption is up.
		Engine.Seconds(1);
		Assert.Equal(caption, Text("HudText"));
		Assert.Equal(loading, Text("Strings_Loader"));
		// Three more seconds outlast the 2-second scene, so the load screen shows.
		Engine.Seconds(3);
		Assert.True(GameObject.Find("LoadScreen").GetComponent<ShowHide>().Visible);
		GameObject.Find("CutSceneController").SendMessage("fadeInCompletion"); // the fader's call when the screen is dark
		Engine.Frames(2);

		Assert.Equal("Chapter_01", Application.loadedLevelName);
		Assert.Equal(loading, Text("Strings_Loader")); // kept across the load
		Host.Tap(GameObject.Find("Barrel"));
		Assert.Equal(barrel, Text("HudText"));
		foreach (string picture in pictures)
		{
			Texture shown = Shown(picture);
			// A picture counts as swapped when its texture is the very object loaded from the
			// language folder under the same name; the message names the picture that fails.
			Assert.True(swapped.Split(' ').Contains(picture) == (shown == Resources.Load("textures/" + folder + "/" + shown.name)), picture);
		}
		Assert.Empty(Engine.Errors);
	}
}
