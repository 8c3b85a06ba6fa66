/*
 * Runs a modal notification panel. Awake finds the title, text, yes and no buttons and image by
 * scene object name, and Start hides the panel. Each onOpenNotificationE event shows the panel
 * again, fills in the text and image, and stores the command for the yes button. The yes handler
 * acts on that stored command, and the no handler closes the panel. Opening calls
 * EventManager.ParamPageOpen and closing calls ParamPageClose.
 */
using UnityEngine;

public class NotificationController : MonoBehaviour {
	protected GameObject objTitle;
	protected GameObject objText;
	protected GameObject objButtonYes;
	protected GameObject objButtonNo;
	protected GameObject objImage;
	public string yesCommand;
	public object yesParameter;
	
	protected virtual void Awake() {
		objText = GameObject.Find("notificationText");
		objButtonYes = GameObject.Find("buttonNotificationYes");
		objButtonNo = GameObject.Find("buttonNotificationNo");
		objImage = GameObject.Find("notificationImage");
		objTitle = GameObject.Find("notificationTitleName");
	}
	
	protected virtual void OnEnable(){
		EventManager.onOpenNotificationE		+= OnNotification;
	}	
	
	protected virtual void OnDisable(){
		EventManager.onOpenNotificationE 		-= OnNotification;
	}	
	
	protected virtual void Start(){
		CloseNotification();
	}
	
	/// <summary>
	/// The panel's children are turned back on first, because CloseNotification switched them off.
	/// An empty imageId hides the image; otherwise the sprite is set by name. The title is always
	/// cleared, so a subclass fills it after calling this base method.
	/// </summary>
	protected virtual void OnNotification(string yesCmd, string text, bool buttonYes, bool buttonNo, string imageId = "", object parameter = null){
		for (int i = 0; i < transform.GetChildCount(); i++) {
			transform.GetChild(i).gameObject.active = true;
		}
		
		EventManager.ParamPageOpen();
		if(imageId == string.Empty)
			objImage.active = false;
		else
			objImage.GetComponent<tk2dSprite>().SetSprite(imageId);
		objButtonYes.SetActiveRecursively(buttonYes);
		objButtonNo.SetActiveRecursively(buttonNo);
		// OnButtonYes reads yesCommand and yesParameter later. They keep the values of the most
		// recently opened notification until the next open.
		yesCommand = yesCmd;
		yesParameter = parameter;
		objTitle.GetComponent<tk2dTextMesh>().text = string.Empty;
		objTitle.GetComponent<tk2dTextMesh>().Commit();
		objText.GetComponent<tk2dTextMesh>().text = text;
		objText.GetComponent<tk2dTextMesh>().Commit();
	}
#region BUTTONS
	
    protected virtual void OnButtonYes(){
        AudioController.Play("Sound_Button", 1f, 0f, 0f);
		// Commands other than "close" and "quit" do nothing here, so subclasses handle them after
		// calling base.
		switch(yesCommand){
			case "close":		CloseNotification();						break;
			case "quit":     UnityEngine.Application.Quit(); break;
		}
	}
	
	protected virtual void OnButtonNo(){
        AudioController.Play("Sound_Button", 1f, 0f, 0f);
		CloseNotification();
	}
#endregion
#region PROCEDURE
	
	/// <summary>
	/// Only the direct children are deactivated, so the panel object itself stays active. OnDisable
	/// therefore does not run, and the panel keeps listening for the next notification.
	/// </summary>
	protected void CloseNotification(){
		for (int i = 0; i < transform.GetChildCount(); i++) {
			transform.GetChild(i).gameObject.active = false;
		}
		EventManager.ParamPageClose();
	}
#endregion
}
