/*
 * Plays the hidden-object level "Attic" through ChapterScene. Scene builds the level from set
 * specs, a label count, a bug count and an optional tweak. Each test loads it, taps items, labels,
 * the backdrop, the hint button or bugs, advances time, and checks labels, strike-throughs, input
 * blocking, hint counts and PlayerPrefs. Saved values use the Key prefix: tests seed them before
 * loading, or reload after Engine.Reset to check what persists. Small finders such as ItemOf and
 * Struck turn names and label texts back into scene objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Finding the listed items, and hints and bonus hints, in the hidden-object level "Attic" of a chapter scene.
public class HiddenObjectTests
{
	/// <summary>
	/// Every chapter save key checked here carries this prefix, e.g. Key("hints_left").
	/// </summary>
	static string Key(string suffix) { return "_DefaultChapter_011" + suffix; }

	// The level root holds HiddenObjectGame ("AtticGame"), the item sets (items "<set><i>" in a row, each with its flying copy
	// "<set><i>_U" and silhouette "<set><i>_S", labelled "<set> <i>" in the strings CSV), the labels "Label<i>" under
	// "_TextObjects", the backdrop that counts missed taps, the hint button and the bugs "Bug<i>". The chapter scene adds the
	// map bar with this level's map button; the inventory level the hint box and the beetle. A set: "name:items:required,...".
	static ChapterScene Scene(int count = 5, int labels = 5, int bugs = 0, Action<HiddenObjectGame> tune = null, params string[] sets)
	{
		// The default is one set of eight items, Item0 to Item7, of which 1, 4 and 7 are required.
		if (sets.Length == 0) sets = new[] { "Item:8:1,4,7" };
		return new ChapterScene
		{
			Items = new[] { Inventory_Items_t.SCISSORS },
			Levels = { { "Attic", root =>
			{
				string csv = "name,text";
				HiddenObjectGame game = root.gameObject.AddComponent<HiddenObjectGame>();
				game.objGUID = "AtticGame";
				// Both start at count, the number of items to be found for a win.
				game.ObjectCount = game.NumberRemaining = count;
				game.SceneObjectController = sets.Select(spec =>
				{
					string[] s = spec.Split(':');
					// Empty entries are dropped, so a spec like "Shelf:4:" has no required items
					// instead of failing to parse.
					int[] required = s[2].Split(',').Where(r => r != "").Select(int.Parse).ToArray();
					Transform set = new GameObject(s[0]).transform;
					set.parent = root;
					for (int i = 0; i < int.Parse(s[1]); i++)
					{
						string name = s[0] + i;
						// Item i stands at x = -350 + 100·i, so Item4 is at 50. Its silhouette
						// sits 200 higher and its flying copy sits on the item.
						HiddenObjects item = ChapterScene.Spot<HiddenObjects>(name, set, -350 + 100 * i, 100);
						item.Required = required.Contains(i);
						item.hintObj = ChapterScene.Add<MeshRenderer>(name + "_S", root, -350 + 100 * i, 300).gameObject;
						ChapterScene.Add<MeshRenderer>(name + "_U", root, -350 + 100 * i, 100);
						// The CSV row maps the object name to its label, e.g. "Item4,Item 4".
						// ItemOf undoes this by removing the space.
						csv += "\n" + name + "," + s[0] + " " + i;
					}
					return set.gameObject;
				}).ToArray();
				game.StringsCSV = Host.Text("Attic_objects", csv);
				Transform texts = new GameObject("_TextObjects").transform;
				texts.parent = root;
				for (int i = 0; i < labels; i++) ChapterScene.Spot<HiddenObjectText>("Label" + i, texts, -300 + 120 * i, -250, 100, 30).gameObject.AddComponent<SpriteText>();
				// The strike-through template sits far off screen; Struck looks for its clones
				// under _TextObjects.
				game.strikeThrough = ChapterScene.Add<MeshRenderer>("Strike", root, 5000, 0).gameObject;
				game.SpamController = ChapterScene.Spot<HotSpot>("Backdrop", root, 0, 0, 1000, 700);
				// The backdrop is pushed back to z 50, behind the items. Taps on items reach the
				// items, and other taps on the backdrop count as misses.
				game.SpamController.transform.position = new Vector3(0, 0, 50);
				game.ActionOnWin.AddState.State = States_t.LEFT_WIN;
				HotSpot button = ChapterScene.Spot<HotSpot>("HintButton", root, 450, -330);
				button.ActionsOnClick.reflectTo = button.gameObject.AddComponent<HintButton>();
				button.ActionsOnClick.methodName = "checkHintState";
				root.gameObject.AddComponent<HintBugController>();
				for (int i = 0; i < bugs; i++)
				{
					// Each bug gets a ShowHide with its own GUID, starting visible and not
					// positional.
					ShowHide bug = ChapterScene.Spot<HintBugs>("Bug" + i, root, -400 + 150 * i, 200).gameObject.AddComponent<ShowHide>();
					bug.objGUID = "Bug" + i;
					bug.Positional = false;
					bug.Visible = true;
				}
				if (tune != null) tune(game);
			} } },
			Core = () =>
			{
				// The map bar starts hidden; the win test expects it shown afterwards.
				ShowHide bar = ChapterScene.Controller.MapBar = ChapterScene.Showable("MapBar", null, false);
				HO_MapButton map = ChapterScene.Spot<HO_MapButton>("MAP_BUTTON_Attic", bar.transform, 0, -300);
				map.ActionsOnClick.GoToLevel = 0;
				map.MapItemsLeft = Host.Add<SpriteText>("Count", map.transform);
			},
			Inv = () =>
			{
				InventoryController ic = InventoryController.instance;
				// A 0.5 s blocker fade explains the timing after a 1 s spam block: input is still
				// blocked at 0.9 s but free by 1.6 s.
				ic.SpamBlocker.GetComponent<GroupFader>().Duration = 0.5f;
				ic.Beetle = ChapterScene.Spot<PackedSprite>("Beetle", null, 5000, 0);
				ic.Beetle.gameObject.AddComponent<HotSpot>();
				// HintObjCTRL marks where a free tap moves an item's silhouette inside the hint
				// box.
				new GameObject("HintObjCTRL").transform.parent = ChapterScene.Showable("HintBox", null, false, 300, -250).transform;
			},
		};
	}

	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	static SpriteText Label(int i) { return GameObject.Find("Label" + i).GetComponent<SpriteText>(); }
	static string[] Labels() { return GameObject.Find("_TextObjects").GetComponentsInChildren<HiddenObjectText>().Select(l => l.GetComponent<SpriteText>().Text).ToArray(); }
	static GameObject ItemOf(string label) { return GameObject.Find(label.Replace(" ", "")); }
	static bool Visible(string name) { return GameObject.Find(name).GetComponent<ShowHide>().Visible; }
	/// <summary>
	/// A found or unused item counts as out of play when its collider is disabled or has zero size.
	/// </summary>
	static bool Collides(GameObject go) { BoxCollider b = go.GetComponent<BoxCollider>(); return b.enabled && b.size != Vector3.zero; }
	static InventoryController Inv { get { return InventoryController.instance; } }
	static string Counter() { return Inv.HintCounter.Text; }

	// The label is greyed and a strike-through stands on it.
	static bool Struck(int label)
	{
		Vector3 at = GameObject.Find("Label" + label).transform.position;
		// The strike clone must stand on the label at a z 2 lower. The label's colour must differ
		// from white exactly when the strike is there, so a half-applied strike fails.
		bool strike = GameObject.Find("_TextObjects").GetComponentsInChildren<Transform>()
			.Any(t => t.name == "Strike(Clone)" && t.position == new Vector3(at.x, at.y, at.z - 2));
		Assert.Equal(strike, !Label(label).color.Equals(Color.white));
		return strike;
	}

	/// <summary>
	/// The second lets the find animation finish before the next check.
	/// </summary>
	static void Find(string label) { Host.Tap(ItemOf(label)); Engine.Seconds(1f); }

	[Fact]
	public void FiveOfEightItemsAreListedWithTheRequiredOnesFindingThemWinsAndAReloadKeepsTheFoundOnesStruck()
	{
		Host.Reset();
		ChapterScene chapter = Scene();
		chapter.Load();
		string[] listed = Labels();
		Assert.Equal(5, listed.Distinct().Count());
		// There are five distinct labels drawn from the eight items, including all three required
		// ones.
		Assert.Subset(new HashSet<string>(Enumerable.Range(0, 8).Select(i => "Item " + i)), new HashSet<string>(listed));
		Assert.Superset(new HashSet<string> { "Item 1", "Item 4", "Item 7" }, new HashSet<string>(listed));
		// Only the listed items are collidable.
		Assert.Equal(listed.Length, Enumerable.Range(0, 8).Count(i => Collides(GameObject.Find("Item" + i))));
		Assert.True(Visible("TextBar") && !Visible("MapBar"));

		Transform flying = GameObject.Find(ItemOf(listed[0]).name + "_U").transform;
		Find(listed[0]);
		Assert.Equal(GameObject.Find("Label0").transform.position, flying.position);
		Find(listed[1]);
		Assert.True(Struck(0) && Struck(1) && !Struck(2));
		// Two finds score 200, and the map button shows 3 of 5 left.
		Assert.Equal(200, PlayerPrefs.GetInt(Key("chapterScore")));
		Assert.Equal("3", GameObject.Find("MAP_BUTTON_Attic/Count").GetComponent<SpriteText>().Text);

		Engine.Reset();
		chapter.Load();
		// The reload restores the same labels in the same order and the strikes of the two found
		// items. Those items are no longer tappable or drawn.
		Assert.Equal(listed, Labels());
		Assert.True(Struck(0) && Struck(1) && !Struck(2) && !Struck(3) && !Struck(4));
		Assert.False(Collides(ItemOf(listed[0])) || ItemOf(listed[1]).renderer.enabled);
		// The win sets the camera back to 384, whatever size it had before.
		Camera.main.orthographicSize = 300;
		Find(listed[2]);
		Find(listed[3]);
		Assert.False(ChapterScene.Data.HasState(States_t.LEFT_WIN));
		Find(listed[4]);
		Assert.True(ChapterScene.Data.HasState(States_t.LEFT_WIN));
		Assert.Equal(384, Camera.main.orthographicSize);
		Assert.True(Visible("MapBar") && !Visible("TextBar"));
		Assert.Equal("0", GameObject.Find("MAP_BUTTON_Attic/Count").GetComponent<SpriteText>().Text);
		Assert.Equal(500, PlayerPrefs.GetInt(Key("chapterScore")));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnInventoryItemFliesIntoTheInventoryWithInputBlockedUntilItsLastTweenEnds()
	{
		Host.Reset();
		// Item4 is required, so it is always listed, and the tweak turns it into the scissors
		// inventory item.
		Scene(tune: game => GameObject.Find("Item4").GetComponent<HiddenObjects>().InvItem = Inventory_Items_t.SCISSORS).Load();
		int label = Array.IndexOf(Labels(), "Item 4");
		Tap("Item4");
		Assert.True(UIManager.instance.blockInput && !Visible("TextBar"));
		// Input stays blocked for the whole flight: still at 3.3 s, and released by 3.6 s when the
		// scissors reach the inventory. The text bar returns about a second later.
		Engine.Seconds(3.3f);
		Assert.True(UIManager.instance.blockInput);
		Assert.Empty(Inv.Inventory);
		Engine.Seconds(0.3f);
		Assert.False(UIManager.instance.blockInput);
		Assert.Equal(new[] { Inventory_Items_t.SCISSORS }, Inv.Inventory.Select(i => i.ID).ToArray());
		Assert.True(Struck(label));
		Assert.Equal(1, PlayerPrefs.GetInt(Key("Item4found")));
		Assert.Equal(4, PlayerPrefs.GetInt(Key("Attic_Remaining")));
		Engine.Seconds(1.1f);
		Assert.True(Visible("TextBar"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FiveMissedTapsWithinTwoSecondsBlockInputForASecondUntilTheBlockerHasFadedSlowerOnesNever()
	{
		Host.Reset();
		Scene().Load();
		string first = Labels()[0];
		// Four misses do not block; the fifth within two seconds does.
		for (int i = 0; i < 4; i++) Tap("Backdrop");
		Assert.False(UIManager.instance.blockInput);
		Tap("Backdrop");
		Assert.True(UIManager.instance.blockInput && Visible("SpamBlocker"));
		// A tap on an item while input is blocked is ignored.
		Host.Tap(ItemOf(first));
		Engine.Seconds(0.9f);
		Assert.True(UIManager.instance.blockInput && Visible("SpamBlocker") && !Struck(0));
		Engine.Seconds(0.7f);
		Assert.False(UIManager.instance.blockInput || Visible("SpamBlocker"));
		Find(first);
		Assert.True(Struck(0));

		// These are eight misses, but a 2.1 s pause splits them, so there are never five within
		// two seconds.
		for (int i = 0; i < 4; i++) Tap("Backdrop");
		Engine.Seconds(2.1f);
		for (int i = 0; i < 4; i++) Tap("Backdrop");
		Assert.False(UIManager.instance.blockInput);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AMultiObjectSceneKeepsItsSavedSetAndCountsDownOnTheSharedLabelAndAHintGoesToTheFirstItemLeft()
	{
		Host.Reset();
		// Seeding the saved set index 1 makes the game use the second set, Desk, instead of
		// choosing one.
		PlayerPrefs.SetInt(Key("AtticGame_objcontrol"), 1);
		Scene(3, 7, 0, game => game.MultiObjectGame = true, "Shelf:4:", "Desk:4:").Load();
		Assert.Equal("Desk", Inv.MultiObjectText.Text);
		// The unused Shelf set is moved out to x 2000.
		Assert.Equal(2000, GameObject.Find("Shelf").transform.position.x);
		Assert.Equal("3", Inv.MultiObjectCount.Text);
		// With a count of 3, the fourth desk item is out of play.
		Assert.False(Collides(GameObject.Find("Desk3")));
		Find("Desk 1");
		Assert.Equal("2", Inv.MultiObjectCount.Text);
		// The first desk find already strikes the last of the seven labels.
		Assert.True(Struck(6));

		Tap("HintButton");
		// The hint goes to Desk0, the first desk item still unfound, with the particle 300 units
		// nearer on z.
		Tap("Label6");
		Assert.Equal(GameObject.Find("Desk0").transform.position - new Vector3(0, 0, 300), Inv.HintParticle.transform.position);
		Assert.Equal("2", Counter());
		Find("Desk 0");
		Find("Desk 2");
		Assert.True(ChapterScene.Data.HasState(States_t.LEFT_WIN));
		Assert.Empty(Engine.Errors);

		Host.Reset();
		PlayerPrefs.SetInt(Key("AtticGame_objcontrol"), 0);   // a saved set 0 is kept too
		Scene(3, 7, 0, game => game.MultiObjectGame = true, "Shelf:4:", "Desk:4:").Load();
		Assert.Equal("Shelf", Inv.MultiObjectText.Text);
	}

	[Fact]
	public void TheButtonGivesThreeHintsAHintMarksALabelsItemAFreeTapShowsItsSilhouetteAndFiveBugsGiveAHint()
	{
		Host.Reset();
		// There are five bugs, and a new chapter starts with three hints.
		Scene(bugs: 5).Load();
		Assert.Equal("3", Counter());
		string[] listed = Labels();
		Tap("HintButton");
		Assert.True(Visible("HintSelectText"));
		Transform hinted = GameObject.Find(ItemOf(listed[0]).name + "_S").transform;
		Vector3 rest = hinted.position;
		// After the button, tapping a label spends a hint. The particle stands 300 units in front
		// of the item, and the count drops to 2 and is saved.
		Tap("Label0");
		Assert.Equal(ItemOf(listed[0]).transform.position - new Vector3(0, 0, 300), Inv.HintParticle.transform.position);
		Assert.True(Inv.HintParticle.particleEmitter.emit);
		Assert.Equal("2", Counter());
		Assert.Equal(2, PlayerPrefs.GetInt(Key("hints_left")));
		Assert.False(Visible("HintSelectText"));
		Engine.Seconds(3.1f);
		Assert.False(Inv.HintParticle.particleEmitter.emit);
		Assert.Equal(rest, hinted.position);   // the paid hint leaves the item's silhouette where it was

		Transform silhouette = GameObject.Find(ItemOf(listed[1]).name + "_S").transform;
		Vector3 home = silhouette.position;
		// A label tap without the button is free. The silhouette moves into the hint box for about
		// 3 s, then back, and no hint is spent.
		Tap("Label1");
		Assert.True(Visible("HintBox"));
		Assert.Equal(GameObject.Find("HintObjCTRL").transform.position, silhouette.position);
		Engine.Seconds(3.1f);
		Assert.False(Visible("HintBox"));
		Assert.Equal(home, silhouette.position);
		Assert.Equal("2", Counter());

		for (int i = 0; i < 5; i++)
		{
			Tap("Bug" + i);
			// Bugs 1 to 4 each show a matching HintBug marker; the fifth gives a hint instead,
			// raising the count back to 3. Each bug hit spawns a beetle clone, which is tapped
			// away within 1.1 s.
			Assert.Equal(i < 4, Visible("HintBug" + (i + 1)));
			Assert.Equal(i < 4 ? "2" : "3", Counter());
			Tap("Beetle(Clone)");
			Engine.Seconds(1.1f);
			Assert.Null(GameObject.Find("Beetle(Clone)"));
		}
		Assert.Equal("3", Counter());
		Assert.Equal(3, PlayerPrefs.GetInt(Key("hints_left")));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AHintWithNoneLeftDoesNothingAHintOnAFoundItemIsNotSpentAndAReloadRefillsNeitherHintsNorBugs()
	{
		Host.Reset();
		// The hint_init flag keeps the saved single hint from being refilled to three. A bug count
		// of 3 shows the third marker.
		PlayerPrefs.SetInt(Key("hints_left"), 1);
		PlayerPrefs.SetInt(Key("hint_init"), 1);
		PlayerPrefs.SetInt(Key("Atticbugcount"), 3);
		ChapterScene chapter = Scene(bugs: 1);
		chapter.Load();
		Assert.Equal("1", Counter());
		Assert.True(Visible("HintBug3") && !Visible("HintBug2"));
		string[] listed = Labels();
		Find(listed[0]);
		Tap("HintButton");
		// A hint on an already found item is not spent and shows nothing.
		Tap("Label0");
		Assert.Equal("1", Counter());
		Assert.False(Inv.HOHint || Inv.HintParticle.particleEmitter.emit);
		Tap("HintButton");
		Tap("Label1");
		Assert.Equal("0", Counter());
		Engine.Seconds(3.1f);

		Vector3 rest = Inv.HintParticle.transform.position;
		Tap("HintButton");
		// With no hints left, the button does not enter hint mode, and the following label tap
		// does not move the particle.
		Assert.False(Inv.HOHint || Visible("HintSelectText"));
		Tap("Label2");
		Assert.Equal(rest, Inv.HintParticle.transform.position);
		Assert.Equal(0, PlayerPrefs.GetInt(Key("hints_left")));

		// The bug hit raises the saved count to 4. After the reload, the hints stay at 0 and the
		// fourth marker shows.
		Tap("Bug0");
		Engine.Reset();
		chapter.Load();
		Assert.Equal("0", Counter());
		Assert.True(Visible("HintBug4"));
		Assert.Equal(4, PlayerPrefs.GetInt(Key("Atticbugcount")));
		Assert.Empty(Engine.Errors);
	}
}
