/*
 * Drives one notification panel, which is shown and hidden by moving it rather than by toggling
 * it. Awake finds the panel and its parts by scene object name, and Start parks the panel away. A
 * post attempt shows the panel with a waiting message and both buttons hidden. The post result
 * then swaps in success or failure text and shows the Yes button. Either button hides the panel
 * again and reports its answer through EventManager.NotifEnd.
 */
using UnityEngine;

public class NotificationAbstract : MonoBehaviour{
	
	protected GameObject notifPage;
	protected GameObject objTitle;
	protected GameObject objText;
	protected GameObject objButtonYes;
	protected GameObject objButtonNo;
	protected GameObject objImage;
	
	protected Vector3 displayPos;
	protected Vector3 disablePos;
	
	protected void OnEnable () {
		EventManager.onPostNotification += OnPostNotif;
		EventManager.onTryPostE += OnTryPost;
	}
	
	protected void OnDisable () {
		EventManager.onPostNotification -= OnPostNotif;
		EventManager.onTryPostE -= OnTryPost;
	}
	
	protected virtual void Awake () {
		notifPage = GameObject.Find("NotificationPage");
		objTitle = GameObject.Find("notificationTitleName");
		objText = GameObject.Find("notificationText");
		objButtonYes = GameObject.Find("buttonNotificationYes");
		objButtonNo = GameObject.Find("buttonNotificationNo");
		objImage = GameObject.Find("notificationImage");
		
		// Showing and hiding only swap localPosition between these two points, which differ only
		// in x.
		displayPos = new Vector3(387f,515f,282f);
		disablePos = new Vector3(2000f,515f,282f);
	}
	
	protected void Start(){
		RemoveNotif();
	}
	
	void OnButtonYes(){
		RemoveNotif();
		EventManager.NotifEnd(true);
	}
	
	void OnButtonNo(){
		RemoveNotif();
		EventManager.NotifEnd(false);
	}
	
	void OnPostNotif(int type, bool status){
		tk2dTextMesh msg = objText.GetComponent<tk2dTextMesh>();
		tk2dTextMesh title = objTitle.GetComponent<tk2dTextMesh>();
		if(status){
			ChangeText(msg, "Post\nSuccessfull");
			ChangeText(title, "Thank You");
		}else{
			ChangeText(msg, "Post\nFailed");
			ChangeText(title, "Sorry");
		}
		// Only Yes is shown again here, since OnTryPost hid No, so in this flow the panel closes
		// with a true result.
		objButtonYes.SetActiveRecursively(true);	
	}
	
	void OnTryPost(string type){
		DisplayNotif();
		objButtonNo.SetActiveRecursively(false);
		objButtonYes.SetActiveRecursively(false);	
		
		tk2dSprite notifImg = objImage.GetComponent<tk2dSprite>();
		// A type other than facebook or twitter still shows the panel but leaves the previous
		// sprite and text in place.
		switch(type){
			case "facebook":
				notifImg.spriteId = notifImg.Collection.GetSpriteIdByName("item_like");
				break;
			case "twitter":
				notifImg.spriteId = notifImg.Collection.GetSpriteIdByName("item_follow");
				break;
		}
		
		tk2dTextMesh msg = objText.GetComponent<tk2dTextMesh>();
		tk2dTextMesh title = objTitle.GetComponent<tk2dTextMesh>();
		switch(type){
			case "facebook":
				ChangeText(msg, "Posting to\nFacebook ...");
				ChangeText(title, "Please Wait");
				break;
			case "twitter":
				ChangeText(msg, "Posting to\nTwitter ...");
				ChangeText(title, "Please Wait");
				break;
		}
		
	}
	
	void ChangeText(tk2dTextMesh tm, string msg){
		tm.text = msg;
		// tk2d text meshes are rebuilt only on Commit, so setting text without it shows no change.
		tm.Commit();
	}
	
	void RemoveNotif(){
		notifPage.transform.localPosition = disablePos;
	}
	
	void DisplayNotif(){
		notifPage.transform.localPosition = displayPos;
	}
}
