using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Pipe = PipePieceConnection.Connection_t;

// Flipper tiles, the engine, the geared door, water pipes, princess handles, the safe, the tree top,
// the water statue, toggles and snap drops; each played from taps and drags in a mini-game scene (MiniGameScene).
public class MechanismPuzzleTests
{
	static GameObject Find(string name) { return GameObject.Find(name); }
	static bool Has(States_t s) { return ChapterScene.Data.HasState(s); }
	static void Tap(string name) { Host.Tap(Find(name)); }
	static bool Shown(string name) { return Find(name).GetComponent<ShowHide>().Visible; }
	static void TapAll(string names) { foreach (string n in names.Split(' ')) Tap(n); }
	static T Spot<T>(string name, Transform parent, float x, float y, float size = 50) where T : Component { return ChapterScene.Spot<T>(name, parent, x, y, size, size); }
	// A tappable spot that sends method to target (null: to its own object).
	static HotSpot Calls(string name, Transform parent, float x, float y, MonoBehaviour target, string method)
	{
		HotSpot h = Spot<HotSpot>(name, parent, x, y);
		h.ActionsOnClick.reflectTo = target ?? h;
		h.ActionsOnClick.methodName = method;
		return h;
	}
	// A rotator that turns a full circle in steps, round and round, each step taking duration.
	static Rotator Turner(Rotator r, int steps, float duration)
	{
		r.NumSteps = steps;
		r.Loop = true;
		r.Final = new Vector3(0, 0, 360);
		r.duration = duration;
		return r;
	}
	// What a win does here: a state, and the game's owner closes.
	static void OnWin(ActionOnHelper a, Transform owner)
	{
		a.AddState.State = States_t.BOTH_WIN;
		a.HideObjects = new[] { owner.GetComponent<ShowHide>() };
	}
	static void Won(MiniGame game)
	{
		Assert.True(MiniGameScene.Won(game) && Has(States_t.BOTH_WIN));
		Assert.False(Shown("GameOwner") || MiniGameScene.SkipShown);
		Assert.Empty(Engine.Errors);
	}
	// A later launch: the game is opened again and comes back won, with no skip.
	static void Reopened(MiniGameScene scene, string game)
	{
		scene.Reload().GetComponent<ShowHide>().Show(false);
		Engine.Frame();
		Assert.True(Find(game).GetComponent<MiniGame>().WinGame_HasWon);
		Assert.False(MiniGameScene.SkipShown);
	}

	// Flipper tiles: 19 tiles in two rows ("Tile0".."Tile18"); tiles 6, 12 and 18 must show face 1, 11 and 13 face 0.
	// GameOver slides 800 up from below, once, with its "TryAgain" button, which resets the board.
	static void Flipper(Transform owner)
	{
		FlipperPuzzleGame game = ChapterScene.Add<FlipperPuzzleGame>("FlipperPuzzle_Minigame", owner);
		game.WinConditions = new int[19];
		game.WinConditions[6] = game.WinConditions[12] = game.WinConditions[18] = 1;
		game.FlipperPieces = Enumerable.Range(0, 19).Select(i =>
		{
			FlipperPuzzlePiece tile = Spot<FlipperPuzzlePiece>("Tile" + i, owner, -270 + 60 * (i % 10), 100 - 80 * (i / 10));
			tile.gameObject.AddComponent<PackedSprite>().textureAnimations = new[] { new TextureAnim(), new TextureAnim() };
			return tile;
		}).ToArray();
		game.GameOver = ChapterScene.Add<Mover>("GameOver", owner, 0, -1000);
		game.GameOver.position = new Vector3(0, 800, 0);
		game.GameOver.RelativeMotion = true;
		Calls("TryAgain", game.GameOver.transform, 0, 0, game, "Reset");
		OnWin(game.ActionOnWin, owner);
	}

	[Fact]
	public void FlipperTiles_TheFifthWrongCheckLocksTheBoardUntilTryAgainAndTheRightTilesWin()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Flipper };
		scene.Load();
		FlipperPuzzleGame game = Find("FlipperPuzzle_Minigame").GetComponent<FlipperPuzzleGame>();

		TapAll("Tile0 Tile1 Tile1 Tile2 Tile3");
		Assert.Equal(new[] { 1, 0, 1, 1 }, game.FlipperPieces.Take(4).Select(t => t.CurrentAnim));
		Assert.Equal(4, game.CurrentStep);
		Tap("Tile4");
		Assert.Equal(new Vector3(0, -200, 0), game.GameOver.transform.localPosition);
		Assert.All(game.FlipperPieces, t => Assert.Equal(Vector3.zero, t.GetComponent<BoxCollider>().size));
		Tap("Tile6");
		Assert.Equal(0, game.FlipperPieces[6].CurrentAnim);

		Tap("TryAgain");
		Assert.Equal(0, game.CurrentStep);
		Assert.All(game.FlipperPieces, t => Assert.True(t.CurrentAnim == 0 && t.GetComponent<BoxCollider>().size == new Vector3(50, 50, 1)));
		TapAll("Tile6 Tile12");
		Assert.False(game.WinGame_HasWon);
		Tap("Tile18");
		Won(game);
		Reopened(scene, "FlipperPuzzle_Minigame");
	}

	// The safe: digit buttons "Key3", "Key4", "Key9", "Key14" around the game object "SAFE_PUZZLE".
	static void Safe(Transform owner)
	{
		Safe_Puzzle_Game safe = ChapterScene.Add<Safe_Puzzle_Game>("SAFE_PUZZLE", owner);
		safe.LeftSide = new int[5];
		safe.LeftSideValues = new[] { 3, 9, 4, 9, 3 };
		safe.RightSide = new int[7];
		safe.RightSideValues = new[] { 3, 9, 4, 14, 9, 4, 3 };
		safe.Left_Win = States_t.LEFT_WIN;
		safe.Right_Win = States_t.RIGHT_WIN;
		OnWin(safe.ActionOnWin, owner);
		int x = -150;
		foreach (int digit in new[] { 3, 4, 9, 14 }) Spot<Safe_Puzzle_Button>("Key" + digit, owner, x += 60, 0).KeyValue = digit;
	}

	[Fact]
	public void TheSafe_AWrongDigitClearsTheLeftCodeAndBothCodesAddTheirStatesForGood()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Safe };
		scene.Load();
		Safe_Puzzle_Game safe = Find("SAFE_PUZZLE").GetComponent<Safe_Puzzle_Game>();
		Action<string> enter = code => TapAll(string.Join(" ", code.Split('-').Select(d => "Key" + d).ToArray()));

		enter("3-9-4-4");
		Assert.Equal(new int[5], safe.LeftSide);
		Assert.Equal(-1, safe.Presses);
		enter("3-9-4-9-3");
		Assert.True(Has(States_t.LEFT_WIN) && !Has(States_t.RIGHT_WIN));
		enter("3-9-4-14-9-4-3");
		Assert.True(Has(States_t.RIGHT_WIN) && Engine.Errors.Count == 0);

		scene.Reload();
		Assert.True(Has(States_t.LEFT_WIN) && Has(States_t.RIGHT_WIN));
	}

	// Princess handles: "HandleA" and "HandleB", each turned by its trigger ("TurnA", "TurnB") and turning its three
	// pictures ("A0".."A2", "B0".."B2", a quarter in 0.5 s) in pairs; the win is A at step 2 and B at step 1.
	static void Princess(Transform owner)
	{
		PrincessPuzzle game = ChapterScene.Add<PrincessPuzzle>("Princess", owner);
		game.WinValues = new[] { 2, 1 };
		game.GameHandles = new[] { "A", "B" }.Select((n, i) =>
		{
			PrincessPuzzleHandles h = ChapterScene.Add<PrincessPuzzleHandles>("Handle" + n, owner, -200 + 400 * i, -100);
			Rotator lever = h.gameObject.AddComponent<Rotator>();
			lever.NumSteps = 1;
			lever.Final = new Vector3(0, 0, 30);
			h.GameController = game;
			h.ButtonSteps = 3;
			h.TriggerSound = new AudioClip("creak");
			h.Pictures = Enumerable.Range(0, 3).Select(p => Turner(ChapterScene.Add<Rotator>(n + p, owner, -300 + 400 * i + 100 * p, 100), 4, 0.5f)).ToArray();
			h.RotateTrigger = Calls("Turn" + n, owner, -200 + 400 * i, -200, h, "HandleRotation");
			return h;
		}).ToArray();
		OnWin(game.ActionOnWin, owner);
	}

	[Fact]
	public void PrincessHandles_EachStepTurnsTwoPicturesAndTheHandlesAtTheirValuesWin()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Princess };
		scene.Load();
		PrincessPuzzle game = Find("Princess").GetComponent<PrincessPuzzle>();
		Func<string, int> step = n => Find(n).GetComponent<Rotator>().currentStep;

		Tap("TurnA");
		Assert.Equal(Vector3.zero, Find("TurnA").GetComponent<BoxCollider>().size);
		Tap("TurnA");
		Assert.Equal(1, game.GameHandles[0].ItemStep);
		Engine.Seconds(0.6f);
		Tap("TurnA");
		Engine.Seconds(0.6f);
		Assert.Equal(new[] { 1, 2, 1, 0 }, new[] { "A0", "A1", "A2", "HandleA" }.Select(step));
		Assert.Equal(new[] { "creak", "creak" }, ChapterScene.Controller.sfxAudioSource.Played.Select(c => c.name));

		// A past its value: B at its value does not win; A round again to 2 does.
		foreach (string turn in new[] { "TurnA", "TurnB", "TurnA", "TurnA" })
		{
			Assert.False(game.WinGame_HasWon);
			Tap(turn);
			Engine.Seconds(0.6f);
		}
		Assert.Equal(new[] { 2, 1 }, game.GameHandles.Select(h => h.ItemStep));
		Won(game);
		Reopened(scene, "Princess");
	}

	// Water pipes: the 10 x 5 grid is 500 x 250 at the centre (cell (0,0) at (-225, 100), 50 a cell); water comes in
	// west of cell (-1,2) and must leave east of (9,2). A bridge pipe over columns 2..9 sits in row 1 until the
	// "Lever" (its home cell (2,2)) slides it down. Straight pieces are dragged from the "Supply", upright until a tap
	// lays them flat; "Valve" turns the water on and off; "Water" is the spray. Markers "Cell0", "Cell1" in row 2.
	static PipePieceConnection Joint(int x, int y, params Pipe[] ways)
	{
		return new PipePieceConnection { pc = new ChitPosition(x, y), Connections = ways };
	}
	static RotatorToConnection Way(int step, Pipe a, Pipe b) { return new RotatorToConnection { RotatorStepValue = step, Connection = a, Connect2IfNeeded = b }; }
	static void Pipes(Transform owner)
	{
		PipePuzzleGame game = ChapterScene.Add<PipePuzzleGame>("Pipes", owner);
		game.Grid = ChapterScene.Add<BoxCollider>("Grid", owner).gameObject;
		game.Grid.GetComponent<BoxCollider>().size = new Vector3(500, 250, 1);
		game.StartConnection = Joint(-1, 2, Pipe.East);
		game.WinConnection = Joint(10, 2, Pipe.West);
		game.waterParticle = Turner(ChapterScene.Add<Rotator>("Water", owner, 0, 1000), 4, 0);
		game.waterParticle.gameObject.AddComponent<ParticleEmitter>();
		OnWin(game.ActionOnWin, owner);

		StaticPipeElement bridge = ChapterScene.Add<StaticPipeElement>("Bridge", owner, 50, 50);
		bridge.bHorz = false;
		bridge.Connections = Enumerable.Range(0, 8).Select(i => Joint(i, -1, Pipe.West, Pipe.East)).ToArray();
		PipePuzzleExtendButton lever = Spot<HotSpot>("Lever", owner, 0, 0).gameObject.AddComponent<PipePuzzleExtendButton>();
		lever.transform.position = new Vector3(0, 0, -1);
		lever.Position = new ChitPosition(2, 2);
		lever.Pipe = bridge;
		game.Buttons = new[] { lever };

		game.PipeInventory = Spot<PipePuzzleInventory>("Supply", owner, -300, -200);
		game.PipeInventory.Type = POINTER_INFO.INPUT_EVENT.DRAG;
		game.PipeInventory.theGame = game;
		game.Pipe = Spot<PipePuzzlePiece>("Piece", owner, 0, 2000);
		game.Pipe.Type = POINTER_INFO.INPUT_EVENT.DRAG;
		game.Pipe.theGame = game;
		game.Pipe.itsRotator = Turner(game.Pipe.gameObject.AddComponent<Rotator>(), 4, 0);
		game.Pipe.RotationConnections = Enumerable.Range(0, 5).Select(i => i % 2 == 0 ? Way(i, Pipe.North, Pipe.South) : Way(i, Pipe.East, Pipe.West)).ToArray();
		Dragger drag = game.Pipe.gameObject.AddComponent<Dragger>();
		drag.NotifyObj = game.gameObject;
		drag.MethodName = "DropOnGrid";
		drag.MissDropMethod = "MissedDropGrid";
		drag.HotSpots = new[] { game.Grid };
		Calls("Valve", owner, 300, -200, game, "TurnOnPipe");
		for (int i = 0; i < 2; i++) new GameObject("Cell" + i).transform.position = new Vector3(-225 + 50 * i, 0, 0);
	}

	[Fact]
	public void WaterPipes_PiecesDraggedOntoTheGridAndTurnedWithTheBridgeDownCarryTheWaterOutAndAnOpenEndSprays()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Pipes };
		scene.Load();
		PipePuzzleGame game = Find("Pipes").GetComponent<PipePuzzleGame>();
		ParticleEmitter water = Find("Water").particleEmitter;

		Host.Drag(Find("Supply"), Find("Cell0"), 20);
		Host.Drag(Find("Supply"), Find("Cell1"), 20);
		Assert.Equal(new[] { new Vector3(-225, 0, -2), new Vector3(-175, 0, -2) }, game.BoardPieces.Select(p => p.transform.position));
		foreach (PipePuzzlePiece piece in game.BoardPieces.ToArray()) Host.Tap(piece.gameObject);
		Assert.All(game.BoardPieces, p => Assert.Equal(1, p.itsRotator.currentStep));

		// The bridge is still up: the water sprays east out of the second piece.
		Tap("Valve");
		Assert.True(water.emit && water.GetComponent<Rotator>().currentStep == 0 && !game.WinGame_HasWon);
		Assert.Equal(new Vector3(-150, 0, 0), water.transform.position);
		Tap("Valve");
		Assert.False(water.emit);

		Tap("Lever");
		Assert.Equal(0f, Find("Bridge").transform.position.y);
		Tap("Valve");
		Won(game);
		Reopened(scene, "Pipes");
	}

	// The tree top: carvings "LeftCarving" and "RightCarving" (below) to drag onto "LeftPlace" and "RightPlace"; the
	// panels then open and the dials "LeftDial" (at step 3) and "RightDial" (at 1) turn an eighth a tap, to 5.
	static TreePuzzlePiece Carving(string name, Transform owner, float x, Tree_Top_Puzzle game, GameObject place, bool right)
	{
		TreePuzzlePiece piece = Spot<TreePuzzlePiece>(name, owner, x, place == null ? -50 : -200);
		piece.Type = place == null ? POINTER_INFO.INPUT_EVENT.TAP : POINTER_INFO.INPUT_EVENT.DRAG;
		piece.renderer.sharedMaterial = new Material();
		piece.TextureStates = new Texture[] { new Texture2D("dull"), new Texture2D("lit") };
		piece.GameManager = game;
		piece.FinalSpot = place;
		piece.bRightSide = right;
		piece.gameObject.AddComponent<Dragger>().HotSpots = new[] { Find("LeftPlace"), Find("RightPlace") };
		return piece;
	}
	static void Tree(Transform owner)
	{
		Tree_Top_Puzzle game = ChapterScene.Add<Tree_Top_Puzzle>("TreeTop", owner);
		foreach (string side in new[] { "Left", "Right" })
		{
			ChapterScene.Add<BoxCollider>(side + "Place", owner, side == "Left" ? -200 : 200, 100).size = new Vector3(80, 80, 1);
			ChapterScene.Add<Mover>(side + "Panel", owner, side == "Left" ? -200 : 200, 250).position = new Vector3(0, 500, 0);
		}
		Func<string, ShowHide> hidden = n => ChapterScene.Showable(n, owner, false);
		game.LeftCollider = new GameObject("LeftHalf");
		game.RightCollider = new GameObject("RightHalf");
		game.LeftEyesRed = hidden("LeftEyesRed");
		game.LeftEyesBlue = hidden("LeftEyesBlue");
		game.RightEyesRed = hidden("RightEyesRed");
		game.RightEyesBlue = hidden("RightEyesBlue");
		game.Panels = new[] { Find("LeftPanel").GetComponent<Mover>(), Find("RightPanel").GetComponent<Mover>() };
		game.CorrectRotations = new[] { hidden("LeftGlow"), hidden("RightGlow") };
		game.PositiveDrop = new AudioClip("click");
		game.NegativeDrop = new AudioClip("thud");
		game.PuzzlePieces = new[] { Carving("LeftCarving", owner, -100, game, Find("LeftPlace"), false), Carving("RightCarving", owner, 100, game, Find("RightPlace"), true) };
		game.Dials = new[] { "LeftDial", "RightDial" }.Select((n, i) =>
		{
			TreePuzzlePiece dial = Carving(n, owner, -200 + 400 * i, game, null, i == 1);
			dial.FinalSpot = dial.gameObject;
			return Turner(dial.gameObject.AddComponent<Rotator>(), 8, 0);
		}).ToArray();
		OnWin(game.ActionOnWin, owner);
	}

	[Fact]
	public void TheTreeTop_ACarvingOnTheWrongPlaceTurnsTheEyesRedAndBothPlacedOpenThePanelsForTheDialsToWin()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Tree };
		scene.Load();
		Tree_Top_Puzzle game = Find("TreeTop").GetComponent<Tree_Top_Puzzle>();
		Func<string, string> look = n => Find(n).renderer.sharedMaterial.mainTexture.name;

		Host.Drag(Find("RightCarving"), Find("LeftPlace"), 20);
		Assert.True(look("RightCarving") == "dull" && Shown("LeftEyesRed"));
		Host.Drag(Find("RightCarving"), Find("RightPlace"), 20);
		Assert.True(look("RightCarving") == "lit" && Shown("RightEyesBlue") && !game.bPuzzlePiecesPlaced);
		Assert.Equal(new Vector3(200, 100, 0), Find("RightCarving").transform.position);
		Host.Drag(Find("LeftCarving"), Find("LeftPlace"), 20);
		Assert.Equal(new[] { "thud", "click", "click" }, ChapterScene.Controller.sfxAudioSource.Played.Select(c => c.name));
		Assert.True(game.bPuzzlePiecesPlaced && Shown("LeftEyesBlue"));
		Assert.Equal(new Vector3(0, 500, 0), Find("LeftPanel").transform.localPosition);
		Assert.False(Find("LeftCarving").collider.enabled || Find("RightCarving").collider.enabled);

		TapAll("LeftDial LeftDial LeftDial");
		Assert.True(game.Dials[0].currentStep == 5 && Shown("LeftGlow"));
		TapAll("RightDial RightDial RightDial");
		Assert.False(game.WinGame_HasWon || Shown("RightGlow"));
		Tap("RightDial");
		Won(game);
		Reopened(scene, "TreeTop");
	}

	// The water statue, on its owner's own object: three faces ("Face0".."Face2") and three aquatic pieces
	// ("Fish0".."Fish2"), each turned a quarter in 0.5 s by a tap on it; "Fountain" starts stage 2.
	static Rotator TappedTurner(string name, Transform owner, float x, float y)
	{
		Rotator r = Turner(Spot<HotSpot>(name, owner, x, y).gameObject.AddComponent<Rotator>(), 4, 0.5f);
		r.GetComponent<HotSpot>().ActionsOnClick.RotateObjects = new[] { r };
		return r;
	}
	static void Statue(Transform owner)
	{
		Water_Statue_Puzzle game = owner.gameObject.AddComponent<Water_Statue_Puzzle>();
		game.objGUID = "Statue";
		game.ColumnFaces = Enumerable.Range(0, 3).Select(i => TappedTurner("Face" + i, owner, -100 + 100 * i, 150)).ToArray();
		game.AquaticPieces = Enumerable.Range(0, 3).Select(i => TappedTurner("Fish" + i, owner, -100 + 100 * i, -100)).ToArray();
		game.StageTwoActionOnWin.AddState.State = States_t.LEFT_WIN;
		OnWin(game.StageThreeActionOnWin, owner);
		Calls("Fountain", owner, 300, 0, game, "Stage02On");
	}

	[Fact]
	public void TheWaterStatue_TheSpunFacesTurnedToStep3OpenStage2AndTheAquaticPiecesAt133Win()
	{
		Host.Reset();
		UnityEngine.Random.seed = 3;
		var scene = new MiniGameScene { Game = Statue };
		Water_Statue_Puzzle game = scene.Load().GetComponent<Water_Statue_Puzzle>();
		Action<string, int> turnTo = (name, step) =>
		{
			for (int i = 0; Find(name).GetComponent<Rotator>().currentStep != step; i++) { Assert.True(i < 4); Tap(name); Engine.Seconds(0.6f); }
		};

		Tap("Fountain");
		Engine.Seconds(4);
		Assert.Equal(6, game.RotationCount);
		turnTo("Face0", 3);
		turnTo("Face1", 3);
		Assert.False(Has(States_t.LEFT_WIN));
		turnTo("Face2", 3);
		Assert.True(Has(States_t.LEFT_WIN) && game.bStage03);

		// The first piece one short of its place: no win until it comes round to 1.
		turnTo("Fish0", 2);
		turnTo("Fish1", 3);
		turnTo("Fish2", 3);
		Assert.False(game.WinGame_HasWon);
		turnTo("Fish0", 1);
		Won(game);
		Reopened(scene, "GameOwner");
	}

	// A player's drag of the item in slot N onto a target, then a second for it to settle.
	static void DragSlot(int slot, string onto)
	{
		ChapterScene.DragSlot(slot, onto);
		Engine.Seconds(1);
	}
	// A place for one inventory item that adds a state when it takes it.
	static T Bay<T>(string name, Transform owner, float x, Inventory_Items_t item, States_t placed) where T : SceneInventoryHotSpot
	{
		T bay = ChapterScene.Spot<T>(name, owner, x, 100, 80, 80);
		AcceptInventoryData takes = Engine.Serialized<AcceptInventoryData>();
		takes.Item = item;
		takes.InvDropAction.AddState.State = placed;
		bay.Inventory = new[] { takes };
		return bay;
	}
	// The engine: bars 1 and 2 go in "Bay1" and "Bay2"; each drop asks the engine to check its WinStates.
	static void EngineRoom(Transform owner)
	{
		Engine_Puzzle game = ChapterScene.Add<Engine_Puzzle>("Engine", owner);
		game.WinStates = new[] { States_t.ROWONE_CORRECT, States_t.ROWTWO_CORRECT };
		game.NeedStates = new[] { States_t.CH13_ENGINE_PUZZLE_OPEN, States_t.CH13_CAVE_OPEN };
		OnWin(game.ActionOnWin, owner);
		for (int i = 0; i < 2; i++)
		{
			ActionOnHelper drop = Bay<EnginePuzzleSlot>("Bay" + (i + 1), owner, -100 + 200 * i, Inventory_Items_t.CH13_ENGINE_BAR1 + i, game.WinStates[i]).Inventory[0].InvDropAction;
			drop.reflectTo = game;
			drop.methodName = "CheckWin";
		}
	}
	// The geared door: gears 0 and 1 go on "Bay1" and "Bay2"; a watcher sends CheckWin once both are placed.
	static void GearedDoor(Transform owner)
	{
		GearedDoorPuzzle game = ChapterScene.Add<GearedDoorPuzzle>("Door", owner);
		OnWin(game.ActionOnWin, owner);
		ActionOnStateChange watcher = ChapterScene.Add<ActionOnStateChange>("DoorWatch", owner);
		watcher.theAction.reflectTo = game;
		watcher.theAction.methodName = "CheckWin";
		watcher.Conds.RequiredALL = new Precondition[2];
		for (int i = 0; i < 2; i++)
		{
			Bay<GearPuzzleSpot>("Bay" + (i + 1), owner, -100 + 200 * i, Inventory_Items_t.CH22_PUZGEAR00 + i, States_t.CH22_GEAR00_PLACED + i);
			watcher.Conds.RequiredALL[i] = Engine.Serialized<Precondition>();
			watcher.Conds.RequiredALL[i].State.State = States_t.CH22_GEAR00_PLACED + i;
		}
	}

	[Fact]
	public void TheEngineAndTheGearedDoor_PartsDraggedFromTheInventoryOntoTheirPlacesWinAndAWrongPartIsRefused()
	{
		foreach (var room in new[] { new { game = "Engine", build = (Action<Transform>)EngineRoom, part = Inventory_Items_t.CH13_ENGINE_BAR1 },
			new { game = "Door", build = (Action<Transform>)GearedDoor, part = Inventory_Items_t.CH22_PUZGEAR00 } })
		{
			Host.Reset();
			Inventory_Items_t first = room.part, second = room.part + 1;
			var scene = new MiniGameScene { Game = room.build };
			scene.Chapter.Items = new[] { first, second };
			scene.Load();
			MiniGame game = Find(room.game).GetComponent<MiniGame>();
			var bar = InventoryController.instance.Inventory;
			InventoryController.instance.AddToInventory(first, 1);
			InventoryController.instance.AddToInventory(second, 1);

			DragSlot(2, "Bay1");
			Assert.True(bar.Count == 2 && Find("Bay1").GetComponent<SceneInventoryHotSpot>().CurrentItem == Inventory_Items_t.NONE);
			DragSlot(1, "Bay1");
			Assert.True(bar.Single().ID == second && Find("Bay1").GetComponent<SceneInventoryHotSpot>().CurrentItem == first);
			Assert.False(game.WinGame_HasWon);
			DragSlot(1, "Bay2");
			Assert.Empty(bar);
			Won(game);

			scene.Reload();
			Assert.True(Find(room.game).GetComponent<MiniGame>().WinGame_HasWon);
			Assert.True(Find("Bay1").GetComponent<SceneInventoryHotSpot>().CurrentItem == first && Find("Bay2").GetComponent<SceneInventoryHotSpot>().CurrentItem == second);
		}
	}

	// Toggles and a snap drop around a plain mini-game ("Shrine", _MiniGameBase). "Sun", "Moon" and "Star" set the code
	// wheels "Wheel0".."Wheel2" in turn; the whole code shows the "Socket", where the dragged "Gem" snaps, locks and
	// wins. "Wick" shows the "Lamp"'s next flame, "Snuff" puts it out; "Fish" (HO_MultiTouch) takes its next pose on a
	// tap; each tap of "Pour" shows the next of "Bottle0".."Bottle2" from the last.
	static MultiStateToggle Toggle(string name, Transform owner, float x, params string[] images)
	{
		MultiStateToggle t = ChapterScene.Add<MultiStateToggle>(name, owner, x, 150);
		t.Persist = true;
		t.theImageList = images.Select(n => ChapterScene.Add<MeshRenderer>(name + n, owner, 2000, 0).gameObject).ToArray();
		return t;
	}
	static void Shrine(Transform owner)
	{
		_MiniGameBase game = ChapterScene.Add<_MiniGameBase>("Shrine", owner);
		OnWin(game.ActionOnWin, owner);
		ShowHide socket = ChapterScene.Showable("Socket", owner, false, 0, -150);
		socket.gameObject.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		SnappingHotSpot snap = socket.gameObject.AddComponent<SnappingHotSpot>();
		snap.SnapTo = socket.gameObject;
		snap.ActionOnDrop.reflectTo = game;
		snap.ActionOnDrop.methodName = "CheckWin";
		HotSpot gem = Calls("Gem", owner, 300, -150, null, "StartDrag");
		gem.Type = POINTER_INFO.INPUT_EVENT.PRESS;
		gem.ActionsOnClick.ZoomControl = ZoomState.Disable;
		Dragger drag = gem.gameObject.AddComponent<Dragger>();
		drag.objGUID = "Gem";
		drag.Persist = true;
		drag.HotSpots = new[] { socket.gameObject };

		ListOfMultiStateToggles code = ChapterScene.Add<ListOfMultiStateToggles>("Code", owner);
		code.Persist = true;
		code.Toggles = Enumerable.Range(0, 3).Select(i => Toggle("Wheel" + i, owner, -100 + 100 * i, "Sun", "Moon", "Star")).ToArray();
		code.ActionOnComplete.ShowObjects = new[] { socket };
		for (int i = 0; i < 3; i++)
		{
			HotSpot b = Spot<HotSpot>(new[] { "Sun", "Moon", "Star" }[i], owner, -100 + 100 * i, 50);
			b.ActionsOnClick.Toggle = code;
			b.ActionsOnClick.TogleIndex = i;
		}
		code.Toggles[0].ActionOnToggle.AddState.State = States_t.ROWONE_CORRECT;

		MultiStateToggle lamp = Toggle("Lamp", owner, -300, "Low", "High");
		Calls("Wick", owner, -300, 50, lamp, "ToggleNext");
		Calls("Snuff", owner, -300, -50, lamp, "DisableToggle");
		HotSpot fish = Calls("Fish", owner, 300, 150, null, "NextAnim");
		fish.gameObject.AddComponent<PackedSprite>().textureAnimations = new[] { new TextureAnim(), new TextureAnim(), new TextureAnim() };
		fish.gameObject.AddComponent<HO_MultiTouch>();
		MagicBottle bottles = ChapterScene.Add<MagicBottle>("Bottles", owner);
		bottles.NumberRemaining = 3;
		bottles.Bottles = Enumerable.Range(0, 3).Select(i => ChapterScene.Showable("Bottle" + i, owner, false, 200 + 50 * i, 50)).ToArray();
		Calls("Pour", owner, 300, 50, bottles, "UpdateCount");
	}

	[Fact]
	public void TogglesAndASnapDrop_TheCodeWheelsOpenTheSocketWhereTheGemSnapsAndWinsAndTheLampFishAndBottlesStepOnTaps()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Shrine };
		scene.Load();
		Func<string, Vector3> at = n => Find(n).transform.position;
		Func<int[]> wheels = () => Find("Code").GetComponent<ListOfMultiStateToggles>().Toggles.Select(t => t.TogglePosition).ToArray();

		// Before the code is whole the socket is shut: the gem flies back.
		Host.Drag(Find("Gem"), Find("Socket"));
		Engine.Seconds(1);
		Assert.Equal(new Vector3(300, -150, 0), at("Gem"));
		TapAll("Star Sun");
		Assert.False(Shown("Socket"));
		Tap("Moon");
		Assert.Equal(new[] { 2, 0, 1 }, wheels());
		Assert.Equal(new Vector3(-100, 150, 0), at("Wheel0Star(Clone)"));
		Assert.Equal(new Vector3(2000, 0, 0), at("Wheel0Sun(Clone)"));
		Assert.True(Has(States_t.ROWONE_CORRECT) && Shown("Socket"));

		MultiStateToggle lamp = Find("Lamp").GetComponent<MultiStateToggle>();
		TapAll("Wick Wick Wick");
		Assert.Equal(0, lamp.TogglePosition);
		Tap("Snuff");
		Assert.Equal(-1, lamp.TogglePosition);
		TapAll("Fish Fish Fish Pour Pour");
		Assert.Equal(new[] { 1, 2, 0 }, Find("Fish").GetComponent<PackedSprite>().Played);
		Assert.Equal(new[] { false, true, true }, new[] { "Bottle0", "Bottle1", "Bottle2" }.Select(Shown));

		Host.Drag(Find("Gem"), Find("Socket"));
		Assert.True(at("Gem") == new Vector3(0, -150, 0) && Find("Gem").GetComponent<Dragger>().Locked);
		Won(Find("Shrine").GetComponent<MiniGame>());
		Reopened(scene, "Shrine");
		Assert.Equal(new[] { 2, 0, 1 }, wheels());
		Assert.True(at("Gem") == new Vector3(0, -150, 0) && Find("Gem").GetComponent<Dragger>().Locked);
	}

	[Fact]
	public void TheSkipWinsTheEngineOnlyWithItsNeedStatesTheHandlesAndTheSafeAtOnceAndNotTheTreeBar()
	{
		var games = new[]
		{
			new { name = "Engine", build = (Action<Transform>)EngineRoom, skips = true },
			new { name = "Princess", build = (Action<Transform>)Princess, skips = true },
			new { name = "SAFE_PUZZLE", build = (Action<Transform>)Safe, skips = true },
			new { name = "TreeBar", build = (Action<Transform>)(owner => ChapterScene.Add<TreeSceneBar>("TreeBar", owner)), skips = false },
		};
		foreach (var g in games)
		{
			Host.Reset();
			new MiniGameScene { Game = g.build }.Load();
			MiniGame game = Find(g.name).GetComponent<MiniGame>();
			Assert.True(MiniGameScene.SkipShown);
			if (g.name == "Engine")
			{
				Engine.Seconds(31);
				MiniGameScene.TapSkip();
				Assert.False(MiniGameScene.Won(game));
				ChapterScene.Data.AddState(States_t.CH13_ENGINE_PUZZLE_OPEN);
				ChapterScene.Data.AddState(States_t.CH13_CAVE_OPEN);
			}
			Engine.Seconds(31);
			Debug.Messages.Clear();
			MiniGameScene.TapSkip();
			Assert.Equal(g.skips, MiniGameScene.Won(game) && Has(States_t.BOTH_WIN));
			Assert.Equal(!g.skips, Debug.Messages.Contains("Error: SendMessage Skip has no receiver!"));
		}
	}
}
