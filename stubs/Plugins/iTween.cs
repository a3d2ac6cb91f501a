// Stand-in for the iTween kit: a plain re-implementation of the few linear tweens src/ calls.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Move, Fade, Punch, Scale, Rotate }

	static readonly List<iTween> live = new List<iTween>();

	Kind kind;
	Hashtable args;
	string tweenName = "";
	float duration = 1f, elapsed;
	bool loop, stopped;
	Vector3 from, to;
	Renderer[] renderers;
	float[] fromAlpha;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { Launch(target, Kind.Move, Hash("position", position, "time", time)); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.Fade, args); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, Kind.Fade, Hash("alpha", alpha, "time", time)); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.Punch, args); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in live.ToArray())
			if (t == null) live.Remove(t);
			else if (t.gameObject == target && t.tweenName == name) t.Stop();
	}

	static void Launch(GameObject target, Kind kind, Hashtable raw)
	{
		var args = new Hashtable();
		foreach (DictionaryEntry e in raw)
		{
			object v = e.Value;
			if (v is int) v = (float)(int)v;
			else if (v is double) v = (float)(double)v;
			args[e.Key.ToString().ToLowerInvariant()] = v;
		}
		live.RemoveAll(x => x == null);
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		if (args["name"] != null) t.tweenName = args["name"].ToString();
		// Only the name, time and looptype keys and each kind's own target key are read here. A
		// delay key is ignored, whereas iTween waits that long before starting.
		if (args["time"] is float) t.duration = (float)args["time"];
		// Only the string "loop" repeats. "pingPong" runs once here, while iTween would play it
		// back and forth.
		t.loop = "loop".Equals(args["looptype"] as string);
		Transform tr = target.transform;
		switch (kind)
		{
			case Kind.Move: t.from = tr.position; t.to = (Vector3)args["position"]; break;
			case Kind.Scale: t.from = tr.localScale; t.to = Vector3.Scale(tr.localScale, (Vector3)args["amount"]); break;
			case Kind.Punch: t.from = tr.localScale; t.to = (Vector3)args["amount"]; break;
			case Kind.Rotate: t.from = tr.localEulerAngles; t.to = (Vector3)args["amount"] * 360f; break;
			case Kind.Fade:
				t.renderers = target.GetComponentsInChildren<Renderer>();
				t.fromAlpha = new float[t.renderers.Length];
				for (int i = 0; i < t.renderers.Length; i++) t.fromAlpha[i] = t.renderers[i].material.color.a;
				t.to = new Vector3(args["alpha"] is float ? (float)args["alpha"] : 0f, 0f, 0f);
				break;
		}
		live.Add(t);
	}

	void Stop()
	{
		stopped = true;
		live.Remove(this);
		Destroy(this);
	}

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		// Progress is linear in elapsed time and any easetype is ignored, unlike iTween, which
		// eases out by default.
		float p = duration > 0f ? System.Math.Min(1f, elapsed / duration) : 1f;
		Apply(p);
		if (p < 1f) return;
		if (loop) { elapsed = 0f; return; }
		Stop();
		string method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = args.ContainsKey("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
		if (receiver == null) return;
		if (args.ContainsKey("oncompleteparams")) receiver.SendMessage(method, args["oncompleteparams"]);
		else receiver.SendMessage(method);
	}

	void Apply(float p)
	{
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move: tr.position = Vector3.Lerp(from, to, p); break;
			case Kind.Scale: tr.localScale = Vector3.Lerp(from, to, p); break;
			case Kind.Rotate: tr.localEulerAngles = from + to * p; break;
			case Kind.Punch:
				tr.localScale = p >= 1f ? from : from + to * (float)(System.Math.Sin(p * System.Math.PI * 4) * (1f - p));
				break;
			case Kind.Fade:
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i] == null) continue;
					Color c = renderers[i].material.color;
					c.a = fromAlpha[i] + (to.x - fromAlpha[i]) * p;
					renderers[i].material.color = c;
				}
				break;
		}
	}
}
