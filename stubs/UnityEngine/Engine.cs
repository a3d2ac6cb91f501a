// Plain stand-in for the Unity engine's player loop. The host (the example or a test) builds the
// objects a scene would hold, registers a builder per level name, and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<MonoBehaviour> deferredWake = new List<MonoBehaviour>();
		internal static int buildDepth;
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		static readonly List<string> levelOrder = new List<string>();
		internal static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();

		public static float FrameLength = 1f / 30f;
		// Every level the game asked for, in order (registered or not).
		public static readonly List<string> LevelRequests = new List<string>();
		// Exceptions thrown by message methods; Unity logs them and goes on.
		public static readonly List<Exception> Errors = new List<Exception>();

		public static void RegisterLevel(string name, Action build)
		{
			if (!builders.ContainsKey(name)) levelOrder.Add(name);
			builders[name] = build;
		}
		internal static string LevelName(int index) { return index >= 0 && index < levelOrder.Count ? levelOrder[index] : ""; }
		internal static int LevelIndex(string name) { return levelOrder.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }

		// Objects made inside build get Awake and OnEnable once all of them exist, as a scene's do.
		public static void Build(Action build)
		{
			buildDepth++;
			try { build(); }
			finally { buildDepth--; }
			// A nested Build leaves waking to the outermost one, so a component added or
			// instantiated inside a build gets Awake and OnEnable only after that build finishes.
			// Unity calls Awake before AddComponent or Instantiate returns.
			if (buildDepth > 0) return;
			List<MonoBehaviour> wake = deferredWake.ToList();
			deferredWake.Clear();
			foreach (MonoBehaviour mb in wake) if (!mb.destroyed && mb.gameObject.active) Wake(mb);
		}

		public static void Reset()
		{
			// As when the application quits: every object gets OnDisable and OnDestroy.
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); destroyQueue.Clear(); deferredWake.Clear(); pendingLoads.Clear();
			builders.Clear(); levelOrder.Clear(); LevelRequests.Clear(); Errors.Clear();
			buildDepth = 0;
			Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
		}

		public static void Frame()
		{
			// Every frame advances time by the same FrameLength, unlike Unity, where deltaTime is
			// the measured length of the last frame.
			Time.deltaTime = FrameLength;
			Time.time += FrameLength;
			Time.frameCount++;
			List<MonoBehaviour> live = Live();
			foreach (MonoBehaviour mb in live)
				if (Runs(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.started) Call(mb, "Update");
			foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.started) Call(mb, "LateUpdate");
			EndOfFrame();
			PlayerPrefs.Save();
		}
		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
		public static void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds / FrameLength)); }
		// A [Serializable] object as a scene's data holds it: its fields filled as Unity's serializer does.
		public static T Serialized<T>() where T : new() { T v = new T(); Serializer.FillDefaults(v, 0); return v; }

		static List<MonoBehaviour> Live()
		{
			return objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().ToList();
		}
		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.active; }

		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			while (pendingLoads.Count > 0)
			{
				var load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				Action build;
				if (!builders.TryGetValue(load.Key, out build))
				{
					Debug.LogError("Level '" + load.Key + "' couldn't be loaded because it has not been added to the build settings.");
					continue;
				}
				if (!load.Value)
					foreach (GameObject go in objects.ToArray())
						if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
				if (!load.Value) { Application.loadedLevelName = load.Key; Application.loadedLevel = LevelIndex(load.Key); } // additive loads keep it
				Build(build);
			}
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (!mb.destroyed && mb.enabled && mb.gameObject.active) Call(mb, "OnEnable");
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Component && !(obj is Transform)) { DestroyComponent((Component)obj); ((Component)obj).gameObject.components.Remove((Component)obj); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.active) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		// A copy of the object and its children with every component; references inside the copied
		// hierarchy point at the copies.
		internal static Object Clone(GameObject original, Component wanted)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = null;
			// Like a scene's objects, the copies wake once all their fields are copied.
			Build(() =>
			{
				copy = CloneTree(original, null, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is MonoBehaviour) Serializer.CopyFields(pair.Key, pair.Value, map);
				copy.name = original.name + "(Clone)";
			});
			return wanted == null ? copy : map[wanted];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			map[src] = go;
			map[src.transform] = go.transform;
			go.tag = src.tag; go.layer = src.layer; go.active = src.active;
			if (parent != null) { go.transform.parent = parent; }
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n;
				if (c is MonoBehaviour) n = go.AddComponent(c.GetType());
				else
				{
					n = (Component)c.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
					n.gameObject = go;
					n.destroyed = false;
					go.components.Add(n);
					if (n is Renderer) ((Renderer)n).CloneMaterial();
				}
				if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
				map[c] = n;
			}
			foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// The most derived method of that name, public or private, declared in the class or a base.
		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			string key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToList();
				found = all.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault();
			}
			methods[key] = found;
			return found;
		}

		internal static bool Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, false);
			if (m == null || m.GetParameters().Length != 0) return false;
			Invoke(mb, m, new object[0]);
			return true;
		}

		static void Invoke(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Errors.Add(e.InnerException);
				Debug.LogError(e.InnerException);
			}
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg)
		{
			bool received = false;
			if (go.active && !go.destroyed)
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
				{
					MethodInfo m = Find(mb.GetType(), name, hasArg);
					if (m == null || mb.destroyed) continue;
					received = true;
					Invoke(mb, m, m.GetParameters().Length == 0 ? new object[0] : new[] { arg });
				}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			throw new ArgumentException("No script named " + name);
		}
	}
}
