/*
 * Shows the social-post notice page. When EventManager raises onTryPostE, it moves the page on
 * screen with a wait message and an icon for Facebook or Twitter. When onPostNotification follows,
 * it writes the success or failure text and shows the Yes button. Either button moves the page
 * away and reports the choice through EventManager.NotifEnd. The page is shown and hidden by
 * changing its local position, never by deactivating it.
 */
using UnityEngine;

public class MainMenuNotificationController : MonoBehaviour {
	
	
	// PRIVATE
	private GameObject notifPage;
	private GameObject objTitle, objText, objButtonYes, objButtonNo, objImage;
	private Vector3 displayPos, disablePos;
	
	void OnEnable() {
		EventManager.onPostNotification += new EventManager.PostNotificationHandler(OnPostNotif);
		EventManager.onTryPostE 		+= new EventManager.TryPostHandler(OnTryPost);
	}
	void OnDisable() {
		EventManager.onPostNotification	-= new EventManager.PostNotificationHandler(OnPostNotif);
		EventManager.onTryPostE 		-= new EventManager.TryPostHandler(OnTryPost);
	}
	
	void Awake () {
		
		// GameObject.Find only sees active objects, so these must be active at Awake. The page
		// itself stays active, because hiding only moves it.
		notifPage = GameObject.Find("NotificationPage");
		objTitle = GameObject.Find("notificationTitleName");
		objText = GameObject.Find("notificationText");
		objButtonYes = GameObject.Find("buttonNotificationYes");
		objButtonNo = GameObject.Find("buttonNotificationNo");
		objImage = GameObject.Find("notificationImage");
		displayPos = new Vector3(387, 515, 282);
		// x is 2000 here against 387 when displayed; y and z match, so hiding is a pure horizontal
		// shift.
		disablePos = new Vector3(2000, 515, 282);

	}
	
	// Use this for initialization
	void Start () {
		RemoveNotif();
	}
	
	//-------------//
	// OnPress Buttons //
	//-------------//
	
	void OnButtonYes () {
		RemoveNotif();
		EventManager.NotifEnd(true);
	}
	
	void OnButtonNo () {
		
		RemoveNotif();
		EventManager.NotifEnd(false);
		
	}
	
	//-----------------//
	// CUSTOM METHODS //
	//----------------//
	
	void OnPostNotif(int type, bool status){
		
		tk2dTextMesh objTextTxt = objText.GetComponent<tk2dTextMesh>();
		tk2dTextMesh objTitleTxt = objTitle.GetComponent<tk2dTextMesh>();
		
		if(status){
			ChangeText(objTextTxt, "Post\nSuccessfull");
			ChangeText(objTitleTxt, "Thank You");
		}
		else {
			ChangeText(objTextTxt, "Post\nFailed");
			ChangeText(objTitleTxt, "Sorry");
		}
		
		// Only Yes is restored; No stays hidden from OnTryPost.
		objButtonYes.SetActiveRecursively(true);

	}
	
	void OnTryPost(string type){
		
		DisplayNotif();
		
		objButtonNo.SetActiveRecursively(false);
		objButtonYes.SetActiveRecursively(false);
		
		tk2dSprite objSprite = objImage.GetComponent<tk2dSprite>();
		// Any type other than "facebook" or "twitter" leaves the previous icon and text in place.
		switch(type){
			case "facebook":
				objSprite.spriteId = objSprite.Collection.GetSpriteIdByName("item_like");				
			break;
			case "twitter": 
				objSprite.spriteId = objSprite.Collection.GetSpriteIdByName("item_follow");
			break;
		}
		
		tk2dTextMesh objText_txt = objText.GetComponent<tk2dTextMesh>();
		tk2dTextMesh objTitle_txt = objTitle.GetComponent<tk2dTextMesh>();
		switch(type){
			case "facebook":
				ChangeText(objText_txt, "Posting to\nFacebook ...");
				ChangeText(objTitle_txt, "Please Wait");
			break;
			case "twitter": 
				ChangeText(objText_txt, "Posting to\nTwitter ...");
				ChangeText(objTitle_txt, "Please Wait");
			break;
		}
	}
	
	void ChangeText(tk2dTextMesh tm, string msg){
		tm.text = msg;
		tm.Commit();
	}
	
	void RemoveNotif () {
		notifPage.transform.localPosition = disablePos;
	}
	
	void DisplayNotif () {
		notifPage.transform.localPosition = displayPos;
	}
}
