using System;
using System.IO;
using UnityEngine;

// The title screen ("Main_Menu") as its scene holds it: the managers, the seven profile slots, the
// title buttons as HotSpots whose ActionsOnClick name the methods they call, and the publisher buttons.
// Each button gets its own place on screen so that a tap finds it; hidden ones sit off screen.
public static class TitleScene
{
	public static Platform_t Platform = Platform_t.Google_Free;
	public static string PlatformCSVPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("data", "PlatformCSV.csv"));
	public static readonly string[] Chapters = { "Chapter_01", "Chapter_02", "Chapter_03", "Chapter_04", "chapter_05", "chapter_06", "chapter_07", "Tutorial" };
	static int place;

	// The title under the names the code loads it by, and each chapter as far as the start needs it:
	// its GameSave, which records the chapter the profile is in.
	public static void Register()
	{
		Engine.RegisterLevel("Main_Menu", Build);
		Engine.RegisterLevel("Title", Build);
		foreach (string chapter in Chapters)
		{
			Engine.RegisterLevel(chapter, () =>
			{
				GameSave save = new GameObject("GameSave").AddComponent<GameSave>();
				save.ChapterName = chapter;
				save.SaveChapterOnLoad = true;
			});
		}
	}

	public static GameObject Place(string name)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(-450 + 100 * (place % 10), 330 - 80 * (place / 10), 0);
		place++;
		return go;
	}

	public static HotSpot Button(string name, MonoBehaviour target, string method)
	{
		GameObject go = Place(name);
		go.AddComponent<BoxCollider>().size = new Vector3(80, 60, 1);
		HotSpot hs = go.AddComponent<HotSpot>();
		hs.ActionsOnClick.reflectTo = target;
		hs.ActionsOnClick.methodName = method;
		return hs;
	}

	public static ShowHide Toggle(GameObject go, bool visible)
	{
		ShowHide sh = go.AddComponent<ShowHide>();
		sh.objGUID = "title_" + go.name;
		sh.Visible = visible;
		sh.ShowPos = go.transform.localPosition;
		sh.HidePos = sh.ShowPos + new Vector3(10000, 0, 0);
		return sh;
	}

	public static SpriteText Label(string name, string text)
	{
		SpriteText st = Place(name).AddComponent<SpriteText>();
		st.Text = text;
		return st;
	}

	public static void Build()
	{
		place = 0;
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -100);
		new GameObject("UIManager").AddComponent<UIManager>();
		new GameObject("GameSave").AddComponent<GameSave>();

		VersionManager vm = new GameObject("VersionManager").AddComponent<VersionManager>();
		vm.CurrentPlatform = Platform;
		vm.PlatformCSV = new TextAsset("PlatformCSV", File.ReadAllText(PlatformCSVPath));

		TitleManager tm = new GameObject("TitleManager").AddComponent<TitleManager>();
		TitleController tc = new GameObject("TitleController").AddComponent<TitleController>();
		LevelLoader loader = new GameObject("LevelLoader").AddComponent<LevelLoader>();

		tc.PlayerSlotList = new SpriteText[7];
		tc.playerHighlights = new ShowHide[7];
		for (int i = 0; i < 7; i++)
		{
			string n = i.ToString("00");
			HotSpot slot = Button("slot" + n, tc, "slot" + n + "Active");
			tc.PlayerSlotList[i] = slot.gameObject.AddComponent<SpriteText>();
			tc.playerHighlights[i] = Toggle(Place("highlight" + n), false);
		}
		tc.CurrentPlayer = Label("CurrentPlayer", "");
		tc.ProfileCreate = Label("ProfileCreate", "").gameObject.AddComponent<SpriteTextlLocalized>();
		tc.ProfileCreate.en = "Create a profile";
		tc.ProfileCreate.fr = "Créer un profil";
		tc.ProfileCreate.de = "Profil erstellen";
		Button("newPlayer", tc, "newPlayer");
		Button("playerOK", tc, "playerOK");
		Button("removePlayer", tc, "removePlayer");
		Button("onNormalClick", tc, "onNormalClick");
		Button("onHardClick", tc, "onHardClick");
		Button("cheaters", tc, "cheaters");
		tc.cheatX = Toggle(Place("cheatX"), false);
		tc.levelSelectButton = Toggle(Place("levelSelect"), false);

		Button("Load", tm, "Load");
		tm.ContinueButton = Toggle(Button("Continue", tm, "Continue").gameObject, false);
		Button("Tutorial", tm, "LaunchTutorial");
		tm.UpsellScreen = Toggle(Place("UpsellScreen"), false);
		HotSpot closeUpsell = Button("CloseUpsell", null, "");
		closeUpsell.ActionsOnClick.HideObjects = new[] { tm.UpsellScreen };
		closeUpsell.transform.parent = tm.UpsellScreen.transform;
		tm.BFGButtons.iSplash = Toggle(Button("Newsletter", null, "").gameObject, true);
		tm.BFGButtons.TellAFriend = Button("TellAFriend", null, "");
		tm.BFGButtons.Rating = Button("Rating", null, "");
		tc.ratingButton = Toggle(tm.BFGButtons.Rating.gameObject, true);
		tm.BFGButtons.MoreGames = Button("MoreGames", null, "");
		tm.BFGButtons.Support = Button("Support", null, "");
		tm.BFGButtons.PurchaseGame = Button("PurchaseGame", null, "");
		tm.BFGButtons.UpgradeButton = Toggle(tm.BFGButtons.PurchaseGame.gameObject, true);
		Animation glow = tm.BFGButtons.UpgradeButton.gameObject.AddComponent<Animation>();
		glow.length = 1e9f;
		glow.Play();
		tc.upgradeButton = tm.BFGButtons.UpgradeButton;

		Button("hardCheatClick", loader, "hardCheatClick");
		loader.HardCheck = Toggle(Place("HardCheck"), false);
		Button("resetGameMode", loader, "resetGameMode");

		// Publisher and store pieces: the privacy button (the scene wires it; InitMenuItems does not),
		// the rating prompt (its showing reported through FlurryEvents, its button rates and hides it),
		// the purchase gate of Chapter_03, and the object the Amazon store's native callback reaches.
		Button("Privacy", vm, "ShowPrivacyPage");
		BFGFunctions bfg = new GameObject("BFGFunctions").AddComponent<BFGFunctions>();
		bfg.RatingPrompt = Toggle(Place("RatingPrompt"), false);
		bfg.RatingPrompt.ActionsOnShow.reflectTo = bfg.gameObject.AddComponent<FlurryEvents>();
		bfg.RatingPrompt.ActionsOnShow.methodName = "flurryInGameRating";
		HotSpot rate = Button("RateMe", bfg, "rateMe");
		rate.ActionsOnClick.HideObjects = new[] { bfg.RatingPrompt };
		rate.transform.parent = bfg.RatingPrompt.transform;
		HotSpot gate = Button("CheckPurchase", null, "CheckPurchaseState");
		gate.ActionsOnClick.reflectTo = gate.gameObject.AddComponent<CheckPurchase>();
		new GameObject("AmazonCallback").AddComponent<AmazonCallbackScript>();

		// Options: the volume steps with their readers and indicators, the handedness tick, and a
		// music slider that plays the volume while dragged and saves it on release.
		OptionsMenu options = new GameObject("OptionsMenu").AddComponent<OptionsMenu>();
		options.MusicVolumeReader = Reader("MusicVolume");
		options.SoundVolumeReader = Reader("SoundVolume");
		options.MusicVolumeIndicator = new GameObject("MusicVolumeIndicator");
		options.SoundVolumeIndicator = new GameObject("SoundVolumeIndicator");
		options.HandidnessCheck = Toggle(Place("HandidnessCheck"), false);
		foreach (string m in new[] { "MusicVolumeUp", "MusicVolumeDown", "SoundVolumeUp", "SoundVolumeDown", "setHandidness" })
			Button(m, options, m);
		GameObject slider = Place("MusicSlider");
		slider.AddComponent<BoxCollider>().size = new Vector3(80, 60, 1);
		slider.AddComponent<UISlider>().defaultValue = 0.7f;
		slider.AddComponent<VolumeController>().VolumeItem = options.MusicVolumeReader;

		// Chapter select: a button per chapter (its collider off until the chapter is complete)
		// with its picture <btn>_Play and its ranking <btn>_Rank.
		for (int i = 1; i <= 7; i++)
		{
			HotSpot chapter = Button("Chapter0" + i, loader, "loadChapter0" + i);
			chapter.GetComponent<BoxCollider>().enabled = false;
			ChapterSelectButton select = chapter.gameObject.AddComponent<ChapterSelectButton>();
			select.ChapterName = Chapters[i - 1];
			select.ButtonStates = new Texture[] { new Texture2D("chapter_open"), new Texture2D("rank_1"), new Texture2D("rank_2"), new Texture2D("rank_3") };
			Picture(chapter.name + "_Play", "chapter_locked");
			Picture(chapter.name + "_Rank", "rank_none");
		}

		// The title screens' pictures with their German and French versions.
		langTextureSwap swap = new GameObject("langTextureSwap").AddComponent<langTextureSwap>();
		swap.PlayerSelect = Picture("PlayerSelect", "PlayerSelect");
		swap.ModeScreen = Picture("ModeScreen", "ModeScreen");
		swap.OptionsScreen = Picture("OptionsScreen", "Options");
		swap.tPlayerSelectDE = new Texture2D("PlayerSelect_de");
		swap.tPlayerSelectFR = new Texture2D("PlayerSelect_fr");
		swap.tModeScreenDE = new Texture2D("ModeScreen_de");
		swap.tOptionsDE = new Texture2D("Options_de");
		swap.tOptionsFR = new Texture2D("Options_fr");
	}

	public static VolumeReader Reader(string volumeName)
	{
		GameObject go = new GameObject(volumeName + "Reader");
		go.AddComponent<AudioSource>();
		VolumeReader reader = go.AddComponent<VolumeReader>();
		reader.VolumeName = volumeName;
		return reader;
	}

	// An object drawn with a texture (art is a blank placeholder named after it).
	public static GameObject Picture(string name, string texture)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = new Texture2D(texture) };
		return go;
	}
}
