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
}
