/*
 * Extends the notification panel for in-game use. When the notification carries a
 * PriceData.ItemDetails, it shows the localized item name as the title and the image named by
 * imageId. After the base yes handling it also handles "extendGame", which starts an in-app
 * purchase, and "extendGameClose"; any other command closes the panel. The no button also raises
 * CancelNotification.
 */
using UnityEngine;

public class InGameNotificationController : NotificationController {
	
	const int IAPcontinueGameID = 25;
	
	protected override void OnNotification (string yesCmd, string text, bool buttonYes, bool buttonNo, string imageId = "", object parameter = null)
	{
		base.OnNotification(yesCmd, text, buttonYes, buttonNo, imageId, parameter);
		// A non-null parameter must be a PriceData.ItemDetails, or the cast throws. The image is
		// shown even when the base hid it, and the sprite comes from imageId, not from
		// itemDetails.imageName.
		if(parameter != null){
			PriceData.ItemDetails itemDetails = (PriceData.ItemDetails) parameter;
			objTitle.GetComponent<tk2dTextMesh>().text = Localization.instance.Get(itemDetails.name).Replace("\\n", "\n");
			objTitle.GetComponent<tk2dTextMesh>().Commit();
			
			Debug.Log(imageId);
			objImage.active = true;
			tk2dSprite imageSprite = objImage.GetComponent<tk2dSprite>();
			imageSprite.spriteId = imageSprite.GetSpriteIdByName(imageId);
		}
	}
	
	protected override void OnButtonYes ()
	{
		base.OnButtonYes ();
		switch(yesCommand)
		{
		case "extendGame":
			PriceData.ItemDetails itemDetails = (PriceData.ItemDetails) yesParameter;
			// The item is always the id 25 entry, which replaces the cast parameter. That entry
			// has iapProductEnum 5 and imageName "plus_ball".
			itemDetails = PriceData.GetItemById(IAPcontinueGameID);
		
			tk2dSprite imageSprite = objImage.GetComponent<tk2dSprite>();
			imageSprite.spriteId = imageSprite.GetSpriteIdByName(itemDetails.imageName);
			
			// Reopens the panel with no buttons while the purchase runs. Calling through this runs
			// the override, and the null parameter leaves the title empty.
			this.OnNotification("processing", Localization.instance.Get("IAPProcessing").Replace("\\n", "\n"), false, false, string.Empty, null);
			
			SingletonMonoBehaviour<InAppManager>.Instance.TryPurchase(itemDetails.iapProductEnum);
			// OnExtendGame is raised right after the purchase request is made.
			EventManager.OnExtendGame();
			break;
		case "extendGameClose":
			EventManager.KickOffButton();
			CloseNotification();
			break;
		default:
			CloseNotification();
			break;
		}
	}
	
	protected override void OnButtonNo ()
	{
		base.OnButtonNo ();
		EventManager.CancelNotification();
	}
}
