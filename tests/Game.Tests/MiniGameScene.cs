using System;
using UnityEngine;

// A mini-game scene on top of ChapterScene, run for real. A test gives only the game's objects:
//   var mg = new MiniGameScene { Game = owner => { var g = ChapterScene.Add<DragonChest>("Chest", owner); ... } };
//   Transform owner = mg.Load();   // level "Puzzle" whose root holds "GameOwner" (ShowHide, MiniGameAware) with the game in it
// Options (set before Load): Level, Shown (false: the owner starts hidden; show it by a tap in Room), Room (more objects
// on the level root), Chapter (the ChapterScene underneath: Name, Csv, Items, Core, Inv, more Levels).
// The "Inventory" level also gets "GlobalSkipButton" (UI layer, hidden until a game shows it: HotSpot + ShowHide +
// SkipButton, children "SkipSlider" (y scale fills to 0.8 in 30 s), "SkipReady" (ShowHide), "SkipPressed" (parked at
// y 1000) and "SkipUnpressed" looks) and "ButtonList" (a collider the game turns off).
// Skip / SkipShown / Slider read the skip button; TapSkip() taps it (press, a frame, release). A later launch: mg.Reload() (PlayerPrefs stay).
// Won(game) reads the game's saved "<objGUID>won" flag. Drop(item, "Target") drags an inventory item onto an object.
class MiniGameScene
{
	public readonly ChapterScene Chapter = new ChapterScene();
	public string Level = "Puzzle";
	public bool Shown = true;
	public Action<Transform> Game, Room;
	bool wired;

	public static SkipButton Skip { get { return GameObject.Find("GlobalSkipButton").GetComponent<SkipButton>(); } }
	public static bool SkipShown { get { return Skip.GetComponent<ShowHide>().Visible; } }
	public static float Slider { get { return Skip.SkipSlider.transform.localScale.y; } }
	// A finger's tap: press, a frame, release. (The slider refills from the clock in the frame between; a press and
	// release in one frame never skips, as the press empties the slider.)
	public static void TapSkip()
	{
		Vector3 at = UIManager.instance.ScreenPointOf(Skip.gameObject);
		UIManager.instance.PointerDown(at);
		Engine.Frame();
		UIManager.instance.PointerUp(at);
		Engine.Frame();
	}
	public static bool Won(MiniGame game) { return GameSave.GetChapterInt(game.objGUID + "won", 0) == 1; }

	public Transform Load()
	{
		if (!wired)
		{
			wired = true;
			Action inv = Chapter.Inv;
			Chapter.Inv = () => { BuildSkip(); if (inv != null) inv(); };
			Chapter.Levels.Insert(0, new System.Collections.Generic.KeyValuePair<string, Action<Transform>>(Level, root =>
			{
				ShowHide owner = ChapterScene.Showable("GameOwner", root, Shown);
				if (Game != null) Game(owner.transform);
				if (Room != null) Room(root);
			}));
		}
		return GameObject.Find("/" + Chapter.Load().name + "/GameOwner").transform;
	}

	public Transform Reload()
	{
		Engine.Reset();
		return Load();
	}

	static void BuildSkip()
	{
		HotSpot spot = ChapterScene.Spot<HotSpot>("GlobalSkipButton", null, 440, 300, 100, 60);
		ShowHide sh = spot.gameObject.AddComponent<ShowHide>();
		sh.objGUID = "GlobalSkipButton";
		sh.Persist = false;
		sh.Positional = false;
		SkipButton skip = spot.gameObject.AddComponent<SkipButton>();
		spot.gameObject.layer = ChapterScene.UILayer;
		skip.SkipSlider = Part("SkipSlider", spot.transform, 0, 0).gameObject;
		skip.SkipSlider.transform.localScale = new Vector3(1, 0, 1);
		skip.skipReady = Part("SkipReady", spot.transform, 0, 0).gameObject.AddComponent<ShowHide>();
		skip.skipReady.objGUID = "SkipReady";
		skip.skipReady.Persist = false;
		skip.skipReady.Positional = false;
		skip.Pressed = Part("SkipPressed", null, 440, 1000).gameObject;
		skip.Unpressed = Part("SkipUnpressed", spot.transform, 0, 0).gameObject;
		Part("ButtonList", null, 440, -300).gameObject.AddComponent<BoxCollider>().size = new Vector3(80, 40, 1);
	}

	// A player's drop: press the item's slot, drag, and let go where the item (drawn above the finger) is over target;
	// then 1.5 s for the swatch to fade or fly back.
	public static void Drop(Inventory_Items_t item, string target)
	{
		ChapterScene.DragSlot(InventoryController.instance.Inventory.FindIndex(i => i.ID == item) + 1, target);
		Engine.Seconds(1.5f);
	}

	static Transform Part(string name, Transform parent, float x, float y)
	{
		MeshRenderer r = Host.Add<MeshRenderer>(name, parent);
		r.gameObject.layer = ChapterScene.UILayer;
		r.transform.localPosition = new Vector3(x, y, 0);
		return r.transform;
	}
}
