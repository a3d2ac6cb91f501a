/*
 * Drives the expansion-file start-up and several static helpers through the test engine. StartUp
 * clears the recorded download, alert and log calls and gives each run its own temporary folder
 * and expansion file path. Downloader and Splash then build the two scenes the level loader
 * switches between. Engine.Frame and Engine.Seconds advance game time, and the assertions read
 * back recorded calls, PlayerPrefs and files on disk. The remaining tests exercise Utils geometry
 * and input, the Bezier, fade and move helpers, the public-key parser, and chit and pipe
 * adjacency, each on their own.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Start-up with the expansion file, static helpers.
public class StartupAndHelperTests
{
	// A fresh engine and download stand-in, and a temporary folder for the expansion file.
	static string StartUp()
	{
		Host.Reset();
		GoogleDownload.Calls.Clear();
		GoogleDownload.Progress = 0;
		GoogleDownload.IsDone = false;
		EtceteraAndroid.Calls.Clear();
		Debug.Messages.Clear();
		// The loader keeps its download in a static, as a process that starts once would.
		typeof(sideLoader).GetField("download", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		// A GUID-named folder keeps runs from seeing each other's expansion or bundle files; both
		// start-up tests delete it at their end.
		string dir = Path.Combine(Path.GetTempPath(), "obb" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// The expansion file name carries 5, the same number the download test later expects as
		// the cached bundle version.
		GoogleDownload.ExpansionFilePath = Path.Combine(dir, "main.5.game.obb");
		return dir;
	}

	/// <summary>
	/// Builds a non-positional ShowHide that starts hidden unless visible is passed; the scenes use
	/// it for panels that get shown later.
	/// </summary>
	internal static ShowHide Hidden(string name, Transform parent = null, bool visible = false)
	{
		ShowHide sh = Host.Add<ShowHide>(name, parent);
		sh.Positional = false;
		sh.Visible = visible;
		return sh;
	}

	// The downloader scene: the loader with its progress bar and text, and the object the native
	// download service sends its messages to.
	static sideLoader Downloader()
	{
		sideLoader loader = Host.Add<sideLoader>("SideLoader");
		loader.progressPercentage = Host.Add<SpriteText>("ProgressText");
		loader.progressBar = Host.Add<UIProgressBar>("ProgressBar");
		loader.decompressionBG = Hidden("DecompressionBG");
		loader.infoBox = Hidden("InfoBox");
		// Named so the tests can find it and send it the progress and state messages the download
		// service would send.
		Host.Add<GoogleDownloadCallbackScript>("GoogleDownloadCallback");
		return loader;
	}

	// The splash scene: once its load screen has faded in, the fader calls fadeInCompletion.
	static void Splash()
	{
		CutSceneController cut = Host.Add<CutSceneController>("CutSceneController");
		cut.nextLevelLoad = "Main_Menu";
		cut.packageDownloader = "Downloader";
		cut.skipDownload = true;
		cut.CutSceneFile = Host.Text("Loader_CutScenes", "Scene,Text,Duration");
		cut.buttonController = Hidden("Buttons").gameObject;
		ShowHide load = Hidden("LoadScreen");
		// When its 0.5 s fade in ends, the fader invokes fadeInCompletion by name on the object
		// set in reflectTo.
		GroupFader fader = load.gameObject.AddComponent<GroupFader>();
		fader.Duration = 0.5f;
		fader.FadeInCompletionMethod = "fadeInCompletion";
		fader.reflectTo = cut;
		Host.Add<MeshRenderer>("LoadArt", load.transform);
		cut.loadScreen = load.gameObject;
	}

	[Fact]
	public void LoaderDownloadsTheExpansionFileLoadsItAsTheBundleAndOpensMainMenu()
	{
		string dir = StartUp(), obb = GoogleDownload.ExpansionFilePath, bundle = Path.ChangeExtension(obb, ".unity3d");
		// Main_Menu is registered empty so the loader's final level request has a level to land
		// on.
		Engine.RegisterLevel("Main_Menu", () => { });
		sideLoader loader = null;
		Engine.Build(() => loader = Downloader());
		Engine.Frame();
		loader.SendMessage("proccedToDownload");
		Assert.Equal("DownloadExpansionFile", GoogleDownload.Calls.Last());

		GameObject native = GameObject.Find("GoogleDownloadCallback");
		// Progress arrives as a string fraction: "0.25" puts 0.25 on the bar and "25" in the text,
		// so the text is the fraction times 100 with no percent sign.
		native.SendMessage("DownloadProgress", "0.25");
		Engine.Frame();
		Assert.Equal(0.25f, loader.progressBar.Value);
		Assert.Equal("25", loader.progressPercentage.Text);

		// The file must exist before completion, because the completed state turns the .obb into
		// the .unity3d file; its few bytes are only content for the engine to read.
		File.WriteAllBytes(obb, new byte[] { 0x55, 0x6e, 0x69, 0x74, 0x79 });
		native.SendMessage("DownloadProgress", "1");
		// A downloading state after progress 1 shows 100 but leaves the .obb in place; only the
		// completed state moves it.
		native.SendMessage("DownloadStateChanged", "STATE_DOWNLOADING");
		Engine.Frame();
		Assert.Equal("100", loader.progressPercentage.Text);
		Assert.True(File.Exists(obb));

		// Completion moves the .obb to the same name with .unity3d, shows the decompression
		// background and an extraction dialog, and the engine reads the bundle.
		native.SendMessage("DownloadStateChanged", "STATE_COMPLETED");
		Engine.Frame();
		Assert.False(File.Exists(obb));
		Assert.True(File.Exists(bundle));
		Assert.True(loader.decompressionBG.Visible);
		// The engine read the bundle file, so its version is in the cache.
		Assert.True(Caching.IsVersionCached("file://" + bundle, 5));
		Assert.Contains("showProgressDialog:Please wait.|The expansion file is being extracted to disk.", EtceteraAndroid.Calls);

		// The following frame deletes the bundle file, stores its path under obb_path, loads
		// Main_Menu and puts the sleep timeout back to the system setting.
		Engine.Frame();
		Assert.False(File.Exists(bundle));
		Assert.Equal(bundle, PlayerPrefs.GetString("obb_path"));
		Assert.Equal(new[] { "Main_Menu" }, Engine.LevelRequests);
		Assert.Equal("Main_Menu", Application.loadedLevelName);
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
		Assert.Empty(Engine.Errors);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void SplashSendsToTheDownloaderUntilTheBundleIsCachedAndOnlyTheKindleSplashSkips()
	{
		string dir = StartUp(), obb = GoogleDownload.ExpansionFilePath;
		File.WriteAllBytes(obb, new byte[] { 1, 2, 3 });
		Engine.RegisterLevel("Main_Menu", () => { });
		Engine.RegisterLevel("Downloader", () => Downloader());
		Engine.RegisterLevel("loader", Splash);
		Engine.RegisterLevel("loaderKindle", Splash);

		// First start: nothing cached, and "loader" goes to the downloader although skipDownload is
		// set; the file is already there, so the loader loads it at Start without downloading.
		Application.LoadLevel("loader");
		// Two seconds cover the 0.5 s fade of the splash and the downloader's start.
		Engine.Seconds(2);
		Assert.Equal(new[] { "loader", "Downloader", "Main_Menu" }, Engine.LevelRequests);
		Assert.DoesNotContain("DownloadExpansionFile", GoogleDownload.Calls);
		Assert.Equal(Path.ChangeExtension(obb, ".unity3d"), PlayerPrefs.GetString("obb_path"));
		Assert.False(File.Exists(obb));

		// Next start: the bundle is cached, so the splash goes straight on.
		Engine.LevelRequests.Clear();
		Application.LoadLevel("loader");
		Engine.Seconds(2);
		Assert.Equal(new[] { "loader", "Main_Menu" }, Engine.LevelRequests);
		Assert.Equal("showProgressDialog:Loading|Loading Level...", EtceteraAndroid.Calls.Last());

		// The Kindle splash with skipDownload asks nothing of the cache.
		PlayerPrefs.DeleteKey("obb_path");
		Engine.LevelRequests.Clear();
		Application.LoadLevel("loaderKindle");
		Engine.Seconds(2);
		Assert.Equal(new[] { "loaderKindle", "Main_Menu" }, Engine.LevelRequests);
		Assert.Empty(Engine.Errors);
		Assert.DoesNotContain(Debug.Messages, m => m.StartsWith("Error"));
		Directory.Delete(dir, true);
	}

	/// <summary>
	/// Places a box collider at (x, y) with size w by h and depth 1, so it spans x ± w/2 and y ±
	/// h/2.
	/// </summary>
	static BoxCollider Box(string name, float x, float y, float w, float h, Transform parent = null)
	{
		BoxCollider box = Host.Add<BoxCollider>(name, parent);
		box.transform.position = new Vector3(x, y, 0);
		box.size = new Vector3(w, h, 1);
		return box;
	}

	[Fact]
	public void UtilsBoxesParentsAndAngles()
	{
		Host.Reset();
		BoxCollider a = Box("A", 10, 20, 4, 2);                 // x 8..12, y 19..21
		Vector3 p = new Vector3(8, 19, 0);
		Assert.True(Utils.BoxCollide(a.gameObject, ref p));    // left and bottom edges hit
		p = new Vector3(12, 20, 0);
		Assert.False(Utils.BoxCollide(a.gameObject, ref p));   // the right edge misses
		Assert.False(Utils.BoxCollide(new GameObject("NoBox"), ref p));

		a.center = new Vector3(1, 0, 0);
		Rect r = Utils.GetCollideBox(a.gameObject);
		// With the centre moved 1 along x, the rectangle becomes 9..13: position 10 plus centre 1,
		// plus or minus half of width 4.
		Assert.Equal(new[] { 9f, 19f, 13f, 21f }, new[] { r.xMin, r.yMin, r.xMax, r.yMax });
		p = new Vector3(12.5f, 20, 0);
		Assert.False(Utils.BoxCollide(a.gameObject, ref p));   // BoxCollide ignores the centre
		a.transform.localScale = new Vector3(-1, 1, 1);
		r = Utils.GetCollideBox(a.gameObject);
		// Flipping the x scale mirrors the centre offset to -1, so the box spans 10 - 1 ± 2, that
		// is 7..11.
		Assert.Equal(new[] { 7f, 11f }, new[] { r.xMin, r.xMax });
		p = new Vector3(10, 20, 0);
		Assert.False(Utils.BoxCollide(a.gameObject, ref p));   // a flipped object never hits
		a.transform.localScale = Vector3.one;
		a.center = Vector3.zero;

		GameObject b = Box("B", 14, 20, 4, 2).gameObject, c = Box("C", 17, 20, 4, 2).gameObject;
		// A spans x 8..12 and B 12..16, so they touch at x = 12; C spans 15..19, leaving a gap of
		// 3.
		Assert.True(Utils.BoxCollideBoxes(a.gameObject, b));   // sharing an edge counts
		Assert.False(Utils.BoxCollideBoxes(a.gameObject, c));
		// The same object is not counted as colliding with itself.
		Assert.False(Utils.BoxCollideBoxes(b, b));

		Transform child = Host.Add<Transform>("Child", a.transform);
		Transform grandchild = Host.Add<Transform>("Grandchild", child);
		// A counts as parent of its grandchild, so the search goes more than one level up.
		Assert.True(Utils.IsParent(a.gameObject, grandchild.gameObject));
		Assert.False(Utils.IsParent(b, grandchild.gameObject));
		Assert.Throws<NullReferenceException>(() => Utils.IsParent(child.gameObject, a.gameObject));

		Assert.True(Utils.InBetween(5, 0, 10));
		// The upper bound is excluded: 10 is not between 0 and 10.
		Assert.False(Utils.InBetween(10, 0, 10));
		// Unit vectors along x and y are a quarter turn apart, π/2, compared to five decimal
		// places.
		Assert.Equal(Math.PI / 2, Utils.AngleRadians2D(new Vector3(1, 0), new Vector3(0, 1)), 5);
		Assert.True(float.IsNaN(Utils.AngleRadians2D(new Vector3(2, 0), new Vector3(2, 0))));
	}

	[Fact]
	public void UtilsDeviceInputAndHidingASubtree()
	{
		Host.Reset();
		iPhoneSettings.generation = iPhoneGeneration.iPad2Gen;
		Assert.Equal(iPhoneGeneration.iPad2Gen, Utils.Device());
		iPhoneSettings.generation = iPhoneGeneration.Unknown;
		POINTER_INFO first = new POINTER_INFO { id = 0 }, second = new POINTER_INFO { id = 1 };
		// Only the pointer with id 0 counts as a good touch, so a second finger is ignored.
		Assert.True(Utils.GoodTouch(ref first));
		Assert.False(Utils.GoodTouch(ref second));
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		// A carrier data connection counts as reachable.
		Assert.True(Utils.InternetReachable());
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.False(Utils.InternetReachable());

		BoxCollider root = null, keeps = null, loses = null;
		Engine.Build(() =>
		{
			Host.Add<UIManager>("UIManager");
			root = Box("Root", 0, 0, 2, 2);
			root.gameObject.AddComponent<MeshRenderer>();
			keeps = Box("Door", 0, 0, 3, 3, root.transform);
			ShowHide door = keeps.gameObject.AddComponent<ShowHide>();
			door.Positional = false;
			door.Visible = true;
			loses = Box("Knob", 0, 0, 1, 1, keeps.transform);
			loses.gameObject.AddComponent<MeshRenderer>().enabled = false;
		});
		// The pointer goes down away from every box, so IsTouching reads the pointer state and
		// needs no hit.
		UIManager.instance.PointerDown(new Vector3(5, 5, 0));
		Assert.True(Utils.IsTouching());
		UIManager.instance.pointerType = UIManager.POINTER_TYPE.MOUSE;
		Assert.True(Utils.IsTouching());
		// With the pointer down, touchpad and mouse pointer types report touching but a ray
		// pointer does not.
		UIManager.instance.pointerType = UIManager.POINTER_TYPE.RAY;
		Assert.False(Utils.IsTouching());
		UIManager.instance.pointerType = UIManager.POINTER_TYPE.TOUCHPAD;
		// Releasing the pointer ends touching with the pointer type back on touchpad.
		UIManager.instance.PointerUp(new Vector3(5, 5, 0));
		Assert.False(Utils.IsTouching());

		ArrayList memento = new ArrayList();
		// The memento fills with what hiding changed so showing can put it back; colliders lose
		// their size and renderers are turned off.
		Utils.HideObjectsWithColliders(root.gameObject, memento);
		Assert.Equal(3, memento.Count);
		Assert.Equal(Vector3.zero, root.size);
		Assert.False(root.renderer.enabled);
		Assert.Equal(new Vector3(3, 3, 1), keeps.size);          // a child with its own ShowHide keeps its box
		Assert.Equal(Vector3.zero, loses.size);
		// Showing restores each saved size and renderer state, so the knob's renderer comes back
		// off, as it was before hiding.
		Utils.ShowObjectsWithColliders(memento);
		Assert.Equal(new Vector3(2, 2, 1), root.size);
		Assert.True(root.renderer.enabled);
		Assert.Equal(new Vector3(1, 1, 1), loses.size);
		Assert.False(loses.renderer.enabled);                    // it was off before
		Assert.Equal(new Vector3(3, 3, 1), keeps.size);          // its unsaved box is left as it was
	}

	// Runs frames for the given time, calling each after every frame.
	static void For(float seconds, Action each)
	{
		// The frame count is rounded up, so a run lasts at least the time asked; 0.5 s then 0.55 s
		// always passes the end of a 1 s fade.
		for (int i = 0; i < (int)Math.Ceiling(seconds / Engine.FrameLength); i++) { Engine.Frame(); each(); }
	}

	[Fact]
	public void BezierFadesAndMovesFollowGameTime()
	{
		Host.Reset();
		// The four control points rise from (0,0) to (0,10), cross to (10,10) and fall to (10,0).
		GameObject[] pts = new[] { new Vector3(0, 0), new Vector3(0, 10), new Vector3(10, 10), new Vector3(10, 0) }
			.Select(v => { GameObject g = new GameObject("P"); g.transform.position = v; return g; }).ToArray();
		GameObject moth = new GameObject("Moth");
		BezierHelper curve = new BezierHelper(moth, pts, 1f);
		Assert.Equal(new Vector3(0, 0), moth.transform.position);
		For(0.5f, () => curve.Update());
		// Halfway along, the cubic weights 1/8, 3/8, 3/8 and 1/8 give x = 3.75 + 1.25 = 5 and y =
		// 3.75 + 3.75 = 7.5.
		Assert.Equal(5f, moth.transform.position.x, 3);
		Assert.Equal(7.5f, moth.transform.position.y, 3);
		Assert.Equal(new Vector3(5, 7.5f), curve.Interp(0.5f));
		bool done = false;
		// Running past the 1 s duration makes Update return true and leaves the moth on the last
		// point.
		For(0.55f, () => done = curve.Update());
		Assert.True(done);
		Assert.Equal(new Vector3(10, 0), moth.transform.position);
		BezierHelper cut = new BezierHelper(moth, pts, 5f);
		// Final ends a 5 s curve at once, so its first Update already reports done, with the moth
		// at the last point.
		cut.Final();
		Assert.True(cut.Update());
		Assert.Equal(new Vector3(10, 0), moth.transform.position);

		int heard = 0;
		MeshRenderer ghost = Host.Add<MeshRenderer>("Ghost"), lamp = Host.Add<MeshRenderer>("Lamp"), pulse = Host.Add<MeshRenderer>("Pulse");
		// The trailing numbers are the data handed to each callback: 7 from the fade out and 3
		// times 100 from the fade in, so heard reaches 307 once both finish.
		FadeOut fadeOut = new FadeOut(ghost.gameObject, 1f, true, false, d => heard += d, 7);
		FadeIn fadeIn = new FadeIn(lamp.gameObject, 1f, d => heard += d * 100, 3);
		// A fade in starts with its renderer enabled at alpha 0.
		Assert.Equal(0f, lamp.material.color.a);
		Assert.True(lamp.enabled);
		For(0.5f, () => { });
		// After 0.5 s of a 1 s fade, both alphas sit near 0.5, compared to one decimal place.
		fadeOut.Update();
		fadeIn.Update();
		Assert.Equal(0.5f, ghost.material.color.a, 1);
		Assert.Equal(0.5f, lamp.material.color.a, 1);
		For(0.55f, () => { });
		Assert.True(fadeOut.Update());
		Assert.True(fadeIn.Update());
		Assert.Equal(new[] { 0f, 1f }, new[] { ghost.material.color.a, lamp.material.color.a });
		Assert.False(ghost.gameObject.active);
		Assert.Equal(307, heard);
		// Nothing fades a particle emitter, and a zero-length fade is set at once without a callback.
		GameObject sparks = new GameObject("Sparks");
		sparks.AddComponent<ParticleEmitter>();
		Assert.True(new FadeIn(sparks, 1f, d => heard++).Update());
		// The renderer ends disabled and keeps the first colour, and no callback runs.
		new FadeHelper(lamp, new Color(1, 0, 0, 1), new Color(1, 0, 0, 0), d => heard++).StartFade(0, false);
		Assert.False(lamp.enabled);
		Assert.Equal(new Color(1, 0, 0, 1).ToString(), lamp.material.color.ToString());
		Assert.Equal(307, heard);
		// A fade's callback runs once, and none runs before a fade starts; a zero-length fade in stays in.
		FadeHelper set = new FadeHelper(lamp, new Color(0, 0, 1, 1), new Color(0, 0, 1, 0), d => heard++);
		Assert.True(set.Update());
		set.StartFade(0, true);
		Assert.True(set.Update());
		Assert.Equal(1f, lamp.material.color.a);
		// Finished fades keep returning true and call their callbacks no further, so heard stays
		// 307.
		Assert.True(fadeOut.Update() && fadeIn.Update());
		Assert.Equal(307, heard);

		// Out to the minimum alpha, back in, and out again while looping; once looping stops, the
		// fade in after the current fade out is the last.
		FadeOutIn breathe = new FadeOutIn(pulse.gameObject, 0.5f, 0.5f, 0.2f);
		float low = 1, high = 0;
		For(0.5f, () => { breathe.Update(); low = Math.Min(low, pulse.material.color.a); });
		For(0.6f, () => { breathe.Update(); high = Math.Max(high, pulse.material.color.a); });
		Assert.Equal(0.2f, low, 2);
		Assert.Equal(1f, high, 2);
		breathe.SetLoop(false);
		bool fading = true;
		For(1.2f, () => fading = breathe.Update());
		Assert.False(fading);
		Assert.Equal(1f, pulse.material.color.a, 2);

		// A move starts after its delay from the start shifted by xOffset, lands on the target and
		// reports done one call later.
		GameObject beetle = new GameObject("Beetle");
		beetle.transform.position = new Vector3(50, 50, 0);
		BeetleAnimate walk = new BeetleAnimate(beetle, new Vector3(0, 0, 0), new Vector3(10, 4, 0), 0.5f, 1f, 2f);
		// Nothing moves during the first 0.4 s, which is still within the delay.
		For(0.4f, () => walk.OnUpdate());
		Assert.Equal(new Vector3(50, 50, 0), beetle.transform.position);
		For(0.6f, () => walk.OnUpdate());
		// About 0.6 s later, x is near 4 on its way to 10.
		Assert.Equal(4f, beetle.transform.position.x, 1);
		For(0.6f, () => { });
		Assert.False(walk.OnUpdate());
		Assert.Equal(new Vector3(10, 4, 0), beetle.transform.position);
		Assert.True(walk.OnUpdate());
	}

	// A DER SubjectPublicKeyInfo built from an RSA key's own numbers.
	static byte[] Der(byte tag, params byte[][] parts)
	{
		byte[] body = parts.SelectMany(b => b).ToArray();
		byte[] len = body.Length < 128 ? new[] { (byte)body.Length }
			: body.Length < 256 ? new byte[] { 0x81, (byte)body.Length } : new byte[] { 0x82, (byte)(body.Length >> 8), (byte)body.Length };
		return new[] { tag }.Concat(len).Concat(body).ToArray();
	}
	/// <summary>
	/// An INTEGER gets a leading zero when its first byte has the high bit set, so it is not read
	/// as negative; an exported modulus has its top bit set and so gains the zero.
	/// </summary>
	static byte[] Int(byte[] n) { return Der(2, (n[0] & 0x80) != 0 ? new byte[] { 0 } : new byte[0], n); }

	[Fact]
	public void RsaReadsTheModulusAndExponentOfAPublicKey()
	{
		// Sizes of 512 and 1024 bits give moduli of 64 and 128 bytes, or 65 and 129 with the sign
		// byte, so both the short and the 0x81 length forms are parsed.
		foreach (int bits in new[] { 512, 1024 })
		{
			System.Security.Cryptography.RSAParameters key;
			using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider(bits)) key = rsa.ExportParameters(false);
			byte[] algorithm = Der(0x30, new byte[] { 6, 9, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 1, 1, 1, 5, 0 });
			// The bit string content opens with a zero unused-bits byte, followed by the sequence
			// of modulus and exponent.
			byte[] spki = Der(0x30, algorithm, Der(3, new byte[] { 0 }, Der(0x30, Int(key.Modulus), Int(key.Exponent))));
			byte[] modulus = null, exponent = null;
			global::RSA.SimpleParseASN1(Convert.ToBase64String(spki), ref modulus, ref exponent);
			// The INTEGER's content comes back as it is, with its sign byte.
			Assert.Equal(key.Modulus, modulus.SkipWhile(b => b == 0).ToArray());
			Assert.Equal(key.Exponent, exponent);
		}
		byte[] m = null, e = null;
		// Text that is not Base64 surfaces from the parse as a FormatException.
		Assert.Throws<FormatException>(() => global::RSA.SimpleParseASN1("not base64!", ref m, ref e));
	}

	[Fact]
	public void ChitsAndPipeConnections()
	{
		ChitPosition cell = new ChitPosition(2, 3);
		// Compare checks x against x and y against y, so swapped coordinates differ.
		Assert.True(ChitPosition.Compare(cell, new ChitPosition(2, 3)));
		Assert.False(ChitPosition.Compare(cell, new ChitPosition(3, 2)));
		// Adjacent means one step along a single axis, such as (2,4) or (1,3) from (2,3).
		Assert.True(cell.Adjacent(new ChitPosition(2, 4)));
		Assert.True(cell.Adjacent(new ChitPosition(1, 3)));
		Assert.False(cell.Adjacent(new ChitPosition(3, 4)));   // diagonal
		Assert.False(cell.Adjacent(cell));

		Func<int, int, PipePieceConnection.Connection_t[], PipePieceConnection> pipe = (x, y, c) =>
			new PipePieceConnection { pc = new ChitPosition(x, y), Connections = c };
		var N = PipePieceConnection.Connection_t.North; var S = PipePieceConnection.Connection_t.South;
		var E = PipePieceConnection.Connection_t.East; var W = PipePieceConnection.Connection_t.West;
		PipePieceConnection elbow = pipe(2, 3, new[] { S, E });
		Assert.True(elbow.CanConnect(pipe(2, 4, new[] { N })));      // y grows downward
		Assert.True(pipe(2, 4, new[] { N }).CanConnect(elbow));
		// East of (2,3) is (3,3), which has to offer West; its extra North plays no part.
		Assert.True(elbow.CanConnect(pipe(3, 3, new[] { W, N })));
		Assert.False(elbow.CanConnect(pipe(2, 2, new[] { S })));     // elbow has no North
		Assert.False(elbow.CanConnect(pipe(1, 3, new[] { E })));     // nor West
		Assert.False(elbow.CanConnect(pipe(2, 5, new[] { N })));     // not a neighbour
		Assert.False(elbow.CanConnect(pipe(3, 3, null)));            // no connections at all

		// Split gives one piece per connection, each at a position equal to the cell under Compare
		// yet not == to the original.
		PipePieceConnection[] parts = elbow.Split();
		Assert.Equal(new[] { S, E }, parts.Select(q => q.Connections.Single()).ToArray());
		Assert.All(parts, q => Assert.True(ChitPosition.Compare(q.pc, cell) && q.pc != cell));
	}
}
