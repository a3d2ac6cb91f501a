// Plain stand-in for the Unity engine's static services (application, saved preferences, resources,
// time, input, screen, log) and the legacy iPhone and Android types. What a device would show or
// play is recorded, and the host sets what a device would report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, French, German, Spanish, Italian, Unknown }
	public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen, iPad2Gen }
	public enum iPhoneKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public enum iPhoneMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public class AsyncOperation
	{
		internal string level;
		public bool isDone { get { return !Engine.pendingLoads.Any(l => l.Key == level); } }
	}

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName = "";
		public static int loadedLevel = -1;
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested;

		public static bool isLoadingLevel { get { return Engine.pendingLoads.Count > 0; } }
		public static void LoadLevel(string name) { Request(name, false); }
		public static void LoadLevel(int index) { Request(Engine.LevelName(index), false); }
		public static void LoadLevelAdditive(string name) { Request(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { Request(levelName, true); return new AsyncOperation { level = levelName }; }
		static void Request(string name, bool additive)
		{
			Engine.LevelRequests.Add(name);
			Engine.pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
		}
		public static void OpenURL(string url) { OpenedURLs.Add(url); }
		public static void Quit() { QuitRequested = true; }
	}

	// Kept in a file between runs, as on a device (FilePath null: in memory only).
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string filePath = "playerprefs.txt";
		static bool dirty;

		public static string FilePath { get { return filePath; } set { filePath = value; values = null; } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (filePath != null && File.Exists(filePath))
					foreach (string line in File.ReadAllLines(filePath, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[0]), v = Unescape(p[2]);
						if (p[1] == "i") values[key] = int.Parse(v);
						else if (p[1] == "f") values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
						else values[key] = v;
					}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		static void Set(string key, object v) { Values[key] = v; dirty = true; }
		static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }
		public static void DeleteAll() { Values.Clear(); dirty = true; Save(); }
		public static IEnumerable<KeyValuePair<string, object>> All() { return Values.ToList(); }

		public static void Save()
		{
			if (!dirty || filePath == null) return;
			dirty = false;
			var lines = Values.Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
				+ Escape(p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString()));
			File.WriteAllLines(filePath, lines.ToArray(), Encoding.UTF8);
		}
	}

	// Reads the files under Root: text files become TextAssets, images Texture2Ds named after the file.
	public static class Resources
	{
		public static string Root = "Resources";
		static readonly string[] textKinds = { ".txt", ".csv", ".bytes", ".xml", ".json" };
		static readonly string[] imageKinds = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(Root, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				Object asset;
				if (!loaded.TryGetValue(file, out asset))
				{
					// An image file gives a Texture2D that holds only the file name; no pixels are
					// read from it, unlike Unity, which loads the image data.
					if (textKinds.Contains(ext)) asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
					else if (imageKinds.Contains(ext)) asset = new Texture2D(Path.GetFileNameWithoutExtension(file));
					else continue;
					loaded[file] = asset;
				}
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}
		/// <summary>
		/// Nothing is freed in this stub, unlike Unity, which unloads assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		static readonly HashSet<string> keys = new HashSet<string>();
		static bool mouseDown;
		public static int touchCount { get; private set; }
		public static bool GetKey(string name) { return keys.Contains(name); }
		/// <summary>
		/// Only button 0 can ever read as down here, whereas Unity also reports the other mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
		// Host: a key held down (e.g. "escape", the Android back key) and the pointers down.
		public static void SetKey(string name, bool down) { if (down) keys.Add(name); else keys.Remove(name); }
		public static void SetPointer(int count, bool mouseButton0Down) { touchCount = count; mouseDown = mouseButton0Down; }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A new random value each run, unlike Unity, where it stays the same on one device.
		/// </summary>
		public static string deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
	}

	public static class Debug
	{
		public static readonly List<string> Messages = new List<string>();
		// The host may print the log as it comes.
		public static Action<string> Echo;
		public static void Log(object message) { Add(message); }
		/// <summary>
		/// Warnings land in the same list as plain messages and errors differ only by an "Error: "
		/// prefix, while Unity keeps a log type for each entry.
		/// </summary>
		public static void LogWarning(object message) { Add(message); }
		public static void LogError(object message) { Add("Error: " + message); }
		static void Add(object message)
		{
			string s = message == null ? "Null" : message.ToString();
			Messages.Add(s);
			if (Echo != null) Echo(s);
		}
	}

	public static class Caching
	{
		internal static readonly HashSet<string> cached = new HashSet<string>();
		public static bool IsVersionCached(string url, int version) { return cached.Contains(url + "#" + version); }
	}

	// Reads the local file a "file://" address names; nothing is fetched from a network.
	public class WWW
	{
		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Always true because the file is read at once in LoadFromCacheOrDownload, unlike Unity,
		/// where the download finishes later.
		/// </summary>
		public bool isDone { get { return true; } }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			var w = new WWW { url = url };
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) { w.bytes = File.ReadAllBytes(path); Caching.cached.Add(url + "#" + version); }
			else w.error = "Couldn't open file " + path;
			return w;
		}
	}

	public static class iPhoneSettings
	{
		public static iPhoneGeneration generation = iPhoneGeneration.Unknown;
	}

	// The on-screen keyboard: the host types into the open one (Current) and sets done.
	public class iPhoneKeyboard
	{
		string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public bool done { get; set; }
		public static iPhoneKeyboard Current { get; private set; }
		public static iPhoneKeyboard Open(string text) { return Current = new iPhoneKeyboard { text = text }; }
		/// <summary>
		/// The keyboard type and autocorrection flag are ignored in this stub.
		/// </summary>
		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection) { return Open(text); }
	}

	public static class iPhoneUtils
	{
		public static readonly List<string> PlayedMovies = new List<string>();
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode) { PlayedMovies.Add(path); }
	}

	// No Java here: calls are recorded.
	public class AndroidJavaObject
	{
		public static readonly List<string> Calls = new List<string>();
		public void Call(string methodName, params object[] args) { Calls.Add(methodName); }
		/// <summary>
		/// No Java field is read: an empty AndroidJavaObject or default(T) comes back, where Unity
		/// returns the field's value.
		/// </summary>
		public T GetStatic<T>(string fieldName) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>
		/// The class name is ignored here, whereas Unity binds the object to that Java class.
		/// </summary>
		public AndroidJavaClass(string className) { }
	}
}
