/*
 * Drives decorative behaviours and the dress-up screen through the test engine. Each test resets
 * the host, builds objects inside Engine.Build, then advances simulated time with Engine.Frame or
 * Engine.Seconds and checks the results. Random.seed is fixed where picks are random, so counts
 * and clips are repeatable. Exceptions raised by behaviours land in Engine.Errors, which each test
 * expects to be empty at the end. The particle test rebuilds its room after Engine.Reset, and the
 * dress-up test checks the state written to ChapterData and GameSave.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Decorative behaviours, the dress-up screen.
public class DecorAndDressupTests
{
	// What a scene's script would do with a fader's completion messages: note them.
	class FadeListener : MonoBehaviour
	{
		/// <summary>
		/// Heard keeps the order in which the messages arrive, so a check can compare the whole
		/// in/out sequence.
		/// </summary>
		public List<string> Heard = new List<string>();
		void GlowIn() { Heard.Add("in"); }
		void GlowOut() { Heard.Add("out"); }
		/// <summary>
		/// This is registered as a fade-in callback in the glow test, yet that test expects "extra"
		/// never to be heard.
		/// </summary>
		void Extra() { Heard.Add("extra"); }
	}

	/// <summary>
	/// Gives one 3-frame, 30 fps animation per weight, each thus 0.1 s long, and an
	/// AnimationRandomizer with the same weights, so index i is chosen with weight weights[i].
	/// </summary>
	static PackedSprite Idle(string name, params int[] weights)
	{
		PackedSprite sprite = Host.Add<PackedSprite>(name);
		sprite.textureAnimations = weights.Select(w => new TextureAnim { frameCount = 3, framerate = 30 }).ToArray();
		sprite.gameObject.AddComponent<AnimationRandomizer>().AnimationWeight = weights;
		return sprite;
	}

	[Fact]
	public void RandomizersPickByWeightAndClipAndTheTextureScrolls()
	{
		Host.Reset();
		// A fixed seed makes the weighted picks and the chosen music clip repeatable.
		Random.seed = 11;
		PackedSprite parrot = null, crab = null;
		AudioSource music = null, wind = null;
		AudioClip[] clips = { new AudioClip("Jungle1"), new AudioClip("Jungle2"), new AudioClip("Jungle3") };
		uvScroll water = null;
		Engine.Build(() =>
		{
			parrot = Idle("Parrot", 1, 3);
			// The second animation has weight 0, so the crab may only ever play animation 0.
			crab = Idle("Crab", 2, 0);
			music = Host.Add<AudioSource>("Music");
			music.gameObject.AddComponent<AudioRandomizer>().AudioFiles = clips;
			wind = Host.Add<AudioSource>("Wind");
			wind.clip = new AudioClip("Wind");
			// No AudioFiles are set, so the randomizer falls back to the source's own clip and,
			// unlike the music, does not loop.
			wind.gameObject.AddComponent<AudioRandomizer>();
			water = Host.Add<MeshRenderer>("Water").gameObject.AddComponent<uvScroll>();
			water.uvAnimationRate = new Vector2(0.5f, 0.25f);
		});
		Assert.Contains(music.clip, clips);
		Assert.True(music.loop);
		Assert.Equal(new[] { music.clip }, music.Played);
		Assert.Equal("Wind", wind.Played.Single().name);         // no clips listed: its own clip plays
		Assert.False(wind.loop);

		Engine.Seconds(1);
		// The offset is rate times time: 0.5 × 1 s on x and 0.25 × 1 s on y.
		Assert.Equal(0.5f, water.renderer.material.textureOffsets["_MainTex"].x, 3);
		Assert.Equal(0.25f, water.renderer.material.textureOffsets["_MainTex"].y, 3);
		// With the renderer disabled, the offset stays at 0.5 for the next second.
		water.renderer.enabled = false;
		Engine.Seconds(1);
		Assert.Equal(0.5f, water.renderer.material.textureOffsets["_MainTex"].x, 3);
		water.renderer.enabled = true;
		Engine.Frame();
		// 0.5 × 61/30 is the rate over 61 frames of 1/30 s: the two seconds so far plus this
		// frame. Re-enabling catches up the hidden second at once instead of resuming from 0.5.
		Assert.Equal(0.5f * 61 / 30, water.renderer.material.textureOffsets["_MainTex"].x, 3);

		// A new idle animation starts only when the last one (0.1 s) has ended.
		Engine.Seconds(28);
		// After 30 s in all there are 900 frames. A play lasts 3 frames, so there are at most 300
		// plays, and the lower bound of 180 leaves room for gaps between plays.
		Assert.InRange(parrot.Played.Count, 30 * 30 / 5, 30 * 30 / 3);
		// Weights 1 and 3 give animation 1 an expected share of 3/4, and the range allows for
		// randomness.
		Assert.InRange(parrot.Played.Count(i => i == 1) / (float)parrot.Played.Count, 0.65f, 0.85f);
		Assert.True(crab.Played.Count > 100 && crab.Played.All(i => i == 0));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ParticlesPlayAndReplayWhenKeptAndGroupFadersLoop()
	{
		Host.Reset();
		Random.seed = 3;
		ShowParticle kept = null, once = null;
		// The room is kept as a delegate so the same layout can be rebuilt after Engine.Reset to
		// see what the persisted effect does on return.
		System.Action room = () =>
		{
			Host.Add<GameSave>("GameSave").ChapterName = "Chapter_02";
			Transform cave = new GameObject("Cave").transform;
			cave.position = new Vector3(100, 0, 0);
			GameObject sparkle = new GameObject("Sparkle"), dust = new GameObject("Dust");
			sparkle.AddComponent<ParticleEmitter>();
			dust.AddComponent<ParticleEmitter>();
			kept = Host.Add<ShowParticle>("Torch", cave);
			kept.transform.localPosition = new Vector3(10, 0, 0);
			kept.particle = sparkle;
			// As traced by the checks below, there is no clone before 0.5 s. The clone then emits
			// and moves for 1 s, until 1.5 s, and is removed 2 s later, by 3.5 s.
			kept.Delay = 0.5f; kept.Duration = 1f; kept.Tail = 2f;
			// The move goes from the torch's local x of 10 to x 30 in the cave's space, and
			// wantsMove turns it on. At 1.0 s, half way through Duration, the clone stands at 20.
			kept.position = new Vector3(30, 0, 0);
			kept.wantsMove = true;
			kept.bPersist = true;
			kept.objGUID = "torch-sparkle";
			once = Host.Add<ShowParticle>("Chest", cave);
			once.particle = dust;
			once.objGUID = "chest-sparkle";
		};
		Engine.Build(room);
		Engine.Frame();
		kept.Show(0);
		once.Show(0);
		Engine.Seconds(0.4f);
		Assert.NotNull(GameObject.Find("Cave/Dust(Clone)"));
		Assert.Null(GameObject.Find("Cave/Sparkle(Clone)"));     // the torch's waits for its delay
		Engine.Seconds(0.6f);
		GameObject clone = GameObject.Find("Cave/Sparkle(Clone)");
		Assert.True(clone.particleEmitter.emit);
		Assert.Equal(20f, clone.transform.localPosition.x, 0);   // half way from 10 to 30 in the cave
		Engine.Seconds(0.6f);
		Assert.False(clone.particleEmitter.emit);
		Engine.Seconds(2f);
		Assert.Null(GameObject.Find("Sparkle(Clone)"));

		// Coming back: the kept effect plays again by itself, the other does not.
		Engine.Reset();
		Engine.Build(room);
		// Without any Show call, the kept torch has spawned its clone after its 0.5 s delay, while
		// the chest's dust is not replayed. The expected names are the two templates and that one
		// clone.
		Engine.Seconds(0.7f);
		Assert.Equal(new[] { "Dust", "Sparkle", "Sparkle(Clone)" }, Object.FindObjectsOfType(typeof(ParticleEmitter)).Select(e => e.name).OrderBy(n => n).ToArray());

		// A loop fades in and out for good and sends only its completion methods; a random loop
		// waits between RandomMinTime and RandomMaxTime before each fade.
		Engine.Reset();
		GroupFader glow = null, twinkle = null;
		Engine.Build(() =>
		{
			glow = Host.Add<GroupFader>("Glow");
			glow.gameObject.AddComponent<FadeListener>();
			// Looping with a 1 s Duration, the glow starts transparent and alternates fade in and
			// fade out each second. By 5.3 s it has sent in, out, in, out, in.
			glow.bFadeLoop = true;
			glow.Duration = 1f;
			glow.FadeInCompletionMethod = "GlowIn";
			glow.FadeOutCompletionMethod = "GlowOut";
			glow.AddFadeInCallback("Extra");
			Host.Add<MeshRenderer>("GlowArt", glow.transform);
			twinkle = Host.Add<GroupFader>("Twinkle");
			twinkle.randomLoop = true;
			twinkle.Duration = 0.5f;
			// Equal bounds make every wait exactly 2 s. The twinkle is visible at 1.9 s, faded out
			// by 2.7 s after the wait and a 0.5 s fade, still out during the next wait at 4.2 s,
			// and back in by 5.3 s.
			twinkle.RandomMinTime = twinkle.RandomMaxTime = 2f;
			Host.Add<MeshRenderer>("TwinkleArt", twinkle.transform);
		});
		Renderer glowArt = GameObject.Find("GlowArt").renderer, star = GameObject.Find("TwinkleArt").renderer;
		Assert.Equal(0f, glowArt.material.color.a);
		Engine.Seconds(1.9f);
		Assert.Equal(1f, star.material.color.a);
		Assert.Equal(new[] { "in" }, glow.GetComponent<FadeListener>().Heard);
		Engine.Seconds(0.8f);
		Assert.Equal(0f, star.material.color.a);
		Engine.Seconds(1.5f);
		Assert.Equal(0f, star.material.color.a);
		Engine.Seconds(1.1f);
		Assert.Equal(1f, star.material.color.a);
		Assert.Equal(new[] { "in", "out", "in", "out", "in" }, glow.GetComponent<FadeListener>().Heard);
		Assert.True(glow.IsFading());
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Places a 40 × 40 box at (x, -100) under parent and wires its HotSpot click to call method on
	/// target by name.
	/// </summary>
	static HotSpot Button(string name, MonoBehaviour target, string method, float x, Transform parent)
	{
		BoxCollider box = Host.Add<BoxCollider>(name, parent);
		box.transform.position = new Vector3(x, -100, 0);
		box.size = new Vector3(40, 40, 1);
		HotSpot button = box.gameObject.AddComponent<HotSpot>();
		button.ActionsOnClick.reflectTo = target;
		button.ActionsOnClick.methodName = method;
		return button;
	}

	[Fact]
	public void DressingUpShowsTheOutfitRecordsItsStateAndClosing()
	{
		Host.Reset();
		ScreenToDressup screen = null;
		ShowHide hat = null, oldClothes = null;
		Engine.RegisterLevel("Inventory", () => { });
		Engine.RegisterLevel("Tent", () =>
		{
			Transform tent = new GameObject("Tent").transform;
			// The hat is the tappable item in the loaded Tent level; tapping it hides it and opens
			// the dress-up screen.
			hat = StartupAndHelperTests.Hidden("Hat", tent, true);
			hat.transform.position = new Vector3(-200, 0, 0);
			hat.gameObject.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
			hat.gameObject.AddComponent<ScreenToDressupItem>();
		});
		Engine.Build(() =>
		{
			Host.Add<UIManager>("UIManager");
			Camera cam = Host.Add<Camera>("MainCamera");
			cam.tag = "MainCamera";
			Host.Add<GameSave>("GameSave").ChapterName = "Chapter_04";
			Host.Add<ChapterData>("ChapterData").ChapterStringsCSV = Host.Text("Chapter_04_Strings", "");
			ShowHide curtain = StartupAndHelperTests.Hidden("_SceneController");
			curtain.gameObject.AddComponent<GroupFader>();
			SceneController scene = curtain.gameObject.AddComponent<SceneController>();
			scene.levels = new[] { "Tent" };
			scene.GameCamera = scene.UICamera = cam;
			scene.ChapterLogo = StartupAndHelperTests.Hidden("ChapterLogo");

			oldClothes = StartupAndHelperTests.Hidden("OldClothes", null, true);
			screen = StartupAndHelperTests.Hidden("DressupScreen").gameObject.AddComponent<ScreenToDressup>();
			Transform s = screen.transform;
			screen.Items = new[] { Dressup_Items_t.NONE, Dressup_Items_t.NONE };
			screen.RightSideItem = new[] { StartupAndHelperTests.Hidden("Preview0", s), StartupAndHelperTests.Hidden("Preview1", s) };
			screen.DressupItem = new[] { StartupAndHelperTests.Hidden("Outfit0", s), StartupAndHelperTests.Hidden("Outfit1", s) };
			screen.HideItems = new[] { oldClothes };
			// DressedStates is matched to DressupItem by index, so dressing in item 1 records
			// RIGHT_WIN.
			screen.DressedStates = new[] { States_t.LEFT_WIN, States_t.RIGHT_WIN };
			screen.CloseButton = Button("Close", screen, "CloseWindow", 200, s);
			Button("DressUp", screen, "DressUp", 100, s);
		});
		// Three frames let the scene controller load the Tent level before anything is tapped.
		Engine.Frames(3);
		// Closing before any item was picked indexes the arrays with -1.
		screen.SendMessage("CloseWindow");
		// The exception is captured rather than failing the test. Clearing it lets the final empty
		// check cover only the later steps.
		Assert.IsType<System.IndexOutOfRangeException>(Engine.Errors.Single());
		Engine.Errors.Clear();
		Host.Tap(GameObject.Find("DressUp"));                  // hidden with the screen: not tappable
		Assert.Empty(ChapterData.instance.m_states.ToArray());

		Host.Tap(hat.gameObject);
		Assert.False(hat.Visible);
		Assert.True(screen.GetComponent<ShowHide>().Visible);
		// The only item kind is NONE, so every item matches and the last one is picked.
		Assert.True(screen.RightSideItem.All(p => p.Visible));
		Assert.Equal(1, screen.curObj);

		// Dress-up shows only the picked outfit, hides the listed old clothes, and saves the state
		// both in ChapterData and through GameSave.
		Host.Tap(GameObject.Find("DressUp"));
		Assert.Equal(new[] { false, true }, screen.DressupItem.Select(o => o.Visible).ToArray());
		Assert.False(oldClothes.Visible);
		Assert.Equal(new[] { States_t.RIGHT_WIN }, ChapterData.instance.m_states.ToArray());
		Assert.Equal(new[] { (int)States_t.RIGHT_WIN }, GameSave.instance.ReadStates());

		Host.Tap(screen.CloseButton.gameObject);
		// Closing hides the screen and leaves only the first preview showing.
		Assert.False(screen.GetComponent<ShowHide>().Visible);
		Assert.Equal(new[] { true, false }, screen.RightSideItem.Select(p => p.Visible).ToArray());
		Assert.Empty(Engine.Errors);
	}
}
