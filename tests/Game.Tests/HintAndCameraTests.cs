using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J18 (adventure hints and glints), J19 (photo hint viewer), J44 (camera pan, zoom and screen fitting) in a chapter scene.
public class HintAndCameraTests
{
	const string Strings = ChapterScene.CsvHeader + "\nnegative,That does nothing.\npassport,1000,A worn passport.,,,,Look in the case."
		+ "\nchest,1001,The chest.,,,,The chest opens now.\nlamp,1002,A lamp.,,,,Try the lamp.";

	static HotSpot Button(string name, float x, float y, MonoBehaviour target, string method)
	{
		HotSpot b = ChapterScene.Spot<HotSpot>(name, null, x, y);
		b.ActionsOnClick.reflectTo = target;
		b.ActionsOnClick.methodName = method;
		return b;
	}
	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	static string Hud() { return HeadsUpText.instance.GetComponentInChildren<SpriteText>().Text; }
	static Precondition Needs(States_t state)
	{
		Precondition p = Engine.Serialized<Precondition>();
		p.State.State = state;
		return p;
	}

	// A level's hint target: a hot spot of scene item `item` with a Hint.
	static Hint Target(string name, Transform level, float x, int item)
	{
		HotSpot h = ChapterScene.Spot<HotSpot>(name, level, x, 0);
		h.scene_item = (Scene_Items_t)item;
		return h.gameObject.AddComponent<Hint>();
	}
	static LevelHints Hints(Transform level, params int[] order)
	{
		LevelHints lh = level.gameObject.AddComponent<LevelHints>();
		lh.HintItemOrder = order.Select(i => (Scene_Items_t)i).ToArray();
		lh.particle = Host.Add<ParticleEmitter>("Sparkle", level).gameObject;
		return lh;
	}
	// Where the hint particle is now (null when none is shown).
	static Vector3? Sparkle()
	{
		GameObject p = GameObject.Find("Sparkle(Clone)");
		return p == null ? (Vector3?)null : p.transform.position;
	}
	static void Clear() { HeadsUpText.instance.GetComponentInChildren<SpriteText>().Text = ""; }

	[Fact]
	public void J18_TheHintButtonPointsAtTheFirstActiveHintThenAtTheNextOnceItIsSolvedAndAGlintComesEveryMinute()
	{
		Host.Reset();
		new ChapterScene
		{
			Csv = Strings,
			Levels = { { "Hall", hall =>
			{
				Hints(hall, 1000, 1001);
				Hint passport = Target("Case", hall, 0, 1000);
				passport.GetComponent<HotSpot>().ActionsOnClick.AddState.State = States_t.LEFT_WIN;
				passport.ActiveWhen.NotANY = new[] { Needs(States_t.LEFT_WIN) };
				Target("Chest", hall, 200, 1001).ActiveWhen.RequiredALL = new[] { Needs(States_t.LEFT_WIN) };
			} } },
			Core = () => Button("HintButton", 400, 300, ChapterScene.Controller, "ShowHint"),
		}.Load();

		Tap("HintButton");
		Assert.Equal("Look in the case.", Hud());
		Assert.Equal(new Vector3(-1000, 0, 0), Sparkle());
		Tap("Case");
		Tap("HintButton");
		Assert.Equal("The chest opens now.", Hud());
		Assert.Equal(new Vector3(-800, 0, 0), Sparkle());
		Assert.True(GameObject.Find("Sparkle(Clone)").particleEmitter.emit);
		Engine.Seconds(4.5f);
		Assert.Null(Sparkle());

		Clear();
		Engine.Seconds(59f - Time.time);
		Assert.Null(Sparkle());
		Engine.Seconds(1.2f);
		Assert.Equal(new Vector3(-800, 0, 0), Sparkle());
		Assert.Equal("", Hud());
		Assert.Empty(Engine.Errors);
	}

	static string AskForHint() { Clear(); Tap("HintButton"); return Hud(); }
	static void Show(string name, bool show)
	{
		ShowHide sh = GameObject.Find(name).GetComponent<ShowHide>();
		if (show) sh.Show(false); else sh.Hide(false);
	}

	[Fact]
	public void J18_AHintIsActiveWhileItsMoverShowHidesAndNeverShownRulesHoldOtherwiseTheDefaultHintIsGiven()
	{
		Host.Reset();
		new ChapterScene
		{
			Csv = Strings,
			Levels = { { "Hall", hall =>
			{
				LevelHints lh = Hints(hall, 1000);
				Hint h = Target("Case", hall, 0, 1000);
				h.WhenMoved = ChapterScene.Add<Mover>("Lid", hall);
				h.bIsMoved = true;
				h.ShownOnce = ChapterScene.Showable("Note", hall, false);
				h.DisabledWhenShowing = new[] { ChapterScene.Showable("Rug", hall, true), ChapterScene.Showable("Box", hall, false) };
				h.DisableWhenANYShowing = new[] { ChapterScene.Showable("Cat", hall, false), ChapterScene.Showable("Dog", hall, false) };
				lh.DefaultHints = new[] { Target("Lamp", hall, 200, 1002) };
			} } },
			Core = () => Button("HintButton", 400, 300, ChapterScene.Controller, "ShowHint"),
		}.Load();

		var seen = new System.Collections.Generic.List<string>();
		seen.Add(AskForHint());
		GameObject.Find("Lid").GetComponent<Mover>().Move();
		seen.Add(AskForHint());
		Show("Box", true);
		seen.Add(AskForHint());
		Show("Rug", false);
		seen.Add(AskForHint());
		Show("Dog", true);
		seen.Add(AskForHint());
		Show("Dog", false);
		Show("Note", true);
		Show("Note", false);
		seen.Add(AskForHint());
		Assert.Equal(new[] { "Try the lamp.", "Look in the case.", "Try the lamp.", "Look in the case.", "Try the lamp.", "Try the lamp." }, seen);
		Assert.Empty(Engine.Errors);
	}

	// A hall whose case sits in a close-up (a FocusHints sub-scene); the chest stands in the hall.
	static ChapterScene CloseUpHall()
	{
		return new ChapterScene
		{
			Csv = Strings,
			Levels = { { "Hall", hall =>
			{
				Hints(hall, 1000, 1001);
				ShowHide closeUp = ChapterScene.Showable("CloseUp", hall, false);
				closeUp.gameObject.AddComponent<FocusHints>().HintItemOrder = new[] { Scene_Items_t.PASSPORT };
				Target("Case", closeUp.transform, 0, 1000);
				Target("Chest", hall, 200, 1001);
			} } },
			Core = () => Button("HintButton", 400, 300, ChapterScene.Controller, "ShowHint"),
		};
	}

	[Fact]
	public void J18_ACloseUpHintsItsOwnItemsWhichTheHallSkipsAndHardModeHintsNothing()
	{
		Host.Reset();
		CloseUpHall().Load();
		Assert.Equal("The chest opens now.", AskForHint());
		Assert.Equal(new Vector3(-800, 0, 0), Sparkle());
		Engine.Seconds(4.5f);
		Show("CloseUp", true);
		Assert.Equal("Look in the case.", AskForHint());
		Assert.Equal(new Vector3(-1000, 0, 0), Sparkle());
		Tap("HintButton");
		Engine.Seconds(6f);
		Assert.Null(Sparkle());
		Engine.Seconds(61f - Time.time);
		Assert.Null(Sparkle());

		Host.Reset();
		PlayerPrefs.SetInt("GamePlayMode", 2);
		CloseUpHall().Load();
		Assert.Equal("", AskForHint());
		Engine.Seconds(61f - Time.time);
		Assert.Null(Sparkle());
		Assert.Empty(Engine.Errors);
	}

	static bool Visible(string name) { return GameObject.Find(name).GetComponent<ShowHide>().Visible; }

	[Fact]
	public void J18_TheTutorialNudgesTwentySecondsAfterTheFirstHintClosesAndAgainAfterEightTapsOnTheHiddenObjectScene()
	{
		Host.Reset();
		new ChapterScene
		{
			Levels = { { "Office", office =>
			{
				new GameObject("_TextObjects").transform.parent = office;
				HiddenObjectGame game = ChapterScene.Add<HiddenObjectGame>("Game", office);
				game.StringsCSV = Host.Text("ho", "name,text");
				game.SceneObjectController = new[] { new GameObject("Objects") };
				game.ObjectCount = 0;
				game.MissedTap = 100;
				game.SpamController = ChapterScene.Spot<HotSpot>("Background", office, 0, 0, 2000, 2000);
				game.SpamController.transform.localPosition = new Vector3(0, 0, 10);

				ShowHide first = ChapterScene.Showable("FirstHint", office, false);
				OfficeHint02 second = ChapterScene.Showable("SecondHint", office, false).gameObject.AddComponent<OfficeHint02>();
				second.Hint01State = States_t.LEFT_WIN;
				second.Hint02State = States_t.RIGHT_WIN;
				second.Hint01Window = first;
				StuckCheck stuck = ChapterScene.Showable("StuckHint", office, false).gameObject.AddComponent<StuckCheck>();
				stuck.theGame = game;
				stuck.Hint02StateUsed = States_t.RIGHT_WIN;
				stuck.Hint02Panel = second.GetComponent<ShowHide>();
			} } },
		}.Load();

		Show("FirstHint", true);
		ChapterScene.Data.AddState(States_t.LEFT_WIN);
		Engine.Seconds(30f);
		Assert.False(Visible("SecondHint"));
		Show("FirstHint", false);
		Engine.Seconds(19.5f);
		Assert.False(Visible("SecondHint"));
		Engine.Seconds(0.6f);
		Assert.True(Visible("SecondHint") && ChapterScene.Data.HasState(States_t.RIGHT_WIN));

		for (int i = 0; i < 9; i++) Tap("Background");
		Assert.False(Visible("StuckHint"));
		Show("SecondHint", false);
		Engine.Frame();
		Assert.False(Visible("StuckHint"));
		Show("SecondHint", true);
		Tap("Background");
		Assert.False(Visible("StuckHint"));
		Show("SecondHint", false);
		Engine.Frame();
		Assert.True(Visible("StuckHint"));
		Engine.Seconds(25f);
		Assert.False(Visible("SecondHint"));
		Assert.Empty(Engine.Errors);
	}

	static string Key(string suffix) { return "_DefaultChapter_011" + suffix; }
	static readonly States_t[] PhotoStates = { States_t.LEFT_WIN, States_t.RIGHT_WIN, States_t.BOTH_WIN };

	// The photo viewer: three pages unlocked by LEFT_WIN, RIGHT_WIN and BOTH_WIN, LEFT_WIN given at the start.
	static CameraHints Viewer()
	{
		CameraHints v = ChapterScene.Showable("Journal", null, false).gameObject.AddComponent<CameraHints>();
		v.HintStates = PhotoStates;
		v.CameraImages = new[] { 1, 2, 3 }.Select(i => ChapterScene.Showable("Page" + i, v.transform, false)).ToArray();
		v.StartingStates = new[] { States_t.LEFT_WIN };
		return v;
	}
	static string Pages() { return string.Join(",", new[] { 1, 2, 3 }.Where(i => Visible("Page" + i)).Select(i => "Page" + i).ToArray()); }

	[Fact]
	public void J19_ThePhotoViewerPagesThroughTheUnlockedPhotosAndOpensANewOneAtItsPage()
	{
		Host.Reset();
		PlayerPrefs.SetString(Key("States"), ((int)States_t.BOTH_WIN).ToString());
		new ChapterScene
		{
			Levels = { { "Hall", null } },
			Core = () =>
			{
				CameraHints v = Viewer();
				v.CameraAction.MoveObjects = new[] { ChapterScene.Add<Mover>("Lens", null) };
				v.CameraAction.MoveObjects[0].position = new Vector3(0, 40, 0);
				Button("PhotoButton", 400, 300, v, "startCamera");
				Button("CameraButton", 300, 300, v, "moveCamera");
				Button("NextPage", 400, -300, v, "nextImage");
				Button("PrevPage", -400, -300, v, "prevImage");
				HotSpot photo = Button("Photo", 0, 0, v, "showCurrentPage");
				photo.ActionsOnClick.AddState.State = States_t.RIGHT_WIN;
			},
		}.Load();
		Assert.True(ChapterScene.Data.HasState(States_t.LEFT_WIN));

		var seen = new System.Collections.Generic.List<string>();
		foreach (string b in new[] { "PhotoButton", "NextPage", "NextPage", "PrevPage", "PrevPage", "Photo", "NextPage", "NextPage" }) { Tap(b); seen.Add(Pages()); }
		Assert.Equal(new[] { "Page1", "Page3", "Page1", "Page3", "Page1", "Page2", "Page3", "Page1" }, seen);
		Assert.True(Visible("Journal"));
		Tap("CameraButton");
		Assert.Equal(new Vector3(0, 40, 0), GameObject.Find("Lens").transform.localPosition);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void J19_AGermanPlayerSeesTheGermanPhotosAndInHardModeTheViewerHasNoPhotoAndTheCameraStaysPut()
	{
		string root = Resources.Root;
		Resources.Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "issue9-" + Guid.NewGuid());
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Resources.Root, "textures/de"));
		System.IO.File.WriteAllText(System.IO.Path.Combine(Resources.Root, "textures/de/photo2.png"), "");
		try
		{
			foreach (bool hard in new[] { false, true })
			{
				Host.Reset();
				var photos = new Texture[] { new Texture2D("photo1"), new Texture2D("photo2"), new Texture2D("photo3") };
				if (hard) PlayerPrefs.SetInt("GamePlayMode", 2);
				else Application.systemLanguage = SystemLanguage.German;
				new ChapterScene
				{
					Levels = { { "Hall", null } },
					Core = () =>
					{
						CameraHints v = Viewer();
						for (int i = 0; i < 3; i++) v.CameraImages[i].renderer.material.mainTexture = photos[i];
						v.CameraAction.MoveObjects = new[] { ChapterScene.Add<Mover>("Lens", null) };
						v.CameraAction.MoveObjects[0].position = new Vector3(0, 40, 0);
						Button("PhotoButton", 400, 300, v, "startCamera");
						Button("CameraButton", 300, 300, v, "moveCamera");
					},
				}.Load();
				Tap("PhotoButton");
				Tap("CameraButton");
				Assert.Equal(hard ? "" : "Page1", Pages());
				Assert.Equal(!hard, Visible("Journal") && ChapterScene.Data.HasState(States_t.LEFT_WIN));
				Assert.Equal(hard ? 0 : 40, GameObject.Find("Lens").transform.localPosition.y);
				if (!hard) photos[1] = (Texture)Resources.Load("textures/de/photo2");
				Assert.Equal(photos, new[] { 1, 2, 3 }.Select(i => GameObject.Find("Page" + i).renderer.material.mainTexture));
			}
		}
		finally
		{
			System.IO.Directory.Delete(Resources.Root, true);
			Resources.Root = root;
		}
	}
}
