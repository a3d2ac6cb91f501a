/*
 * Drives a real chapter scene built by ChapterScene and checks what the game does with it. Each
 * test starts with Host.Reset(), seeds PlayerPrefs save keys where it needs them, describes levels
 * through callbacks and calls Load(). It then taps, drags or advances simulated time, and asserts
 * on scene objects, saved keys and recorded calls such as Engine.LevelRequests and Engine.Errors.
 * Saved keys must be written before Load, because the scene reads them while it comes up.
 * Engine.Reset() followed by another Load models a later launch that keeps PlayerPrefs, which is
 * how the continue and per-profile tests see earlier saves.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Levels, clicks on scene objects, story states, save and continue in a chapter scene.
public class ChapterTests
{
	// A chapter save key of the default player in normal mode.
	static string Key(string suffix) { return "_DefaultChapter_011" + suffix; }
	/// <summary>
	/// Writes states in the form the test at 623 reads back: each state's integer value, joined by
	/// commas, under the States key. No states gives an empty string, which the selector table uses
	/// for its "nothing held" row.
	/// </summary>
	static void SaveStates(params States_t[] states) { PlayerPrefs.SetString(Key("States"), string.Join(",", states.Select(s => ((int)s).ToString()).ToArray())); }

	// Arrows in the chapter scene that call the SceneController ("Previous", "Next").
	static void Arrows()
	{
		// Previous is placed at x -480 and Next at x 480. Both are chapter-scene objects with no
		// level parent, so they keep working after the level root is swapped out.
		foreach (string dir in new[] { "Previous", "Next" })
		{
			HotSpot b = ChapterScene.Spot<HotSpot>(dir, null, dir == "Next" ? 480 : -480, 0);
			b.ActionsOnClick.reflectTo = ChapterScene.Controller;
			// The method name is the direction plus "Level", so the arrows call PreviousLevel and
			// NextLevel on the SceneController.
			b.ActionsOnClick.methodName = dir + "Level";
		}
	}

	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	/// <summary>
	/// The 1.2 simulated seconds let the fader run out and back in before the next tap or assert.
	/// Test 312 shows that a tap landing at 0.6 seconds still finds the fader running.
	/// </summary>
	static void TapAndFade(string name) { Tap(name); Engine.Seconds(1.2f); }

	// A hidden-object scene's door (HO_LevelSelector): level 2 once LEFT_WIN is held, level 1 after RIGHT_WIN and BOTH_WIN.
	static void Selector(Transform hall)
	{
		// The door is a HotSpot whose 60 x 60 collider sits at 100, 100. Test 343 reads "closed"
		// as a zero collider size and "open" as the particle system moved onto the door.
		HO_LevelSelector sel = ChapterScene.Spot<HotSpot>("AtticDoor", hall, 100, 100).gameObject.AddComponent<HO_LevelSelector>();
		sel.FirstLevel = 2;
		sel.FirstLevelNeeds = States_t.LEFT_WIN;
		// The rows at 346 fix the outcomes. With no states held, the door is closed and targets 2.
		// With LEFT_WIN and RIGHT_WIN it is closed and targets 2. With RIGHT_WIN and BOTH_WIN it
		// is open and targets 1. Adding HOClosedState to that last set closes it again.
		sel.FirstLevelState = States_t.RIGHT_WIN;
		sel.SecondLevel = 1;
		sel.SecondLevelState = States_t.BOTH_WIN;
		sel.HOClosedState = States_t.ROWONE_CORRECT;
	}
	static void Particles()
	{
		// 0, 900 is the resting position that an open selector moves away from. Test 343 reads y
		// 900 as closed and y 100 as open.
		new GameObject("HOParticleSystem").transform.position = new Vector3(0, 900, 0);
		Host.Add<ParticleEmitter>("HOParticle");
	}

	[Fact]
	public void EnteringAChapterOpensTheSavedLevelAndArrowsMapButtonsAndSelectorsSwapLevelRoots()
	{
		Host.Reset();
		// LEVEL is an index into the registered Levels list (Hall 0, Cellar 1, Attic 2), so this
		// save opens the Cellar.
		PlayerPrefs.SetInt(Key("LEVEL"), 1);
		PlayerPrefs.SetInt(Key("Hall_Remaining"), 5);
		SaveStates(States_t.LEFT_WIN);
		AudioClip drips = new AudioClip("drips");
		var chapter = new ChapterScene
		{
			Levels =
			{
				{ "Hall", Selector },
				{ "Cellar", cellar =>
					{
						cellar.GetComponent<Level>().AmbientAudio = drips;
						HO_MapButton map = ChapterScene.Spot<HO_MapButton>("MapToHall", cellar, 200, 0);
						map.ActionsOnClick.GoToLevel = 0;
						map.MapItemsLeft = Host.Add<SpriteText>("Count", map.transform);
					} },
				{ "Attic", null },
			},
			Core = () => { Arrows(); Particles(); },
		};

		Assert.Equal("Cellar", chapter.Load().name);
		// A load requests the chapter, then the inventory level, then only the saved level. The
		// other levels are requested only when the player moves to them.
		Assert.Equal(new[] { "Chapter_01", "Inventory", "Cellar" }, Engine.LevelRequests);
		// The key is Name + "PlayedOnce", as BuildChapter sets it; the first entry into the
		// chapter stores 1 there.
		Assert.Equal(1, PlayerPrefs.GetInt("Chapter_01PlayedOnce"));
		Assert.True(ChapterScene.Controller.envAudioSource.isPlaying && ChapterScene.Controller.envAudioSource.clip == drips);
		// The map button's count shows the saved Hall_Remaining value, 5.
		Assert.Equal("5", GameObject.Find("MapToHall/Count").GetComponent<SpriteText>().Text);

		TapAndFade("Previous");
		Assert.NotNull(GameObject.Find("/Hall"));
		Assert.Null(GameObject.Find("/Cellar"));
		Assert.Equal(0, PlayerPrefs.GetInt(Key("LEVEL")));
		TapAndFade("Next");
		Assert.Null(GameObject.Find("/Hall"));
		Assert.Equal(1, PlayerPrefs.GetInt(Key("LEVEL")));
		TapAndFade("MapToHall");
		// Coming back to the Hall with LEFT_WIN saved, the open door draws HOParticleSystem onto
		// its own position, 100, 100.
		Assert.Equal(new Vector3(100, 100, 0), GameObject.Find("HOParticleSystem").transform.position);
		TapAndFade("AtticDoor");
		Assert.NotNull(GameObject.Find("/Attic"));
		// Entering the Attic puts the particle system back at the 0, 900 that Particles gave it.
		Assert.Equal(new Vector3(0, 900, 0), GameObject.Find("HOParticleSystem").transform.position);
		Assert.Equal(2, PlayerPrefs.GetInt(Key("LEVEL")));
		// Traced past the first two requests: the initial Cellar, then Hall (Previous), Cellar
		// (Next), Hall (the map button, GoToLevel 0) and Attic (the door, FirstLevel 2).
		Assert.Equal(new[] { "Cellar", "Hall", "Cellar", "Hall", "Attic" }, Engine.LevelRequests.Skip(2));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ArrowsStopAtTheEndsAndIgnoreATapWhileTheFaderRuns()
	{
		Host.Reset();
		var chapter = new ChapterScene
		{
			Levels = { { "Hall", null }, { "Cellar", null }, { "Attic", null } },
			Core = () => { Arrows(); ChapterScene.Spot<HotSpot>("Here", null, 0, 300).ActionsOnClick.GoToLevel = 0; },
		};
		chapter.Load();
		// Hall is level 0, so Previous adds no request. "Here" asks for level 0 while already on
		// it and adds none either, as the list at 328 shows.
		TapAndFade("Previous");
		TapAndFade("Here");
		// Without TapAndFade the fader is still running at 0.6 seconds. The Cellar already stands,
		// but the Next at 327 is dropped: no Attic request follows.
		Tap("Next");
		Engine.Seconds(0.6f);
		Assert.NotNull(GameObject.Find("/Cellar"));
		TapAndFade("Next");
		Assert.Equal(new[] { "Chapter_01", "Inventory", "Hall", "Cellar" }, Engine.LevelRequests);
		TapAndFade("Next");
		TapAndFade("Next");
		// The third Next, at the Attic, the last level, adds no request. LEVEL stays at 2.
		Assert.Equal(new[] { "Hall", "Cellar", "Attic" }, Engine.LevelRequests.Skip(2));
		Assert.Equal(2, PlayerPrefs.GetInt(Key("LEVEL")));

		// Two players (a later launch): the arrows keep working after the first move.
		Engine.Reset();
		// += keeps Arrows and appends the multiplayer flag, so the second launch builds the same
		// objects plus Multiplayer = true.
		chapter.Core += () => GameObject.Find("_SceneController").GetComponent<SceneController>().Multiplayer = true;
		chapter.Load();
		TapAndFade("Next");
		TapAndFade("Next");
		// The multiplayer launch loads MPInv instead of Inventory. It opens at Hall even though
		// the first run saved LEVEL 2 under Key().
		Assert.Equal(new[] { "Chapter_01", "MPInv", "Hall", "Cellar", "Attic" }, Engine.LevelRequests);
	}

	[Fact]
	public void TheLevelSelectorOpensTheSceneTheStoryStatesCallFor()
	{
		var cases = new[]
		{
			new { held = new States_t[0], open = false, to = 2 },
			new { held = new[] { States_t.LEFT_WIN, States_t.RIGHT_WIN }, open = false, to = 2 },
			new { held = new[] { States_t.RIGHT_WIN, States_t.BOTH_WIN }, open = true, to = 1 },
			new { held = new[] { States_t.RIGHT_WIN, States_t.BOTH_WIN, States_t.ROWONE_CORRECT }, open = false, to = 2 },
		};
		foreach (var c in cases)
		{
			Host.Reset();
			SaveStates(c.held);
			new ChapterScene { Levels = { { "Hall", Selector } }, Core = Particles }.Load();
			// The door's collider and the particle position are checked after one more frame than
			// Load waits for.
			Engine.Frame();
			HotSpot door = GameObject.Find("AtticDoor").GetComponent<HotSpot>();
			Assert.Equal(c.open, door.GetComponent<BoxCollider>().size != Vector3.zero);
			Assert.Equal(c.open ? 100 : 900, GameObject.Find("HOParticleSystem").transform.position.y);
			Assert.Equal(c.to, door.ActionsOnClick.GoToLevel);
		}
	}

	static Precondition Needs(States_t state, StringAction_t say)
	{
		// Engine.Serialized supplies an object whose nested State and Inventory parts are written
		// right away, as here and at 528.
		Precondition p = Engine.Serialized<Precondition>();
		p.State.State = state;
		p.State.StringAction = say;
		return p;
	}
	static bool Has(States_t s) { return ChapterScene.Data.HasState(s); }
	/// <summary>
	/// Reads the SpriteText child that BuildChapter puts under HeadsUpText, where tap strings
	/// appear.
	/// </summary>
	static string Hud() { return HeadsUpText.instance.GetComponentInChildren<SpriteText>().Text; }
	/// <summary>
	/// With the header's column order, the passport (1000) has look "A worn passport." and look1
	/// "It is in the case.". The chest (1001) has look "The chest opens." and look1 "The chest is
	/// locked.".
	/// </summary>
	const string Strings = ChapterScene.CsvHeader + "\nnegative,That does nothing.\npassport,1000,A worn passport.,It is in the case.\nchest,1001,The chest opens.,The chest is locked.";

	[Fact]
	public void ATapShowsTheLookStringAndRunsTheActionsAndAFailedConditionOnlyItsString()
	{
		Host.Reset();
		SaveStates(States_t.RIGHT_WIN);
		AudioClip click = new AudioClip("click");
		new ChapterScene
		{
			Csv = Strings,
			Levels = { { "Hall", hall =>
			{
				ShowHide drawer = ChapterScene.Showable("Drawer", hall, false, -200, 0);
				// The one-second GroupFader delays the drawer's show action: ROWTWO_CORRECT is
				// absent right after the tap (453) and present after 1.1 seconds (465).
				drawer.gameObject.AddComponent<GroupFader>().Duration = 1f;
				drawer.ActionsOnShow.AddState.State = States_t.ROWTWO_CORRECT;
				ShowHide coin = ChapterScene.Showable("Coin", hall, false, -300, 0);
				ListOfMultiStateToggles dials = ChapterScene.Add<ListOfMultiStateToggles>("Dials", hall);
				dials.Toggles = new[] { ChapterScene.Add<MultiStateToggle>("Dial", dials.transform) };
				dials.Toggles[0].theImageList = new[] { new GameObject("Dial0"), new GameObject("Dial1") };
				ShowParticle spark = ChapterScene.Add<ShowParticle>("Spark", hall);
				spark.particle = Host.Add<ParticleEmitter>("SparkPrefab").gameObject;
				PackedSprite bird = ChapterScene.Add<PackedSprite>("Bird", hall);
				bird.textureAnimations = new[] { new TextureAnim { frameCount = 15 } };

				HotSpot box = ChapterScene.Spot<HotSpot>("Case", hall, 0, 0);
				box.scene_item = Scene_Items_t.PASSPORT;
				box.TextBox = ChapterScene.Box("Box", hall);
				box.gameObject.AddComponent<Animation>();
				ActionOnHelper a = box.ActionsOnClick;
				a.AddState.State = States_t.LEFT_WIN;
				a.RemoveState.State = States_t.RIGHT_WIN;
				// The Lamp's QuickStateAdd, reached by reflection, is what adds BOTH_WIN. Nothing
				// else in the case's actions adds that state.
				a.reflectTo = ChapterScene.Add<MiniStateAdder>("Lamp", hall);
				((MiniStateAdder)a.reflectTo).StateToAdd = States_t.BOTH_WIN;
				a.methodName = "QuickStateAdd";
				a.ShowObjects = new[] { drawer };
				a.HideObjects = new[] { ChapterScene.Showable("Curtain", hall, true, 200, 0) };
				a.HideObjects[0].ActionsOnShow.AddState.State = States_t.ROWTHREE_CORRECT;
				a.MoveObjects = new[] { ChapterScene.Add<Mover>("Lid", hall) };
				a.MoveObjects[0].position = new Vector3(0, 50, 0);
				// Toggle with UseCurrentPosAsStartPos keeps the lid's start at 0, 0, so the second
				// Move at 480 returns it there.
				a.MoveObjects[0].Toggle = a.MoveObjects[0].UseCurrentPosAsStartPos = true;
				a.RotateObjects = new[] { ChapterScene.Add<Rotator>("Wheel", hall) };
				a.RotateObjects[0].NumSteps = 4;
				// Final 80 over 4 steps gives 20 degrees per step. One click turns the wheel one
				// step, to the z of 20 asserted at 456.
				a.RotateObjects[0].Final = new Vector3(0, 0, 80);
				Rotator clock = ChapterScene.Add<Rotator>("Clock", hall);
				clock.transform.localEulerAngles = new Vector3(0, 0, 30);
				clock.NumSteps = 4;
				// From a start of 30, a Final of 390 over 4 steps makes each step a quarter turn
				// of 90. For example, step 2 ends at (30 + 180) % 360 = 210, as 485 computes.
				clock.Final = new Vector3(0, 0, 390);
				a.playSound = click;
				a.Toggle = dials;
				a.TogleIndex = 1;
				a.showParticles = new[] { spark };
				a.PlayAnimation = 0;
				a.AdditionalSprites = new[] { bird };
				a.PlayAnimatedSequence = 0;
				a.TheHotSpot = new[] { box.gameObject.AddComponent<HotSpotIsDone>() };
				a.OFAchievementID = 7;
				a.ZoomControl = ZoomState.Disable;

				HotSpot chest = ChapterScene.Spot<HotSpot>("Chest", hall, 100, 100);
				chest.scene_item = (Scene_Items_t)1001;
				// A failed condition shows its own string: the chest's look1, "The chest is
				// locked.". The chest's actions do not run.
				chest.EnabledWhen.RequiredALL = new[] { Needs(States_t.LEFT_WIN, StringAction_t.look1) };
				chest.ActionsOnClick.AddState.State = States_t.ROWONE_CORRECT;
				chest.ActionsOnClick.ShowObjects = new[] { coin };
			} } },
		}.Load();
		// Clearing the calls after the load leaves only calls made by the taps, so 447 can check
		// that the locked chest submitted nothing.
		OpenFeint.Calls.Clear();
		Assert.True(Has(States_t.ROWTHREE_CORRECT));                // the curtain starts shown, with its show actions

		Tap("Chest");
		Assert.Equal("The chest is locked.", Hud());
		Assert.False(Has(States_t.ROWONE_CORRECT) || GameObject.Find("Coin").GetComponent<ShowHide>().Visible);
		Assert.Empty(OpenFeint.Calls);

		Tap("Case");
		// The case names the passport item, so its box shows the passport's look string rather
		// than the chest's.
		Assert.Equal("A worn passport.", GameObject.Find("Box/Text").GetComponent<SpriteText>().Text);
		Assert.True(GameObject.Find("Box").GetComponent<ShowHide>().Visible);
		Assert.True(Has(States_t.LEFT_WIN) && Has(States_t.BOTH_WIN) && !Has(States_t.RIGHT_WIN));
		Assert.True(GameObject.Find("Drawer").GetComponent<ShowHide>().Visible && !Has(States_t.ROWTWO_CORRECT));
		Assert.False(GameObject.Find("Curtain").renderer.enabled);
		Assert.Equal(new Vector3(0, 50, 0), GameObject.Find("Lid").transform.localPosition);
		Assert.Equal(20f, GameObject.Find("Wheel").transform.localEulerAngles.z, 3);
		Assert.Equal(new[] { click }, ChapterScene.Controller.sfxAudioSource.Played);
		Assert.Equal(1, GameObject.Find("Dial").GetComponent<MultiStateToggle>().TogglePosition);
		Assert.True(GameObject.Find("Bird").GetComponent<PackedSprite>().IsAnimating());
		Assert.Equal(1, GameObject.Find("Case").animation.PlayCount);
		// The HotSpotIsDone on the case itself zeroes its collider once its actions have run.
		Assert.Equal(Vector3.zero, GameObject.Find("Case").GetComponent<BoxCollider>().size);
		Assert.Contains("SubmitAchievement:7", OpenFeint.Calls);
		Assert.True(Camera.main.GetComponent<CameraControls>().bDisabled);
		Engine.Seconds(1.1f);
		Assert.True(Has(States_t.ROWTWO_CORRECT));
		Assert.True(GameObject.Find("SparkPrefab(Clone)").particleEmitter.emit);

		Tap("Chest");
		Assert.Equal("The chest opens.", Hud());
		Assert.True(Has(States_t.ROWONE_CORRECT) && GameObject.Find("Coin").GetComponent<ShowHide>().Visible);
		// Five simulated seconds are enough for the box opened at 449 to hide again.
		Engine.Seconds(5f);
		Assert.False(GameObject.Find("Box").GetComponent<ShowHide>().Visible);
		// Enabling an enabled spot changes nothing: disabling it then still shuts its collider.
		HotSpot spot = GameObject.Find("Chest").GetComponent<HotSpot>();
		spot.controlIsEnabled = true;
		spot.controlIsEnabled = false;
		Assert.Equal(Vector3.zero, spot.GetComponent<BoxCollider>().size);
		spot.controlIsEnabled = true;
		// Re-enabling restores the 60 x 60 x 1 collider that Spot gave the chest.
		Assert.Equal(new Vector3(60, 60, 1), spot.GetComponent<BoxCollider>().size);
		GameObject.Find("Lid").GetComponent<Mover>().Move();         // a toggled lid goes back
		Assert.Equal(Vector3.zero, GameObject.Find("Lid").transform.localPosition);
		Rotator spun = GameObject.Find("Clock").GetComponent<Rotator>();
		spun.RandomRotate();                                         // whole quarter turns from its 30 degrees
		Engine.Seconds(3.1f);
		Assert.Equal((30 + 90 * spun.currentStep) % 360, spun.transform.localEulerAngles.z, 1);
		Assert.Empty(Engine.Errors);
	}

	static HotSpot Says(string name, Transform parent, float x, int item, StringAction_t action)
	{
		HotSpot h = ChapterScene.Spot<HotSpot>(name, parent, x, 0);
		h.scene_item = (Scene_Items_t)item;
		h.clickStringAction = action;
		return h;
	}

	[Fact]
	public void LookLinesTakeTurnsAndTheLook2ColumnIsShownAsLook2()
	{
		Host.Reset();
		new ChapterScene
		{
			// The header repeats "look", so the statue has two look lines. Taps on the look spot
			// alternate between them: first, second, first. look1 and look2 each give one fixed
			// line.
			Csv = "name,id,look,look,look1,look2\nstatue,1002,A statue.,Still a statue.,Its base is cracked.,A name is carved.",
			Levels = { { "Hall", hall =>
			{
				Says("Look", hall, -200, 1002, StringAction_t.look);
				Says("Look1", hall, 0, 1002, StringAction_t.look1);
				Says("Look2", hall, 200, 1002, StringAction_t.look2);
			} } },
		}.Load();
		var seen = new System.Collections.Generic.List<string>();
		foreach (string spot in new[] { "Look", "Look", "Look", "Look1", "Look1", "Look2" }) { Tap(spot); seen.Add(Hud()); }
		Assert.Equal(new[] { "A statue.", "Still a statue.", "A statue.", "Its base is cracked.", "Its base is cracked.", "A name is carved." }, seen);
	}

	[Fact]
	public void AFailedItemConditionSaysTheItemStringFirstAndANotAnyConditionHoldsTheSpotOnlyWhileItsStateIsHeld()
	{
		Host.Reset();
		new ChapterScene
		{
			// The four added commas extend the chest row to the not_enough_to_drop column. The
			// cells for look2, pickup and hint stay empty.
			Csv = Strings + ",,,,Not without a tool.",
			Items = new[] { Inventory_Items_t.SCISSORS },
			Levels = { { "Hall", hall =>
			{
				HotSpot chest = Says("Chest", hall, 0, 1001, StringAction_t.look);
				Precondition tool = Needs(States_t.NONE, StringAction_t.NONE);
				tool.Inventory.Inventory = Inventory_Items_t.SCISSORS;
				tool.Inventory.StringAction = StringAction_t.not_enough_to_drop;
				chest.EnabledWhen.RequiredALL = new[] { tool, Needs(States_t.LEFT_WIN, StringAction_t.look1) };
				chest.EnabledWhen.NotANY = new[] { Needs(States_t.BOTH_WIN, StringAction_t.look1) };
				chest.EnabledWhen.RequiredANY = new[] { Needs(States_t.RIGHT_WIN, StringAction_t.NONE), Needs(States_t.ROWTWO_CORRECT, StringAction_t.look1) };
				chest.ActionsOnClick.AddState.State = States_t.ROWONE_CORRECT;
			} } },
		}.Load();
		var seen = new System.Collections.Generic.List<string>();
		// The HUD is blanked before each tap, so a tap that shows nothing records "". The two
		// seconds after each tap separate one tap from the next.
		Action tapChest = () => { HeadsUpText.instance.GetComponentInChildren<SpriteText>().Text = ""; Tap("Chest"); seen.Add(Hud()); Engine.Seconds(2); };
		// The five taps, in order: no scissors gives the item string first; scissors without
		// LEFT_WIN gives the locked line; LEFT_WIN without RIGHT_WIN or ROWTWO_CORRECT still gives
		// the locked line.
		tapChest();
		InventoryController.instance.AddToInventory(Inventory_Items_t.SCISSORS, 1);
		tapChest();
		ChapterScene.Data.AddState(States_t.LEFT_WIN);
		tapChest();
		ChapterScene.Data.AddState(States_t.RIGHT_WIN);
		ChapterScene.Data.AddState(States_t.BOTH_WIN);
		// BOTH_WIN matches the NotANY entry and blocks the chest. The HUD stays blank and
		// ROWONE_CORRECT is not added.
		tapChest();
		Assert.False(Has(States_t.ROWONE_CORRECT));
		ChapterScene.Data.RemoveState(States_t.BOTH_WIN);
		// With BOTH_WIN removed, every list passes: the chest says its look line and adds
		// ROWONE_CORRECT.
		tapChest();
		Assert.Equal(new[] { "Not without a tool.", "The chest is locked.", "The chest is locked.", "", "The chest opens." }, seen);
		Assert.True(Has(States_t.ROWONE_CORRECT));
	}

	[Fact]
	public void AnExitLoadsTheNextChapterBehindTheProgressDialog()
	{
		Host.Reset();
		// Registering Chapter_02 and its Dock level lets GoToChapter load them without a separate
		// Load call.
		new ChapterScene { Name = "Chapter_02", Levels = { { "Dock", null } } }.Register();
		new ChapterScene { Levels = { { "Hall", hall => ChapterScene.Spot<HotSpot>("Exit", hall, 300, 0).ActionsOnClick.GoToChapter = "Chapter_02" } } }.Load();
		EtceteraAndroid.Calls.Clear();
		Tap("Exit");
		Engine.Frames(3);
		// The Android progress dialog is shown and hidden once around the chapter switch, within
		// three frames of the tap.
		Assert.Equal(new[] { "showProgressDialog:Loading Level|", "hideProgressDialog" }, EtceteraAndroid.Calls);
		Assert.True(GameObject.Find("/Dock") && !GameObject.Find("/Hall"));
		Assert.Equal("Chapter_02", ((GameSave)UnityEngine.Object.FindObjectOfType(typeof(GameSave))).ChapterName);
	}

	static EZSimpleState Step(States_t when, States_t then)
	{
		EZSimpleState st = Engine.Serialized<EZSimpleState>();
		st.State = when;
		// Each step, when its precondition fails, shows the chest's look1, "The chest is locked.",
		// which test 577 reads at 610.
		st.Precondition.Show_String.scene_item = (Scene_Items_t)1001;
		st.Precondition.Show_String.StringAction = StringAction_t.look1;
		st.Postcondition.AddState.State = then;
		return st;
	}

	[Fact]
	public void AStateAddedByATapSetsOffListenersStepsAndAnimations()
	{
		Host.Reset();
		new ChapterScene
		{
			Csv = Strings,
			Levels = { { "Hall", hall =>
			{
				ShowHide door = ChapterScene.Showable("Door", hall, false, -300, 0);
				ActionOnStateChange watcher = ChapterScene.Add<ActionOnStateChange>("Watcher", hall);
				// The watcher waits one second after LEFT_WIN appears before it shows the door, so
				// the door is still hidden at 614 and shown after 2.1 seconds.
				watcher.Delay = 1f;
				watcher.Conds.RequiredALL = new[] { Needs(States_t.LEFT_WIN, StringAction_t.NONE) };
				watcher.theAction.ShowObjects = new[] { door };

				PackedSprite bird = ChapterScene.Add<PackedSprite>("Bird", hall);
				bird.textureAnimations = new[] { new TextureAnim { frameCount = 30 } };
				ActionAfterSpriteAnimation song = bird.gameObject.AddComponent<ActionAfterSpriteAnimation>();
				// The bird's 30-frame animation, started by the bell, adds ROWTWO_CORRECT only
				// when it completes; 614 checks that it is still absent right after the tap.
				song.AnimationComplete.AddState.State = States_t.ROWTWO_CORRECT;

				HotSpot bell = ChapterScene.Spot<HotSpot>("Bell", hall, 0, 0);
				bell.ActionsOnClick.AddState.State = States_t.LEFT_WIN;
				bell.ActionsOnClick.reflectTo = song;
				bell.ActionsOnClick.methodName = "AnimationPlaying";
				bell.ActionsOnClick.PlayAnimation = 0;
				bell.ActionsOnClick.AdditionalSprites = new[] { bird };

				StateMachineHotSpot guard = ChapterScene.Spot<StateMachineHotSpot>("Guard", hall, 200, 0);
				guard.States = new[] { Step(States_t.LEFT_WIN, States_t.RIGHT_WIN), Step(States_t.BOTH_WIN, States_t.ROWFIVE_CORRECT) };
			} } },
		}.Load();

		Tap("Guard");
		Assert.Equal("The chest is locked.", Hud());
		Assert.False(Has(States_t.RIGHT_WIN));
		Tap("Bell");
		Assert.True(Has(States_t.LEFT_WIN));
		Assert.False(GameObject.Find("Door").GetComponent<ShowHide>().Visible || Has(States_t.ROWTWO_CORRECT));
		Engine.Seconds(2.1f);
		Assert.True(GameObject.Find("Door").GetComponent<ShowHide>().Visible && Has(States_t.ROWTWO_CORRECT));
		Tap("Guard");
		Assert.True(Has(States_t.RIGHT_WIN));
		// The guard's first step matched LEFT_WIN, added RIGHT_WIN and moved StateIndex to 1. The
		// next tap waits on BOTH_WIN, which is not held.
		Assert.Equal(1, GameObject.Find("Guard").GetComponent<StateMachineHotSpot>().StateIndex);
		Tap("Guard");
		Assert.False(Has(States_t.ROWFIVE_CORRECT));
		ChapterScene.Data.RemoveState(States_t.LEFT_WIN);
		// The saved list follows the order in which states were added, without the removed
		// LEFT_WIN: ROWTWO_CORRECT from the animation, then RIGHT_WIN from the guard.
		Assert.Equal(new[] { States_t.ROWTWO_CORRECT, States_t.RIGHT_WIN }.Select(x => ((int)x).ToString()), PlayerPrefs.GetString(Key("States")).Split(','));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ObjectsSetThemselvesUpFromTheSavedStatesWhenALevelLoads()
	{
		Host.Reset();
		// With LEFT_WIN and RIGHT_WIN saved, every object below sets itself up at load without a
		// tap.
		SaveStates(States_t.LEFT_WIN, States_t.RIGHT_WIN);
		new ChapterScene
		{
			Csv = Strings + "\nguard,1003,Halt!,Pass.",
			Levels = { { "Hall", hall =>
			{
				ActionExists lit = ChapterScene.Add<ActionExists>("Lit", hall);
				lit.State = States_t.LEFT_WIN;
				lit.StateExists.ShowObjects = new[] { ChapterScene.Showable("Lantern", hall, false) };
				ActionExists rung = ChapterScene.Add<ActionExists>("Rung", hall);
				rung.State = States_t.BOTH_WIN;
				rung.StateExists.ShowObjects = new[] { ChapterScene.Showable("Bell", hall, false) };

				SimpleChestOpener chest = ChapterScene.Add<SimpleChestOpener>("Chest", hall);
				chest.OpenState = States_t.RIGHT_WIN;
				chest.ClosedChest = ChapterScene.Showable("ClosedChest", hall, true);
				chest.OpenChest = ChapterScene.Showable("OpenChest", hall, false);

				GuardChecker check = ChapterScene.Add<GuardChecker>("Check", hall);
				check.WearableStates = new[] { States_t.LEFT_WIN, States_t.RIGHT_WIN };
				check.PlayerPrefName = "GuardPassed";
				// Arm0 and Arm1 start shown and Arm2 and Arm3 hidden. With both wearable states
				// held, the load flips them, as the expected list at 670 shows.
				check.GuardArms = new[] { "Arm0", "Arm1", "Arm2", "Arm3" }.Select(n => ChapterScene.Showable(n, hall, n == "Arm0" || n == "Arm1")).ToArray();
				check.Guards = new[] { "Guard0", "Guard1" }.Select(n => ChapterScene.Add<StateMachineHotSpot>(n, hall)).ToArray();
				foreach (StateMachineHotSpot g in check.Guards) { g.States = new EZSimpleState[0]; g.scene_item = (Scene_Items_t)1003; }
				// Only the second guard says look1, which is the "Pass." line that 673 reads from
				// the HUD.
				check.Guards[1].clickStringAction = StringAction_t.look1;

				PrisonerWantList prisoner = ChapterScene.Add<PrisonerWantList>("Prisoner", hall);
				prisoner.FirstObjectState = States_t.LEFT_WIN;
				prisoner.WantsItemState = States_t.BOTH_WIN;
				prisoner.HandOut = ChapterScene.Showable("HandOut", hall, false);
				prisoner.Helmet = ChapterScene.Showable("Helmet", hall, false);
				prisoner.UnicornHorn = ChapterScene.Showable("Horn", hall, false);

				ActionAfterAnimation fall = ChapterScene.Add<ActionAfterAnimation>("Fall", hall);
				fall.gameObject.AddComponent<Animation>().Play();
				fall.AnimationComplete.AddState.State = States_t.ROWFOUR_CORRECT;
			} } },
		}.Load();
		Func<string, bool> shown = n => GameObject.Find(n).GetComponent<ShowHide>().Visible;
		// Traced in order: LEFT_WIN shows the Lantern, the missing BOTH_WIN leaves the Bell
		// hidden, and RIGHT_WIN opens the chest. The arms flip. The prisoner shows HandOut and
		// Helmet but not Horn.
		Assert.Equal(new[] { true, false, false, true, false, false, true, true, true, true, false },
			new[] { "Lantern", "Bell", "ClosedChest", "OpenChest", "Arm0", "Arm1", "Arm2", "Arm3", "HandOut", "Helmet", "Horn" }.Select(shown));
		Assert.Equal(1, PlayerPrefs.GetInt("GuardPassed"));
		Assert.Equal("Pass.", Hud());
		Assert.False(Has(States_t.ROWFOUR_CORRECT));
		Engine.Seconds(1f);
		Assert.True(Has(States_t.ROWFOUR_CORRECT));
		ChapterScene.Data.RemoveState(States_t.ROWFOUR_CORRECT);
		Engine.Seconds(1f);
		// Once the state is removed, the stopped animation does not add it again. Only the replay
		// at 680 adds it once more.
		Assert.False(Has(States_t.ROWFOUR_CORRECT));             // once per play, not every stopped frame
		GameObject.Find("Fall").animation.Play();
		Engine.Seconds(1.1f);
		Assert.True(Has(States_t.ROWFOUR_CORRECT));
	}

	// Hall: a switch (state, hide, show, move), a one-shot note, a guard with steps, a block dragged onto a shelf.
	static ChapterScene SavedChapter()
	{
		return new ChapterScene
		{
			Levels =
			{
				{ "Hall", hall =>
				{
					HotSpot sw = ChapterScene.Spot<HotSpot>("Switch", hall, -300, 0);
					sw.ActionsOnClick.AddState.State = States_t.LEFT_WIN;
					sw.ActionsOnClick.HideObjects = new[] { ChapterScene.Showable("Curtain", hall, true) };
					sw.ActionsOnClick.ShowObjects = new[] { ChapterScene.Showable("Painting", hall, false) };
					sw.ActionsOnClick.MoveObjects = new[] { ChapterScene.Add<Mover>("Lid", hall) };
					sw.ActionsOnClick.MoveObjects[0].position = new Vector3(0, 50, 0);
					ChapterScene.Spot<OneShotHotSpot>("Note", hall, -200, 0).ActionsOnClick.TheHotSpot = new[] { ChapterScene.Spot<HotSpotIsDone>("Knob", hall, -200, 100) };
					ChapterScene.Spot<StateMachineHotSpot>("Guard", hall, -100, 0).States = new[] { Step(States_t.LEFT_WIN, States_t.RIGHT_WIN), Step(States_t.BOTH_WIN, States_t.NONE) };

					HotSpot grip = ChapterScene.Spot<HotSpot>("Block", hall, 0, -200);
					Dragger block = grip.gameObject.AddComponent<Dragger>();
					// The Dragger's save key is set by hand, because Spot fills objGUID fields on
					// HotSpot only, not on components added later.
					block.objGUID = "Block";
					block.Persist = true;
					// The 100 x 100 shelf at 200, 200 is the Dragger's drop target. After a reload
					// the block is found there at z -2 (741).
					block.HotSpots = new[] { ChapterScene.Spot<BoxCollider>("Shelf", hall, 200, 200, 100, 100).gameObject };
					grip.Type = POINTER_INFO.INPUT_EVENT.PRESS;
					grip.ActionsOnClick.reflectTo = block;
					grip.ActionsOnClick.methodName = "StartDrag";
					grip.ActionsOnClick.ZoomControl = ZoomState.Disable;
				} },
				{ "Cellar", null },
			},
			Core = Arrows,
		};
	}

	[Fact]
	public void QuittingAndLoadingTheChapterAgainRestoresTheLevelStatesAndSceneObjects()
	{
		// A temporary PlayerPrefs file carries the save across Engine.Reset. The finally block
		// clears the path and deletes the file, so other tests do not read it.
		string file = System.IO.Path.GetTempFileName();
		try
		{
			Host.Reset();
			PlayerPrefs.FilePath = file;
			SavedChapter().Load();
			// Switch adds LEFT_WIN, hides the Curtain, shows the Painting and moves the Lid. Note
			// zeroes its own collider and the Knob's. Guard then finds LEFT_WIN and adds
			// RIGHT_WIN.
			foreach (string spot in new[] { "Switch", "Note", "Guard" }) Tap(spot);
			Host.Drag(GameObject.Find("Block"), GameObject.Find("Shelf"));
			TapAndFade("Next");

			Engine.Reset();
			PlayerPrefs.FilePath = file;
			// The reload opens the Cellar that Next saved. The Hall objects are checked after
			// Previous brings them back from the save.
			Assert.Equal("Cellar", SavedChapter().Load().name);
			Assert.True(Has(States_t.LEFT_WIN) && Has(States_t.RIGHT_WIN));
			TapAndFade("Previous");
			Func<string, GameObject> find = GameObject.Find;
			Assert.False(find("Curtain").GetComponent<ShowHide>().Visible || find("Curtain").renderer.enabled);
			Assert.True(find("Painting").GetComponent<ShowHide>().Visible && find("Painting").renderer.enabled);
			Assert.Equal(new Vector3(0, 50, 0), find("Lid").transform.localPosition);
			Assert.True(Vector3.Distance(new Vector3(200, 200, -2), find("Block").transform.localPosition) < 0.01f);
			Assert.Equal(Vector3.zero, find("Note").GetComponent<BoxCollider>().size);
			Assert.Equal(Vector3.zero, find("Knob").GetComponent<BoxCollider>().size);
			Assert.Equal(1, find("Guard").GetComponent<StateMachineHotSpot>().StateIndex);
			Assert.Empty(Engine.Errors);
		}
		finally { PlayerPrefs.FilePath = null; System.IO.File.Delete(file); }
	}

	[Fact]
	public void EachProfileAndPlayModeKeepsItsOwnChapterSave()
	{
		Host.Reset();
		SavedChapter().Load();
		Tap("Switch");
		TapAndFade("Next");
		// No Host.Reset runs between launches, so all three share the first run's PlayerPrefs.
		// Only the default profile in normal mode, which made the save, gets the Cellar and
		// LEFT_WIN back.
		var runs = new[] { new { guid = "ann", mode = PlayMode.Normal, level = "Hall" }, new { guid = "_Default", mode = PlayMode.HardMode, level = "Hall" }, new { guid = "_Default", mode = PlayMode.Normal, level = "Cellar" } };
		foreach (var run in runs)
		{
			Engine.Reset();
			// Profile and mode are written after Engine.Reset and before Load, so the chapter
			// reads its save under that pair.
			PlayerPrefs.SetString("CurrentPlayerGUID", run.guid);
			PlayerPrefs.SetInt("GamePlayMode", (int)run.mode);
			Assert.Equal(run.level, SavedChapter().Load().name);
			Assert.Equal(run.level == "Cellar", Has(States_t.LEFT_WIN));
		}
	}
}
