/*
 * Samsung Apps backend. It uses numeric item ids under the same product numbers as the Google
 * list. TryPurchase calls purchaseProduct directly, with no pre-query and no timer, and success or
 * failure callbacks clear the pending state. Restores ask for purchased items and report each
 * known one as a successful purchase, and query results are dropped while a purchase is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class SamsungIAP : InAppPurchase
{
	string samsungAppsItemGroupId;
	
	/// <summary>
	/// Item info failures and purchase failures both go to the base OnPurchaseFailed, which raises
	/// IAPFail only when a purchase is pending.
	/// </summary>
	void OnEnable()
	{
		IAPSamsungManager.retrieveItemInfoSuccessEvent += OnQuerySuccessful;
		IAPSamsungManager.retrieveItemInfoFailureEvent += OnPurchaseFailed;
		IAPSamsungManager.retrievePurchasedItemInfoSuccessEvent += OnRestoreFinished;
		IAPSamsungManager.retrievePurchasedItemInfoFailureEvent += OnRestoreFailed;
		IAPSamsungManager.purchasedItemSuccessEvent += OnPurchaseSuccessful;
		IAPSamsungManager.purchasedItemFailureEvent += OnPurchaseFailed;
	}
	
	void OnDisable()
	{
		IAPSamsungManager.retrieveItemInfoSuccessEvent -= OnQuerySuccessful;
		IAPSamsungManager.retrieveItemInfoFailureEvent -= OnPurchaseFailed;
		IAPSamsungManager.retrievePurchasedItemInfoSuccessEvent -= OnRestoreFinished;
		IAPSamsungManager.retrievePurchasedItemInfoFailureEvent -= OnRestoreFailed;
		IAPSamsungManager.purchasedItemSuccessEvent -= OnPurchaseSuccessful;
		IAPSamsungManager.purchasedItemFailureEvent -= OnPurchaseFailed;
	}
	
	protected override void Awake()
	{
		// base.Awake runs FillContent, which sets samsungAppsItemGroupId before initIAP reads it.
		base.Awake();
		
		// An IAPSamsungManager object is created only when none exists in the scene, so a second
		// backend does not add a second manager.
		if(FindObjectOfType(typeof(IAPSamsungManager))== null)
		{
			GameObject inAppMGR = Instantiate(new GameObject()) as GameObject;
			inAppMGR.AddComponent<IAPSamsungManager>();
		}
		
        IAPSamsung.initIAP(samsungAppsItemGroupId,IAPSamsung.Environment.SAMSUNG_ENVIRONMENT_PRODUCTION, false);
        IAPSamsung.showProgressDialog(true);
	}
	
	protected override void FillContent()
	{
		samsungAppsItemGroupId = "YOUR_SAMSUNG_ITEM_GROUP_ID";
		
		// The product numbers 1 to 5 and their consumable flags match those in GooglePlayIAP.
		inAppItems.Add(new IAPProduct(1,"000000061082",true));
		inAppItems.Add(new IAPProduct(2,"000000062296",true));
		inAppItems.Add(new IAPProduct(3,"000000062297",true));
		inAppItems.Add(new IAPProduct(4,"000000067126",false));
		inAppItems.Add(new IAPProduct(5,"000001009466",true));
	}
	
	public override void TryQueryInventory()
	{
		if(!isAwaitingPurchase)
		{
			Debug.Log("IAP QUERY: Try to query inventory");
			IAPSamsung.requestProductData(100);
		}
		else
		{
			Debug.LogWarning("IAP QUERY: In app purchase is still in process");
		}
	}
	
	public override bool TryPurchase(int productEnum)
	{
		if(!isAwaitingPurchase)
		{
			string productId = string.Empty;
			if(TryGetProductId(productEnum, out productId))
			{
				// No PurchaseTimer is started here, so the pending state clears only when
				// OnPurchaseSuccessful or OnPurchaseFailed runs.
				isAwaitingPurchase = true;
				IAPSamsung.purchaseProduct(productId);
			}
			else
			{
				OnPurchaseFailed("Cannot find the specified ID");
				return false;
			}
		}
		else
		{
			Debug.LogWarning("IAP MESSAGE: Still waiting to complete another purchase");
			return false;
		}
		
		return true;
	}
	
	public override void TryRestorePurchase()
	{
		if(!isAwaitingPurchase)
		{
			IAPSamsung.requestPurchasedItems(100);
		}
		else
		{
			OnRestoreFailed("Another purchase is still in the process");
		}
	}
	
	//CALLED FUNCTIONS
	void OnQuerySuccessful(List<IAPSamsungItem> itemList)
	{
		Debug.Log("IAP QUERY: Product list received, count: "+itemList.Count);
		// Item info that arrives during a pending purchase is dropped entirely, and isQueried
		// keeps its value.
		if(!isAwaitingPurchase)
		{
			foreach(IAPSamsungItem item in itemList)
			{
				IAPProduct searchResult = FindByProductId(item.ProductID);
				if(searchResult != null)
				{
					searchResult.title = item.Name;
					searchResult.description = item.Description;
					searchResult.formattedPrice = item.Price;
				}
			}
			
			isQueried = true;
			EventManager.QueryInventory(inAppItems.ToArray());
		}
	}
	
	void OnPurchaseSuccessful(string productID)
	{
		Debug.Log("IAP PURCHASE: "+productID+" purchased!");
		int productEnum;
		if(TryGetProductEnum(productID, out productEnum))
		{
			EventManager.IAPSuccessful(productID,productEnum);
		}
		else //Something screwed up if this is ever logged
			Debug.LogError("IAP MESSAGE: Error in returning "+productID+" successful purchase");
			
		// Unlike GooglePlayIAP, the reset also runs for an unknown id.
		ResetPurchaseState();
	}
	
	/// <summary>
	/// Each known purchased item, consumables included, is raised as IAPSuccessful. No
	/// RestoreFinished event is sent, and the purchase state is left alone.
	/// </summary>
	void OnRestoreFinished(List<IAPSamsungItem> purchasedItemList)
	{
		foreach(IAPSamsungItem purchasedItem in purchasedItemList)
		{
			int productEnum;
			if(TryGetProductEnum(purchasedItem.ProductID, out productEnum))
			{
				EventManager.IAPSuccessful(purchasedItem.ProductID,productEnum);
			}
			else //Something screwed up if this is ever logged
				Debug.LogError("IAP MESSAGE: Error in returning "+purchasedItem.ProductID+" successful restore");
		}
	}
	
	void OnRestoreFailed(string error)
	{
		Debug.LogError("IAP RESTORE: "+error);
		EventManager.RestoreFail("InAppRestoreFailed");
	}
}
