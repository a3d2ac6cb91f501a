using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A chapter scene as the game holds it, run for real. A test describes only its levels:
//   var chapter = new ChapterScene { Levels = { { "Hall", hall => ChapterScene.Spot<HotSpot>("Door", hall, 0, 0) }, { "Cellar", null } } };
//   Transform hall = chapter.Load();   // LoadLevel(Name), frames until the saved level's root stands and the fader is gone
// Options (set before Load): Name ("Chapter_01"), Csv (the strings CSV: CsvHeader + rows "label,id,look,..."),
// Items (one InventoryItem each under "/InventoryItems"), Core / Inv (more objects for the chapter scene / the
// "Inventory" level, built with the rest). Each level root carries a Level; its callback adds the content.
// Register() alone registers the levels for a load the game itself asks for (GoToChapter, the title's Continue).
// Spot / Showable / Box / Add make level objects; Add gives every objGUID field the object's name (fixed save keys).
// Controller, Data, CurrentLevel: the running SceneController, ChapterData and level root. The inventory slots
// InvSlot1..6 are HotSpots whose press calls BeginDragInvN; DragSlot(n, "Target") drags slot n's item onto an object.
// A later launch: Engine.Reset() (PlayerPrefs stay) and chapter.Load() again. UI objects sit on layer UILayer,
// seen by "UICamera" only; the level is seen by "Main Camera" (at 0,0,-10, 1024 x 768 world units on screen).
class ChapterScene
{
	public const int UILayer = 8;
	public const string CsvHeader = "name,id,look,look1,look2,pickup,hint,not_enough_to_drop";

	public class LevelList : List<KeyValuePair<string, Action<Transform>>>
	{
		public void Add(string level, Action<Transform> fill) { Add(new KeyValuePair<string, Action<Transform>>(level, fill)); }
	}

	public string Name = "Chapter_01";
	public string Csv = CsvHeader + "\nnegative,That does nothing.\npassport,1000,A worn passport.,,,Got the passport.";
	public Inventory_Items_t[] Items = new Inventory_Items_t[0];
	public Action Core, Inv;
	public readonly LevelList Levels = new LevelList();

	public static SceneController Controller { get { return SceneController.instance; } }
	public static ChapterData Data { get { return ChapterData.instance; } }
	public static GameObject CurrentLevel { get { return Controller.GetCurrentLevel(); } }

	public Transform Load()
	{
		Register();
		Application.LoadLevel(Name);
		for (int i = 0; i < 30; i++)
		{
			Engine.Frame();
			if (Controller != null && CurrentLevel != null && !Controller.GetComponent<ShowHide>().Visible) return CurrentLevel.transform;
		}
		throw new InvalidOperationException("The chapter's level did not come up: " + string.Join(" | ", Debug.Messages.ToArray()));
	}

	public void Register()
	{
		Engine.RegisterLevel(Name, BuildChapter);
		Engine.RegisterLevel("Inventory", BuildInventory);
		Engine.RegisterLevel("MPInv", BuildInventory); // the two-player chapter's (SceneController.Multiplayer)
		foreach (var level in Levels)
		{
			Engine.RegisterLevel(level.Key, () =>
			{
				GameObject root = new GameObject(level.Key);
				root.AddComponent<Level>();
				if (level.Value != null) level.Value(root.transform);
			});
		}
	}

	void BuildChapter()
	{
		Host.Add<GameSave>("GameSave").ChapterName = Name;
		Host.Add<ChapterData>("ChapterData").ChapterStringsCSV = Host.Text(Name + "_strings", Csv);
		Host.Add<UIManager>("UIManager");
		Camera main = Host.Add<Camera>("Main Camera");
		main.tag = "MainCamera";
		main.cullingMask = ~(1 << UILayer);
		main.transform.position = new Vector3(0, 0, -10);
		main.gameObject.AddComponent<CameraControls>();
		Camera ui = Host.Add<Camera>("UICamera");
		ui.depth = 1;
		ui.cullingMask = 1 << UILayer;
		ui.transform.position = new Vector3(0, 0, -10);
		HeadsUpText hud = Ui<HeadsUpText>("HeadsUpText", null);
		Ui<SpriteText>("Text", hud.transform).gameObject.AddComponent<MeshRenderer>();

		GameObject sc = new GameObject("_SceneController");
		ShowHide fader = sc.AddComponent<ShowHide>();
		fader.objGUID = "SceneFader";
		fader.Persist = false;
		fader.Positional = false;
		GroupFader gf = sc.AddComponent<GroupFader>();
		gf.FadeInCompletionMethod = "SceneController_FadeInCompletion";
		gf.FadeOutCompletionMethod = "SceneController_FadeOutCompletion";
		Ui<MeshRenderer>("FaderQuad", sc.transform);
		SceneController c = sc.AddComponent<SceneController>();
		c.levels = Levels.ConvertAll(l => l.Key).ToArray();
		c.GameCamera = main;
		c.UICamera = ui;
		c.sfxAudioSource = Host.Add<AudioSource>("Sfx", sc.transform);
		c.envAudioSource = Host.Add<AudioSource>("Ambience", sc.transform);
		c.CHPlayedOnce = Name + "PlayedOnce";
		c.ChapterLogo = Showable("ChapterLogo", null, true);
		c.ChapterLogo.Persist = false;
		c.ChapterLogo.gameObject.layer = UILayer;
		if (Core != null) Core();
	}

	void BuildInventory()
	{
		GameObject inv = new GameObject("Inventory");
		inv.layer = UILayer;
		inv.transform.position = new Vector3(0, -330, 0);
		for (int i = 1; i <= 6; i++)
		{
			BoxCollider slot = Ui<BoxCollider>("InvSlot" + i, inv.transform);
			slot.transform.localPosition = new Vector3(-350 + 100 * i, 0, 0);
			slot.size = new Vector3(80, 80, 1);
		}
		Ui<TextMesh>("ItemCountText", inv.transform).gameObject.AddComponent<MeshRenderer>();

		InventoryController ic = Ui<InventoryController>("InventoryController", null);
		Transform t = ic.transform;
		ic.gameObject.AddComponent<AudioSource>();
		ic.TextBar = Showable("TextBar", t, false);
		ic.GameMenu = Showable("GameMenu", t, false);
		ic.HintSelectText = Showable("HintSelectText", t, false);
		ic.HintBugHits = new ShowHide[5];
		for (int i = 0; i < 5; i++) ic.HintBugHits[i] = Showable("HintBug" + (i + 1), t, false);
		ic.SpamBlocker = Showable("SpamBlocker", t, false);
		ic.SpamBlocker.gameObject.AddComponent<GroupFader>();
		Ui<MeshRenderer>("SpamQuad", ic.SpamBlocker.transform);
		ic.HintParticle = Ui<ParticleEmitter>("HintParticle", t).gameObject;
		ic.inventoryParticle = Ui<ParticleEmitter>("InventoryParticle", t).gameObject;
		ic.inventoryParticle.transform.position = new Vector3(5000, 0, 0);
		ic.HintCounter = Ui<SpriteText>("HintCounter", t);
		ic.MultiObjectOveraly = new GameObject("MultiObjectOverlay");
		ic.MultiObjectOveraly.transform.parent = t;
		ic.MultiObjectText = Ui<SpriteText>("MultiObjectText", ic.MultiObjectOveraly.transform);
		ic.MultiObjectCount = Ui<SpriteText>("MultiObjectCount", ic.MultiObjectOveraly.transform);
		// The slots as the scene wires them: a press on InvSlotN calls BeginDragInvN.
		for (int i = 1; i <= 6; i++)
		{
			HotSpot press = GameObject.Find("Inventory/InvSlot" + i).AddComponent<HotSpot>();
			press.Type = POINTER_INFO.INPUT_EVENT.PRESS;
			press.ActionsOnClick.reflectTo = ic;
			press.ActionsOnClick.methodName = "BeginDragInv" + i;
		}

		GameObject items = new GameObject("InventoryItems");
		items.transform.position = new Vector3(5000, 0, 0);
		foreach (Inventory_Items_t id in Items)
		{
			InventoryItem item = Ui<InventoryItem>(id.ToString(), items.transform);
			item.Item = id;
			item.gameObject.AddComponent<MeshRenderer>();
		}
		if (Inv != null) Inv();
	}

	// A player's drag of the item in slot N: press on the slot, move in steps and let go where the item,
	// drawn GetXOffset() above the finger, covers the target.
	public static void DragSlot(int slot, string onto, int steps = 4)
	{
		Vector3 a = UIManager.instance.ScreenPointOf(GameObject.Find("Inventory/InvSlot" + slot));
		Vector3 b = UIManager.instance.ScreenPointOf(GameObject.Find(onto)) - new Vector3(0, InventoryController.instance.GetXOffset(), 0);
		UIManager.instance.PointerDown(a);
		Engine.Frame();
		for (int i = 1; i <= steps; i++) { UIManager.instance.PointerMove(Vector3.Lerp(a, b, i / (float)steps)); Engine.Frame(); }
		UIManager.instance.PointerUp(b);
		Engine.Frame();
	}

	// A component on a new object, every objGUID field set to the object's name, placed at x, y.
	public static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
	{
		T c = Host.Add<T>(name, parent);
		c.transform.localPosition = new Vector3(x, y, 0);
		for (Type t = typeof(T); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField("objGUID", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null && f.FieldType == typeof(string)) f.SetValue(c, name);
		}
		return c;
	}

	static T Ui<T>(string name, Transform parent) where T : Component
	{
		T c = Host.Add<T>(name, parent);
		c.gameObject.layer = UILayer;
		return c;
	}

	// A tappable object: T with a w x h BoxCollider and a renderer at x, y.
	public static T Spot<T>(string name, Transform parent, float x, float y, float w = 60, float h = 60) where T : Component
	{
		T c = Add<T>(name, parent, x, y);
		c.gameObject.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		if (c.gameObject.renderer == null) c.gameObject.AddComponent<MeshRenderer>();
		return c;
	}

	// An object shown or hidden by its renderers and colliders (not moved), saved under its name.
	public static ShowHide Showable(string name, Transform parent, bool visible, float x = 0, float y = 0)
	{
		ShowHide sh = Add<ShowHide>(name, parent, x, y);
		sh.gameObject.layer = parent == null ? 0 : parent.gameObject.layer;
		sh.Positional = false;
		sh.Visible = visible;
		sh.gameObject.AddComponent<MeshRenderer>();
		return sh;
	}

	// A dialog box: DialogBox + ShowHide with a SpriteText child.
	public static DialogBox Box(string name, Transform parent)
	{
		ShowHide sh = Showable(name, parent, false);
		sh.gameObject.layer = UILayer;
		Ui<SpriteText>("Text", sh.transform);
		return sh.gameObject.AddComponent<DialogBox>();
	}
}
