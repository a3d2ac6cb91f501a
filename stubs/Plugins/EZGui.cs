// Stand-in for the EZ GUI / SpriteManager 2 kit: a plain re-implementation of what src/ calls, with host-driven pointer input.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }
	public INPUT_EVENT evt;
	public Vector3 devicePos;
	public Vector3 origPos;
	public Vector3 inputDelta;
	public RaycastHit hitInfo;
	public int id;
	public Camera camera;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	bool controlIsEnabled { get; set; }
	bool DetargetOnDisable { get; set; }
	IUIContainer Container { get; set; }
	bool RequestContainership(IUIContainer cont);
	bool GotFocus();
	void OnInput(POINTER_INFO ptr);
	void SetInputDelegate(EZInputDelegate del);
	void AddInputDelegate(EZInputDelegate del);
	void RemoveInputDelegate(EZInputDelegate del);
	void SetValueChangedDelegate(EZValueChangedDelegate del);
	void AddValueChangedDelegate(EZValueChangedDelegate del);
	void RemoveValueChangedDelegate(EZValueChangedDelegate del);
}

public interface IUIContainer : IUIObject { }
public interface IUIListObject : IUIObject { }

public class UIManager : MonoBehaviour
{
	public enum POINTER_TYPE { MOUSE, TOUCHPAD, AUTO_TOUCHPAD, MOUSE_AND_RAY, TOUCHPAD_AND_RAY, RAY }
	public delegate void PointerInfoDelegate(POINTER_INFO ptr);
	public delegate bool PointerInfoBlockingDelegate(POINTER_INFO ptr);

	static UIManager s_instance;
	public static UIManager instance
	{
		get
		{
			if (s_instance == null) s_instance = (UIManager)FindObjectOfType(typeof(UIManager));
			return s_instance;
		}
	}

	public bool blockInput;
	public POINTER_TYPE pointerType = POINTER_TYPE.TOUCHPAD;

	PointerInfoBlockingDelegate preListener;
	readonly List<KeyValuePair<int, PointerInfoDelegate>> postListeners = new List<KeyValuePair<int, PointerInfoDelegate>>();

	class Pointer { public Vector3 orig, last; public IUIObject target; public bool moved; }
	readonly Dictionary<int, Pointer> down = new Dictionary<int, Pointer>();

	void Awake() { s_instance = this; }

	public void SetMouseTouchPreUIListener(int priority, PointerInfoBlockingDelegate del) { preListener = del; }

	public void AddMouseTouchPostUIListener(int priority, PointerInfoDelegate del)
	{
		int i = postListeners.FindLastIndex(l => l.Key <= priority) + 1;
		postListeners.Insert(i, new KeyValuePair<int, PointerInfoDelegate>(priority, del));
	}

	public void RemoveMouseTouchPostUIListener(int priority, PointerInfoDelegate del)
	{
		int i = postListeners.FindIndex(l => l.Value.Equals(del));
		if (i >= 0) postListeners.RemoveAt(i);
	}

	// Host input API.
	public void PointerDown(Vector3 screenPos, int id = 0)
	{
		RaycastHit hit; Camera cam;
		var p = new Pointer { orig = screenPos, last = screenPos };
		if (Raycast(screenPos, out hit, out cam) && !blockInput)
			p.target = hit.collider.gameObject.GetComponent(typeof(IUIObject)) as IUIObject;
		down[id] = p;
		SyncInput();
		Send(POINTER_INFO.INPUT_EVENT.PRESS, screenPos, id, p, hit, cam);
	}

	public void PointerMove(Vector3 screenPos, int id = 0)
	{
		Pointer p;
		if (!down.TryGetValue(id, out p)) return;
		if (screenPos != p.last) p.moved = true;
		RaycastHit hit; Camera cam;
		Raycast(screenPos, out hit, out cam);
		Send(POINTER_INFO.INPUT_EVENT.DRAG, screenPos, id, p, hit, cam);
	}

	public void PointerUp(Vector3 screenPos, int id = 0)
	{
		Pointer p;
		if (!down.TryGetValue(id, out p)) return;
		down.Remove(id);
		SyncInput();
		bool moved = p.moved || screenPos != p.orig;
		RaycastHit hit; Camera cam;
		bool got = Raycast(screenPos, out hit, out cam);
		POINTER_INFO.INPUT_EVENT evt;
		if (p.target == null) evt = moved ? POINTER_INFO.INPUT_EVENT.RELEASE : POINTER_INFO.INPUT_EVENT.TAP;
		else if (got && Alive(p.target) && hit.collider.gameObject == p.target.gameObject)
			evt = moved ? POINTER_INFO.INPUT_EVENT.RELEASE : POINTER_INFO.INPUT_EVENT.TAP;
		else evt = POINTER_INFO.INPUT_EVENT.RELEASE_OFF;
		Send(evt, screenPos, id, p, hit, cam);
	}

	public void Tap(Vector3 screenPos)
	{
		PointerDown(screenPos);
		PointerUp(screenPos);
	}

	public Vector3 ScreenPointOf(GameObject go)
	{
		var box = go.GetComponent<BoxCollider>();
		Vector3 c = go.transform.position;
		if (box != null) c += Vector3.Scale(box.center, go.transform.lossyScale);
		Camera cam = Cameras().FirstOrDefault(k => (k.cullingMask & (1 << go.layer)) != 0);
		if (cam == null) throw new System.InvalidOperationException("No camera sees " + go.name);
		return cam.WorldToScreenPoint(c);
	}

	/// <summary>
	/// Hit testing here checks only enabled BoxColliders: the screen point's x and y are compared
	/// with each box in each camera in turn, highest depth first, and the box whose centre has the
	/// smallest z wins. The kit casts a physics ray instead, so other collider shapes and rotated
	/// boxes behave differently in this stub.
	/// </summary>
	public bool Raycast(Vector3 screenPos, out RaycastHit hit, out Camera cam)
	{
		hit = new RaycastHit();
		Camera[] cams = Cameras();
		cam = cams.Length > 0 ? cams[0] : null;
		// A finger is on the screen: an object moved off screen (a hidden ShowHide) is not hit.
		if (screenPos.x < 0 || screenPos.y < 0 || screenPos.x > Screen.width || screenPos.y > Screen.height) return false;
		BoxCollider[] boxes = FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().ToArray();
		foreach (Camera c in cams)
		{
			Vector3 w = c.ScreenToWorldPoint(screenPos);
			BoxCollider best = null;
			Vector3 bestCentre = Vector3.zero;
			foreach (BoxCollider b in boxes)
			{
				GameObject go = b.gameObject;
				if (!b.enabled || !go.active || (c.cullingMask & (1 << go.layer)) == 0) continue;
				Vector3 s = b.transform.lossyScale;
				Vector3 size = Vector3.Scale(b.size, s);
				if (size.x == 0f || size.y == 0f) continue;
				Vector3 centre = b.transform.position + Vector3.Scale(b.center, s);
				if (System.Math.Abs(w.x - centre.x) > System.Math.Abs(size.x) / 2f || System.Math.Abs(w.y - centre.y) > System.Math.Abs(size.y) / 2f) continue;
				if (best == null || centre.z < bestCentre.z) { best = b; bestCentre = centre; }
			}
			if (best != null)
			{
				hit.collider = best;
				hit.point = new Vector3(w.x, w.y, bestCentre.z);
				hit.distance = bestCentre.z - c.transform.position.z;
				cam = c;
				return true;
			}
		}
		return false;
	}

	static Camera[] Cameras()
	{
		return FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).OrderByDescending(c => c.depth).ToArray();
	}

	static bool Alive(IUIObject o) { return (o as Object) != null; }

	void SyncInput() { Input.SetPointer(down.Count, down.Count > 0); }

	void Send(POINTER_INFO.INPUT_EVENT evt, Vector3 pos, int id, Pointer p, RaycastHit hit, Camera cam)
	{
		var ptr = new POINTER_INFO { evt = evt, devicePos = pos, origPos = p.orig, inputDelta = pos - p.last, hitInfo = hit, id = id, camera = cam };
		p.last = pos;
		if (blockInput) return;
		if (preListener != null && preListener(ptr)) return;
		if (p.target != null && Alive(p.target)) p.target.OnInput(ptr);
		foreach (var l in postListeners.ToArray()) l.Value(ptr);
	}
}

public class TextureAnim
{
	public string name = "";
	public int frameCount = 1;
	public float framerate = 15f;
}

public class SpriteBase : MonoBehaviour
{
	public delegate void AnimCompleteDelegate(SpriteBase sprite);
	public int defaultAnim;
	// Host: the animation indices played, in order.
	public readonly List<int> Played = new List<int>();
	AnimCompleteDelegate animComplete;
	bool animating;
	float animEnd;

	public bool IsAnimating() { return animating; }

	/// <summary>
	/// Here playing an animation only records its index and a finish time. No frames are shown,
	/// unlike the kit's sprites, which change their texture frame by frame.
	/// </summary>
	public void PlayAnim(int index)
	{
		animating = true;
		Played.Add(index);
		animEnd = Time.time + AnimLength(index);
	}

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del) { animComplete = del; }

	protected virtual float AnimLength(int index) { return 0f; }

	void Update()
	{
		if (!animating || Time.time <= animEnd) return;
		animating = false;
		if (animComplete != null) animComplete(this);
	}
}

public class PackedSprite : SpriteBase
{
	public TextureAnim[] textureAnimations = new TextureAnim[0];

	protected override float AnimLength(int index)
	{
		if (index < 0 || index >= textureAnimations.Length || textureAnimations[index] == null) return 0f;
		TextureAnim a = textureAnimations[index];
		return a.framerate > 0f ? a.frameCount / a.framerate : 0f;
	}
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public TextAsset font;
	public Material fontMaterial;

	/// <summary>
	/// Setting Text only stores the string in this stub. The kit's SpriteText also rebuilds the
	/// mesh that draws it.
	/// </summary>
	public string Text { get { return text; } set { text = value; } }
	public void SetColor(Color c) { color = c; }
	public void SetFont(TextAsset newFont, Material fontMaterial) { font = newFont; this.fontMaterial = fontMaterial; }
}

// What the kit's controls share: the IUIObject members, input delegates run on every event.
public class UIControl : MonoBehaviour, IUIObject
{
	readonly List<EZInputDelegate> inputDelegates = new List<EZInputDelegate>();
	protected EZValueChangedDelegate valueChanged;

	GameObject IUIObject.gameObject { get { return gameObject; } }
	Transform IUIObject.transform { get { return transform; } }
	public bool controlIsEnabled { get; set; } = true;
	public bool DetargetOnDisable { get; set; }
	public IUIContainer Container { get; set; }
	public virtual bool RequestContainership(IUIContainer cont) { return false; }
	public bool GotFocus() { return false; }
	public virtual void OnInput(POINTER_INFO ptr) { foreach (var d in inputDelegates.ToArray()) d(ref ptr); }
	public void SetInputDelegate(EZInputDelegate del) { inputDelegates.Clear(); inputDelegates.Add(del); }
	public void AddInputDelegate(EZInputDelegate del) { inputDelegates.Add(del); }
	public void RemoveInputDelegate(EZInputDelegate del) { inputDelegates.Remove(del); }
	public void SetValueChangedDelegate(EZValueChangedDelegate del) { valueChanged = del; }
	public void AddValueChangedDelegate(EZValueChangedDelegate del) { valueChanged += del; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { valueChanged -= del; }
}

public class UIListItemContainer : UIControl, IUIContainer { }

public class UIListItem : UIControl, IUIListObject
{
	public override bool RequestContainership(IUIContainer cont) { Container = cont; return true; }

	public override void OnInput(POINTER_INFO ptr)
	{
		base.OnInput(ptr);
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP || !controlIsEnabled) return;
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			var list = t.GetComponent<UIScrollList>();
			if (list != null) { list.ItemSelected(this); return; }
		}
	}
}

public class UIScrollList : MonoBehaviour
{
	public string methodToInvokeOnSelect = "";
	public MonoBehaviour scriptWithMethodToInvoke;
	IUIListObject selectedItem;

	public IUIListObject SelectedItem { get { return selectedItem; } }

	protected void Start() { }

	internal void ItemSelected(IUIListObject item)
	{
		selectedItem = item;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvokeOnSelect))
			scriptWithMethodToInvoke.SendMessage(methodToInvokeOnSelect);
	}
}

public class UISlider : UIControl
{
	public float defaultValue;
	public float width = 200f;
	float value;

	public float Value
	{
		get { return value; }
		set { this.value = System.Math.Max(0f, System.Math.Min(1f, value)); }
	}

	// The slider starts at its default value.
	void Start() { Value = defaultValue; }

	public override void OnInput(POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && controlIsEnabled && width > 0f)
		{
			Value += ptr.inputDelta.x / width;
			if (valueChanged != null) valueChanged(this);
		}
		base.OnInput(ptr);
	}
}

public class UIProgressBar : MonoBehaviour
{
	/// <summary>
	/// Value is only stored here. The kit's progress bar also redraws its fill to match.
	/// </summary>
	public float Value { get; set; }
}
