using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The electric beetle, the monkey ropes, the great doors, the lock pick: each game in a mini-game level, played by
// drags and taps to its win, one wrong move first, the win kept over a later launch.
public class BeetleMonkeyDoorsAndLockPickTests
{
	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0) { return ChapterScene.Add<MeshRenderer>(name, parent, x, y).gameObject; }
	static GameObject[] Objs(string name, int n, Transform parent) { return Enumerable.Range(0, n).Select(i => Obj(name + i, parent)).ToArray(); }
	static ShowHide[] Showables(string name, int n, Transform parent) { return Enumerable.Range(0, n).Select(i => ChapterScene.Showable(name + i, parent, false)).ToArray(); }
	static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	static bool Has(States_t s) { return ChapterScene.Data.HasState(s); }
	static Vector3 At(string name) { return GameObject.Find(name).transform.position; }
	static void Tap(string name, float wait = 0.5f) { Host.Tap(GameObject.Find(name)); Engine.Seconds(wait); }
	// A drag in fine steps, so the first move still lies on the dragged piece.
	static void Drag(string from, string to, float wait = 0.5f) { Host.Drag(GameObject.Find(from), GameObject.Find(to), 60); Engine.Seconds(wait); }

	// A draggable piece as the scenes hold them: a DRAG hot spot with a Dragger that tells the piece itself (methods dropped, missed).
	static Dragger Draggable<T>(string name, Transform parent, float x, float y, GameObject[] targets, string dropped, string missed) where T : HotSpot
	{
		T piece = ChapterScene.Spot<T>(name, parent, x, y, 50, 50);
		piece.Type = POINTER_INFO.INPUT_EVENT.DRAG;
		Dragger d = piece.gameObject.AddComponent<Dragger>();
		d.objGUID = name;
		d.HotSpots = targets;
		d.NotifyObj = piece.gameObject;
		d.MethodName = dropped;
		d.MissDropMethod = missed;
		d.ReturningHotSpot = Obj(name + "Home", parent, x, y);
		return d;
	}

	// ---- The electric beetle (chapter 26) ----

	static void ElectricBeetle(Transform owner)
	{
		Electric_Beetle g = ChapterScene.Add<Electric_Beetle>("Electric_Beetle", owner);
		Transform t = g.transform;
		g.Stage_One_IndexSolution = new[] { 5, 7, 8, 1 };
		g.Stage_Three_IndexSolution = new[] { 4, 0, 6, 3 };
		g.Boards = Showables("Board", 3, t);
		g.Maps = Showables("Map", 3, t);
		g.SlotHightlight = Showables("SlotGlow", 4, t);
		g.Lights_Stage_1 = Showables("BeetleLight", 9, t);
		g.OuterRing = Showables("OuterGlow", 8, t);
		g.CenterRing = Showables("CenterGlow", 8, t);
		g.InnerRing = Showables("InnerGlow", 8, t);
		g.LightsOuterRing = Objs("OuterLight", 8, t);
		g.LightsCenterRing = Objs("CenterLight", 8, t);
		g.LightsInnerRing = Objs("InnerLight", 8, t);
		g.ColoredTilesStage2 = Objs("Colour", 8, t);
		g.Lights_Stage_3 = Objs("RingLight", 32, t);
		g.TransparentTile = Obj("Clear", t);
		g.RedTile = Obj("Red", t);
		g.Doors = Enumerable.Range(0, 3).Select(i => Obj("Door" + i, t, 0, 300)).ToArray();
		g.DoorsOpenPosition = Enumerable.Range(0, 3).Select(i => Obj("DoorOpen" + i, t, 0, 600)).ToArray();
		g.DisablePlayerInput = ChapterScene.Showable("InputBlocker", t, false);
		g.DisablePlayerInput.gameObject.AddComponent<BoxCollider>().size = new Vector3(1024, 768, 1);
		g.DisablePlayerInput.transform.localPosition = new Vector3(0, 0, -100);
		AudioClip click = new AudioClip("click");
		// Drop slots: stage 1 on the top row, stage 2 below, stage 3 below that.
		int[] slots = { 4, 6, 4 };
		GameObject[] drops = Enumerable.Range(0, 3).SelectMany(s => Enumerable.Range(0, slots[s]).Select(i =>
		{
			Item_Drop_Location d = ChapterScene.Spot<Item_Drop_Location>("Slot" + (s + 1) + "_" + i, t, -250 + 100 * i, 250 - 150 * s);
			d.DropIndex = i;
			d.Stage = s;
			d.GameManager = g;
			d.SoundToPlayOnDrop = click;
			return d.gameObject;
		})).ToArray();
		g.Beetles = Enumerable.Range(0, 9).Select(i =>
		{
			Dragger d = Draggable<BeetleDragableItem>("Beetle" + i, t, -400 + 100 * i, -220, drops, "ItemDropped", "ItemReturned");
			Beetle_Item item = d.gameObject.AddComponent<Beetle_Item>();
			item.GameManager = g;
			item.Beetle_Piece_Index = i;
			return d.gameObject;
		}).ToArray();
		// The scene runs CheckWin once the last stage state is held.
		ActionOnStateChange watcher = ChapterScene.Add<ActionOnStateChange>("WinWatcher", t);
		Precondition level4 = Engine.Serialized<Precondition>();
		level4.State.State = States_t.CH26_LEVEL4;
		watcher.Conds.RequiredALL = new[] { level4 };
		watcher.theAction.reflectTo = g;
		watcher.theAction.methodName = "CheckWin";
		g.ActionOnWin.AddState.State = States_t.CH26_LEVEL5;
	}

	[Fact]
	public void BeetlesDraggedIntoTheSlotsOpenTheThreeDoorsAndWin()
	{
		Host.Reset();
		var mg = new MiniGameScene { Game = ElectricBeetle };
		mg.Load();
		Electric_Beetle game = Find<Electric_Beetle>("Electric_Beetle");
		Func<int, bool> lit = i => game.Lights_Stage_1[i].Visible;

		// Stage 1. A wrong beetle first: the right one dropped on its slot sends it home and puts out its light.
		Drag("Beetle2", "Slot1_0");
		Assert.True(lit(2));
		Assert.Equal(At("Slot1_0").x, At("Beetle2").x);
		Drag("Beetle5", "Slot1_0", 1f);
		Assert.False(lit(2));
		Assert.True(lit(5));
		Assert.Equal(At("Beetle2Home"), At("Beetle2"));
		Drag("Beetle7", "Slot1_1");
		Drag("Beetle8", "Slot1_2");
		Assert.False(Has(States_t.CH26_LEVEL1));
		Drag("Beetle1", "Slot1_3", 1.5f);
		Assert.True(Has(States_t.CH26_LEVEL1));
		Assert.True(game.CurrentStage == 1 && game.Boards[1].Visible && !game.Boards[0].Visible && game.Maps[1].Visible && !lit(5));
		Assert.Equal(At("DoorOpen0"), At("Door0"));
		Assert.Equal(300, At("Door1").y, 2);

		// Stage 2: each drop turns a ring of lights one step per 0.6 s (the input blocked meanwhile); slot 0 wants beetle 1,
		// slots 1 and 2 beetles 3 or 4, slots 3 to 5 beetles 6, 2 or 0.
		int[] stage2 = { 1, 4, 3, 0, 6, 2 };
		for (int i = 0; i < 6; i++)
		{
			Drag("Beetle" + stage2[i], "Slot2_" + i, 0.3f);
			Assert.True(game.DisablePlayerInput.Visible);
			Engine.Seconds(0.6f * (stage2[i] + 3));
			Assert.False(game.DisablePlayerInput.Visible);
		}
		Assert.True(Has(States_t.CH26_LEVEL2));
		Assert.Equal(At("DoorOpen1"), At("Door1"));
		// Stage 3 comes up in play as on a load (played here after one): the highlight walks the four slots every 4 s and the slots
		// are checked when it wraps.
		Assert.True(game.CurrentStage == 2 && game.Boards[2].Visible && !game.Boards[1].Visible && game.Maps[2].Visible && game.SlotHightlight[0].Visible);
		Engine.Seconds(4f);
		Assert.True(game.SlotHightlight[1].Visible && !game.SlotHightlight[0].Visible);
		mg.Reload();
		game = Find<Electric_Beetle>("Electric_Beetle");
		Assert.Equal(2, game.CurrentStage);
		Assert.Equal(At("DoorOpen1"), At("Door1"));
		int[] stage3 = { 4, 0, 6, 3 };
		for (int i = 0; i < 4; i++) Drag("Beetle" + stage3[i], "Slot3_" + i, 0.2f);
		Assert.False(Has(States_t.CH26_LEVEL3));
		Engine.Seconds(18f);
		Assert.True(Has(States_t.CH26_LEVEL3) && Has(States_t.CH26_LEVEL4));
		Assert.True(game.SlotHightlight.All(s => s.Visible));
		Assert.Equal(At("DoorOpen2"), At("Door2"));
		Assert.True(Has(States_t.CH26_LEVEL5) && MiniGameScene.Won(game));
		Assert.Empty(Engine.Errors);

		mg.Reload();
		Assert.True(Find<Electric_Beetle>("Electric_Beetle").WinGame_HasWon);
	}

	// ---- The monkey ropes (chapter 9) ----

	// Tiles by texture name; a column reads from the top (index 0) down.
	static GameObject Tile(string name, string texture, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent, x, y);
		go.renderer.material = new Material { mainTexture = new Texture2D(texture) };
		return go;
	}
	static GameObject[] Tiles(string name, string textures, Transform parent, float x = 2000)
	{
		return textures.Select((c, i) => Tile(name + i, c.ToString(), parent, x, 250 - 60 * i)).ToArray();
	}

	static void MonkeyPuzzle(Transform owner)
	{
		Monkey_Puzzle g = ChapterScene.Add<Monkey_Puzzle>("Monkey_Puzzle", owner);
		Transform t = g.transform;
		g.HiddenLocation = Tile("EmptyBlock", "blank", t, 2000, 0);
		g.MonkeyInColumn = Enumerable.Repeat(g.HiddenLocation, 4).ToArray();
		g.Column0 = Tiles("Col0_", "------", t, -300);
		g.Column1 = Tiles("Col1_", "------", t, -200);
		g.Column2 = Tiles("Col2_", "------", t, -100);
		g.Column3 = Tiles("Col3_", "------", t, 0);
		// Stage 1: the big monkey on column 2 and one turn of row 4 give ABCD.
		g.Col0_Stage1 = Tiles("S1C0_", "----B-", t); g.Col1_Stage1 = Tiles("S1C1_", "-X--C-", t);
		g.Col2_Stage1 = Tiles("S1C2_", "-D----", t); g.Col3_Stage1 = Tiles("S1C3_", "----A-", t);
		g.ToSolve_Stage1 = Tiles("Goal1_", "ABCD", t);
		// Stage 2 (columns 1 and 2 hang one lower): the medium monkey on column 3 and one turn of row 4 give EFGH.
		g.Col0_Stage2 = Tiles("S2C0_", "----F-", t); g.Col1_Stage2 = Tiles("S2C1_", "---G--", t);
		g.Col2_Stage2 = Tiles("S2C2_", "---H--", t); g.Col3_Stage2 = Tiles("S2C3_", "--E---", t);
		g.ToSolve_Stage2 = Tiles("Goal2_", "EFGH", t);
		// Stage 3: the small monkey on column 0, one turn of row 2 (IJKL) and one of row 4 (MNOP).
		g.Col0_Stage3 = Tiles("S3C0_", "-J-N--", t); g.Col1_Stage3 = Tiles("S3C1_", "-K-O--", t);
		g.Col2_Stage3 = Tiles("S3C2_", "-L-P--", t); g.Col3_Stage3 = Tiles("S3C3_", "--I-M-", t);
		g.ToSolve_Stage3_A = Tiles("Goal3A_", "IJKL", t);
		g.ToSolve_Stage3_B = Tiles("Goal3B_", "MNOP", t);
		g.SolutionStage1 = ChapterScene.Showable("Solution1", t, false).gameObject;
		g.SolutionStage2 = ChapterScene.Showable("Solution2", t, false).gameObject;
		g.SolutionStage3 = ChapterScene.Showable("Solution3", t, false).gameObject;
		g.SlotsToAnimateDown = Tiles("SlideDown", "------", t);
		g.SlotsToAnimateUp = Tiles("SlideUp", "------", t);
		g.Ropes = Enumerable.Range(0, 4).Select(i => Obj("Rope" + i, t, -300 + 100 * i, 300)).ToArray();
		g.StaticRopeLocations = g.Ropes.Select(r => r.transform.position).ToArray();
		g.OriginalRopePosition = new Vector3[4];
		g.NewRopePosition = new Vector3[4];
		g.Door = Obj("MonkeyDoor", t, 400, 0);
		g.DoorPos1 = Obj("DoorPos1", t, 400, 100);
		g.DoorPos2 = Obj("DoorPos2", t, 400, 200);
		g.DoorPos3 = Obj("DoorPos3", t, 400, 300);
		// The glowing rows: stage 1 and 2 row 4, stage 3 rows 2 and 4; a tap runs the bar's ProcessClick.
		g.GlowBars = new[] { 4, 4, 2, 4 }.Select((row, i) =>
		{
			ShowHide bar = ChapterScene.Showable("GlowBar" + i, t, false, -150, 250 - 60 * row);
			bar.gameObject.AddComponent<BoxCollider>().size = new Vector3(400, 50, 1);
			Monkey_ClickableBar click = bar.gameObject.AddComponent<Monkey_ClickableBar>();
			click.GameManager = g;
			click.BarIndex = row;
			HotSpot spot = bar.gameObject.AddComponent<HotSpot>();
			spot.ActionsOnClick.reflectTo = click;
			spot.ActionsOnClick.methodName = "ProcessClick";
			return bar.gameObject;
		}).ToArray();
		GameObject[] hooks = Enumerable.Range(0, 4).Select(i => Obj("MonkeyHotSpot_" + i, t, -300 + 100 * i, -150)).ToArray();
		foreach (GameObject h in hooks) h.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		string[] names = { "SmallMonkey", "MediumMonkey", "BigMonkey" };
		GameObject[] monkeys = names.Select((name, i) =>
		{
			Dragger d = Draggable<MonkeyPuzzlePiece>(name, t, 150 + 100 * i, -260, hooks, "MonkeyDropped", "MonkeyReturned");
			MonkeyHotSpot m = d.gameObject.AddComponent<MonkeyHotSpot>();
			m.MonkeyWeight = i + 1;
			m.OriginalLocation = d.ReturningHotSpot;
			m.GameManager = g;
			return d.gameObject;
		}).ToArray();
		g.SmallMonkey = monkeys[0];
		g.MedMonkey = monkeys[1];
		g.BigMonkey = monkeys[2];
		g.ActionOnWin.AddState.State = States_t.BOTH_WIN;
	}

	[Fact]
	public void MonkeysLowerTheColumnsAndTurnsOfTheGlowingRowsMatchTheThreeTargets()
	{
		Host.Reset();
		var mg = new MiniGameScene { Game = MonkeyPuzzle };
		mg.Load();
		Monkey_Puzzle game = Find<Monkey_Puzzle>("Monkey_Puzzle");
		// The tiles at these indices of columns 0 to 3, by texture name.
		Func<int[], string> row = rows => string.Concat(new[] { game.Column0, game.Column1, game.Column2, game.Column3 }.Select((c, i) => c[rows[i]].renderer.material.mainTexture.name).ToArray());
		float top = At("Rope1").y;

		// Stage 1. The big monkey on the wrong rope lowers column 1 three steps; moved on, that column rises again (iTween).
		Drag("BigMonkey", "MonkeyHotSpot_1", 3f);
		Assert.Equal(top - 75, At("Rope1").y, 2);
		Drag("BigMonkey", "MonkeyHotSpot_2", 3f);
		Assert.Equal(top, At("Rope1").y, 2);
		Assert.Equal(top - 75, At("Rope2").y, 2);
		Assert.Equal("BigMonkey", game.MonkeyInColumn[2].name);
		Assert.Equal("EmptyBlock", game.MonkeyInColumn[1].name);
		Tap("GlowBar0", 1.5f);
		// The row turned one place right: ABCD on the glowing row opens the door a step and lays out stage 2.
		Assert.Equal(At("DoorPos1"), At("MonkeyDoor"));
		Assert.Equal(At("BigMonkeyHome"), At("BigMonkey"));
		Assert.Equal("-GH-", row(new[] { 0, 3, 3, 0 }));
		Assert.True(game.GlowBars[1].GetComponent<ShowHide>().Visible && !game.GlowBars[0].GetComponent<ShowHide>().Visible);

		// Stage 2. The small monkey, then the medium one on the same rope: the small one goes home, the rope rises and
		// lowers again by two (DoneRaisingColumnFromMonkeyInCol).
		Drag("SmallMonkey", "MonkeyHotSpot_3", 3f);
		Drag("MediumMonkey", "MonkeyHotSpot_3", 3f);
		Assert.Equal("MediumMonkey", game.MonkeyInColumn[3].name);
		Assert.Equal(At("SmallMonkeyHome"), At("SmallMonkey"));
		Assert.Equal(top - 50, At("Rope3").y, 2);
		Tap("GlowBar1", 1.5f);
		Assert.Equal(At("DoorPos2"), At("MonkeyDoor"));
		Assert.False(MiniGameScene.Won(game));

		// Stage 3: two glowing rows, both must match.
		Drag("SmallMonkey", "MonkeyHotSpot_0", 3f);
		Tap("GlowBar2", 1f);
		Assert.Equal("IJKL", row(new[] { 1, 1, 1, 2 }));
		Assert.False(MiniGameScene.Won(game));
		Tap("GlowBar3", 1.5f);
		Assert.Equal(At("DoorPos3"), At("MonkeyDoor"));
		Assert.True(MiniGameScene.Won(game) && Has(States_t.BOTH_WIN));
		Assert.Empty(Engine.Errors);

		mg.Reload();
		Assert.True(Find<Monkey_Puzzle>("Monkey_Puzzle").WinGame_HasWon);
	}

	// ---- The great doors (chapter 18) ----

	static readonly string[] DoorBeetles = { "GreenBeetle0_1", "GreenBeetle0_2", "GreenBeetle0_3", "InvisibleBeetle", "GreenBeetle0_4", "GreenBeetle0_5", "GreenBeetle0_6" };

	static void GreatDoors(Transform owner)
	{
		Great_Puzzle_Doors g = ChapterScene.Add<Great_Puzzle_Doors>("Great_Puzzle_Doors", owner);
		Transform t = g.transform;
		g.Grid = new GameObject[7];
		g.FixedPositions = Enumerable.Range(0, 7).Select(i => Obj("Place" + i, t, -300 + 100 * i, 250)).ToArray();
		g.Beetles = DoorBeetles.Select((name, i) => Obj(name, t, -300 + 100 * i, 250)).ToArray();
		for (int i = 0; i < 7; i++)
		{
			HotSpot spot = ChapterScene.Spot<HotSpot>("BeetleButton" + i, t, -300 + 100 * i, 250, 80, 80);
			Beetle_Buttons b = spot.gameObject.AddComponent<Beetle_Buttons>();
			b.ButtonIndex = i;
			b.GameManager = g;
			spot.ActionsOnClick.reflectTo = b;
			spot.ActionsOnClick.methodName = "ButtonPressed";
		}
		// Stage 2: three icons, each a tap turns a quarter (Rotator, looping), then CheckWinState.
		g.Icons = Enumerable.Range(0, 3).Select(i =>
		{
			HotSpot spot = ChapterScene.Spot<HotSpot>("Icon" + i, t, -100 + 100 * i, 80, 80, 80);
			Rotator r = spot.gameObject.AddComponent<Rotator>();
			r.objGUID = spot.name;
			r.NumSteps = 4;
			r.Loop = true;
			r.Final = new Vector3(0, 0, 360);
			r.duration = 0.2f;
			r.ActionsAfter.reflectTo = g;
			r.ActionsAfter.methodName = "CheckWinState";
			spot.ActionsOnClick.RotateObjects = new[] { r };
			return r;
		}).ToArray();
		g.RotateValues = new[] { 2, 3, 1 };
		// Stage 3: five toggles.
		g.CurrentValues = new bool[5];
		g.SolvedPosition = new bool[5];
		g.MatchButtons = Enumerable.Range(0, 5).Select(i =>
		{
			Match_Buttons m = ChapterScene.Spot<Match_Buttons>("Toggle" + i, t, -200 + 100 * i, -100, 80, 80);
			m.MyButtonIndex = i;
			m.Scars = ChapterScene.Showable("Scars" + i, t, false);
			m.Glow1 = ChapterScene.Showable("ToggleGlow" + i, t, false);
			return m.gameObject;
		}).ToArray();
		g.Glow1 = ChapterScene.Showable("Glow1", t, false);
		g.Pulse1 = ChapterScene.Showable("Pulse1", t, false);
		g.Glow2 = ChapterScene.Showable("Glow2", t, false);
		g.Pulse2 = ChapterScene.Showable("Pulse2", t, false);
		g.CH_18_STAGE1_COMPLETE = States_t.CH18_STAGE1_COMPLETE;
		g.CH_18_STAGE2_COMPLETE = States_t.CH18_STAGE2_COMPLETE;
		g.CH_18_STAGE3_COMPLETE = States_t.CH18_STAGE3_COMPLETE;
		g.WinStates = new[] { g.CH_18_STAGE1_COMPLETE, g.CH_18_STAGE2_COMPLETE, g.CH_18_STAGE3_COMPLETE };
		g.ActionOnWin.ShowObjects = new[] { ChapterScene.Showable("DoorsOpen", t, false) };
	}

	[Fact]
	public void BeetlesSlidIconsTurnedAndTogglesSetOpenTheGreatDoors()
	{
		Host.Reset();
		var mg = new MiniGameScene { Game = GreatDoors };
		mg.Load();
		Great_Puzzle_Doors game = Find<Great_Puzzle_Doors>("Great_Puzzle_Doors");

		// Stage 1: a beetle three places from the gap does not move; one or two places away it slides in.
		Tap("BeetleButton0");
		Assert.Equal(DoorBeetles, game.Grid.Select(b => b.name));
		Assert.Equal(At("Place0"), At("GreenBeetle0_1"));
		foreach (int b in new[] { 2, 4, 5, 3, 1, 0, 2, 4, 6, 5, 3, 1, 2, 4 }) Tap("BeetleButton" + b, 0.6f);
		Assert.False(Has(States_t.CH18_STAGE1_COMPLETE));
		Tap("BeetleButton3", 0.6f);
		Assert.True(Has(States_t.CH18_STAGE1_COMPLETE));
		Assert.Equal("InvisibleBeetle", game.Grid[3].name);
		Assert.Equal(At("Place0"), At(game.Grid[0].name));

		// Stage 2: turns of 2, 3 and 1 steps.
		Tap("Icon0", 0.3f);
		Tap("Icon0", 0.3f);
		Tap("Icon1", 0.3f);
		Tap("Icon1", 0.3f);
		Tap("Icon1", 0.3f);
		Assert.False(Has(States_t.CH18_STAGE2_COMPLETE));
		Tap("Icon2", 0.3f);
		Assert.True(Has(States_t.CH18_STAGE2_COMPLETE));
		Assert.Equal(90f, game.Icons[2].transform.localEulerAngles.z, 1);

		// Stage 3: F,T,F,F,F lights statue one, then T,F,T,T,T statue two; the doors open.
		Tap("Toggle1");
		Assert.True(game.StatueOne && game.Glow1.Visible && game.Pulse1.Visible);
		Assert.True(Find<ShowHide>("Scars1").Visible);
		foreach (int i in new[] { 0, 1, 2, 3 }) Tap("Toggle" + i);
		Assert.False(MiniGameScene.Won(game));
		Tap("Toggle4");
		Assert.True(game.StatueOne && game.StatueTwo && game.Glow2.Visible);
		Assert.True(Has(States_t.CH18_STAGE3_COMPLETE) && Find<ShowHide>("DoorsOpen").Visible && MiniGameScene.Won(game));
		Assert.Empty(Engine.Errors);

		mg.Reload();
		Assert.True(Find<Great_Puzzle_Doors>("Great_Puzzle_Doors").WinGame_HasWon);
	}

	// ---- The lock pick ----

	static void LockPick(Transform owner)
	{
		LockPickGame g = ChapterScene.Add<LockPickGame>("LockPickGame", owner);
		Transform t = g.transform;
		g.Springs = Enumerable.Range(0, 5).Select(i =>
		{
			Mover m = ChapterScene.Add<Mover>("Spring" + i, t, -200 + 100 * i, 100);
			m.gameObject.AddComponent<MeshRenderer>();
			m.Toggle = true;
			m.position = new Vector3(-200 + 100 * i, 60, 0);
			m.duration = 0.2f;
			return m;
		}).ToArray();
		LockPicker pick = ChapterScene.Spot<LockPicker>("Pick", t, -350, 0, 20, 60);
		pick.Type = POINTER_INFO.INPUT_EVENT.DRAG;
		pick.Springs = g.Springs.Select(m => m.gameObject).ToArray();
		pick.TopLeft = Obj("TopLeft", t, -250, 100);
		pick.TopRight = Obj("TopRight", t, 250, 100);
		pick.theGame = g;
		// The pick rises against the spring and drops back.
		g.LockPick = pick.gameObject.AddComponent<Mover>();
		g.LockPick.objGUID = "PickLift";
		g.LockPick.RelativeMotion = g.LockPick.Toggle = true;
		g.LockPick.position = new Vector3(0, 30, 0);
		g.LockPick.duration = 0.2f;
		g.ActionOnWin.ShowObjects = new[] { ChapterScene.Showable("LockOpen", t, false) };
	}

	// The lock in the room opens the puzzle; unlike the other games the lock pick leaves the camera's drag-to-pan on, so the
	// tap turns it off.
	static MiniGameScene LockScene()
	{
		return new MiniGameScene
		{
			Game = LockPick,
			Shown = false,
			Room = root =>
			{
				HotSpot keyhole = ChapterScene.Spot<HotSpot>("Keyhole", root, 400, -150);
				keyhole.ActionsOnClick.ShowObjects = new[] { root.GetChild(0).GetComponent<ShowHide>() };
				keyhole.ActionsOnClick.ZoomControl = ZoomState.Disable;
			},
		};
	}

	static void Press(int spring)
	{
		Drag("Pick", "Spring" + spring, 0.1f);
		Assert.Equal(At("Spring" + spring).x - 10, At("Pick").x, 2);
		Tap("Pick", 0.6f);
	}

	static bool[] Down() { return Enumerable.Range(0, 5).Select(i => Find<Mover>("Spring" + i).bMoved).ToArray(); }

	[Fact]
	public void ThePickSnapsUnderASpringATapPressesItAndTwoFourOneOpensTheLock()
	{
		Host.Reset();
		var mg = LockScene();
		mg.Load();
		Tap("Keyhole");
		LockPickGame game = Find<LockPickGame>("LockPickGame");

		// The wrong order: three springs stay down, the fourth press lifts them all.
		foreach (int s in new[] { 2, 1, 4 }) Press(s);
		Assert.Equal(new[] { false, true, true, false, true }, Down());
		Assert.Equal(60, At("Spring1").y, 2);
		Assert.Equal(0, At("Pick").y, 2);
		Assert.False(Find<ShowHide>("LockOpen").Visible);
		Press(3);
		Assert.Equal(new bool[5], Down());
		Assert.Equal(100, At("Spring1").y, 2);

		// A drag past the right end keeps the pick under the last spring.
		Host.Drag(GameObject.Find("Pick"), GameObject.Find("TopRight"), 60);
		Assert.Equal(At("Spring4").x - 10, At("Pick").x, 2);

		foreach (int s in new[] { 2, 4, 1 }) Press(s);
		Assert.True(Find<ShowHide>("LockOpen").Visible && MiniGameScene.Won(game));
		Assert.Empty(Engine.Errors);

		mg.Reload();
		Assert.True(Find<LockPickGame>("LockPickGame").WinGame_HasWon);
		Assert.Equal(new[] { false, true, true, false, true }, Down());
	}

	[Fact]
	public void SkipOpensTheLockOnceTheSkipButtonHasCharged()
	{
		Host.Reset();
		var mg = LockScene();
		mg.Load();
		Tap("Keyhole");
		Engine.Seconds(32f);
		MiniGameScene.TapSkip();
		Assert.True(Find<ShowHide>("LockOpen").Visible && MiniGameScene.Won(Find<LockPickGame>("LockPickGame")));
	}
}
