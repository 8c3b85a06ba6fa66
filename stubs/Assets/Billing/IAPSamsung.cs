// Stand-in for the Samsung Apps In-App Purchase plugin (IAPSamsung, IAPSamsungManager), written from this
// game's calls. It reaches no store: the item list is empty, nothing is owned, and a purchase fails as not
// paid. Answers come on a later frame through the IAPSamsungManager in the scene; a new start (Host.Reset)
// begins with none pending.
using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPSamsung
{
	public enum Environment { SAMSUNG_ENVIRONMENT_PRODUCTION }

	public static void initIAP (string itemGroupId, Environment environment, bool showSuccessDialog) { Debug.Log ("IAPSamsung: init " + itemGroupId); }
	public static void showProgressDialog (bool show) { }
	public static void requestProductData (int count) { IAPSamsungManager.Later (m => m.RaiseItems (new List<IAPSamsungItem> ())); }
	public static void requestPurchasedItems (int count) { IAPSamsungManager.Later (m => m.RaiseOwned (new List<IAPSamsungItem> ())); }
	public static void purchaseProduct (string itemId) { IAPSamsungManager.Later (m => m.RaisePurchaseFailed (itemId)); }
}

public class IAPSamsungManager : MonoBehaviour
{
	static readonly Queue<Action<IAPSamsungManager>> answers = new Queue<Action<IAPSamsungManager>> ();

	static IAPSamsungManager () { Host.Resetting += answers.Clear; }

	public static event Action<List<IAPSamsungItem>> retrieveItemInfoSuccessEvent;
	public static event Action<string> retrieveItemInfoFailureEvent;
	public static event Action<List<IAPSamsungItem>> retrievePurchasedItemInfoSuccessEvent;
	public static event Action<string> retrievePurchasedItemInfoFailureEvent;
	public static event Action<string> purchasedItemSuccessEvent;
	public static event Action<string> purchasedItemFailureEvent;

	internal static void Later (Action<IAPSamsungManager> answer) { answers.Enqueue (answer); }

	void Update ()
	{
		for (int n = answers.Count; n > 0; n--) answers.Dequeue () (this);
	}

	internal void RaiseItems (List<IAPSamsungItem> items) { if (retrieveItemInfoSuccessEvent != null) retrieveItemInfoSuccessEvent (items); }
	internal void RaiseOwned (List<IAPSamsungItem> items) { if (retrievePurchasedItemInfoSuccessEvent != null) retrievePurchasedItemInfoSuccessEvent (items); }
	internal void RaisePurchaseFailed (string itemId) { if (purchasedItemFailureEvent != null) purchasedItemFailureEvent ("Purchase of " + itemId + " was not paid"); }
}

public class IAPSamsungItem
{
	public string ProductID;
	public string Name;
	public string Description;
	public string Price;
}
