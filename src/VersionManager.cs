/*
 * Sets up store settings and purchases for the running platform. Awake picks the platform, with
 * NONE becoming Nook_Full, and reads that platform's column from a CSV. It then starts a Flurry
 * session and unlocks the full game for full builds or when the saved GAMEUNLOCKED flag is 1.
 * Because Awake runs before OnEnable, the platform is fixed before OnEnable hooks the Google or
 * Amazon billing events. Purchase and restore results from either store end in UnlockFullGame,
 * which saves the flag for later launches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class VersionManager : MonoBehaviour
{
	public Platform_t CurrentPlatform;
	public TextAsset PlatformCSV; // Startup this up with a CSV
	public string ProductID;
	public string ProductUpgrade;
	public string FlurryID;
	public string SupportPage;
	public string MoreGames;
	public string PrivacyPolicy;
	public string iSplash;
	public string TellAFriend;

	public bool bFirstLaunch = false;
	public bool bShowUpsell;
	CutSceneController Controller;
	
	private static VersionManager s_VInstance = null;
	/// <summary>
	/// On first access this finds a VersionManager in the scene and caches it. If there is none it
	/// returns null and logs only in the editor.
	/// </summary>
	public static VersionManager instance
	{
		get
		{
			if(s_VInstance == null)
			{
				s_VInstance = (VersionManager)GameObject.FindObjectOfType(typeof(VersionManager));
				if(s_VInstance == null && Application.isEditor)
				        Debug.LogError("Could not locate a Version Manager object. You have to have exactly one Version Manager in the scene.");
			}
			return s_VInstance;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		if(CurrentPlatform == Platform_t.NONE)
			CurrentPlatform = Platform_t.Nook_Full;

		ReadPlatformCSV();

		if(CurrentPlatform == Platform_t.Amazon_Full || CurrentPlatform == Platform_t.Google_Full || CurrentPlatform == Platform_t.Nook_Full)
			UnlockFullGame();

		if(PlayerPrefs.GetInt("GAMEUNLOCKED",0)==1)
		{
			UnlockFullGame();
		}
	}

	/// <summary>
	/// The first line is skipped as a header; plats is only a marker for it. Each row's key is
	/// column 0, and its value comes from the column whose index is the platform's enum value, so
	/// CSV columns must follow Platform_t order. Example: with a platform value of 2, the row
	/// SupportPage,a,b sets SupportPage to b. Rows with fewer than two fields and unknown keys are
	/// ignored.
	/// </summary>
	void ReadPlatformCSV()
	{
		int platformIndex = (int)CurrentPlatform;
		StringReader strReader = new StringReader(PlatformCSV.text);
		string strLine = string.Empty;
		Dictionary<int,string> plats = null;
		while ((strLine = strReader.ReadLine()) != null)
		{  
		    if (plats == null)
		    {
		        plats = new Dictionary<int, string>();
		        continue;
		    }
		    
		    var fields = CSVParser.ParseLine(strLine);
		   
		    if (fields.Count < 2)
		        continue;
		
		    var key = (string)fields[0];
			var value = (string)fields[platformIndex];	
			if(key=="ProductID")
				ProductID = value;
			if(key=="SupportPage")
				SupportPage = value;
			if(key=="PrivacyPolicy")
				PrivacyPolicy = value;
			if(key=="MoreGames")
				MoreGames = value;
			if(key=="PrivacyPolicy")
				PrivacyPolicy = value;
			if(key=="FlurryID")
				FlurryID = value;
			if(key=="IAPPurchaseID")
				ProductUpgrade = value;
		}

		// The session starts only after parsing, so it uses the FlurryID read from the CSV.
		FlurryAndroid.onStartSession(FlurryID);

		if(bFirstLaunch)
			SubmitFlurryEvent("FirstLaunch");
	}

	/// <summary>
	/// Every event is sent to both BFG.ReportEvent and Flurry.
	/// </summary>
	public void SubmitFlurryEvent(string flurryEventName)
	{
		BFG.ReportEvent(flurryEventName);
		FlurryAndroid.logEvent(flurryEventName);
	}

	void OnPause()
	{
		FlurryAndroid.onEndSession();
	}
	
	void OnQuit()
	{
		FlurryAndroid.onEndSession();
	}

	public void ShowSupportPage()
	{
		EtceteraAndroid.showWebView("Support", SupportPage);
		SubmitFlurryEvent("Showed Support Page");
	}

	public void ShowPrivacyPage()
	{
		EtceteraAndroid.showWebView("Privacy Policy", PrivacyPolicy);
		SubmitFlurryEvent("Showed Privacy Policy Page");
	}

	public void TellFriend()
	{
		LaunchEmail("studioAdmin", "Tell a friend!", "Enjoying playing Hidden Expedition Amazon? Then tell your friends about it!", true);
		SubmitFlurryEvent("Clicked on Tell a Friend");
	}

	public void NewsLetterSignUp()
	{
		BFG.StartNewsletter();
		SubmitFlurryEvent("Started the Newsletter Signup");
	}

	/// <summary>
	/// Opens each store's own rating screen when the network is reachable, and shows an alert
	/// otherwise.
	/// </summary>
	public void ShowRating()
	{
		SubmitFlurryEvent("Started the rating screen");
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
	
			if(CurrentPlatform == Platform_t.Amazon_Free || CurrentPlatform == Platform_t.Amazon_Full)
			{
				// Show Amazon Rating URI
				Application.OpenURL("amzn://apps/android?p=" + ProductID);
			}
			if(CurrentPlatform == Platform_t.Google_Free || CurrentPlatform == Platform_t.Google_Full)
			{
				// Show Google rating
				BFG.ShowRating();
			}

			if(CurrentPlatform == Platform_t.Nook_Free || CurrentPlatform == Platform_t.Nook_Full)
			{
				// Show Nook rating
				Nook.Show();
			}
		}
		else
			NetworkNotReachable();
	}

	public void ShowMoreGames()
	{
		SubmitFlurryEvent("Clicked on More Games");
		EtceteraAndroid.showWebView("More Contoso Titles", MoreGames);
	}

	bool checkingForPreviousPurchase = false;
	/// <summary>
	/// Only free Google and Amazon builds do this. The flag tells itemDataRequestFinishedEvent not
	/// to start an Amazon purchase on this pass.
	/// </summary>
	public void CheckForPreviousPurchase()
	{
		if(CurrentPlatform == Platform_t.Google_Free || CurrentPlatform == Platform_t.Amazon_Free)
		{
			checkingForPreviousPurchase = true;
			MakePurchase();
		}
	}

	public void MakePurchase()
	{
		
		SubmitFlurryEvent("Initiated a purchase");
		
		// On Google only billing is set up here. The purchase or restore follows in
		// billingSupportedEvent.
		if(CurrentPlatform == Platform_t.Google_Free)
		{
			String key = "GOOGLE_PLAY_LICENSE_KEY";
			IABAndroid.init(key);
		}

		if(CurrentPlatform == Platform_t.Amazon_Free)
		{
			// Make Purchase
			String[] skuList = { "heamazon_fullversion_unlock", "coinpack.tier.5", "coinpack.tier.10" };
			AmazonIAP.initiateItemDataRequest(skuList);
		}

		if(CurrentPlatform == Platform_t.Nook_Free)
		{
			// Make Purchase
			Nook.Show();
		}
	}

	public void purchaseCHEAT()
	{
			String key = "GOOGLE_PLAY_LICENSE_KEY";
			IABAndroid.init(key);
			bFirstLaunch = true;
	}

	// EVENT HANDLERS
	void billingSupportedEvent(bool isSupported)
	{
		if(bFirstLaunch)
		{
			IABAndroid.restoreTransactions();
			bFirstLaunch = false;
		}
		else
		{
			// Make Purchase, not first run
			IABAndroid.purchaseProduct(ProductUpgrade);
		}
	}

	// EVENT HANDLERS
	public void purchaseSucceededEvent(string productId)
	{
		UnlockFullGame();
		
		IABAndroid.stopBillingService();
	}

	public void transactionsRestoredEvent()
	{
		Debug.Log("Transaction Restore Attempted. If successful the application will have unlocked.");
	}
	
	public void onCancelled(string error)
	{
		Debug.Log("User cancelled transaction");
		EtceteraAndroid.showAlert("Purchase Cancelled",error,"OK");
		IABAndroid.stopBillingService();
	}

	public void transactionRestoreFailedEvent(string error)
	{
		Debug.Log("Restored failed");
		IABAndroid.stopBillingService();
	}

	// EVENT HANDLERS
	void itemDataRequestFailedEvent()
	{
		EtceteraAndroid.showAlert("Unable to connect to Amazon App Store","We are having difficulties connecting to the app store. Please try again later","Continue");
	}
	
	/// <summary>
	/// A purchase is requested only outside the previous-purchase check and when the saved
	/// AmazonFirstRun value is 1. The check flag is cleared after each response.
	/// </summary>
	void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		if(!checkingForPreviousPurchase && PlayerPrefs.GetInt("AmazonFirstRun",0) == 1)
		{
			AmazonIAP.initiatePurchaseRequest("heamazon_fullversion_unlock");
		}
			
		if(checkingForPreviousPurchase)
			checkingForPreviousPurchase = false;
	}
	
	void purchaseFailedEvent()
	{
		// handle a failed purchase here
		EtceteraAndroid.showAlert("Purchase Failed","The purchase failed. Please try again later","Continue");
	}
	
	void purchaseSuccessfulEvent(AmazonReceipt receipt)
	{
		UnlockFullGame();
	}
	
	void purchaseUpdatesRequestFailedEvent()
	{
	}

	/// <summary>
	/// Unlocks if any returned receipt matches the full-version SKU.
	/// </summary>
	void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<AmazonReceipt> receipts)
	{
		foreach(AmazonReceipt receipt in receipts)
		{
			if(receipt.sku==("heamazon_fullversion_unlock"))
			{
				UnlockFullGame();
			}
		}
	}
	
	void onSdkAvailableEvent(bool isTestMode)
	{
	}
	
	void onGetUserIdResponseEvent(string userId)
	{
	}

	/// <summary>
	/// Saves the flag that Awake checks on later launches, stops billing and hides the title
	/// screen's upgrade button. TitleManager.instance must exist when this runs, including from
	/// Awake.
	/// </summary>
	public void UnlockFullGame()
	{
		PlayerPrefs.SetInt("GAMEUNLOCKED",1);
		TitleManager.instance.BFGButtons.UpgradeButton.animation.Stop();
		IABAndroid.stopBillingService();
		TitleManager.instance.BFGButtons.UpgradeButton.Hide(true,true);
	}

	/// <summary>
	/// Google handlers are added for both Google builds, Amazon handlers only for Amazon_Free.
	/// OnDisable must remove exactly the same set.
	/// </summary>
	void OnEnable()
	{
		//
		// Set Billing Delegates
		//
		if(CurrentPlatform == Platform_t.Google_Free || CurrentPlatform == Platform_t.Google_Full)
		{
			IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
			IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
			IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
			IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
		}

		if(CurrentPlatform == Platform_t.Amazon_Free)
		{	
			AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEvent;
			AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;
			AmazonIAPManager.purchaseFailedEvent += purchaseFailedEvent;
			AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEvent;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEvent;
			AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEvent;
			AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEvent;
		}
	}
	
	void OnDisable()
	{
		//
		// Android Remove Listeners
		//
		if(CurrentPlatform == Platform_t.Google_Free || CurrentPlatform == Platform_t.Google_Full)
		{
			IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
			IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
			IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
		}
		
		//
		// Amazon Remove Listeners
		//
		if(CurrentPlatform == Platform_t.Amazon_Free)
		{	
			AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEvent;
			AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
			AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEvent;
			AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEvent;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEvent;
			AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEvent;
			AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEvent;
		}
	}

	public void NetworkNotReachable()
	{
		EtceteraAndroid.showAlert("No Network Access","The device cannot reach the interet, please try again later","OK");
	}

	public void LaunchEmail(string toAddress, string subject, string content, bool bHTML)
	{
		EtceteraAndroid.showEmailComposer(toAddress,subject, content,bHTML);
	}
}
