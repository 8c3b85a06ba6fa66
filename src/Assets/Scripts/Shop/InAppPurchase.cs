/*
 * Abstract base shared by the store backends. Awake builds the product list through the subclass's
 * FillContent and clears the single pending-purchase state, made of isAwaitingPurchase and
 * selectedProductId. Lookups map between product number, store id and consumable flag by scanning
 * the list. ResetPurchaseState ends a purchase, and PurchaseTimer fails one still pending after 60
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class InAppPurchase : MonoBehaviour
{
	public bool isQueried;
	protected List<IAPProduct> inAppItems;
	protected bool isAwaitingPurchase;
	protected string selectedProductId;
	
	protected virtual void Awake()
	{
		inAppItems = new List<IAPProduct>();
		isAwaitingPurchase = false;
		selectedProductId = string.Empty;
		isQueried = false;
		// FillContent runs last, so subclasses add to the list just created. Subclass Awake
		// methods must call base.Awake before reading the fields FillContent sets.
		FillContent();
	}
	
	protected abstract void FillContent();
	public abstract void TryQueryInventory();
	public abstract bool TryPurchase(int productEnum);
	public abstract void TryRestorePurchase();

	/// <summary>
	/// Each lookup returns the first match, so with duplicate ids or numbers the earlier entry
	/// wins. A miss returns false with a fallback out value.
	/// </summary>
	public bool TryGetProductEnum(string productId, out int productEnum)
	{
		foreach(IAPProduct item in inAppItems)
		{
			if(item.productId.Equals(productId))
			{
				productEnum = item.productEnum;
				return true;
			}
		}
		
		productEnum = -666;
		return false;
	}
	
	public bool TryGetProductId(int productEnum, out string productId)
	{
		foreach(IAPProduct item in inAppItems)
		{
			if(item.productEnum == productEnum)
			{
				productId = item.productId;
				return true;
			}
		}
		
		productId = string.Empty;
		return false;
	}
	
	public bool TryGetConsumableState(string productId, out bool isConsumable)
	{
		foreach(IAPProduct item in inAppItems)
		{
			if(item.productId.Equals(productId))
			{
				isConsumable = item.isConsumable;
				return true;
			}
		}
		
		isConsumable = false;
		return false;
	}
	
	public IAPProduct FindByProductId(string productId)
	{
		foreach(IAPProduct item in inAppItems)
		{
			if(item.productId.Equals(productId))
			{
				return item;
			}
		}
		return null;
	}
	
	public string[] GetAllProductIds()
	{
		string[] productIds = new string[inAppItems.Count];
		for(int i = 0; i < productIds.Length; i++)
		{
			productIds[i] = inAppItems[i].productId;
		}
		return productIds;
	}
	
	protected void ResetPurchaseState()
	{
		// Stopping by string only affects coroutines started by name, as GooglePlayIAP's
		// TryPurchase does.
		StopCoroutine("PurchaseTimer");
		isAwaitingPurchase = false;
		selectedProductId = string.Empty;
	}
	
	protected IEnumerator PurchaseTimer()
	{
		float startTime = Time.time;
		float purchaseTimeout = 60f;
		
		// Time.time and WaitForSeconds follow Time.timeScale, so pausing the game with timeScale 0
		// also stalls the timeout.
		while((Time.time - startTime) < purchaseTimeout)
		{
			yield return new WaitForSeconds(1);
		}
		
		if(isAwaitingPurchase)
		{
			// The call is virtual, so the subclass's failure handling runs before the reset.
			OnPurchaseFailed("Purchase timeout reached, please try again");
			ResetPurchaseState();
		}
		
		yield break;
	}

	protected virtual void OnPurchaseFailed(string message)
	{
		Debug.LogError("IAP FAILED: "+message);
		if(isAwaitingPurchase)
		{
			EventManager.IAPFail(message);
			ResetPurchaseState();
		}
		else
		{
			ResetPurchaseState();
		}
	}
	
	public class IAPProduct
	{
		public int productEnum;
		public string productId;
		public bool isConsumable;
		public string title;
		public string description;
		public string formattedPrice;
		
		public IAPProduct(int number, string id, bool consumable)
		{
			productEnum = number;
			productId = id;
			isConsumable = consumable;
			title = string.Empty;
			description = string.Empty;
			formattedPrice = string.Empty;
		}
	}
}
