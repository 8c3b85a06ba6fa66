/*
 * Google Play backend. TryPurchase does not buy at once: it marks a purchase as pending, starts
 * the 60-second timer and queries the one SKU. OnQuerySuccessful then fills product info, consumes
 * any owned consumables and decides among three cases: a restore during a pending purchase, a
 * plain restore, or the purchase itself. When a non-consumable purchase fails, OnPurchaseFailed
 * turns it into a restore of that product, so an item already owned is still reported as bought.
 */
using System.Collections.Generic;
using UnityEngine;


public class GooglePlayIAP : InAppPurchase
{
	bool canBill;
	string googlePlayPublicKey;
	bool isRestoring;
	
	/// <summary>
	/// OnDisable removes exactly these handlers, so a disabled or destroyed component receives no
	/// more static events. Query failures share OnPurchaseFailed with purchase failures.
	/// </summary>
	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSuccessful;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeSuccessful;
		GoogleIABManager.queryInventorySucceededEvent += OnQuerySuccessful;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.queryInventoryFailedEvent += OnPurchaseFailed;
	}
	
	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= OnBillingSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSuccessful;
		GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumeSuccessful;
		GoogleIABManager.queryInventorySucceededEvent -= OnQuerySuccessful;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
		GoogleIABManager.queryInventoryFailedEvent -= OnPurchaseFailed;
	}
	
	protected override void Awake()
	{
		// base.Awake runs FillContent, which sets googlePlayPublicKey and the product list, so it
		// must run before GoogleIAB.init reads the key.
		base.Awake();
		isRestoring = false;
		// canBill stays false until billingSupportedEvent arrives, and until then TryPurchase
		// fails through OnPurchaseFailed.
		canBill = false;
		GoogleIAB.init(googlePlayPublicKey);
	}
	
	protected override void FillContent()
	{
		googlePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		// The numbers 1 to 5 are the productEnum values that TryPurchase takes. Only product 4 is
		// non-consumable, so it is the only one the restore branches report.
		inAppItems.Add(new IAPProduct(1,"com.fentaza.zkick.coins1",true));
		inAppItems.Add(new IAPProduct(2,"com.fentaza.zkick.coins2",true));
		inAppItems.Add(new IAPProduct(3,"com.fentaza.zkick.coins3",true));
		inAppItems.Add(new IAPProduct(4,"com.fentaza.zkick.unlockbrazil",false));
		inAppItems.Add(new IAPProduct(5,"com.fentaza.zkick.extendgame",true));
	}
	
	public override void TryQueryInventory()
	{
		Debug.Log("IAP QUERY: Trying to query inventory..");
		if(!isAwaitingPurchase)
			GoogleIAB.queryInventory(GetAllProductIds());
		else
			Debug.LogWarning("IAP QUERY: Awaiting other transactions to complete");
	}
	
	public override bool TryPurchase(int productEnum)
	{
		Debug.Log("IAP PURCHASE: Trying to purchase product: "+productEnum);
		if(!isAwaitingPurchase)
		{
			if(canBill)
			{
				// The coroutine is started by name because ResetPurchaseState stops it by name.
				// The query result then reaches OnQuerySuccessful, which calls purchaseProduct.
				if(TryGetProductId(productEnum,out selectedProductId))
				{
					isAwaitingPurchase = true;
					StartCoroutine("PurchaseTimer");
					GoogleIAB.queryInventory(new string[] {selectedProductId});
				}
				else
				{
					OnPurchaseFailed("Cannot find the specified ID");
					return false;
				}
			}
			else
			{
				OnPurchaseFailed("In App Billing is not supported in this device");
				return false;
			}
		}
		else
		{
			Debug.LogWarning("IAP CHECK: Cannot make another purchase while other purchase is still in the process");
			return false;
		}

		// True only means the request was sent; the outcome arrives later through the events.
		return true;
	}
	
	public override void TryRestorePurchase()
	{
		Debug.Log("IAP RESTORE: Trying to restore products..");
		if(!isAwaitingPurchase)
		{
			isRestoring = true;
			GoogleIAB.queryInventory(GetAllProductIds());
		}
		else if(selectedProductId != string.Empty)
		{
			isRestoring = true;
			GoogleIAB.queryInventory(new string[] {selectedProductId});
		}
		else
		{
			OnRestoreFailed("Another purchase is still in the process");
		}
	}
	
	void OnBillingSupportedEvent()
	{
		Debug.Log("IAP CHECK: Billing is supported");
		canBill = true;
	}
	
	void OnBillingNotSupportedEvent(string message)
	{
		Debug.LogError("IAP CHECK: "+message);
		canBill = false;
	}
	
	void OnQuerySuccessful(List<GooglePurchase> purchases,List<GoogleSkuInfo> skuInfo)
	{
		Debug.LogWarning("IAP QUERY: Product list received, count: "+skuInfo.Count);
		
		// SKUs that are not in inAppItems are skipped, and products the store omits keep their
		// empty title, description and price.
		foreach(GoogleSkuInfo item in skuInfo)
		{
			IAPProduct searchResult = FindByProductId(item.productId);
			if(searchResult != null)
			{
				searchResult.title = item.title;
				searchResult.description = item.description;
				searchResult.formattedPrice = item.price;
			}
		}
		
		isQueried = true;
		EventManager.QueryInventory(inAppItems.ToArray());

		//Eating unconsumed product thingy part
		foreach(GooglePurchase item in purchases)
		{
			bool isConsumable;
			if(TryGetConsumableState(item.productId, out isConsumable))
			{
				if(isConsumable)
				   	GoogleIAB.consumeProduct(item.productId);
			}
		}
		
		// Example: buying product 4 fails because it is already owned. OnPurchaseFailed sees a
		// non-consumable and calls TryRestorePurchase, which queries just that SKU with
		// isRestoring set. This branch then finds it Purchased and reports success, or else
		// reports a cancelled payment.
		if(isRestoring && isAwaitingPurchase)
		{
			bool restoreSuccessful = false;
			foreach(GooglePurchase item in purchases)
			{
				bool isConsumable;
				if(TryGetConsumableState(item.productId, out isConsumable))
				{
					if(!isConsumable)
					{
						if(item.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
						{
							OnPurchaseSuccessful(item);
							restoreSuccessful = true;
						}
					}
				}
			}
			
			// OnRestoreFailed tests isRestoring and isAwaitingPurchase, so both must still be set
			// here. It then raises IAPFail rather than RestoreFail, and the flags are cleared only
			// afterwards.
			if(restoreSuccessful)
				EventManager.RestoreFinished("InAppRestoreDone");
			else
				OnRestoreFailed("CancelledPayment");
			
			isRestoring = false;
			ResetPurchaseState();
		}
		else if(isRestoring) //Done restoring just for normal session preview initial inventory checking
		{
			foreach(GooglePurchase item in purchases)
			{
				bool isConsumable;
				if(TryGetConsumableState(item.productId, out isConsumable))
				{
					if(!isConsumable)
					{
						if(item.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
						{
							OnPurchaseSuccessful(item);
						}
					}
				}
			}
			EventManager.RestoreFinished("InAppRestoreDone");
			isRestoring = false;
		}
		else if(isAwaitingPurchase)
		{
			// Plain purchase case: the pre-purchase query for selectedProductId succeeded, so the
			// real purchase now starts.
			GoogleIAB.purchaseProduct(selectedProductId);
		}
	}
	
	void OnConsumeSuccessful(GooglePurchase transaction)
	{
		Debug.Log("IAP PURCHASE: "+transaction.productId+" consumed!");
	}
	
	void OnPurchaseSuccessful(GooglePurchase transaction)
	{
		Debug.Log("IAP PURCHASE: "+transaction.productId+" purchased!");
		int productEnum;
		// If the productId is unknown, only an error is logged and the pending state stays set, so
		// the timer later fails the purchase.
		if(TryGetProductEnum(transaction.productId, out productEnum))
		{
			EventManager.IAPSuccessful(transaction.productId,productEnum);
			
			bool i;
			if(TryGetConsumableState(transaction.productId, out i))
			{
				if(i)
					GoogleIAB.consumeProduct(transaction.productId);
			}
			
			ResetPurchaseState();
		}
		else //Something screwed up if this is ever logged
			Debug.LogError("IAP MESSAGE: Error in returning "+transaction.productId+" successful purchase");	
	}
	
	/// <summary>
	/// Unlike the base version, a pending non-consumable keeps its state and starts a restore, so
	/// the reply takes the restore-during-purchase branch. Consumables and unknown ids raise
	/// IAPFail and reset.
	/// </summary>
	protected override void OnPurchaseFailed(string message)
	{
		Debug.LogError("IAP FAILED: "+message);
		if(isAwaitingPurchase)
		{
			bool s;
			if(TryGetConsumableState(selectedProductId, out s) && !s)
			{
				TryRestorePurchase();
			}
			else
			{
				EventManager.IAPFail(message);
				ResetPurchaseState();		
			}
		}
		else
		{
			ResetPurchaseState();
		}
		
	}

	void OnRestoreFailed(string error)
	{
		Debug.LogError("IAP RESTORE: "+error);
		// A restore started by a failed purchase is reported as a cancelled purchase; any other
		// restore failure is reported as a failed restore.
		if(isRestoring && isAwaitingPurchase)
		{
			EventManager.IAPFail("Purchase was cancelled by user");
		}
		else
		{
			EventManager.RestoreFail("InAppRestoreFailed");
		}
	}
}
