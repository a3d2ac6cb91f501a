// Plain stand-ins for the publisher, analytics, store and download SDKs; each records what it was asked in a static Calls list.
using System;
using System.Collections.Generic;
using System.IO;

public static class BFG
{
	public static readonly List<string> Calls = new List<string>();

	public static void ReportEvent(string eventName) { Calls.Add("ReportEvent:" + eventName); }
	public static void ShowRating() { Calls.Add("ShowRating"); }
	public static void StartAds() { Calls.Add("StartAds"); }
	public static void StopAds() { Calls.Add("StopAds"); }
	public static void StartNewsletter() { Calls.Add("StartNewsletter"); }
}

public static class FlurryAndroid
{
	public static readonly List<string> Calls = new List<string>();

	/// <summary>
	/// Nothing is sent to Flurry; the session start and events are only recorded in Calls.
	/// </summary>
	public static void onStartSession(string apiKey) { Calls.Add("onStartSession:" + apiKey); }
	public static void logEvent(string eventName) { Calls.Add("logEvent:" + eventName); }
	public static void onEndSession() { Calls.Add("onEndSession"); }
}

public static class OpenFeint
{
	public static readonly List<string> Calls = new List<string>();

	public static void SubmitAchievement(int achievementId) { Calls.Add("SubmitAchievement:" + achievementId); }
}

// An alert stays open until the host answers it through EtceteraAndroidManager.
public static class EtceteraAndroid
{
	public static readonly List<string> Calls = new List<string>();
	internal static string[] openAlertButtons;

	public static void showProgressDialog(string title, string message) { Calls.Add("showProgressDialog:" + title + "|" + message); }
	public static void hideProgressDialog() { Calls.Add("hideProgressDialog"); }

	/// <summary>
	/// Only the call is recorded and the buttons are remembered. No dialog is drawn, whereas the
	/// plugin shows a native Android alert.
	/// </summary>
	public static void showAlert(string title, string message, string positiveButton)
	{
		Calls.Add("showAlert:" + title + "|" + message + "|" + positiveButton);
		openAlertButtons = new[] { positiveButton };
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Calls.Add("showAlert:" + title + "|" + message + "|" + positiveButton + "|" + negativeButton);
		openAlertButtons = new[] { positiveButton, negativeButton };
	}

	public static void showWebView(string title, string url) { Calls.Add("showWebView:" + title + "|" + url); }

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Calls.Add("showEmailComposer:" + toAddress + "|" + subject + "|" + text + "|" + isHTML);
	}
}

// The host taps a button of the open alert, or dismisses it, through ClickAlertButton / CancelAlert.
public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;

	public static void ClickAlertButton(string text)
	{
		string[] buttons = EtceteraAndroid.openAlertButtons;
		if (buttons == null || Array.IndexOf(buttons, text) < 0)
			throw new InvalidOperationException("No open alert has a button \"" + text + "\"");
		EtceteraAndroid.openAlertButtons = null;
		if (alertButtonClickedEvent != null)
			alertButtonClickedEvent(text);
	}

	public static void CancelAlert()
	{
		if (EtceteraAndroid.openAlertButtons == null)
			throw new InvalidOperationException("No alert is open");
		EtceteraAndroid.openAlertButtons = null;
		if (alertCancelledEvent != null)
			alertCancelledEvent();
	}
}

// Google Play billing, unpaid: nothing is bought or restored unless a test sets Paid (nothing else sets it).
public static class IABAndroid
{
	public static readonly List<string> Calls = new List<string>();
	public static bool Paid;
	// Products this account owns: filled by a purchase while Paid (or by a test); restoreTransactions reports them.
	public static readonly List<string> Purchased = new List<string>();

	/// <summary>
	/// This stub reports billing as supported at once, inside the call, so listeners must be
	/// attached before init. The plugin itself answers through a native callback that arrives after
	/// init returns.
	/// </summary>
	public static void init(string publicKey)
	{
		Calls.Add("init:" + publicKey);
		IABAndroidManager.RaiseBillingSupported(true);
	}

	public static void purchaseProduct(string productId)
	{
		Calls.Add("purchaseProduct:" + productId);
		if (Paid)
		{
			Purchased.Add(productId);
			IABAndroidManager.RaisePurchaseSucceeded(productId);
		}
	}

	public static void restoreTransactions()
	{
		Calls.Add("restoreTransactions");
		foreach (string productId in Purchased.ToArray())
			IABAndroidManager.RaisePurchaseSucceeded(productId);
		IABAndroidManager.RaiseTransactionsRestored();
	}

	public static void stopBillingService() { Calls.Add("stopBillingService"); }
}

#pragma warning disable 67 // events that src listens to but the unpaid stand-in never raises
public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> transactionRestoreFailedEvent;
	public static event Action transactionsRestoredEvent;

	internal static void RaiseBillingSupported(bool isSupported) { if (billingSupportedEvent != null) billingSupportedEvent(isSupported); }
	internal static void RaisePurchaseSucceeded(string productId) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(productId); }
	internal static void RaiseTransactionsRestored() { if (transactionsRestoredEvent != null) transactionsRestoredEvent(); }
}
#pragma warning restore 67

// Amazon in-app purchasing, unpaid: a purchase request fails unless a test sets Paid (nothing else sets it).
public static class AmazonIAP
{
	public static readonly List<string> Calls = new List<string>();
	public static bool Paid;

	/// <summary>
	/// Every requested SKU is reported back as unavailable, with no items, before this call
	/// returns. The real store answers an asynchronous request with the items it knows.
	/// </summary>
	public static void initiateItemDataRequest(string[] skus)
	{
		Calls.Add("initiateItemDataRequest:" + string.Join("|", skus));
		AmazonIAPManager.RaiseItemDataRequestFinished(new List<string>(skus), new List<AmazonItem>());
	}

	public static void initiatePurchaseRequest(string sku)
	{
		Calls.Add("initiatePurchaseRequest:" + sku);
		if (Paid)
			AmazonIAPManager.RaisePurchaseSuccessful(new AmazonReceipt { sku = sku });
		else
			AmazonIAPManager.RaisePurchaseFailed();
	}
}

#pragma warning disable 67 // events that src listens to but the stand-in never raises
public static class AmazonIAPManager
{
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> onGetUserIdResponseEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

	internal static void RaiseItemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		if (itemDataRequestFinishedEvent != null)
			itemDataRequestFinishedEvent(unavailableSkus, availableItems);
	}

	internal static void RaisePurchaseFailed() { if (purchaseFailedEvent != null) purchaseFailedEvent(); }
	internal static void RaisePurchaseSuccessful(AmazonReceipt receipt) { if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(receipt); }
}
#pragma warning restore 67

public class AmazonItem
{
}

public class AmazonReceipt
{
	public string sku;
}

public static class Nook
{
	public static readonly List<string> Calls = new List<string>();

	public static void Show() { Calls.Add("Show"); }
}

// The host sets ExpansionFilePath; Progress and IsDone are written by GoogleDownloadCallbackScript (src).
public static class GoogleDownload
{
	public static readonly List<string> Calls = new List<string>();
	public static string ExpansionFilePath;
	public static double Progress;
	public static bool IsDone;

	public static void DownloadExpansionFile() { Calls.Add("DownloadExpansionFile"); }

	public static bool ExpansionFileExists()
	{
		Calls.Add("ExpansionFileExists");
		return ExpansionFilePath != null && File.Exists(ExpansionFilePath);
	}

	public static string GetExpansionFilePath()
	{
		Calls.Add("GetExpansionFilePath");
		return ExpansionFilePath;
	}
}
