/*
 * Tests of the inventory in a chapter scene. Each test resets the host, then describes a
 * ChapterScene: its items, an Inv hook that adjusts the inventory templates, and a "Hall" level
 * filled with hotspots. It loads the scene, drives it with taps, drags and Engine time steps, and
 * checks the held items, HUD text, states and PlayerPrefs keys. Several tests call Engine.Reset
 * and load the same chapter again without clearing PlayerPrefs. That second load has only the
 * saved keys to work from, so it shows what survives a reload.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Picking up, using an item on the scene by dragging, the inventory bar in a chapter scene.
public class InventoryTests
{
	/// <summary>
	/// The saved strings asserted below show the numeric IDs of three of these: GOPHER_FOOD is
	/// 1008, SCISSORS 1001 and DRAWER_KEY 1000.
	/// </summary>
	const Inventory_Items_t Key = Inventory_Items_t.DRAWER_KEY, Scissors = Inventory_Items_t.SCISSORS, Gem = Inventory_Items_t.GEM, Food = Inventory_Items_t.GOPHER_FOOD;
	/// <summary>
	/// The first row supplies the text expected when a drop is refused. The key row belongs to
	/// scene item 1000: its fourth field is expected when a pickup's condition fails and its sixth
	/// on a successful pickup.
	/// </summary>
	const string Strings = ChapterScene.CsvHeader + "\nnegative,That does nothing.\nkey,1000,A small key.,It is stuck.,,Got the key.";

	/// <summary>
	/// Every PlayerPrefs key checked here carries this prefix; for example, Save("Inv") is
	/// "_DefaultChapter_011Inv".
	/// </summary>
	static string Save(string suffix) { return "_DefaultChapter_011" + suffix; }
	static InventoryController Bar { get { return InventoryController.instance; } }
	/// <summary>
	/// Item IDs in bar order, including items scrolled out of view.
	/// </summary>
	static Inventory_Items_t[] Held() { return Bar.Inventory.Select(i => i.ID).ToArray(); }
	/// <summary>
	/// Whether each swatch renders, which tells which items the bar's slots currently show.
	/// </summary>
	static bool[] Shown() { return Bar.Inventory.Select(i => i.Swatch.renderer.enabled).ToArray(); }
	static string Hud() { return HeadsUpText.instance.GetComponentInChildren<SpriteText>().Text; }
	static bool Has(States_t s) { return ChapterScene.Data.HasState(s); }

	// A scene object the player picks up: a HotSpot with a ScreenToInventory saved under its name.
	static ScreenToInventory Pickup(string name, Transform parent, float x, Inventory_Items_t item, int sceneItem)
	{
		// objGUID is set to the object's name, so its saved keys derive from that name (for
		// example "DrawerKeySH"). SceneItem selects the text row, and 1000 matches the key row.
		ScreenToInventory s = ChapterScene.Spot<HotSpot>(name, parent, x, 0).gameObject.AddComponent<ScreenToInventory>();
		s.objGUID = name;
		s.Inventory = item;
		s.SceneItem = (Scene_Items_t)sceneItem;
		return s;
	}

	// A hotspot that takes item when its condition holds, then runs its drop action.
	static HotSpotInvDrop Wants(string name, Transform parent, float x, float y, int sceneItem, Inventory_Items_t item, params Precondition[] when)
	{
		HotSpotInvDrop h = ChapterScene.Spot<HotSpotInvDrop>(name, parent, x, y);
		h.scene_item = (Scene_Items_t)sceneItem;
		AcceptInventoryData take = Engine.Serialized<AcceptInventoryData>();
		take.Item = item;
		// With no conditions passed, this is an empty array.
		take.WantsInventoryWhen.RequiredALL = when;
		h.Inventory = new[] { take };
		return h;
	}

	// Sets the template's pieces needed (InventoryItem.count) and the items a first visit starts with.
	static Action Start(Inventory_Items_t pieces, int needed, params Inventory_Items_t[] existing)
	{
		// Runs as the chapter's Inv hook, after the inventory templates exist and before the bar
		// fills.
		return () =>
		{
			// Templates are found by enum name, for example "InventoryItems/GEM". With Start(Gem,
			// 3), two pieces and then one more show a counter of "3" on a single slot.
			GameObject.Find("InventoryItems/" + pieces).GetComponent<InventoryItem>().count = needed;
			GameObject.Find("InventoryController").GetComponent<InventoryController>().ExistingInventory = existing;
		};
	}
	/// <summary>
	/// Single throws unless exactly one counter is enabled, so each use also checks that only one
	/// counter shows.
	/// </summary>
	static string Counter() { return GameObject.Find("Inventory").GetComponentsInChildren<TextMesh>().Single(t => t.renderer.enabled).text; }
	/// <summary>
	/// Slots are numbered from 1: SlotAt(1) is the position of "Inventory/InvSlot1".
	/// </summary>
	static Vector3 SlotAt(int slot) { return GameObject.Find("Inventory/InvSlot" + slot).transform.position; }

	/// <summary>
	/// say picks the text shown when the state is missing: look1 gives "It is stuck." and
	/// not_enough_to_drop gives "Not yet.".
	/// </summary>
	static Precondition Needs(States_t state, StringAction_t say)
	{
		Precondition p = Engine.Serialized<Precondition>();
		p.State.State = state;
		p.State.StringAction = say;
		return p;
	}

	[Fact]
	public void ATappedItemPassesItsConditionFliesToTheNextSlotAndStaysPickedUpOnTheNextLoad()
	{
		Host.Reset();
		AudioClip ding = new AudioClip("ding"), click = new AudioClip("click");
		var chapter = new ChapterScene
		{
			Csv = Strings,
			Items = new[] { Key, Scissors, Food },
			Inv = () =>
			{
				// The bar starts with Food, and ding is the sound expected when an item reaches
				// it.
				InventoryController ic = GameObject.Find("InventoryController").GetComponent<InventoryController>();
				ic.ExistingInventory = new[] { Food };
				ic.inventorySound = ding;
			},
			Levels = { { "Hall", hall =>
			{
				// The gift adds Scissors on load, so the bar begins as Food, Scissors. After the
				// reload it still holds a single Scissors, so the gift is not applied a second
				// time.
				GiveInventory gift = ChapterScene.Add<GiveInventory>("Gift", hall);
				gift.itemGive = new[] { Scissors };
				gift.SaveID = "gift";
				ScreenToInventory key = Pickup("DrawerKey", hall, 200, Key, 1000);
				key.PickupWhen.RequiredALL = new[] { Needs(States_t.LEFT_WIN, StringAction_t.look1) };
				key.PickUpAction.AddState.State = States_t.ROWONE_CORRECT;
				key.PickUpAction.playSound = click;
				// The pickup counts as two, which is why the saved counts end in 2 and the
				// reloaded slot shows Count 2.
				key.NumberOfItems = 2;
			} } },
		};
		chapter.Load();
		Assert.Equal(new[] { Food, Scissors }, Held());

		// LEFT_WIN is not set yet, so the condition's look1 text shows and no state is added.
		Host.Tap(GameObject.Find("DrawerKey"));
		Assert.Equal("It is stuck.", Hud());
		Assert.False(Has(States_t.ROWONE_CORRECT));

		ChapterScene.Data.AddState(States_t.LEFT_WIN);
		Host.Tap(GameObject.Find("DrawerKey"));
		Assert.Equal("Got the key.", Hud());
		Assert.True(Has(States_t.ROWONE_CORRECT));
		// The default of -1 separates a missing key from the stored 0 that marks the key as picked
		// up.
		Assert.Equal(0, PlayerPrefs.GetInt(Save("DrawerKeySH"), -1));
		// The ding plays on the bar's audio source and the pickup's click plays on the scene sfx
		// source.
		Assert.Equal(new[] { ding }, Bar.audio.Played);
		Assert.Equal(new[] { click }, ChapterScene.Controller.sfxAudioSource.Played);
		// The bar is checked after 1.5 seconds, which gives the pickup time to fly into its slot.
		Engine.Seconds(1.5f);
		Assert.Equal(new[] { Food, Scissors, Key }, Held());
		// Index 2 belongs in SlotAt(3), the slot after Food and Scissors.
		Assert.Equal(SlotAt(3), Bar.Inventory[2].Swatch.transform.position);
		Assert.Null(GameObject.Find("DrawerKey"));
		// Inv holds the IDs in bar order, and InvCount holds the matching counts.
		Assert.Equal("1008,1001,1000", PlayerPrefs.GetString(Save("Inv")));
		Assert.Equal("1,1,2", PlayerPrefs.GetString(Save("InvCount")));
		Assert.Empty(Engine.Errors);

		// Engine.Reset clears the scene but keeps PlayerPrefs, so this load rebuilds the bar and
		// the key from saved data.
		Engine.Reset();
		chapter.Load();
		Assert.Equal(new[] { Food, Scissors, Key }, Held());
		Assert.Equal(2, Bar.Inventory[2].Count);
		Assert.Equal(new[] { true, true, true }, Shown());
		// The reloaded key object still exists, but 10000 to the right of its placed x of 200.
		Assert.Equal(10200f, GameObject.Find("DrawerKey").transform.position.x);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PiecesOfOneItemAddUpOnOneSlotUnderACounterThatSurvivesALoad()
	{
		Host.Reset();
		var chapter = new ChapterScene
		{
			Csv = Strings,
			Items = new[] { Gem },
			Inv = Start(Gem, 3),
			Levels = { { "Hall", hall =>
			{
				// Both pickups give the same Gem. The first brings 2, so the counter reads "2";
				// the second brings 1, so one slot shows "3".
				Pickup("Gems", hall, -200, Gem, 1000).NumberOfItems = 2;
				Pickup("Gem", hall, 200, Gem, 1000);
			} } },
		};
		chapter.Load();
		Host.Tap(GameObject.Find("Gems"));
		Engine.Seconds(1.5f);
		Assert.Equal("2", Counter());
		Host.Tap(GameObject.Find("Gem"));
		Engine.Seconds(1.5f);
		Assert.Equal(new[] { Gem }, Held());
		Assert.Equal("3", Counter());
		Assert.Equal(SlotAt(1), Bar.Inventory[0].Swatch.transform.position);

		Engine.Reset();
		chapter.Load();
		// The count of 3 is restored from the saved counts after the reload.
		Assert.Equal(3, Bar.Inventory[0].Count);
		Assert.Equal("3", Counter());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnItemDraggedOntoTheSpotThatWantsItIsUsedUpAndOneDroppedElsewhereComesBack()
	{
		Host.Reset();
		new ChapterScene
		{
			// Adds row 1001; its fourth field is the text expected on an accepted drop.
			Csv = Strings + "\ndrawer,1001,A locked drawer.,The key turns.",
			Items = new[] { Key, Scissors },
			Levels = { { "Hall", hall =>
			{
				Pickup("DrawerKey", hall, 200, Key, 1000);
				Pickup("Shears", hall, 300, Scissors, 1000);
				// The drawer takes the Key with no condition. The door wants Food, which is never
				// held, so anything dropped on it is refused.
				Wants("Drawer", hall, -200, 100, 1001, Key).Inventory[0].InvDropAction.AddState.State = States_t.LEFT_WIN;
				Wants("Door", hall, 0, 200, 1001, Food);
			} } },
		}.Load();
		Host.Tap(GameObject.Find("DrawerKey"));
		Host.Tap(GameObject.Find("Shears"));
		Engine.Seconds(1.5f);
		Assert.Equal(new[] { Key, Scissors }, Held());
		// Disabled and enabled again, the drawer takes drops as before.
		HotSpot drawer = GameObject.Find("Drawer").GetComponent<HotSpot>();
		// Turning the control off and on again must leave the drop handling intact.
		drawer.controlIsEnabled = false;
		drawer.controlIsEnabled = true;

		// Slot 1 holds the Key.
		ChapterScene.DragSlot(1, "Drawer");
		Assert.True(Has(States_t.LEFT_WIN));
		Assert.Equal("The key turns.", Hud());
		Engine.Seconds(1f);
		// Once the Key is used up, Scissors moves to slot 1 and the saved inventory drops to
		// "1001".
		Assert.Equal(new[] { Scissors }, Held());
		Assert.Equal(SlotAt(1), Bar.Inventory[0].Swatch.transform.position);
		Assert.Equal("1001", PlayerPrefs.GetString(Save("Inv")));

		// The door refuses Scissors and shows the first row's text. The swatch is away from its
		// slot until it returns about a second later.
		ChapterScene.DragSlot(1, "Door");
		Assert.Equal("That does nothing.", Hud());
		Assert.NotEqual(SlotAt(1), Bar.Inventory[0].Swatch.transform.position);
		Engine.Seconds(1f);
		Assert.Equal(new[] { Scissors }, Held());
		Assert.Equal(SlotAt(1), Bar.Inventory[0].Swatch.transform.position);
		// The camera controls are expected to be enabled again after a refused drop.
		Assert.True(Camera.main.GetComponent<CameraControls>().IsEnabled());
		Assert.Empty(Engine.Errors);
	}

	// A scene spot that holds an item: it takes want, shows it in the scene, and is saved under its name.
	static T Holder<T>(string name, Transform parent, float x, Inventory_Items_t want, SceneInventoryHotSpot.TYPE type) where T : SceneInventoryHotSpot
	{
		T h = ChapterScene.Spot<T>(name, parent, x, 0, 80, 80);
		AcceptInventoryData take = Engine.Serialized<AcceptInventoryData>();
		take.Item = want;
		h.Inventory = new[] { take };
		// siType chooses what a tap or a drag does to the held item. Type DRAG makes the spot
		// respond to drag input.
		h.siType = type;
		h.Type = POINTER_INFO.INPUT_EVENT.DRAG;
		return h;
	}

	// Press on a scene object, wiggle on it long enough to pick it up, drag it onto another and let go.
	static void DragInScene(string from, string onto)
	{
		Vector3 a = UIManager.instance.ScreenPointOf(GameObject.Find(from)), b = UIManager.instance.ScreenPointOf(GameObject.Find(onto));
		UIManager.instance.PointerDown(a);
		Engine.Frame();
		// The first four moves go 3, 6, 9 and 12 units right of the press point while staying on
		// the object. The next four cover a quarter, half, three quarters and all of the way to
		// the target.
		for (int i = 1; i <= 8; i++) { UIManager.instance.PointerMove(i <= 4 ? a + new Vector3(i * 3, 0, 0) : Vector3.Lerp(a, b, (i - 4) / 4f)); Engine.Frame(); }
		UIManager.instance.PointerUp(b);
		Engine.Frame();
	}

	[Fact]
	public void ASceneSpotKeepsTheDroppedItemAcrossALoadGivesItBackOnATapAndPassesItOnWhenDragged()
	{
		Host.Reset();
		var chapter = new ChapterScene
		{
			Items = new[] { Key },
			Inv = Start(Key, 1, Key),
			Levels = { { "Hall", hall =>
			{
				// A close-up puzzle: the drop locks the camera, so a drag in the scene moves the item, not the view.
				ActionOnHelper drop = Holder<GearPuzzleSpot>("Hook", hall, -200, Key, SceneInventoryHotSpot.TYPE.TapBackAndDragger).Inventory[0].InvDropAction;
				drop.AddState.State = States_t.LEFT_WIN;
				drop.ZoomControl = ZoomState.Disable;
				// The nail only gives the item back on a tap. Taking it from the nail adds
				// RIGHT_WIN.
				EnginePuzzleSlot nail = Holder<EnginePuzzleSlot>("Nail", hall, 200, Key, SceneInventoryHotSpot.TYPE.TapBackToInventory);
				nail.InventoryPickupAction.AddState.State = States_t.RIGHT_WIN;
				// The nail accepts only once BOTH_WIN is set. NONE means no text is shown when it
				// refuses.
				nail.Inventory[0].WantsInventoryWhen.RequiredALL = new[] { Needs(States_t.BOTH_WIN, StringAction_t.NONE) };
			} } },
		};
		chapter.Load();
		ChapterScene.DragSlot(1, "Hook");
		Engine.Seconds(1f);
		Assert.True(Has(States_t.LEFT_WIN));
		Assert.Empty(Held());
		// The hook saves the ID of the item it holds, 1000 for the Key, under its own name.
		Assert.Equal(1000, PlayerPrefs.GetInt(Save("Hook")));

		Engine.Reset();
		chapter.Load();
		Assert.Empty(Held());
		// The item shown in the scene is a clone named after the enum, parented to the spot.
		GameObject held = GameObject.Find("Hook/DRAWER_KEY(Clone)");
		Assert.True(held.renderer.enabled);
		Assert.Equal(Key, GameObject.Find("Hook").GetComponent<SceneInventoryHotSpot>().CurrentItem);

		Host.Tap(GameObject.Find("Hook"));
		Engine.Seconds(1.5f);
		Assert.Equal(new[] { Key }, Held());
		Assert.Null(GameObject.Find("Hook/DRAWER_KEY(Clone)"));
		// A tap returns the Key to the bar and saves the hook as empty (0).
		Assert.Equal(0, PlayerPrefs.GetInt(Save("Hook")));

		ChapterScene.DragSlot(1, "Hook");
		Engine.Seconds(1f);
		// The nail refuses the key till BOTH_WIN: it flies back onto the hook, still held and saved there.
		DragInScene("Hook", "Nail");
		Engine.Seconds(1f);
		// After the refusal the hook still saves 1000 and the nail 0, and the clone is back at the
		// hook's x of -200.
		Assert.Equal(new[] { 1000, 0 }, new[] { PlayerPrefs.GetInt(Save("Hook")), PlayerPrefs.GetInt(Save("Nail")) });
		Assert.Equal(-200f, GameObject.Find("Hook/DRAWER_KEY(Clone)").transform.position.x);
		ChapterScene.Data.AddState(States_t.BOTH_WIN);
		DragInScene("Hook", "Nail");
		// This time a single frame is enough: the clone is under the nail and the saved IDs have
		// swapped.
		Engine.Frame();
		Assert.Null(GameObject.Find("Hook/DRAWER_KEY(Clone)"));
		Assert.NotNull(GameObject.Find("Nail/DRAWER_KEY(Clone)"));
		Assert.Equal(new[] { 0, 1000 }, new[] { PlayerPrefs.GetInt(Save("Hook")), PlayerPrefs.GetInt(Save("Nail")) });
		// RIGHT_WIN is not added when the nail receives the item, only when it gives the item
		// back.
		Assert.False(Has(States_t.RIGHT_WIN));

		Host.Tap(GameObject.Find("Nail"));
		Engine.Seconds(1.5f);
		Assert.True(Has(States_t.RIGHT_WIN));
		Assert.Equal(new[] { Key }, Held());
		Assert.Empty(Engine.Errors);
	}

	const string ChestCsv = Strings + "\nchest,1001,A chest.,It opens.,,,,Not yet.";

	[Fact]
	public void ADropWaitsForItsConditionConsumesTheCountItNamesOrNoneWhenTheSpotKeepsItems()
	{
		Host.Reset();
		var chapter = new ChapterScene
		{
			Csv = ChestCsv,
			Items = new[] { Gem },
			Inv = Start(Gem, 3, Gem, Gem, Gem),
			Levels = { { "Hall", hall =>
			{
				// The chest's condition needs LEFT_WIN and at least two Gems. Without LEFT_WIN it
				// shows the chest row's "Not yet.".
				Precondition two = Needs(States_t.LEFT_WIN, StringAction_t.not_enough_to_drop);
				two.Inventory.Inventory = Gem;
				two.Inventory.InventoryCount = 2;
				Wants("Chest", hall, -200, 100, 1001, Gem, two).Inventory[0].InvDropAction.AddState.State = States_t.RIGHT_WIN;
				HotSpotInvDrop shelf = Wants("Shelf", hall, 200, 100, 1001, Gem);
				// Even with bConsumeInv set, the shelf drop is expected to leave the Gem in the
				// bar.
				shelf.bConsumeInv = true;
				shelf.Inventory[0].InvDropAction.AddState.State = States_t.BOTH_WIN;
			} } },
		};
		chapter.Load();
		Assert.Equal(3, Bar.Inventory[0].Count);

		// LEFT_WIN is missing, so the drop is refused and all three Gems stay.
		ChapterScene.DragSlot(1, "Chest");
		Engine.Seconds(1f);
		Assert.Equal("Not yet.", Hud());
		Assert.False(Has(States_t.RIGHT_WIN));
		Assert.Equal(3, Bar.Inventory[0].Count);

		ChapterScene.Data.AddState(States_t.LEFT_WIN);
		ChapterScene.DragSlot(1, "Chest");
		Assert.Equal("It opens.", Hud());
		Assert.True(Has(States_t.RIGHT_WIN));
		// An accepted drop takes the two Gems the condition names, leaving 3 - 2 = 1.
		Assert.Equal(1, Bar.Inventory[0].Count);
		Assert.Equal("1", Counter());
		Assert.Equal(SlotAt(1), Bar.Inventory[0].Swatch.transform.position);

		// The shelf adds BOTH_WIN but takes no Gem, so the count of 1 is also what the reload
		// restores.
		ChapterScene.DragSlot(1, "Shelf");
		Engine.Seconds(1f);
		Assert.True(Has(States_t.BOTH_WIN));
		Assert.Equal(new[] { Gem }, Held());
		Engine.Reset();
		chapter.Load();
		Assert.Equal(1, Bar.Inventory[0].Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AStateMachineSpotTakesItsStepsItemsInOrderAndOnlyWithEnoughOfThem()
	{
		Host.Reset();
		var chapter = new ChapterScene
		{
			Csv = ChestCsv,
			Items = new[] { Key, Gem, Food },
			Inv = Start(Gem, 2, Key, Gem),
			Levels = { { "Hall", hall =>
			{
				Pickup("Pebble", hall, 300, Gem, 1000);
				StateMachineHotSpot safe = ChapterScene.Spot<StateMachineHotSpot>("Safe", hall, -200, 100);
				safe.scene_item = (Scene_Items_t)1001;
				// Three steps, each satisfied by one item. StateIndex advances past each step that
				// is done.
				safe.States = new[] { Engine.Serialized<EZSimpleState>(), Engine.Serialized<EZSimpleState>(), Engine.Serialized<EZSimpleState>() };
				safe.States[0].Inventory = Gem;
				safe.States[0].InventoryCount = 2;
				safe.States[0].Postcondition.AddState.State = States_t.LEFT_WIN;
				// Any: taken out of turn.
				safe.States[1].Inventory = Food;
				// The other steps must come in order; this one may be taken at any time.
				safe.States[1].Any = true;
				safe.States[1].Postcondition.AddState.State = States_t.BOTH_WIN;
				safe.States[2].Inventory = Key;
				safe.States[2].Postcondition.AddState.State = States_t.RIGHT_WIN;
			} } },
		};
		chapter.Load();
		// Slot 1 holds the Key, which belongs to step 2 and is out of turn, so the first row's
		// text shows.
		ChapterScene.DragSlot(1, "Safe");
		Assert.Equal("That does nothing.", Hud());
		// One Gem is short of step 0's two, so the safe's row 1001 shows "Not yet." and LEFT_WIN
		// stays unset.
		ChapterScene.DragSlot(2, "Safe");
		Assert.Equal("Not yet.", Hud());
		Engine.Seconds(1f);
		Assert.False(Has(States_t.LEFT_WIN));
		// Food lands in slot 3. Its step is Any, so it is accepted before step 0.
		Bar.AddToInventory(Food, 1);
		ChapterScene.DragSlot(3, "Safe");
		Engine.Seconds(1f);
		Assert.True(Has(States_t.BOTH_WIN));

		// The Pebble adds a second Gem to slot 2, which is enough for step 0.
		Host.Tap(GameObject.Find("Pebble"));
		Engine.Seconds(1.5f);
		Assert.Equal(2, Bar.Inventory[1].Count);
		ChapterScene.DragSlot(2, "Safe");
		Engine.Seconds(1f);
		Assert.True(Has(States_t.LEFT_WIN));
		Assert.Equal(new[] { Key }, Held());
		ChapterScene.DragSlot(1, "Safe");
		Engine.Seconds(1f);
		Assert.True(Has(States_t.RIGHT_WIN));
		Assert.Empty(Held());
		// The safe saves StateIndex 3, one past its last step, and a done flag of 1 for each of
		// its three steps.
		Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { "Safe", "Safestate_done0", "Safestate_done1", "Safestate_done2" }.Select(k => PlayerPrefs.GetInt(Save(k))));

		Engine.Reset();
		chapter.Load();
		// After the reload, the restored StateIndex is 3.
		Assert.Equal(3, GameObject.Find("Safe").GetComponent<StateMachineHotSpot>().StateIndex);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RemovingAnItemClosesTheGapAndCanAlsoClearItsSceneObject()
	{
		Host.Reset();
		new ChapterScene
		{
			Items = new[] { Key, Scissors, Food },
			Inv = Start(Food, 1, Key, Scissors, Food),
			Levels = { { "Hall", hall =>
			{
				RemoveInventory take = ChapterScene.Add<RemoveInventory>("Trader", hall);
				take.itemTake = new[] { Key };
				HotSpot trade = ChapterScene.Spot<HotSpot>("Trade", hall, 0, 0);
				// Tapping the spot calls processRemove on the RemoveInventory object through
				// reflection.
				trade.ActionsOnClick.reflectTo = take;
				trade.ActionsOnClick.methodName = "processRemove";
				// The Bowl is placed under a separate LevelMgr object instead of the hall.
				Pickup("Bowl", new GameObject("LevelMgr").transform, 300, Food, 1000);
			} } },
		}.Load();
		Host.Tap(GameObject.Find("Trade"));
		Assert.Equal(new[] { Scissors, Food }, Held());
		// Removing the Key closes the gap: the remaining two items sit in slots 1 and 2.
		Assert.Equal(new[] { SlotAt(1), SlotAt(2) }, Bar.Inventory.Select(i => i.Swatch.transform.position));
		Assert.Equal("1001,1008", PlayerPrefs.GetString(Save("Inv")));

		// Passing true also removes the Food's scene object (the Bowl) and saves its BowlSH key as
		// 0.
		Bar.RemoveFromInventory(Food, true);
		Engine.Frame();
		Assert.Equal(new[] { Scissors }, Held());
		Assert.Null(GameObject.Find("Bowl"));
		Assert.Equal(0, PlayerPrefs.GetInt(Save("BowlSH"), -1));
		Assert.Empty(Engine.Errors);
	}

	static readonly Inventory_Items_t[] Seven = { Key, Scissors, Food, Gem, Inventory_Items_t.KEY, Inventory_Items_t.STEAK, Inventory_Items_t.MATCHES };

	// A button of the Inventory scene calling one of the controller's methods.
	static HotSpot BarButton(string name, float x, string method)
	{
		// The button is parented to the root Inventory object and put on the UI layer, so the
		// inventory camera sees it.
		HotSpot b = ChapterScene.Spot<HotSpot>(name, GameObject.Find("/Inventory").transform, x, 0, 40, 40);
		b.gameObject.layer = ChapterScene.UILayer;
		b.ActionsOnClick.reflectTo = GameObject.Find("InventoryController").GetComponent<InventoryController>();
		b.ActionsOnClick.methodName = method;
		return b;
	}

	[Fact]
	public void TheArrowsScrollSevenItemsThroughSixSlotsAndTheSeventhCanBeUsed()
	{
		Host.Reset();
		new ChapterScene
		{
			Items = Seven,
			Inv = () =>
			{
				Start(Key, 1, Seven)();
				BarButton("Left", -330, "ScrollLeft");
				BarButton("Right", 330, "ScrollRight");
			},
			Levels = { { "Hall", hall => Wants("Grill", hall, 0, 100, 1000, Inventory_Items_t.MATCHES) } },
		}.Load();
		// Six slots for seven items: at first the view shows items 2 to 7.
		Assert.Equal(new[] { false, true, true, true, true, true, true }, Shown());
		Host.Tap(GameObject.Find("Left"));
		Host.Tap(GameObject.Find("Left"));
		// After two Left taps it shows items 1 to 6, with the first item in slot 1.
		Assert.Equal(new[] { true, true, true, true, true, true, false }, Shown());
		Assert.Equal(SlotAt(1), Bar.Inventory[0].Swatch.transform.position);
		Host.Tap(GameObject.Find("Right"));
		Host.Tap(GameObject.Find("Right"));
		Assert.Equal(new[] { false, true, true, true, true, true, true }, Shown());
		Assert.Equal(SlotAt(6), Bar.Inventory[6].Swatch.transform.position);

		// Slot 6 now shows MATCHES, the item the grill wants, so using it leaves the first six
		// items.
		ChapterScene.DragSlot(6, "Grill");
		Engine.Seconds(1f);
		Assert.Equal(Seven.Take(6).ToArray(), Held());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheBarSlidesOpenAndShutAQuickHideSnapsItADragTucksItAwayAndOnOldIPadsItStays()
	{
		Host.Reset();
		new ChapterScene { Items = new[] { Key }, Inv = Start(Key, 1, Key), Levels = { { "Hall", null } } }.Load();
		Transform bar = GameObject.Find("/Inventory").transform;
		// The open position is the shut position plus InventoryDelta.
		Vector3 shut = bar.position, open = shut + Bar.InventoryDelta;
		Action slide = () => Engine.Seconds(0.5f);

		// Hiding a bar that is already shut leaves it shut.
		Bar.HideInventory();
		slide();
		Assert.Equal(shut, bar.position);
		// Two toggles one frame apart end with the bar open.
		Bar.ShowHideInventory();
		Engine.Frame();
		Bar.ShowHideInventory();
		slide();
		Assert.Equal(open, bar.position);
		Bar.HideInventory();
		slide();
		Assert.Equal(shut, bar.position);

		Bar.ShowHideInventory();
		slide();
		// A quick hide places the bar at the shut position at once, with no slide.
		Bar.QuickHideInventory();
		Assert.Equal(shut, bar.position);
		Bar.ShowHideInventory();
		slide();
		Assert.Equal(open, bar.position);

		// With AutoShowHide set, dragging the slot onto the level closes the bar, and the item
		// returns to slot 1.
		Bar.AutoShowHide = true;
		ChapterScene.DragSlot(1, "Hall");
		slide();
		Assert.Equal(shut, bar.position);
		Assert.Equal(SlotAt(1), Bar.Inventory[0].Swatch.transform.position);

		// On this device generation the bar does not open. The finally block restores Unknown,
		// since Host.Reset does not set this value.
		iPhoneSettings.generation = iPhoneGeneration.iPad2Gen;
		try
		{
			Bar.ShowHideInventory();
			slide();
			Assert.Equal(shut, bar.position);
		}
		finally { iPhoneSettings.generation = iPhoneGeneration.Unknown; }
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheTextAndMapBarsTakeTurnsEscapeOpensTheGameMenuAndTheTitleButtonLeavesTheChapter()
	{
		Host.Reset();
		new ChapterScene
		{
			// The Core hook gives the scene controller a map bar that starts hidden.
			Core = () => GameObject.Find("_SceneController").GetComponent<SceneController>().MapBar = ChapterScene.Showable("MapBar", null, false),
			Levels = { { "Hall", null } },
		}.Load();
		ShowHide text = Bar.TextBar, map = GameObject.Find("MapBar").GetComponent<ShowHide>();
		Func<bool[]> bars = () => new[] { text.Visible, map.Visible };
		// Showing one bar hides the other, and ShowPack hides both.
		Bar.ShowTextBar();
		Assert.Equal(new[] { true, false }, bars());
		Bar.ShowMapBar();
		Assert.Equal(new[] { false, true }, bars());
		Bar.ShowPack();
		Assert.Equal(new[] { false, false }, bars());

		// The key is held for one frame and then released.
		Input.SetKey("escape", true);
		Engine.Frame();
		Input.SetKey("escape", false);
		Assert.True(Bar.GameMenu.Visible);

		// Clearing the calls first leaves only those made by LoadTitleScreen.
		EtceteraAndroid.Calls.Clear();
		Bar.LoadTitleScreen();
		Engine.Frame();
		Assert.Equal("Main_Menu", Engine.LevelRequests.Last());
		Assert.Equal(new[] { "showProgressDialog:Loading Main Menu|" }, EtceteraAndroid.Calls);
		Assert.Empty(Engine.Errors);
	}
}
