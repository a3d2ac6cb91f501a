/*
 * Checks adventure hints, tutorial nudges, the photo hint viewer and the game camera in a chapter
 * scene built with ChapterScene. Hint tests place HotSpot targets carrying Hint components under a
 * level whose LevelHints sets the order. They wire a HintButton to the scene controller's ShowHint
 * and read the answer from the HUD text and the position of the "Sparkle(Clone)" particle. Camera
 * tests feed pointer events to UIManager through Drag and Pinch, one engine frame per step, on a
 * screen size set by OnScreen. Screen size and device generation are globals, so the tests restore
 * them in finally blocks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Adventure hints and glints, the photo hint viewer, camera pan, zoom and screen fitting in a chapter scene.
public class HintAndCameraTests
{
	/// <summary>
	/// Each item row holds the name, the item number, a description, three empty fields and the
	/// hint text the HUD shows. Item 1000, for example, answers "Look in the case.".
	/// </summary>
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
	/// <summary>
	/// Builds a precondition that holds on one chapter state, used in ActiveWhen lists.
	/// </summary>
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
		// The number cast here matches the item numbers in the strings CSV.
		h.scene_item = (Scene_Items_t)item;
		return h.gameObject.AddComponent<Hint>();
	}
	static LevelHints Hints(Transform level, params int[] order)
	{
		LevelHints lh = level.gameObject.AddComponent<LevelHints>();
		// HintItemOrder is the order in which items are offered for hints. The particle template
		// is cloned as "Sparkle(Clone)".
		lh.HintItemOrder = order.Select(i => (Scene_Items_t)i).ToArray();
		lh.particle = Host.Add<ParticleEmitter>("Sparkle", level).gameObject;
		return lh;
	}
	// Where the hint particle is now (null when none is shown); ShowParticleHelper puts it at its target.
	static Vector3? Sparkle()
	{
		GameObject p = GameObject.Find("Sparkle(Clone)");
		return p == null ? (Vector3?)null : p.transform.position;
	}
	static void Clear() { HeadsUpText.instance.GetComponentInChildren<SpriteText>().Text = ""; }

	[Fact]
	public void TheHintButtonPointsAtTheFirstActiveHintThenAtTheNextOnceItIsSolvedAndAGlintComesEveryMinute()
	{
		Host.Reset();
		new ChapterScene
		{
			Csv = Strings,
			Levels = { { "Hall", hall =>
			{
				Hints(hall, 1000, 1001);
				Hint passport = Target("Case", hall, 0, 1000);
				// Tapping the case adds LEFT_WIN. That ends the passport hint (NotANY) and
				// activates the chest hint (RequiredALL), so the button moves on to the chest.
				passport.GetComponent<HotSpot>().ActionsOnClick.AddState.State = States_t.LEFT_WIN;
				passport.ActiveWhen.NotANY = new[] { Needs(States_t.LEFT_WIN) };
				Target("Chest", hall, 200, 1001).ActiveWhen.RequiredALL = new[] { Needs(States_t.LEFT_WIN) };
			} } },
			Core = () => Button("HintButton", 400, 300, ChapterScene.Controller, "ShowHint"),
		}.Load();

		Tap("HintButton");
		Assert.Equal("Look in the case.", Hud());
		Assert.Equal(new Vector3(0, 0, 0), Sparkle());
		Tap("Case");
		Tap("HintButton");
		Assert.Equal("The chest opens now.", Hud());
		Assert.Equal(new Vector3(200, 0, 0), Sparkle());
		Assert.True(GameObject.Find("Sparkle(Clone)").particleEmitter.emit);
		// The particle is gone within 4.5 s.
		Engine.Seconds(4.5f);
		Assert.Null(Sparkle());

		// The HUD is cleared so the later check can show that the glint sets no text.
		Clear();
		// This runs to 59 s of total time, with no glint yet. By 60.2 s the chest, the only active
		// hint, glints.
		Engine.Seconds(59f - Time.time);
		Assert.Null(Sparkle());
		Engine.Seconds(1.2f);
		Assert.Equal(new Vector3(200, 0, 0), Sparkle());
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
	public void AHintIsActiveWhileItsMoverShowHidesAndNeverShownRulesHoldOtherwiseTheDefaultHintIsGiven()
	{
		Host.Reset();
		new ChapterScene
		{
			Csv = Strings,
			Levels = { { "Hall", hall =>
			{
				LevelHints lh = Hints(hall, 1000);
				Hint h = Target("Case", hall, 0, 1000);
				// bIsMoved makes the hint active only once the lid has moved. The first answer is
				// therefore the lamp default, and the second, after Move, is the case.
				h.WhenMoved = ChapterScene.Add<Mover>("Lid", hall);
				h.bIsMoved = true;
				h.ShownOnce = ChapterScene.Showable("Note", hall, false);
				// As the answers show, showing Box while Rug shows disables the case, and hiding
				// Rug enables it again. So the hint is disabled only while every listed object
				// shows, and any one of Cat or Dog showing disables it too.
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
		// Once the Note has shown, the case hint stays off even after the Note hides again.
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
				// The close-up hints only the passport. While the close-up is hidden, the hall
				// skips that item and offers the chest.
				closeUp.gameObject.AddComponent<FocusHints>().HintItemOrder = new[] { Scene_Items_t.PASSPORT };
				Target("Case", closeUp.transform, 0, 1000);
				Target("Chest", hall, 200, 1001);
			} } },
			Core = () => Button("HintButton", 400, 300, ChapterScene.Controller, "ShowHint"),
		};
	}

	[Fact]
	public void ACloseUpHintsItsOwnItemsWhichTheHallSkipsAndHardModeHintsNothing()
	{
		Host.Reset();
		CloseUpHall().Load();
		Assert.Equal("The chest opens now.", AskForHint());
		Assert.Equal(new Vector3(200, 0, 0), Sparkle());
		Engine.Seconds(4.5f);
		Show("CloseUp", true);
		Assert.Equal("Look in the case.", AskForHint());
		Assert.Equal(new Vector3(0, 0, 0), Sparkle());
		// A second tap and 6 s leave no particle, and no glint comes by 61 s while the close-up
		// shows.
		Tap("HintButton");
		Engine.Seconds(6f);
		Assert.Null(Sparkle());
		Engine.Seconds(61f - Time.time);
		Assert.Null(Sparkle());

		Host.Reset();
		// Hard mode gives no hint text and no glint.
		PlayerPrefs.SetInt("GamePlayMode", (int)PlayMode.HardMode);
		CloseUpHall().Load();
		Assert.Equal("", AskForHint());
		Engine.Seconds(61f - Time.time);
		Assert.Null(Sparkle());
		Assert.Empty(Engine.Errors);
	}

	static bool Visible(string name) { return GameObject.Find(name).GetComponent<ShowHide>().Visible; }

	[Fact]
	public void TheTutorialNudgesTwentySecondsAfterTheFirstHintClosesAndAgainAfterEightTapsOnTheHiddenObjectScene()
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
				// A high MissedTap keeps the background taps from triggering the spam block during
				// the tutorial.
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
		// The timer does not run while the first hint is open. The second hint appears 20 s after
		// the first closes, adding RIGHT_WIN.
		Engine.Seconds(30f);
		Assert.False(Visible("SecondHint"));
		Show("FirstHint", false);
		Engine.Seconds(19.5f);
		Assert.False(Visible("SecondHint"));
		Engine.Seconds(0.6f);
		Assert.True(Visible("SecondHint") && ChapterScene.Data.HasState(States_t.RIGHT_WIN));

		// Nine taps while the second hint is open do not bring up the stuck hint, and neither does
		// closing it. One more tap after it is shown again, followed by closing it, does.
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
		// The second hint does not come back by itself afterwards.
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
	public void ThePhotoViewerPagesThroughTheUnlockedPhotosAndOpensANewOneAtItsPage()
	{
		Host.Reset();
		// The saved states hold BOTH_WIN and StartingStates add LEFT_WIN, so pages 1 and 3 are
		// unlocked and page 2 is not.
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
				// The photo adds RIGHT_WIN, unlocking page 2, and opens the viewer at that page.
				photo.ActionsOnClick.AddState.State = States_t.RIGHT_WIN;
			},
		}.Load();
		Assert.True(ChapterScene.Data.HasState(States_t.LEFT_WIN));

		var seen = new System.Collections.Generic.List<string>();
		foreach (string b in new[] { "PhotoButton", "NextPage", "NextPage", "PrevPage", "PrevPage", "Photo", "NextPage", "NextPage" }) { Tap(b); seen.Add(Pages()); }
		// Paging wraps from page 3 to page 1 and back, skipping locked pages. The sequence is 1,
		// 3, 1, 3, 1, then 2 from the photo, then 3 and 1.
		Assert.Equal(new[] { "Page1", "Page3", "Page1", "Page3", "Page1", "Page2", "Page3", "Page1" }, seen);
		Assert.True(Visible("Journal"));
		Tap("CameraButton");
		Assert.Equal(new Vector3(0, 40, 0), GameObject.Find("Lens").transform.localPosition);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AGermanPlayerSeesTheGermanPhotosAndInHardModeTheViewerHasNoPhotoAndTheCameraStaysPut()
	{
		string root = Resources.Root;
		// A temporary resource root holds only a German photo2, so only page 2's texture is
		// expected to change for a German player.
		Resources.Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "photos-" + Guid.NewGuid());
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Resources.Root, "textures/de"));
		System.IO.File.WriteAllText(System.IO.Path.Combine(Resources.Root, "textures/de/photo2.png"), "");
		try
		{
			foreach (bool hard in new[] { false, true })
			{
				Host.Reset();
				var photos = new Texture[] { new Texture2D("photo1"), new Texture2D("photo2"), new Texture2D("photo3") };
				if (hard) PlayerPrefs.SetInt("GamePlayMode", (int)PlayMode.HardMode);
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
				// Outside hard mode, page 2 now shows the German texture. Pages 1 and 3 keep the
				// textures set above, as does every page in hard mode.
				if (!hard) photos[1] = (Texture)Resources.Load("textures/de/photo2");
				Assert.Equal(photos, new[] { 1, 2, 3 }.Select(i => GameObject.Find("Page" + i).renderer.material.mainTexture));
			}
		}
		finally
		{
			// The temporary folder is deleted and the root restored even when an assertion fails.
			System.IO.Directory.Delete(Resources.Root, true);
			Resources.Root = root;
		}
	}

	static Camera Main { get { return ChapterScene.Controller.GameCamera; } }
	/// <summary>
	/// Sends pointer down, one frame per move to each (x, y) pair in xy, then up at the last pair.
	/// xy must hold at least one pair.
	/// </summary>
	static void Drag(int id, float x0, float y0, params float[] xy)
	{
		UIManager.instance.PointerDown(new Vector3(x0, y0, 0), id);
		Engine.Frame();
		for (int i = 0; i < xy.Length; i += 2) { UIManager.instance.PointerMove(new Vector3(xy[i], xy[i + 1], 0), id); Engine.Frame(); }
		UIManager.instance.PointerUp(new Vector3(xy[xy.Length - 2], xy[xy.Length - 1], 0), id);
		Engine.Frame();
	}
	// Two fingers 200 pixels apart at the centre of an 800 x 480 screen; the second moves to each x in turn.
	static void Pinch(params float[] xs)
	{
		UIManager.instance.PointerDown(new Vector3(300, 240, 0), 0);
		UIManager.instance.PointerDown(new Vector3(500, 240, 0), 1);
		Engine.Frame();
		// Only finger 1 moves, so the spread starts at 200 px and becomes x - 300.
		foreach (float x in xs) { UIManager.instance.PointerMove(new Vector3(x, 240, 0), 1); Engine.Frame(); }
		UIManager.instance.PointerUp(new Vector3(300, 240, 0), 0);
		UIManager.instance.PointerUp(new Vector3(xs.Last(), 240, 0), 1);
		Engine.Frame();
	}
	static void OnScreen(int width, int height, Action test)
	{
		// Screen size is global, so the finally block puts it back for later tests.
		int w = Screen.width, h = Screen.height;
		Screen.width = width;
		Screen.height = height;
		try { test(); }
		finally { Screen.width = w; Screen.height = h; }
	}

	[Fact]
	public void APinchZoomsInADragPansTheCameraUpToTheEdgeAndADisabledCameraDoesNotMove()
	{
		Host.Reset();
		OnScreen(800, 480, () =>
		{
			new ChapterScene
			{
				Levels = { { "Hall", null } },
				Core = () =>
				{
					ChapterScene.Spot<HotSpot>("Lock", null, -300, 200).ActionsOnClick.ZoomControl = ZoomState.Disable;
					ChapterScene.Spot<HotSpot>("Unlock", null, 300, 200).ActionsOnClick.ZoomControl = ZoomState.Enable;
					ChapterScene.Spot<HotSpot>("Home", null, 0, 100).ActionsOnClick.ZoomControl = ZoomState.Reset;
				},
			}.Load();
			// On 800 × 480, the game camera starts at size 255 and the UI camera at 355. The
			// zoom-out limit equals the start size.
			Assert.Equal(new[] { 255f, 355f, 255f }, new[] { Main.orthographicSize, ChapterScene.Controller.UICamera.orthographicSize, Main.GetComponent<CameraControls>().CamMaxOrtho });

			Pinch(520);
			// A spread of 220 over 200 is 1.1, so the size divides by 1.1, to about 231.8.
			Assert.Equal(255f / 1.1f, Main.orthographicSize, 3);
			Pinch(600);
			// A spread of 300 is 1.5 and would give about 154.5, but the size stops at 200.
			Assert.Equal(200f, Main.orthographicSize);
			Vector3 zoomed = Main.transform.position;
			Drag(0, 400, 240, 430, 240);
			// At size 200 a pixel is 400/480 world units, so a 30 px drag moves the camera 25
			// units, against the drag.
			Assert.Equal(zoomed.x - 25, Main.transform.position.x, 3);
			Drag(0, 400, 240, 700, 240, 780, 100);
			// The pan limits are ±(255 - 200) = ±55 on y. On x they are 55 × 800/480 ≈ 91.7 to the
			// right, but only 0.8 of that, ≈ 73.3, to the left.
			Assert.Equal(new Vector3(-(255 - 200) * 800 / 480f * 0.8f, 55, -10), Main.transform.position);
			Drag(0, 700, 100, 100, 400);
			Assert.Equal(new Vector3((255 - 200) * 800 / 480f, -55, -10), Main.transform.position);
			// Home resets both position and size.
			Tap("Home");
			Assert.Equal(new Vector3(0, 0, -10), Main.transform.position);
			Assert.Equal(255f, Main.orthographicSize);

			Pinch(600);
			// Disabling resets the view, saves camera_disabled as 1, and ignores pinches and drags
			// until the camera is enabled again.
			Tap("Lock");
			Assert.Equal(new Vector3(0, 0, -10), Main.transform.position);
			Assert.Equal(255f, Main.orthographicSize);
			Assert.Equal(1, PlayerPrefs.GetInt(Key("camera_disabled")));
			Pinch(600);
			Drag(0, 400, 240, 700, 240);
			Assert.Equal(new Vector3(0, 0, -10), Main.transform.position);
			Assert.Equal(255f, Main.orthographicSize);

			Tap("Unlock");
			Assert.Equal(0, PlayerPrefs.GetInt(Key("camera_disabled")));
			Pinch(600);
			Assert.Equal(200f, Main.orthographicSize);
			Pinch(700, 650);                                       // past the limit and back: measured from the size taken
			// At 700 the 400 px spread would give 100, so the size stops at 200. That becomes the
			// new base, so at 350 px the size is 200 × 400/350 ≈ 228.6.
			Assert.Equal(200f * 400 / 350, Main.orthographicSize, 3);
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void AnItemDraggedOutOfTheInventoryLeavesTheZoomedViewAndOneFingerPansAgainAfterwards()
	{
		Host.Reset();
		OnScreen(800, 480, () =>
		{
			new ChapterScene
			{
				Items = new[] { Inventory_Items_t.SCISSORS },
				Levels = { { "Hall", null } },
			}.Load();
			InventoryController.instance.AddToInventory(Inventory_Items_t.SCISSORS, 1);
			Engine.Seconds(2);
			Pinch(600);
			Vector3 zoomed = Main.transform.position, slot = UIManager.instance.ScreenPointOf(GameObject.Find("Inventory/InvSlot1"));
			// A drag starting on an inventory slot moves the item, not the camera, and leaves zoom
			// on.
			Drag(0, slot.x, slot.y, slot.x + 50, slot.y + 100, slot.x + 100, slot.y + 200);
			Assert.Equal(zoomed, Main.transform.position);
			Assert.Equal(200f, Main.orthographicSize);
			Assert.Equal(0, PlayerPrefs.GetInt(Key("camera_disabled")));
			// A one-finger drag pans again afterwards: 30 px is still 25 units at size 200.
			Drag(0, 400, 240, 430, 240);
			Assert.Equal(200f, Main.orthographicSize);
			Assert.Equal(zoomed.x - 25, Main.transform.position.x, 3);
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void TheChapterTheTitleAndOtherScenesFitTheirCamerasToTheDeviceAndScreenShape()
	{
		// Each case lists, per screen: the game, UI and max sizes, the UI and game camera y, the
		// title camera size, and the other scene's camera sizes.
		var cases = new[]
		{
			new { w = 800, h = 480, ipad = false, game = 255f, ui = 355f, max = 255f, uiY = 0f, gameY = 0f, title = 164f, other = 384f },
			new { w = 888, h = 480, ipad = false, game = 247f, ui = 326f, max = 247f, uiY = 60f, gameY = 0f, title = 150f, other = 384f },
			new { w = 1280, h = 800, ipad = false, game = 384f, ui = 384f, max = 341.5f, uiY = 0f, gameY = 0f, title = 168f, other = 384f },
			new { w = 480, h = 320, ipad = false, game = 384f, ui = 384f, max = 341.5f, uiY = 0f, gameY = 0f, title = 162f, other = 384f },
			new { w = 1024, h = 768, ipad = true, game = 380f, ui = 380f, max = 380f, uiY = 0f, gameY = 1f, title = 384f, other = 380f },
		};
		try
		{
			foreach (var c in cases)
			{
				// In the iPad case the chapter uses iPadOrthoSize 380 for all three sizes, while
				// the title scene gets 384.
				iPhoneSettings.generation = c.ipad ? iPhoneGeneration.iPad2Gen : iPhoneGeneration.Unknown;
				OnScreen(c.w, c.h, () =>
				{
					Host.Reset();
					new ChapterScene { Levels = { { "Hall", null } }, Core = () => ChapterScene.Controller.iPadOrthoSize = 380 }.Load();
					Camera ui = ChapterScene.Controller.UICamera;
					Assert.Equal(new[] { c.game, c.ui, c.max, c.uiY, c.gameY },
						new[] { Main.orthographicSize, ui.orthographicSize, Main.GetComponent<CameraControls>().CamMaxOrtho, ui.transform.position.y, Main.transform.position.y });

					Host.Reset();
					PlayerPrefs.SetInt("AmazonFirstRun", 1);
					SetPlatform other = null;
					Engine.Build(() =>
					{
						Host.Add<Camera>("Main Camera").tag = "MainCamera";
						Host.Add<GameSave>("GameSave");
						TitleManager title = Host.Add<TitleManager>("TitleManager");
						title.ContinueButton = ChapterScene.Showable("Continue", null, false);
						title.UpsellScreen = ChapterScene.Showable("Upsell", null, false);
						// A scene with SetPlatform sizes both of its cameras: 384 on phones, and
						// iPadOrthoSize on iPad.
						other = Host.Add<SetPlatform>("CutScene");
						other.GameCamera = Host.Add<Camera>("CutSceneCamera");
						other.UICamera = Host.Add<Camera>("CutSceneUI");
						other.iPadOrthoSize = 380;
					});
					Engine.Frame();
					Assert.Equal(new[] { c.title, c.other, c.other }, new[] { Camera.main.orthographicSize, other.GameCamera.orthographicSize, other.UICamera.orthographicSize });
					Assert.Empty(Engine.Errors);
				});
			}
		}
		finally { iPhoneSettings.generation = iPhoneGeneration.Unknown; }
	}
}
