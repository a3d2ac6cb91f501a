/*
 * Plays the title scene on several platform editions and checks the upgrade button, the Chapter_03
 * gate, the rating prompt and the publisher buttons. The checks read the recorded store, analytics
 * and alert calls and the GAMEUNLOCKED and other PlayerPrefs keys. Each test opens the title
 * through OpenTitle, which resets the host before loading Main_Menu. Reloading Main_Menu without
 * OpenTitle shows what a later launch sees of the saved keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The store upgrade, the purchase gate and the publisher buttons, played on the title screen of the
// start (example/TitleScene.cs) with data/PlatformCSV.csv. The billing stand-ins answer unpaid unless
// a test sets them paid.
public class StoreTests
{
	static void OpenTitle(Platform_t platform)
	{
		Host.Reset();
		TitleScene.Platform = platform;
		TitleScene.Register();
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
	}

	static void Tap(string name) { Host.Tap(GameObject.Find(name)); }
	static ShowHide Shown(string name) { return GameObject.Find(name).GetComponent<ShowHide>(); }
	static ShowHide Upgrade { get { return TitleManager.instance.BFGButtons.UpgradeButton; } }
	/// <summary>
	/// Only the exact value 1 counts as unlocked; a later test shows 2 is refused.
	/// </summary>
	static bool Unlocked { get { return PlayerPrefs.GetInt("GAMEUNLOCKED") == 1; } }

	/// <summary>
	/// Locked means the upgrade button is shown with its animation playing; unlocked hides it and
	/// stops the animation.
	/// </summary>
	static void AssertLocked()
	{
		Assert.False(Unlocked);
		Assert.True(Upgrade.Visible);
		Assert.True(Upgrade.animation.isPlaying);
	}

	static void AssertUnlocked()
	{
		Assert.True(Unlocked);
		Assert.False(Upgrade.Visible);
		Assert.False(Upgrade.animation.isPlaying);
	}

	// The gate of Chapter_03, then the frames of whatever level it asked for.
	static void PassGate()
	{
		Tap("CheckPurchase");
		Engine.Frames(2);
	}

	[Fact]
	public void APaidUpgradeUnlocksTheGameAndTheGateThenOpensChapterThree()
	{
		OpenTitle(Platform_t.Google_Free);
		// Opening a free Google_Free title initialises billing with the license key and then
		// restores earlier transactions.
		Assert.Equal(new[] { "init:GOOGLE_PLAY_LICENSE_KEY", "restoreTransactions" }, IABAndroid.Calls);
		AssertLocked();

		IABAndroid.Paid = true;
		Tap("PurchaseGame");
		// The tap initialises billing again before buying, so its two calls follow the two made on
		// opening.
		Assert.Equal(new[] { "init:GOOGLE_PLAY_LICENSE_KEY", "purchaseProduct:fullversion_unlock" }, IABAndroid.Calls.Skip(2).Take(2));
		Assert.Contains("ReportEvent:Initiated a purchase", BFG.Calls);
		AssertUnlocked();

		PassGate();
		Assert.Equal("Chapter_03", Application.loadedLevelName);
		// Past the first request Main_Menu never appears again, so an unlocked gate goes straight
		// to Chapter_03.
		Assert.DoesNotContain("Main_Menu", Engine.LevelRequests.Skip(1));
		Assert.Empty(Engine.Errors);

		// The saved key unlocks the next title at once.
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		AssertUnlocked();
	}

	[Fact]
	public void UnpaidStoresLeaveTheGameLockedAndTheGateSendsBackToTheUpsell()
	{
		foreach (Platform_t platform in new[] { Platform_t.Google_Free, Platform_t.Amazon_Free })
		{
			OpenTitle(platform);
			Tap("PurchaseGame");
			// The Google_Free store only records the purchase attempt; on Amazon_Free a failure
			// alert follows as well.
			if (platform == Platform_t.Google_Free)
				Assert.Equal("purchaseProduct:fullversion_unlock", IABAndroid.Calls.Last());
			else
			{
				// On the first launch the title only asked for the item data; the tap asks again and buys.
				Assert.Equal(new[] { "initiateItemDataRequest:heamazon_fullversion_unlock|coinpack.tier.5|coinpack.tier.10", "initiatePurchaseRequest:heamazon_fullversion_unlock" }, AmazonIAP.Calls.Skip(1));
				Assert.Equal("showAlert:Purchase Failed|The purchase failed. Please try again later|Continue", EtceteraAndroid.Calls.Last());
			}
			AssertLocked();

			PassGate();
			// A locked gate keeps the title loaded and shows the upsell, leaving requireupsell at
			// 0.
			Assert.Equal("Main_Menu", Application.loadedLevelName);
			Assert.DoesNotContain("Chapter_03", Engine.LevelRequests);
			Assert.True(TitleManager.instance.UpsellScreen.Visible);
			Assert.Equal(0, PlayerPrefs.GetInt("requireupsell"));
			Tap("CloseUpsell");
			// After the upsell is closed, a reload shows it stays hidden and the game is still
			// locked.
			Application.LoadLevel("Main_Menu");
			Engine.Frames(2);
			Assert.False(TitleManager.instance.UpsellScreen.Visible);
			AssertLocked();
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void OnlyFullEditionsOrASavedOneUnlockAtStartAndTheGateWantsExactlyOne()
	{
		OpenTitle(Platform_t.Google_Full);
		// A full edition counts as unlocked without any purchase.
		AssertUnlocked();

		// Nook's free edition only shows its store; nothing there unlocks.
		OpenTitle(Platform_t.Nook_Free);
		Tap("PurchaseGame");
		Assert.Equal(new[] { "Show" }, Nook.Calls);
		Assert.Empty(IABAndroid.Calls);
		AssertLocked();
		// Any value other than 1 fails the gate, so 2 keeps the title loaded and the game locked.
		PlayerPrefs.SetInt("GAMEUNLOCKED", 2);
		PassGate();
		Assert.Equal("Main_Menu", Application.loadedLevelName);
		AssertLocked();

		// Saved as 1, the key unlocks on the next title load, even on an edition whose store
		// cannot unlock.
		PlayerPrefs.SetInt("GAMEUNLOCKED", 1);
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		AssertUnlocked();
	}

	[Fact]
	public void StoreEventsRestoresAndTheNativeCallbackReachTheUnlock()
	{
		// Amazon: a paid purchase request answers with the store's success event.
		OpenTitle(Platform_t.Amazon_Free);
		AmazonIAP.Paid = true;
		Tap("PurchaseGame");
		AssertUnlocked();

		// Google: on the first launch a product the account owns is restored.
		Host.Reset();
		// An owned product recorded before the title opens is what the restore finds.
		IABAndroid.Purchased.Add("fullversion_unlock");
		TitleScene.Register();
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		AssertUnlocked();

		// The native callback unlocks on "purchased" only.
		OpenTitle(Platform_t.Google_Free);
		GameObject callback = GameObject.Find("AmazonCallback");
		// The message carries the native purchase result as a string; "cancelled" leaves the game
		// locked.
		callback.SendMessage("AmazonCallback", "cancelled");
		AssertLocked();
		callback.SendMessage("AmazonCallback", "purchased");
		AssertUnlocked();
		Assert.Empty(Engine.Errors);
	}

	static void AssertTap(string button, List<string> log, string call, string flurryEvent)
	{
		Tap(button);
		Assert.Equal(call, log.Last());
		Assert.Equal("logEvent:" + flurryEvent, FlurryAndroid.Calls.Last());
		Assert.Contains("ReportEvent:" + flurryEvent, BFG.Calls);
	}

	[Fact]
	public void PublisherButtonsOpenThePlatformsPagesAndReportTheirEvents()
	{
		OpenTitle(Platform_t.Google_Free);
		Assert.Contains("StartAds", BFG.Calls);
		// Opening a free title starts ads, and the first analytics call begins a session with the
		// edition's key.
		Assert.Equal("onStartSession:FLURRY_GOOGLE_FREE", FlurryAndroid.Calls.First());
		AssertTap("Support", EtceteraAndroid.Calls, "showWebView:Support|https://support.example.com/?game=ho,platform=google", "Showed Support Page");
		AssertTap("Privacy", EtceteraAndroid.Calls, "showWebView:Privacy Policy|https://example.com/privacy", "Showed Privacy Policy Page");
		AssertTap("MoreGames", EtceteraAndroid.Calls, "showWebView:More Contoso Titles|https://games.example.com/google", "Clicked on More Games");
		Tap("TellAFriend");
		// Only the leading fields of the mail are fixed here; the body after them is not checked.
		Assert.StartsWith("showEmailComposer:studioAdmin|Tell a friend!|", EtceteraAndroid.Calls.Last());
		Assert.Equal("logEvent:Clicked on Tell a Friend", FlurryAndroid.Calls.Last());
		Tap("Newsletter");
		Assert.Equal(new[] { "StartNewsletter", "ReportEvent:Started the Newsletter Signup" }, BFG.Calls.Skip(BFG.Calls.Count - 2));
		Tap("Rating");
		Assert.Equal("ShowRating", BFG.Calls.Last());
		Assert.Equal("logEvent:Started the rating screen", FlurryAndroid.Calls.Last());

		// Starting a normal game stops ads and loads Chapter_01, and none of these buttons opened
		// a URL directly on this edition.
		Tap("onNormalClick");
		Assert.Equal("StopAds", BFG.Calls.Last());
		Assert.Equal("Chapter_01", Application.loadedLevelName);
		Assert.Empty(Application.OpenedURLs);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RatingFollowsThePlatformAndWithoutNetworkOnlyAnAlertShows()
	{
		OpenTitle(Platform_t.Amazon_Free);
		Tap("Rating");
		// The Amazon_Free edition rates by opening a store link directly.
		Assert.Equal(new[] { "amzn://apps/android?p=com.example.hiddenobject.amazonfree" }, Application.OpenedURLs);
		AssertTap("Support", EtceteraAndroid.Calls, "showWebView:Support|https://support.example.com/?game=ho,platform=amazon", "Showed Support Page");

		OpenTitle(Platform_t.Nook_Free);
		AssertTap("Rating", Nook.Calls, "Show", "Started the rating screen");
		AssertTap("MoreGames", EtceteraAndroid.Calls, "showWebView:More Contoso Titles|https://games.example.com/nook", "Clicked on More Games");

		OpenTitle(Platform_t.Google_Free);
		// Without network the rating button shows only an alert and still logs its event; it opens
		// no rating screen or URL.
		Application.internetReachability = NetworkReachability.NotReachable;
		Tap("Rating");
		string alert = EtceteraAndroid.Calls.Last();
		Assert.StartsWith("showAlert:No Network Access|", alert);
		Assert.EndsWith("|OK", alert);
		Assert.Equal("logEvent:Started the rating screen", FlurryAndroid.Calls.Last());
		Assert.DoesNotContain("ShowRating", BFG.Calls);
		Assert.Empty(Application.OpenedURLs);
		EtceteraAndroidManager.ClickAlertButton("OK"); // starts no new game
		Engine.Frames(2);
		Assert.Equal("Main_Menu", Application.loadedLevelName);
		// Dismissing the alert created no player.
		Assert.Empty(GameSave.instance.GetPlayers());
	}

	[Fact]
	public void TheRatingPromptShowsUntilTheGameIsRated()
	{
		OpenTitle(Platform_t.Google_Free);
		Assert.True(Shown("RatingPrompt").Visible);
		Assert.Contains("ReportEvent:Rating Prompt Activated", BFG.Calls);

		Tap("RateMe");
		Assert.Equal("ShowRating", BFG.Calls.Last());
		// Rating stores gamerated as 1 and hides the prompt, and after a reload that flag keeps
		// the prompt hidden and unreported.
		Assert.Equal(1, PlayerPrefs.GetInt("gamerated"));
		Assert.False(Shown("RatingPrompt").Visible);

		BFG.Calls.Clear();
		Application.LoadLevel("Main_Menu");
		Engine.Frames(2);
		Assert.False(Shown("RatingPrompt").Visible);
		Assert.DoesNotContain("ReportEvent:Rating Prompt Activated", BFG.Calls);
	}
}
