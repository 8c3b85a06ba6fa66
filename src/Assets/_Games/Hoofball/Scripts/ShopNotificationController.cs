using UnityEngine;

/// <summary>
/// Shop notification code. Operates a little differently from the original notification for shop item actions.
/// </summary>
public class ShopNotificationController : NotificationController {

	#region Method

	/// <summary>
	/// Show notification
	/// </summary>
	/// <param name="text">Text to show on the label</param>
	/// <param name="buttonYes">Is there 'OK' button</param>
	/// <param name="buttonNo">Is there 'NO' button</param>
	protected override void OnNotification(string yesCmd, string text, bool buttonYes, bool buttonNo, string imageId = "", object parameter = null) {
		// Base setup runs first, and the item's title and image are applied on top of it.
		base.OnNotification(yesCmd, text, buttonYes, buttonNo, imageId, parameter);

		if (parameter != null) {
			// A non-null parameter must be a PriceData.ItemDetails, or the cast throws.
			PriceData.ItemDetails item = (PriceData.ItemDetails)parameter;
			objTitle.GetComponent<tk2dTextMesh>().text = Localization.instance.Get(item.name).Replace("\\n","\n");
			objTitle.GetComponent<tk2dTextMesh>().Commit();
			objImage.active = true;
			tk2dSprite itemImage = objImage.GetComponent<tk2dSprite>();
			itemImage.spriteId = itemImage.GetSpriteIdByName(item.imageName);
		}
	}

	/// <summary>
	/// Call this when yes button is on.
	/// </summary>
	protected override void OnButtonYes() {
		base.OnButtonYes();

		// Commands come from ShopController: buy for game currency, buyIAP for store products, and
		// refer when coins run short.
		if (yesCommand == "buy") {
			PriceData.ItemDetails item = (PriceData.ItemDetails)yesParameter;
			tk2dSprite itemImage = objImage.GetComponent<tk2dSprite>();
			itemImage.spriteId = itemImage.GetSpriteIdByName(item.imageName);
			EventManager.OnShopBuyItem(item.id, item.cat);
			CloseNotification();
		} else if (yesCommand == "buyIAP") {
			PriceData.ItemDetails item = (PriceData.ItemDetails)yesParameter;
			tk2dSprite itemImage = objImage.GetComponent<tk2dSprite>();
			itemImage.spriteId = itemImage.GetSpriteIdByName(item.imageName);
			// Swaps to a processing message with no buttons. The outcome arrives through the IAP
			// success or fail events, which the shop turns into a new notification.
			OnNotification("processing", Localization.instance.Get("IAPProcessing").Replace("\\n", "\n"), false, false, string.Empty, null);
			InAppManager.Instance.TryPurchase(item.iapProductEnum);
		} else if (yesCommand == "refer") { 
			CloseNotification();
			// The shop controller is expected on the main camera, which is sent to its third page.
			Camera.mainCamera.SendMessage("MoveToIAPScreen");
			//IAP Screen
		} else {
			CloseNotification();
		}

	}
	#endregion

}
