/*
 * Runs each mini-game of a chapter scene in its own test. Each builder places a game's objects
 * under the owner transform that MiniGameScene supplies. Taps reach game methods through an
 * ActionsOnClick reflectTo/methodName pair, and OnWin sets the win to add BOTH_WIN and hide the
 * owner. A test resets the host, loads the scene, then drives it with taps, item drops, pointer
 * presses and simulated seconds. It reads the result back the way a player would see it:
 * positions, rotations, shown flags, played clips. It then reloads the scene to check that the win
 * was kept. Every helper finds objects by name, so the names and positions in the builders must
 * match what the checks search for.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The mini-game frame and skip, Simon, the snake charmer, kings and queens, the dragon chest.
public class MiniGameTests
{
	static bool Has(States_t s) { return ChapterScene.Data.HasState(s); }
	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	/// <summary>
	/// Reads the ShowHide flag of a named object; the object must exist and carry a ShowHide, or
	/// the test fails with a null reference.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name).GetComponent<ShowHide>().Visible; }
	/// <summary>
	/// Taps the names in the order given; they must be separated by single spaces.
	/// </summary>
	static void TapAll(string names) { foreach (string n in names.Split(' ')) Tap(n); }
	/// <summary>
	/// An empty object placed at a local position under the parent, used only as a reference point
	/// the games read.
	/// </summary>
	static GameObject Marker(string name, Transform parent, float x, float y) { GameObject go = new GameObject(name); go.transform.parent = parent; go.transform.localPosition = new Vector3(x, y, 0); return go; }
	/// <summary>
	/// A precondition that holds once the one given state is set, used below in the skip's
	/// RequiredALL list.
	/// </summary>
	static Precondition Needs(States_t state)
	{
		Precondition p = Engine.Serialized<Precondition>();
		p.State.State = state;
		return p;
	}
	// What a win does in these tests: a state, and the game's owner closes.
	static void OnWin(ActionOnHelper a, Transform owner)
	{
		a.AddState.State = States_t.BOTH_WIN;
		// Hiding the owner is what the later Shown("GameOwner") checks look for after a win.
		a.HideObjects = new[] { owner.GetComponent<ShowHide>() };
	}

	// The dragon chest: the board's 8x8 cells 40 apart from (-280, 140), the pattern's from (80, 140); arrows "L0".."L7"
	// and "R0".."R7" beside the rows, "T0".."T7" and "B0".."B7" above and below the columns; Lock1..3 turn a quarter in
	// 0.5 s, the last one's end sends DoneRotating.
	static void Chest(Transform owner)
	{
		DragonChest chest = ChapterScene.Add<DragonChest>("Chest", owner);
		// Parked with no parent at x 5000, away from the board and the pattern.
		chest.RedSquare = ChapterScene.Add<DragonChestTile>("RedSquare", null, 5000, 0).gameObject;
		chest.RedSquare.AddComponent<MeshRenderer>();
		// TopLeft and BottomRight pair by index, giving the first and last cell centres of the
		// board and then of the pattern; for example, 8 columns 40 apart from -280 end at -280 +
		// 40 × 7 = 0, and from 80 they end at 360.
		chest.TopLeft = new[] { Marker("Board", owner, -280, 140), Marker("Pattern", owner, 80, 140) };
		chest.BottomRight = new[] { Marker("BoardEnd", owner, 0, -140), Marker("PatternEnd", owner, 360, -140) };
		// Lock1..3 sit at x -100, 0 and 100, since i runs 1 to 3.
		Rotator[] locks = Enumerable.Range(1, 3).Select(i => ChapterScene.Add<Rotator>("Lock" + i, owner, -200 + 100 * i, -300)).ToArray();
		// A single step straight to z 90 over 0.5 s, which is why the tests wait 0.6 s before
		// reading a lock's angle.
		foreach (Rotator r in locks) { r.NumSteps = 1; r.Final = new Vector3(0, 0, 90); r.duration = 0.5f; }
		chest.Lock1 = locks[0];
		chest.Lock2 = locks[1];
		chest.Lock3 = locks[2];
		// Only the third lock calls back, so a win can come only after its turn ends.
		chest.Lock3.ActionsAfter.reflectTo = chest;
		chest.Lock3.ActionsAfter.methodName = "DoneRotating";
		OnWin(chest.ActionOnWin, owner);
		// Each arrow sits one cell outside the board: L at -320 and R at 40 on the rows, T at y
		// 180 and B at -180 on the columns.
		for (int i = 0; i < 8; i++)
		{
			Arrow("L" + i, owner, -320, 140 - 40 * i, chest).IsLeft = true;
			Arrow("R" + i, owner, 40, 140 - 40 * i, chest).IsRight = true;
			Arrow("T" + i, owner, -280 + 40 * i, 180, chest).IsTop = true;
			Arrow("B" + i, owner, -280 + 40 * i, -180, chest).IsBottom = true;
		}
	}
	static DragonChestButton Arrow(string name, Transform owner, float x, float y, DragonChest chest)
	{
		DragonChestButton b = ChapterScene.Spot<DragonChestButton>(name, owner, x, y, 30, 30);
		// The index is everything after the first letter, so "L7" gives 7; the names must have a
		// one-letter prefix.
		b.index = int.Parse(name.Substring(1));
		b.theGame = chest;
		return b;
	}

	[Fact]
	public void TheSkipShowsWhenItsConditionsHoldRechargesIn30SecondsAndWhenFullSkipsTheGameForGood()
	{
		// The skip is checked on the dragon chest, with a room hot spot that sets the skip's
		// condition.
		Host.Reset();
		var scene = new MiniGameScene
		{
			Game = owner =>
			{
				Chest(owner);
				// The skip shows only while LEFT_WIN is held, which the room's "Hint" spot adds
				// when tapped.
				owner.gameObject.AddComponent<SkipRequiredAction>().SkipAction.RequiredALL = new[] { Needs(States_t.LEFT_WIN) };
			},
			Room = room => ChapterScene.Spot<HotSpot>("Hint", room, 400, -300).ActionsOnClick.AddState.State = States_t.LEFT_WIN,
		};
		scene.Load();
		DragonChest chest = GameObject.Find("Chest").GetComponent<DragonChest>();
		// Loading the scene makes the chest the current mini-game, and a skip later clears it.
		Assert.Same(chest, ChapterScene.Data.m_CurrentMiniGame);
		Assert.False(GameObject.Find("ButtonList").collider.enabled);
		Assert.False(MiniGameScene.SkipShown);
		Tap("Hint");
		Assert.True(MiniGameScene.SkipShown);

		// Before it is full: the press empties the slider, the tap puts the fill back and skips nothing.
		Engine.Seconds(14);
		float fill = MiniGameScene.Slider;
		Assert.InRange(fill, 0.35f, 0.4f);
		SkipButton skip = MiniGameScene.Skip;
		Vector3 at = UIManager.instance.ScreenPointOf(skip.gameObject);
		// Pressing empties the slider on screen and brings the Pressed image to (440, 300);
		// releasing puts the same fill back and parks Pressed at y 1000.
		UIManager.instance.PointerDown(at);
		Assert.Equal(0, MiniGameScene.Slider);
		Engine.Frame();
		Assert.Equal(new Vector3(440, 300, 0), skip.Pressed.transform.position);
		Assert.Equal(new Vector3(400, 260, 0), skip.Unpressed.transform.position);
		UIManager.instance.PointerUp(at);
		Assert.Equal(fill, MiniGameScene.Slider);
		Assert.Equal(new Vector3(440, 1000, 0), skip.Pressed.transform.position);
		Assert.Equal(new Vector3(440, 300, 0), skip.Unpressed.transform.position);
		Assert.False(MiniGameScene.Won(chest));

		// 14 + 16.5 = 30.5 seconds since the skip showed, just past its 30-second charge, so the
		// ready sign is up.
		Engine.Seconds(16.5f);
		Assert.True(skip.skipReady.Visible);
		MiniGameScene.TapSkip();
		Assert.True(MiniGameScene.Won(chest) && Has(States_t.BOTH_WIN));
		// A skip counts as a full win: the owner hides, the skip hides, the slider and the current
		// mini-game are cleared, and BOTH_WIN is set.
		Assert.False(MiniGameScene.SkipShown || skip.skipReady.Visible || Shown("GameOwner"));
		Assert.Null(ChapterScene.Data.m_CurrentMiniGame);
		Assert.Equal(0, MiniGameScene.Slider);
		Assert.Empty(Engine.Errors);

		// A later launch: the game stays won and shows no skip, whatever the states do.
		Transform again = scene.Reload();
		again.GetComponent<ShowHide>().Show(false);
		Engine.Frame();
		ChapterScene.Data.AddState(States_t.RIGHT_WIN);
		Assert.True(GameObject.Find("Chest").GetComponent<DragonChest>().WinGame_HasWon);
		Assert.False(MiniGameScene.SkipShown);
	}

	static float Turned(string rotator) { return GameObject.Find(rotator).transform.localEulerAngles.z; }
	/// <summary>
	/// Matches world positions exactly, so tiles must land right on the 40-unit grid for a check to
	/// pass.
	/// </summary>
	static bool TileAt(float x, float y) { return UnityEngine.Object.FindObjectsOfType(typeof(DragonChestTile)).Any(t => ((DragonChestTile)t).transform.position == new Vector3(x, y, 0)); }

	[Fact]
	public void TheArrowsShiftRowsAndColumnsWithWrapAndEachPatternMatchedTurnsALockTillTheChestOpens()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Chest };
		scene.Load();
		DragonChest chest = GameObject.Find("Chest").GetComponent<DragonChest>();
		// At the start a tile sits at the board's top-left cell, and the top-right cell is free.
		Assert.True(TileAt(-280, 140) && !TileAt(0, 140));
		// L0 shifts row 0 left with wrap, so the tile in column 0 (x -280) moves to column 7 (x
		// 0).
		Tap("L0");
		Assert.True(TileAt(0, 140) && !TileAt(-160, 140));
		// B7 acts on column 7 (x -280 + 40 × 7 = 0), the column the wrapped tile now sits in.
		Tap("B7");
		Assert.True(TileAt(0, 140) && TileAt(0, 100) && !TileAt(0, -20));
		// A full second with no pattern matched leaves Lock1 at 0.
		TapAll("T7 R0");
		Engine.Seconds(1);
		Assert.Equal(0f, Turned("Lock1"));

		// These shifts complete the first pattern; 0.6 s is just over the lock's 0.5 s turn.
		TapAll("R1 R2 R2 R3 R3 R3 L5 L6 L6 L7 L7 L7");
		Engine.Seconds(0.6f);
		Assert.Equal(90f, Turned("Lock1"), 3);
		// (80, -20) is the pattern's column 0, row 4, since 140 - 40 × 4 = -20.
		Assert.True(TileAt(-280, 140) && TileAt(80, -20));
		TapAll("L4 B1 B2 B2 B3 L5 B3 L6 B3 R7 B0");
		Engine.Seconds(0.6f);
		Assert.Equal(90f, Turned("Lock2"), 3);
		Assert.False(MiniGameScene.Won(chest));
		// The third match alone does not win: the win waits for DoneRotating at the end of Lock3's
		// turn.
		TapAll("L4 L5 L6 L6 L7 R0 R1 R2 R3 R3 T5 T5 T6 T6 T6 R0 R0 L3 B5 L6 T1");
		Assert.False(MiniGameScene.Won(chest));
		Engine.Seconds(0.6f);
		Assert.Equal(90f, Turned("Lock3"), 3);
		Assert.True(MiniGameScene.Won(chest) && Has(States_t.BOTH_WIN));
		Assert.False(MiniGameScene.SkipShown || Shown("GameOwner"));
		Assert.Empty(Engine.Errors);

		// After the reload the chest is still won and its owner stays hidden.
		scene.Reload();
		Assert.True(GameObject.Find("Chest").GetComponent<DragonChest>().WinGame_HasWon);
		Assert.False(Shown("GameOwner"));
	}

	// Kings and queens: the 17 squares of a cross (rows 0, 1, 3, 4 at columns 1-3, all of row 2) named "C<row><column>",
	// 100 apart from (-200, 200); kings start above, queens below. The move counter shows 0, 0, 2; the "GameOver" sign
	// slides in from y 1000. "Machine" opens the game when LEFT_WIN is held, else the "SlidePuzzle".
	static void Coins(Transform owner)
	{
		// Builds the kings-and-queens board. Each square is a tappable CoinPuzzlePiece holding its
		// row, column and starting state, while King and Queen are the models the game places on
		// the squares. Three counters share the digit models, and the GameOver mover slides in
		// when the moves run out.
		CoinPuzzleGame game = ChapterScene.Add<CoinPuzzleGame>("Coins", owner);
		game.King = Piece("King");
		game.Queen = Piece("Queen");
		game.ParentForPieces = new GameObject("Pieces");
		game.ParentForPieces.transform.parent = owner;
		// 17 squares: 4 rows of 3, plus the 5 of row 2.
		game.PuzzlePieces = new CoinPuzzlePiece[17];
		int n = 0;
		for (int r = 0; r < 5; r++)
			for (int c = 0; c < 5; c++)
			{
				// Skips the corners outside the cross: in every row but 2, only columns 1 to 3 are
				// kept.
				if (r != 2 && (c < 1 || c > 3)) continue;
				CoinPuzzlePiece pc = game.PuzzlePieces[n++] = ChapterScene.Spot<CoinPuzzlePiece>("C" + r + c, owner, -200 + 100 * c, 200 - 100 * r, 80, 80);
				pc.Pos.row = r;
				pc.Pos.column = c;
				// Kings fill rows 0 and 1 and row 2's columns 0 and 1; queens fill rows 3 and 4
				// and row 2's columns 3 and 4; only (2, 2) is left empty, as in the middle of
				// Kings.
				pc.State = r < 2 || (r == 2 && c < 2) ? CoinPuzzlePieceState.king : r > 2 || c > 2 ? CoinPuzzlePieceState.queen : CoinPuzzlePieceState.empty;
			}
		GameObject[] digits = Enumerable.Range(0, 10).Select(i => Piece("Digit" + i)).ToArray();
		game.HundredsCounter = Counter("Hundreds", owner, 300, digits, 0);
		game.TensCounter = Counter("Tens", owner, 340, digits, 0);
		game.OnesCounter = Counter("Ones", owner, 380, digits, 2);
		game.GameOver = ChapterScene.Add<Mover>("GameOver", owner, 0, 1000);
		game.GameOver.Toggle = true;
		game.positiveMoveSound = new AudioClip("slide");
		game.negativeMoveSound = new AudioClip("buzz");
		OnWin(game.ActionOnWin, owner);
	}
	static GameObject Piece(string name) { return ChapterScene.Add<MeshRenderer>(name, null, 5000, 0).gameObject; }
	static CoinPuzzleCounter Counter(string name, Transform owner, float x, GameObject[] digits, int shows)
	{
		CoinPuzzleCounter counter = ChapterScene.Add<CoinPuzzleCounter>(name, owner, x, 300);
		// Each counter gets its own copy of the array; the digit objects in it are the same ten.
		counter._0to9 = (GameObject[])digits.Clone();
		counter.val = shows;
		return counter;
	}
	static void Machine(Transform room)
	{
		CoinMachineStates machine = ChapterScene.Spot<HotSpot>("Machine", room, 400, -300).gameObject.AddComponent<CoinMachineStates>();
		machine.SecondGameState = States_t.LEFT_WIN;
		// The first entry opens without LEFT_WIN and the second with it. GameObject.Find needs the
		// owner named "GameOwner" to exist when the room is built.
		machine.Minigames = new[] { ChapterScene.Showable("SlidePuzzle", room, false), GameObject.Find("GameOwner").GetComponent<ShowHide>() };
		machine.GetComponent<HotSpot>().ActionsOnClick.reflectTo = machine;
		machine.GetComponent<HotSpot>().ActionsOnClick.methodName = "CheckCondition";
	}
	// What the player sees: the rows of the board ('K', 'Q', '.' for a free square, ' ' off the board) and the counter.
	static string Board()
	{
		// Maps each placed piece's world position to the first letter of its name; two pieces on
		// one position would make ToDictionary throw.
		var at = GameObject.Find("Pieces").transform.Cast<Transform>().ToDictionary(t => t.position, t => t.name[0]);
		// Rows are joined by '/'. A cell with no square named C<row><column> is a space, and a
		// free square is '.', so row 2 at the start reads "KK.QQ".
		return string.Join("/", Enumerable.Range(0, 5).Select(r => new string(Enumerable.Range(0, 5).Select(c =>
			GameObject.Find("C" + r + c) == null ? ' ' : at.ContainsKey(new Vector3(-200 + 100 * c, 200 - 100 * r, 0)) ? at[new Vector3(-200 + 100 * c, 200 - 100 * r, 0)] : '.').ToArray())).ToArray());
	}
	/// <summary>
	/// Each counter shows the digit child sitting on the counter's own position; "Digit" is five
	/// letters, so Substring(5, 1) is the digit.
	/// </summary>
	static string Moves() { return string.Concat(new[] { "Hundreds", "Tens", "Ones" }.Select(n => GameObject.Find(n).transform.Cast<Transform>().First(d => d.position == d.parent.position).name.Substring(5, 1)).ToArray()); }
	const string Kings = " KKK / KKK /KK.QQ/ QQQ / QQQ ";

	[Fact]
	public void APieceSlidesOrJumpsAnOppositeOneTheBoardResetsWhenTheMovesRunOutAndSwappedSidesWin()
	{
		Host.Reset();
		// The owner starts hidden, so the game can be opened only through the machine.
		var scene = new MiniGameScene { Shown = false, Game = Coins, Room = Machine };
		scene.Load();
		CoinPuzzleGame game = GameObject.Find("Coins").GetComponent<CoinPuzzleGame>();
		AudioSource sfx = ChapterScene.Controller.sfxAudioSource;
		Tap("Machine");
		Assert.True(Shown("SlidePuzzle") && !MiniGameScene.SkipShown);
		ChapterScene.Data.AddState(States_t.LEFT_WIN);
		Tap("Machine");
		Assert.True(Shown("GameOwner") && MiniGameScene.SkipShown);
		Assert.Equal(Kings, Board());

		// Taps that make no legal move buzz twice and leave both the board and the counter (002)
		// unchanged.
		TapAll("C01 C20");
		Assert.Equal(Kings, Board());
		Assert.Equal("002", Moves());
		Assert.Equal(new[] { "buzz", "buzz" }, sfx.Played.Select(c => c.name));
		// The king at (2, 1) slides into the free middle, then the queen at (2, 3) jumps it into
		// (2, 1). These two moves take the counter from 002 to 000 and bring GameOver to (0, 0).
		TapAll("C21 C23");
		Assert.Equal(" KKK / KKK /KQK.Q/ QQQ / QQQ ", Board());
		Assert.Equal("000", Moves());
		Assert.Equal(new Vector3(0, 0, 0), GameObject.Find("GameOver").transform.position);
		// After about three seconds the board is set back and the counter starts again at 101.
		Engine.Seconds(3.1f);
		Assert.Equal(Kings, Board());
		Assert.Equal("101", Moves());
		Assert.Equal(new Vector3(0, 1000, 0), GameObject.Find("GameOver").transform.position);

		// 31 of the 32 moves that swap the sides; the last tap wins, and 101 - 32 leaves 069 on
		// the counter.
		TapAll("C12 C32 C42 C22 C02 C12 C32 C22 C21 C11 C31 C41 C21 C01 C11 C31 C21 C23 C13 C33 C43 C23 C03 C13 C33 C23 C24 C22 C20 C21 C23");
		Assert.False(MiniGameScene.Won(game));
		Tap("C22");
		Assert.Equal(" QQQ / QQQ /QQ.KK/ KKK / KKK ", Board());
		Assert.Equal("069", Moves());
		Assert.True(MiniGameScene.Won(game) && Has(States_t.BOTH_WIN));
		Assert.False(MiniGameScene.SkipShown || Shown("GameOwner"));
		Assert.Empty(Engine.Errors);

		scene.Reload();
		Assert.True(GameObject.Find("Coins").GetComponent<CoinPuzzleGame>().WinGame_HasWon);
		// On a won game the machine still opens the owner, but no skip shows.
		Tap("Machine");
		Assert.True(Shown("GameOwner") && !MiniGameScene.SkipShown);
	}

	const Inventory_Items_t Accordion = Inventory_Items_t.CH5_SNAKECHARMER_ACCORDION, Melodica = Inventory_Items_t.CH5_SNAKECHARMER_PURPLETHING,
		Flute = Inventory_Items_t.CH5_SNAKECHARMER_FLUTE, Drum = Inventory_Items_t.CH5_SNAKECHARMER_DRUM;
	/// <summary>
	/// Named in the order of the three snakes, which must match the s index used in Charmer.
	/// </summary>
	static readonly string[] Snakes = { "Oswald", "Fabiano", "Ringo" };

	// The snake charmer: snakes 200 apart from x -200 with 7 places each, 40 apart up from y -100; under each a
	// "Button1..3" that holds any instrument dropped on it and plays it when tapped; "Basket" gives the instruments.
	static void Charmer(Transform owner)
	{
		Chapter_05_MiniGame game = ChapterScene.Add<Chapter_05_MiniGame>("Charmer", owner);
		// The drum is handed out too but is no snake's right instrument.
		game.itemGive = new[] { Accordion, Melodica, Flute, Drum };
		Inventory_Items_t[] right = { Accordion, Melodica, Flute };
		string[] instruments = { "accordion", "melodica", "flute" };
		for (int s = 0; s < 3; s++)
		{
			float x = -200 + 200 * s;
			GameObject snake = ChapterScene.Add<MeshRenderer>(Snakes[s], owner, x, -100).gameObject;
			// Seven places from y -100 up by 40, so the top place is at -100 + 40 × 6 = 140.
			GameObject[] places = Enumerable.Range(0, 7).Select(k => Marker(Snakes[s] + k, owner, x, -100 + 40 * k)).ToArray();
			// Six notes per instrument, named "<instrument><k>"; the checks below read these names
			// in the order played.
			AudioClip[] notes = Enumerable.Range(0, 6).Select(k => new AudioClip(instruments[s] + k)).ToArray();
			if (s == 0) { game.Oswald = snake; game.OswaldLocations = places; game.AccordionSounds = notes; }
			if (s == 1) { game.Fabiano = snake; game.FabianoLocations = places; game.MelodicaSounds = notes; }
			if (s == 2) { game.Ringo = snake; game.RingoLocations = places; game.PanfluteSounds = notes; }

			SceneInventoryHotSpot button = ChapterScene.Spot<SceneInventoryHotSpot>("Button" + (s + 1), owner, x, -200, 80, 80);
			button.siType = SceneInventoryHotSpot.TYPE.Tap;
			button.Type = POINTER_INFO.INPUT_EVENT.DRAG;
			// Each button accepts any of the four items, so the wrong drum can still be dropped on
			// it.
			button.Inventory = game.itemGive.Select(item => { var a = Engine.Serialized<AcceptInventoryData>(); a.Item = item; return a; }).ToArray();
			MusicGameButton music = button.gameObject.AddComponent<MusicGameButton>();
			music.ButtonIndex = s + 1;
			music.GameManager = game;
			music.CorrectItem = right[s];
			button.ActionsOnClick.reflectTo = music;
			button.ActionsOnClick.methodName = "CastToManager";
		}
		game.WinSound = new AudioClip("win");
		OnWin(game.ActionOnWin, owner);
	}
	/// <summary>
	/// Rounds away float drift, so heights compare as whole units.
	/// </summary>
	static int Height(string snake) { return (int)Math.Round(GameObject.Find(snake).transform.position.y); }

	[Fact]
	public void EachSnakeRisesToTheRightInstrumentAndFiveFourSixStartTheDanceAndTheWin()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Charmer };
		scene.Chapter.Items = new[] { Accordion, Melodica, Flute, Drum };
		scene.Room = room =>
		{
			HotSpot basket = ChapterScene.Spot<HotSpot>("Basket", room, 400, -200);
			// processGive puts all four instruments into the inventory.
			basket.ActionsOnClick.reflectTo = GameObject.Find("Charmer").GetComponent<Chapter_05_MiniGame>();
			basket.ActionsOnClick.methodName = "processGive";
			basket.ActionsOnClick.ZoomControl = ZoomState.Disable;
		};
		scene.Load();
		Chapter_05_MiniGame game = GameObject.Find("Charmer").GetComponent<Chapter_05_MiniGame>();
		AudioSource sfx = ChapterScene.Controller.sfxAudioSource;
		Tap("Basket");
		Assert.Equal(new[] { Accordion, Melodica, Flute, Drum }, InventoryController.instance.Inventory.Select(i => i.ID).ToArray());

		// With the drum on Button1, a tap neither raises Oswald nor plays a note.
		MiniGameScene.Drop(Drum, "Button1");
		Assert.Equal(Drum, GameObject.Find("Button1").GetComponentInChildren<InventoryItem>().Item);
		Tap("Button1");
		Engine.Seconds(0.5f);
		Assert.Equal(-100, Height("Oswald"));
		Assert.Empty(sfx.Played);
		// Dropping the accordion takes it from the inventory and gives the drum back.
		MiniGameScene.Drop(Accordion, "Button1");
		Assert.True(InventoryController.instance.HasInventoryItem(Drum) && !InventoryController.instance.HasInventoryItem(Accordion));
		TapAll("Button1 Button1 Button1 Button1 Button1");
		// A finger sliding on the button (it takes drags, and the view is locked) after the taps plays nothing more.
		Vector3 on = UIManager.instance.ScreenPointOf(GameObject.Find("Button1"));
		// A press, a 9-pixel slide and a release on the button; the sound list below shows that no
		// note is added by it.
		UIManager.instance.PointerDown(on);
		UIManager.instance.PointerMove(on + new Vector3(9, 0, 0));
		UIManager.instance.PointerUp(on + new Vector3(9, 0, 0));
		Engine.Frame();
		MiniGameScene.Drop(Melodica, "Button2");
		TapAll("Button2 Button2 Button2 Button2");
		MiniGameScene.Drop(Flute, "Button3");
		TapAll("Button3 Button3 Button3 Button3 Button3");
		Engine.Seconds(0.5f);
		// Taps raise a snake one place each: Oswald 5 → -100 + 200 = 100, Fabiano 4 → 60, Ringo 5
		// → 100.
		Assert.Equal(new[] { 100, 60, 100 }, Snakes.Select(Height).ToArray());
		Assert.False(MiniGameScene.Won(game));
		// Ringo's sixth tap completes the tune; the win comes between 4.5 and 5.1 seconds later.
		Tap("Button3");
		Engine.Seconds(4.5f);
		Assert.False(MiniGameScene.Won(game));
		Engine.Seconds(0.6f);
		Assert.True(MiniGameScene.Won(game) && Has(States_t.BOTH_WIN));
		// Each tap on a button holding the right item plays that instrument's next note; the drum
		// tap and the slide played nothing.
		Assert.Equal("accordion0 accordion1 accordion2 accordion3 accordion4 melodica0 melodica1 melodica2 melodica3 flute0 flute1 flute2 flute3 flute4 flute5",
			string.Join(" ", sfx.Played.Select(c => c.name).TakeWhile(n => n != "win").ToArray()));
		Assert.Equal("win", sfx.Played.Last().name);
		Assert.Empty(Engine.Errors);

		scene.Reload();
		Assert.True(GameObject.Find("Charmer").GetComponent<Chapter_05_MiniGame>().WinGame_HasWon);
		// The instrument left on a button is kept through the reload.
		Assert.Equal(Flute, GameObject.Find("Button3").GetComponentInChildren<InventoryItem>().Item);
	}

	// Simon: "Simon0".."Simon3" and "SimonStart" (button 10, not one of Buttons) in a row; a flash is "Bright<i>"
	// brought over its button fading in and out in 0.2 s; a wrong press flashes every "BrightAll<i>"; the "Protect"
	// screen stops taps while the pattern plays; Crack0..9 show as rounds are solved.
	static void Simon(Transform owner)
	{
		// Builds the Simon panel. Four colour buttons and a start button all call ButtonPressed on
		// their Simon_Button, and a flash is a GroupFader that reports FadeIn and FadeOut back to
		// the game. The game also gets the wrong-press flashes, the cracks and the "Protect"
		// screen that blocks taps.
		Simon_Puzzle game = ChapterScene.Add<Simon_Puzzle>("Simon", owner);
		game.Buttons = new GameObject[4];
		game.ButtonsBright = new GameObject[4];
		game.ButtonsBrightShowAll = new GameObject[4];
		for (int i = 0; i < 5; i++)
		{
			HotSpot button = ChapterScene.Spot<HotSpot>(i < 4 ? "Simon" + i : "SimonStart", owner, -200 + 100 * i, 0);
			Simon_Button sb = button.gameObject.AddComponent<Simon_Button>();
			sb.GameManager = game;
			// The start button gets index 10 so it cannot be mistaken for a colour index 0 to 3.
			sb.ButtonIndex = i < 4 ? i : 10;
			button.ActionsOnClick.reflectTo = sb;
			button.ActionsOnClick.methodName = "ButtonPressed";
			// The start button stops here: it gets no flash and is not put into Buttons.
			if (i == 4) break;
			game.Buttons[i] = button.gameObject;
			GroupFader flash = ChapterScene.Add<GroupFader>("Bright" + i, owner, 0, 1000);
			// Fully transparent at first, so Watch counts it only once it fades in.
			flash.gameObject.AddComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0);
			flash.Duration = 0.2f;
			flash.reflectTo = game;
			flash.FadeInCompletionMethod = "FadeIn";
			flash.FadeOutCompletionMethod = "FadeOut";
			game.ButtonsBright[i] = flash.gameObject;
			game.ButtonsBrightShowAll[i] = ChapterScene.Showable("BrightAll" + i, owner, false, -200 + 100 * i, 0).gameObject;
			game.ButtonsBrightShowAll[i].AddComponent<GroupFader>().Duration = 0.2f;
		}
		// Where flashes return to, at the same y 1000 they start from.
		game.BrightHiddenLocation = Marker("BrightPark", owner, 0, 1000);
		game.Cracks = Enumerable.Range(0, 10).Select(i => ChapterScene.Showable("Crack" + i, owner, false)).ToArray();
		game.ProtectScreen = ChapterScene.Showable("Protect", owner, false);
		// At z -1 the screen lies in front of the buttons, and its 600-wide collider covers their
		// span from x -200 to 200.
		game.ProtectScreen.transform.localPosition = new Vector3(0, 0, -1);
		game.ProtectScreen.gameObject.AddComponent<BoxCollider>().size = new Vector3(600, 200, 1);
		OnWin(game.ActionOnWin, owner);
	}
	// What the player sees while the pattern plays (the "Protect" screen up): the buttons that light, in order.
	static string[] Watch()
	{
		var seen = new System.Collections.Generic.List<string>();
		bool[] lit = new bool[4];
		// At most 900 frames, so a pattern that never ends fails the test instead of hanging it.
		for (int f = 0; f < 900 && Shown("Protect"); f++)
		{
			Engine.Frame();
			for (int i = 0; i < 4; i++)
			{
				GameObject flash = GameObject.Find("Bright" + i);
				// A flash counts as lit only when it is mostly opaque and sits exactly on its own
				// button.
				bool on = flash.renderer.material.color.a > 0.5f && flash.transform.position == GameObject.Find("Simon" + i).transform.position;
				// Records the frame a flash turns on, so one flash counts once; the same button
				// twice in a row counts twice only if it dims between.
				if (on && !lit[i]) seen.Add("Simon" + i);
				lit[i] = on;
			}
		}
		return seen.ToArray();
	}

	[Fact]
	public void SimonPlaysRoundsOf3To6FlashesAWrongPressRestartsTheRoundAndFourRoundsWin()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Simon };
		scene.Load();
		Simon_Puzzle game = GameObject.Find("Simon").GetComponent<Simon_Puzzle>();
		// Simon has no Skip: a full slider's tap reaches no one and only spends the recharge.
		Engine.Seconds(31);
		Debug.Messages.Clear();
		MiniGameScene.TapSkip();
		Assert.Equal(new[] { "Error: SendMessage Skip has no receiver!" }, Debug.Messages);
		Assert.True(MiniGameScene.Slider < 0.1f && !MiniGameScene.Won(game));

		// Every colour button is drawn: rounds restarted until all four have flashed (30 rounds of 3 flashes at most).
		var drawn = new System.Collections.Generic.HashSet<string>();
		// Rounds are random; up to 30 restarts are made until each colour has been seen at least
		// once.
		for (int k = 0; k < 30 && drawn.Count < 4; k++) { Tap("SimonStart"); drawn.UnionWith(Watch()); }
		Assert.Equal(4, drawn.Count);
		Tap("SimonStart");
		string[] round = Watch();
		Assert.Equal(3, round.Length);
		// Presses the button after the first flash's, taken from the digit at index 5 of
		// "Simon<i>": "Simon2" gives (2 + 1) % 4 = 3, which is never the right one.
		Tap("Simon" + (round[0][5] - '0' + 1) % 4);
		Engine.Frame();
		// A wrong press flashes BrightAll; after a second they are gone, and no crack has
		// appeared.
		Assert.True(Shown("BrightAll0") && Shown("BrightAll3"));
		Engine.Seconds(1);
		Assert.False(Shown("BrightAll0") || Shown("Crack0"));
		// After a wrong press, the old answer no longer solves anything until the round is started
		// again.
		TapAll(string.Join(" ", round));
		Assert.False(Shown("Crack0"));

		for (int n = 3; n <= 6; n++)
		{
			Tap("SimonStart");
			round = Watch();
			Assert.Equal(n, round.Length);
			Assert.False(MiniGameScene.Won(game));
			TapAll(string.Join(" ", round));
			// Each solved round shows crack n × 2 - 3, so rounds 3 to 6 show cracks 3, 5, 7 and 9.
			Assert.True(Shown("Crack" + (n * 2 - 3)));
			// A colour pressed before the next start is ignored.
			Tap(round[0]);
			Assert.True(Engine.Errors.Count == 0 && !Shown("BrightAll0"));
		}
		Assert.True(MiniGameScene.Won(game) && Has(States_t.BOTH_WIN));
		Assert.False(Shown("GameOwner"));
		Assert.Empty(Engine.Errors);

		scene.Reload();
		Assert.True(GameObject.Find("Simon").GetComponent<Simon_Puzzle>().WinGame_HasWon);
	}
}
