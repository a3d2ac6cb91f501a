using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J20 (mini-game frame and skip), J21 (Simon), J22 (snake charmer), J23 (kings and queens), J24 (dragon chest).
public class MiniGameTests
{
	static bool Has(States_t s) { return ChapterScene.Data.HasState(s); }
	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	static void TapAll(string names) { foreach (string n in names.Split(' ')) Tap(n); }
	static GameObject Marker(string name, Transform parent, float x, float y) { GameObject go = new GameObject(name); go.transform.parent = parent; go.transform.localPosition = new Vector3(x, y, 0); return go; }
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
		a.HideObjects = new[] { owner.GetComponent<ShowHide>() };
	}

	// The dragon chest: the board's 8x8 cells 40 apart from (-280, 140), the pattern's from (80, 140); arrows "L0".."L7"
	// and "R0".."R7" beside the rows, "T0".."T7" and "B0".."B7" above and below the columns; Lock1..3 turn a quarter in
	// 0.5 s, the last one's end sends DoneRotating.
	static void Chest(Transform owner)
	{
		DragonChest chest = ChapterScene.Add<DragonChest>("Chest", owner);
		chest.RedSquare = ChapterScene.Add<DragonChestTile>("RedSquare", null, 5000, 0).gameObject;
		chest.RedSquare.AddComponent<MeshRenderer>();
		chest.TopLeft = new[] { Marker("Board", owner, -280, 140), Marker("Pattern", owner, 80, 140) };
		chest.BottomRight = new[] { Marker("BoardEnd", owner, 0, -140), Marker("PatternEnd", owner, 360, -140) };
		Rotator[] locks = new Rotator[3];
		for (int i = 0; i < 3; i++)
		{
			locks[i] = ChapterScene.Add<Rotator>("Lock" + (i + 1), owner, -100 + 100 * i, -300);
			locks[i].NumSteps = 1;
			locks[i].Final = new Vector3(0, 0, 90);
			locks[i].duration = 0.5f;
		}
		chest.Lock1 = locks[0];
		chest.Lock2 = locks[1];
		chest.Lock3 = locks[2];
		chest.Lock3.ActionsAfter.reflectTo = chest;
		chest.Lock3.ActionsAfter.methodName = "DoneRotating";
		OnWin(chest.ActionOnWin, owner);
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
		b.index = int.Parse(name.Substring(1));
		b.theGame = chest;
		return b;
	}

	[Fact]
	public void J20_TheSkipShowsWhenItsConditionsHoldRechargesIn30SecondsAndWhenFullSkipsTheGameForGood()
	{
		Host.Reset();
		var scene = new MiniGameScene
		{
			Game = owner =>
			{
				Chest(owner);
				owner.gameObject.AddComponent<SkipRequiredAction>().SkipAction.RequiredALL = new[] { Needs(States_t.LEFT_WIN) };
			},
			Room = room => ChapterScene.Spot<HotSpot>("Hint", room, 400, -300).ActionsOnClick.AddState.State = States_t.LEFT_WIN,
		};
		scene.Load();
		DragonChest chest = GameObject.Find("Chest").GetComponent<DragonChest>();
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

		Engine.Seconds(16.5f);
		Assert.True(skip.skipReady.Visible);
		MiniGameScene.TapSkip();
		Assert.True(MiniGameScene.Won(chest) && Has(States_t.BOTH_WIN));
		Assert.False(MiniGameScene.SkipShown || skip.skipReady.Visible || GameObject.Find("GameOwner").GetComponent<ShowHide>().Visible);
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
	static bool TileAt(float x, float y) { return UnityEngine.Object.FindObjectsOfType(typeof(DragonChestTile)).Any(t => ((DragonChestTile)t).transform.position == new Vector3(x, y, 0)); }

	[Fact]
	public void J24_TheArrowsShiftRowsAndColumnsWithWrapAndEachPatternMatchedTurnsALockTillTheChestOpens()
	{
		Host.Reset();
		var scene = new MiniGameScene { Game = Chest };
		scene.Load();
		DragonChest chest = GameObject.Find("Chest").GetComponent<DragonChest>();
		Assert.True(TileAt(-280, 140) && !TileAt(0, 140));
		Tap("L0");
		Assert.True(TileAt(0, 140) && !TileAt(-160, 140));
		Tap("B7");
		Assert.True(TileAt(0, 140) && TileAt(0, 100) && !TileAt(0, -20));
		TapAll("T7 R0");
		Engine.Seconds(1);
		Assert.Equal(0f, Turned("Lock1"));

		TapAll("R1 R2 R2 R3 R3 R3 L5 L6 L6 L7 L7 L7");
		Engine.Seconds(0.6f);
		Assert.Equal(90f, Turned("Lock1"), 3);
		Assert.True(TileAt(-280, 140) && TileAt(80, -20));
		TapAll("L4 B1 B2 B2 B3 L5 B3 L6 B3 R7 B0");
		Engine.Seconds(0.6f);
		Assert.Equal(90f, Turned("Lock2"), 3);
		Assert.False(MiniGameScene.Won(chest));
		TapAll("L4 L5 L6 L6 L7 R0 R1 R2 R3 R3 T5 T5 T6 T6 T6 R0 R0 L3 B5 L6 T1");
		Assert.False(MiniGameScene.Won(chest));
		Engine.Seconds(0.6f);
		Assert.Equal(90f, Turned("Lock3"), 3);
		Assert.True(MiniGameScene.Won(chest) && Has(States_t.BOTH_WIN));
		Assert.False(MiniGameScene.SkipShown || GameObject.Find("GameOwner").GetComponent<ShowHide>().Visible);
		Assert.Empty(Engine.Errors);

		scene.Reload();
		Assert.True(GameObject.Find("Chest").GetComponent<DragonChest>().WinGame_HasWon);
		Assert.False(GameObject.Find("GameOwner").GetComponent<ShowHide>().Visible);
	}

	// Kings and queens: the 17 squares of a cross (rows 0, 1, 3, 4 at columns 1-3, all of row 2) named "C<row><column>",
	// 100 apart from (-200, 200); kings start above, queens below. The move counter shows 0, 0, 2; the "GameOver" sign
	// slides in from y 1000. "Machine" opens the game when LEFT_WIN is held, else the "SlidePuzzle".
	static void Coins(Transform owner)
	{
		CoinPuzzleGame game = ChapterScene.Add<CoinPuzzleGame>("Coins", owner);
		game.King = Piece("King");
		game.Queen = Piece("Queen");
		game.ParentForPieces = new GameObject("Pieces");
		game.ParentForPieces.transform.parent = owner;
		game.PuzzlePieces = new CoinPuzzlePiece[17];
		int n = 0;
		for (int r = 0; r < 5; r++)
			for (int c = 0; c < 5; c++)
			{
				if (r != 2 && (c < 1 || c > 3)) continue;
				CoinPuzzlePiece pc = game.PuzzlePieces[n++] = ChapterScene.Spot<CoinPuzzlePiece>("C" + r + c, owner, -200 + 100 * c, 200 - 100 * r, 80, 80);
				pc.Pos.row = r;
				pc.Pos.column = c;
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
	static GameObject Piece(string name) { GameObject go = ChapterScene.Add<MeshRenderer>(name, null, 5000, 0).gameObject; return go; }
	static CoinPuzzleCounter Counter(string name, Transform owner, float x, GameObject[] digits, int shows)
	{
		CoinPuzzleCounter counter = ChapterScene.Add<CoinPuzzleCounter>(name, owner, x, 300);
		counter._0to9 = (GameObject[])digits.Clone();
		counter.val = shows;
		return counter;
	}
	static void Machine(Transform room)
	{
		CoinMachineStates machine = ChapterScene.Spot<HotSpot>("Machine", room, 400, -300).gameObject.AddComponent<CoinMachineStates>();
		machine.SecondGameState = States_t.LEFT_WIN;
		machine.Minigames = new[] { ChapterScene.Showable("SlidePuzzle", room, false), GameObject.Find("GameOwner").GetComponent<ShowHide>() };
		machine.GetComponent<HotSpot>().ActionsOnClick.reflectTo = machine;
		machine.GetComponent<HotSpot>().ActionsOnClick.methodName = "CheckCondition";
	}
	// What the player sees: the rows of the board ('K', 'Q', '.' for a free square, ' ' off the board) and the counter.
	static string Board()
	{
		var at = GameObject.Find("Pieces").transform.Cast<Transform>().ToDictionary(t => t.position, t => t.name[0]);
		return string.Join("/", Enumerable.Range(0, 5).Select(r => new string(Enumerable.Range(0, 5).Select(c =>
			GameObject.Find("C" + r + c) == null ? ' ' : at.ContainsKey(new Vector3(-200 + 100 * c, 200 - 100 * r, 0)) ? at[new Vector3(-200 + 100 * c, 200 - 100 * r, 0)] : '.').ToArray())).ToArray());
	}
	static string Moves() { return string.Concat(new[] { "Hundreds", "Tens", "Ones" }.Select(n => GameObject.Find(n).transform.Cast<Transform>().First(d => d.position == d.parent.position).name.Substring(5, 1)).ToArray()); }
	const string Kings = " KKK / KKK /KK.QQ/ QQQ / QQQ ";

	[Fact]
	public void J23_APieceSlidesOrJumpsAnOppositeOneTheBoardResetsWhenTheMovesRunOutAndSwappedSidesWin()
	{
		Host.Reset();
		var scene = new MiniGameScene { Shown = false, Game = Coins, Room = Machine };
		scene.Load();
		CoinPuzzleGame game = GameObject.Find("Coins").GetComponent<CoinPuzzleGame>();
		AudioSource sfx = ChapterScene.Controller.sfxAudioSource;
		Tap("Machine");
		Assert.True(GameObject.Find("SlidePuzzle").GetComponent<ShowHide>().Visible && !MiniGameScene.SkipShown);
		ChapterScene.Data.AddState(States_t.LEFT_WIN);
		Tap("Machine");
		Assert.True(GameObject.Find("GameOwner").GetComponent<ShowHide>().Visible && MiniGameScene.SkipShown);
		Assert.Equal(Kings, Board());

		TapAll("C01 C20");
		Assert.Equal(Kings, Board());
		Assert.Equal("002", Moves());
		Assert.Equal(new[] { "buzz", "buzz" }, sfx.Played.Select(c => c.name));
		TapAll("C21 C23");
		Assert.Equal(" KKK / KKK /KQK.Q/ QQQ / QQQ ", Board());
		Assert.Equal("000", Moves());
		Assert.Equal(new Vector3(0, 0, 0), GameObject.Find("GameOver").transform.position);
		Engine.Seconds(3.1f);
		Assert.Equal(Kings, Board());
		Assert.Equal("101", Moves());
		Assert.Equal(new Vector3(0, 1000, 0), GameObject.Find("GameOver").transform.position);

		TapAll("C12 C32 C42 C22 C02 C12 C32 C22 C21 C11 C31 C41 C21 C01 C11 C31 C21 C23 C13 C33 C43 C23 C03 C13 C33 C23 C24 C22 C20 C21 C23");
		Assert.False(MiniGameScene.Won(game));
		Tap("C22");
		Assert.Equal(" QQQ / QQQ /QQ.KK/ KKK / KKK ", Board());
		Assert.Equal("069", Moves());
		Assert.True(MiniGameScene.Won(game) && Has(States_t.BOTH_WIN));
		Assert.False(MiniGameScene.SkipShown || GameObject.Find("GameOwner").GetComponent<ShowHide>().Visible);
		Assert.Empty(Engine.Errors);

		scene.Reload();
		Assert.True(GameObject.Find("Coins").GetComponent<CoinPuzzleGame>().WinGame_HasWon);
		Tap("Machine");
		Assert.True(GameObject.Find("GameOwner").GetComponent<ShowHide>().Visible && !MiniGameScene.SkipShown);
	}
}
