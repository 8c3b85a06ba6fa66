// Stand-in for Prime31's Google Play In-App Billing plugin (GoogleIAB, GoogleIABManager), written from this
// game's calls. It reaches no store: billing is supported, an inventory query returns the requested
// products with no purchases, and a purchase fails as not paid. Only a test's own call to
// GoogleIAB.PayNextPurchase () makes the next purchase succeed. Answers come on a later frame, through the
// manager object, as the store's do. A new start (Host.Reset) begins with no payment asked for, nothing
// owned and no answer pending.
using UnityEngine;
using System;
using System.Collections.Generic;

public class GoogleIAB
{
	static bool payNext;
	static readonly List<string> owned = new List<string> ();

	static GoogleIAB () { Host.Resetting += () => { payNext = false; owned.Clear (); }; }

	// For tests only: the next purchase is paid.
	public static void PayNextPurchase () { payNext = true; }

	public static void init (string publicKey) { GoogleIABManager.Later (GoogleIABManager.RaiseBillingSupported); }

	public static void queryInventory (string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase> ();
		List<GoogleSkuInfo> info = new List<GoogleSkuInfo> ();
		foreach (string sku in skus) {
			info.Add (new GoogleSkuInfo { productId = sku, title = sku, description = sku, price = "$0.99" });
			if (owned.Contains (sku)) purchases.Add (new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
		}
		GoogleIABManager.Later (() => GoogleIABManager.RaiseQuery (purchases, info));
	}

	public static void purchaseProduct (string sku)
	{
		bool paid = payNext;
		payNext = false;
		if (paid) owned.Add (sku);
		GoogleIABManager.Later (() => GoogleIABManager.RaisePurchase (sku, paid));
	}

	public static void consumeProduct (string sku)
	{
		if (owned.Remove (sku)) GoogleIABManager.Later (() => GoogleIABManager.RaiseConsumed (sku));
	}
}

public class GoogleIABManager : MonoBehaviour
{
	static GoogleIABManager instance;
	static readonly Queue<Action> answers = new Queue<Action> ();

	static GoogleIABManager () { Host.Resetting += answers.Clear; }

	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

	internal static void Later (Action answer)
	{
		if (instance == null) {
			GameObject go = new GameObject ("GoogleIABManager");
			instance = go.AddComponent<GoogleIABManager> ();
			DontDestroyOnLoad (go);
		}
		answers.Enqueue (answer);
	}

	void Update ()
	{
		for (int n = answers.Count; n > 0; n--) answers.Dequeue () ();
	}

	internal static void RaiseBillingSupported () { if (billingSupportedEvent != null) billingSupportedEvent (); }
	internal static void RaiseQuery (List<GooglePurchase> purchases, List<GoogleSkuInfo> info)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent (purchases, info);
	}
	internal static void RaisePurchase (string sku, bool paid)
	{
		if (paid && purchaseSucceededEvent != null) purchaseSucceededEvent (new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
		if (!paid && purchaseFailedEvent != null) purchaseFailedEvent ("Purchase of " + sku + " was not paid");
	}
	internal static void RaiseConsumed (string sku)
	{
		if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent (new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
	}
}

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased }
	public string productId { get; set; }
	public GooglePurchaseState purchaseState { get; set; }
}

public class GoogleSkuInfo
{
	public string title { get; set; }
	public string price { get; set; }
	public string description { get; set; }
	public string productId { get; set; }
}
