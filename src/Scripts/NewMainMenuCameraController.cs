/*
 * Runs the main menu as a numbered UI state machine. Each ChangeUIState step sets isTween, and a
 * tween callback or the step itself calls EndTween. FixedUpdate then advances the automatic steps:
 * 0→1, 3→4→5 and 6→7→8→9. Steps 1, 2, 5 and 9 wait for input: a splash tap leads to 2, the story
 * button to 3, and OnBackButtonPressed to 6. Taps reach Pressed, which raycasts from the main
 * camera and acts on the hit object's name. Swipes reach Swiping, which pans the camera across
 * three chapters while the level selector is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewMainMenuCameraController : MonoBehaviour 
{
	public GameObject				levelSelect;
	public Texture2D				cameraTexture;
	public GameObject				btnStory;
	public GameObject				btnLegendary;
	public GameObject				btnQuickplay;
	public GameObject				btnShop;
	public GameObject				iconInfo;
	public GameObject				iconSound;
	public GameObject				iconFacebook;
	public GameObject				iconTwitter;
	public GameObject				txt_zkick;
	public GameObject				map;
	public tk2dSprite				soundSprite;
	
	Rect			buttonNext = new Rect(120,Screen.height-55,100,50);
	GameObject		levelHeader;
	
	/// <summary>
	/// Map rotation captured in Start; MapIn turns the map to zero and MapOut turns it back to this
	/// value.
	/// </summary>
	Vector3			mapInit;
	
	GameObject		logo;
	GameObject		title;
	GameObject		torrazo;

	/// <summary>
	/// Cleared while a swipe pans the camera and restored by ResetTouchEnable from the pan's
	/// oncomplete; Pressed and Swiping both ignore input while it is false.
	/// </summary>
	bool		touchEnable;
	/// <summary>
	/// Chapter the camera shows, 1 to 3; reset to 1 by the story button and by the back button.
	/// </summary>
	int			chapterState;
	/// <summary>
	/// Current step of the menu state machine, 0 to 9; FixedUpdate lists which steps advance by
	/// themselves.
	/// </summary>
	int			UIstate;
	/// <summary>
	/// Turned on by EnableSwipe once the level header has slid in (state 5), and off by the back
	/// button.
	/// </summary>
	bool		swipeEnable;
	/// <summary>
	/// True from each ChangeUIState call until EndTween; FixedUpdate, Pressed and the back button
	/// all wait for it to clear.
	/// </summary>
	bool		isTween;
	
	/// <summary>
	/// MenuOut moves the items 10 units away, and MenuIn's MoveFrom animates toward wherever they
	/// currently stand. These saved positions must therefore be restored before the menu slides in
	/// again.
	/// </summary>
	Vector3	tempInfo;
	Vector3	tempSound;
	Vector3	tempFacebook;
	Vector3	tempTwitter;
	Vector3	tempShop;
	Vector3	tempQuick;
	Vector3	tmpLegend;
	Vector3	tmpStory;
	Vector3	tempLogo;
	Vector3	tempTxt;
	/// <summary>
	/// Set when a press starts leaving the scene or fading to the shop, and cleared only by
	/// OnNotificationEnd; while set, every tap is ignored.
	/// </summary>
	bool	isActionOn;
	
	/// <summary>
	/// Paired with OnDisable so a disabled menu stops receiving the static gesture and notification
	/// events.
	/// </summary>
	void OnEnable()
	{
		Gesture.onMouse1UpE += Pressed;
		Gesture.onTouchUpE += Pressed;
		Gesture.onSwipeE += Swiping;
		EventManager.onNotifEndE += OnNotificationEnd;
	}
	
	void OnDisable()
	{
		Gesture.onMouse1UpE -= Pressed;
		Gesture.onTouchUpE -= Pressed;
		Gesture.onSwipeE -= Swiping;
		EventManager.onNotifEndE -= OnNotificationEnd;
	}

	void Start () 
	{
		touchEnable = true;
		swipeEnable = false;
		isActionOn = false;
		Camera.main.transform.position = new Vector3(0f,0f,-1.6f);
		isTween = false;
		UIstate = 0;
		
		// GameObject.Find only returns active objects, so these are looked up before being
		// deactivated; state 1 turns them on again.
		logo = GameObject.Find("Logo");
		logo.SetActiveRecursively(false);
		title = GameObject.Find("Title");
		title.SetActiveRecursively(false);
		torrazo = GameObject.Find("Torrazo");
		torrazo.SetActiveRecursively(false);
		
		mapInit = map.transform.rotation.eulerAngles;
		
		//Temp stor for icons
		tempInfo = iconInfo.transform.localPosition;
		tempSound = iconSound.transform.localPosition;
		tempFacebook = iconFacebook.transform.localPosition;
		tempTwitter = iconTwitter.transform.localPosition;
		tempShop = btnShop.transform.localPosition;
		tempQuick = btnQuickplay.transform.localPosition;
		tmpLegend = btnLegendary.transform.localPosition;
		tmpStory = btnStory.transform.localPosition;
		tempTxt = txt_zkick.transform.localPosition;
		
		// When the splash was already dismissed, the logo states 0 and 1 are skipped and the menu
		// slides in at once.
		if(SingletonMonoBehaviour<GameController>.Instance.splashClosed)
		{
			//Splash End
			UIstate = 2;
			ChangeUIState(UIstate);
		}
		
		// Adds a full-screen fade layer, then fades it from opaque to clear over one second.
		iTween.CameraFadeAdd(cameraTexture,200);
		iTween.CameraFadeFrom(1f,1f);
		
		// Keeps the menu music continuous when this scene is reloaded.
		if(!AudioController.IsPlaying("Music_MainMenu"))
		{
			AudioController.PlayMusic("Music_MainMenu",1f,1f);
		}
	}

	void Pressed(Vector2 pos)
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(pos);
		// Acts only when the ray hits a collider, no camera pan is running, no state tween is
		// running and no scene change is pending.
		if(Physics.Raycast(ray,out hit,Mathf.Infinity) && touchEnable && !isTween && !isActionOn)
		{
			switch(hit.transform.name)
			{
				case "splashCollider":
					// Recording the dismissal lets Start skip the splash the next time this scene
					// loads.
					SingletonMonoBehaviour<GameController>.Instance.splashClosed = true;
					UIstate = 2;
					ChangeUIState(UIstate);
					break;
				
				case "btnStory":
					AudioController.Play("Sound_Button",1f,0f,0f);
					SingletonMonoBehaviour<GameController>.Instance.gameMode = GameController.GameMode.STORY;
					// The selector opens on chapter 1; state 3 then runs the chain 3→4→5 through
					// FixedUpdate.
					chapterState = 1;
					UIstate = 3;
					ChangeUIState(UIstate);
					break;
					
				case "btnLegendary":
					break;
					
				case "btnQuick":
					break;
					
				case "btnShop":
					isActionOn = true;
					AudioController.Play("Sound_Button",1f,0f,0f);
					// Fades to black over one second, after which iTween calls ChangeLevel on this
					// object with "shop".
					iTween.CameraFadeTo(iTween.Hash("amount",1,"time",1,"oncomplete","ChangeLevel","oncompletetarget",gameObject,"oncompleteparams","shop"));
					break;
					
					
				case "iconInfo":
					isActionOn = true;
					AudioController.Play("Sound_Button",1f,0f,0f);
					EventManager.ChangeLevel("credits",SingletonMonoBehaviour<GameController>.Instance.level,SingletonMonoBehaviour<GameController>.Instance.stage,SingletonMonoBehaviour<GameController>.Instance.challenge);
					break;
					
				case "iconSound":
					// Toggles the setting and saves it; FixedUpdate shows the matching sprite on
					// its next step.
					if(SingletonMonoBehaviour<GameController>.Instance.isSoundOn)
					{
						SingletonMonoBehaviour<GameController>.Instance.isSoundOn = false;
						EventManager.OnSaveOptions();
					}
					else
					{
						SingletonMonoBehaviour<GameController>.Instance.isSoundOn = true;
						EventManager.OnSaveOptions();
					}
					
					break;
					
				case "iconFacebook":
					isActionOn = true;
					AudioController.Play("Sound_Button",1f,0f,0f);
					EventManager.ChangeLevel("main",1,1,Challenge.BRONZE);
					break;
					
				case "iconTwitter":
					isActionOn = true;
					AudioController.Play("Sound_Button",1f,0f,0f);
					SingletonMonoBehaviour<GameController>.Instance.UnlockAllLevel();
					EventManager.OnChangeCurrency(1000);
					EventManager.OnSaveInventory();
					EventManager.ChangeLevel("main",1,1,Challenge.BRONZE);
					break;
			}
		}
	}
	
	void Swiping(SwipeInfo sw)
	{
		if(swipeEnable && touchEnable)
		{
			float longDuration = 0.8f;
			Vector2 _sw = sw.direction.normalized;
			// A normalized x of -0.8 or less is a swipe within about 37 degrees of straight left.
			// A left swipe moves to the next chapter, and chapter 3 has none.
			if(_sw.x <= -0.8f && chapterState != 3)
			{
				switch(chapterState)
				{
					case 1:
						chapterState = 2;
						touchEnable = false;
						// Camera targets per chapter are x 0, 2.2 and 3.5 with y -6.1, -5.6 and
						// -5.8 (4.3 - 10.4, 5.5 - 11.1, 6.3 - 12.1). Touch stays off until the 0.8
						// s move ends.
						iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", 2.2f,"y",5.5f - 11.1f, "time", longDuration, "oncomplete","ResetTouchEnable","oncompletetarget",this.gameObject));
						break;
					case 2:
						chapterState = 3;
						touchEnable = false;
						iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x",3.5f,"y",6.3f - 12.1f, "time", longDuration, "oncomplete","ResetTouchEnable","oncompletetarget",this.gameObject));
						break;
				}
			}
			// Rightward swipes step back one chapter, and chapter 1 is the first; one swipe cannot
			// pass both this test and the leftward one.
			if(_sw.x >= 0.8f && chapterState != 1)
			{
				switch(chapterState)
				{
					case 3:
						chapterState = 2;
						touchEnable = false;
						iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x",2.2f,"y",5.5f - 11.1f, "time",longDuration, "oncomplete","ResetTouchEnable","oncompletetarget",this.gameObject));
						break;
					case 2:
						chapterState = 1;
						touchEnable = false;
						iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x",0f,"y",4.3f - 10.4f , "time",longDuration, "oncomplete","ResetTouchEnable","oncompletetarget",this.gameObject));
						break;
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		// Listed states advance by one as soon as the previous tween has ended. Example: after
		// Story, state 3 runs MenuOut and its ResetMenuPos ends the tween, then state 4 (MapIn)
		// runs, then state 5 (selector).
		if(!isTween)
		{
			switch(UIstate)
			{
				case 0:
					UIstate += 1;
					ChangeUIState(UIstate);
					break;
				
				case 3:
					UIstate += 1;
					ChangeUIState(UIstate);
					break;
				
				case 4:
					UIstate += 1;
					ChangeUIState(UIstate);
					break;
					
				case 6:
					UIstate += 1;
					ChangeUIState(UIstate);
					break;
				
				case 7:
					UIstate += 1;
					ChangeUIState(UIstate);
					break;
					
				case 8:
					UIstate += 1;
					ChangeUIState(UIstate);
					break;
			}
		}
		
		// Runs every physics step, so the sound icon follows isSoundOn however it was changed.
		if(SingletonMonoBehaviour<GameController>.Instance.isSoundOn)
		{
			soundSprite.spriteId = soundSprite.Collection.GetSpriteIdByName("sound_on");
		}
		else
		{
			soundSprite.spriteId = soundSprite.Collection.GetSpriteIdByName("sound_off");
		}
	}	
	/// <summary>
	/// Leaves the level selector: state 6 starts the chain 6→7→8→9, which hides the selector, turns
	/// the map back and slides the menu in again.
	/// </summary>
	void OnBackButtonPressed()
	{
		if(!isTween)
		{
			AudioController.Play("Sound_Button",1f,0f,0f);
			swipeEnable = false;
			chapterState = 1;
			UIstate = 6;
			ChangeUIState(UIstate);
		}
	}
	
	void ChangeUIState(int state)
	{
		// A state is finished only when a tween's oncomplete, or the state itself, calls EndTween;
		// a state that never reaches EndTween stalls FixedUpdate.
		isTween = true;
		switch(state)
		{
			case 0:
				iTween.ScaleTo(torrazo, iTween.Hash("scale",Vector3.zero,"time",1.2f));
				iTween.ScaleTo(title, iTween.Hash("scale",Vector3.zero,"time",1.2f));
				iTween.ScaleTo(logo, iTween.Hash("scale",Vector3.zero,"time",1.2f,"oncomplete","EndTween","oncompletetarget",this.gameObject));
				break;
			
			case 1:
				Camera.main.gameObject.transform.position = new Vector3(0f,0f,-1.6f);
				logo.SetActiveRecursively(true);
				torrazo.SetActiveRecursively(true);
				title.SetActiveRecursively(true);
				// ScaleFrom grows the three objects from zero to their scene scale over the same
				// 1.5 s, and only the logo's tween ends the state.
				iTween.ScaleFrom(torrazo, iTween.Hash("scale",Vector3.zero,"time",1.5f));
				iTween.ScaleFrom(title, iTween.Hash("scale",Vector3.zero,"time",1.5f));
				iTween.ScaleFrom(logo, iTween.Hash("scale",Vector3.zero,"time",1.5f,"oncomplete","EndTween","oncompletetarget",this.gameObject));
				break;
			
			case 2:
				// This camera move has no callback; the state ends when MenuIn's last icon tween
				// calls EndTween.
				iTween.MoveTo(Camera.mainCamera.gameObject, iTween.Hash("y",-6.1f,"time",1f,"easetype","spring"));
				MenuIn(1.1f);
				break;
			
			case 3:
				MenuOut();
				break;
			
			case 4:
				MapIn();
				break;
			
			case 5:
				// levelSelect is activated before the Find, since Find skips inactive objects.
				levelSelect.SetActiveRecursively(true);
				levelHeader = GameObject.Find("Header_Brazil");
				iTween.MoveFrom(levelHeader,iTween.Hash("y",-15,"time",0.5f,"islocal",true,"oncomplete","EnableSwipe","oncompletetarget",this.gameObject));
				break;
				
			case 6:
				levelHeader = GameObject.Find("tk2dCamera");
				// Moves tk2dCamera down by 1100 from where it is; state 7 moves it back up by the
				// same amount.
				iTween.MoveBy(levelHeader,iTween.Hash("y",-1100,"time",0.5f,"oncomplete","ResetMenuPos","oncompletetarget",this.gameObject));
				break;
				
			case 7:
				levelHeader = GameObject.Find ("tk2dCamera");
				// Undoes state 6's offset so the selector's camera is in place the next time state
				// 5 opens it; the state then ends at once.
				levelHeader.transform.Translate(Vector3.up*1100);
				levelSelect.SetActiveRecursively(false);
				EndTween();
				break;
				
			case 8:
				MapOut();
				break;
				
			case 9:
				// Shorter lead-in than the first slide-in: 0.1 s against 1.1 s.
				MenuIn(0.1f);
				break;
		}
	}

	/// <summary>
	/// Activates every menu item and slides each in from 10 units away, staggered. With initDelay
	/// 1.1, the title starts at 1.1 s, story at 1.4, legendary at 1.6, quickplay at 1.8, shop at
	/// 2.0 and the four icons at 2.3, so EndTween fires at 2.5 s.
	/// </summary>
	void MenuIn(float initDelay)
	{
		iconInfo.SetActiveRecursively(true);
		iconSound.SetActiveRecursively(true);
		iconFacebook.SetActiveRecursively(true);
		iconTwitter.SetActiveRecursively(true);
		btnShop.SetActiveRecursively(true);
		btnQuickplay.SetActiveRecursively(true);
		btnLegendary.SetActiveRecursively(true);
		btnStory.SetActiveRecursively(true);
		txt_zkick.SetActiveRecursively(true);
		
		float tempDelay = initDelay;
		
		iTween.MoveFrom(txt_zkick, iTween.Hash("x",10,"delay",tempDelay,"time",0.2f,"islocal",true));
		tempDelay += 0.3f;
		iTween.MoveFrom(btnStory, iTween.Hash("x",-10, "delay", tempDelay, "time", 0.2f,"islocal",true));
		tempDelay += 0.2f;
		iTween.MoveFrom(btnLegendary, iTween.Hash("x",-10, "delay", tempDelay, "time", 0.2f,"islocal",true));
		tempDelay += 0.2f;
		iTween.MoveFrom(btnQuickplay, iTween.Hash("x",-10, "delay", tempDelay, "time", 0.2f,"islocal",true));
		tempDelay += 0.2f;
		iTween.MoveFrom(btnShop, iTween.Hash("x",-10, "delay", tempDelay, "time", 0.2f,"islocal",true));
		tempDelay += 0.3f;
		iTween.MoveFrom(iconInfo, iTween.Hash("y",-10, "delay", tempDelay, "time", 0.2f,"islocal",true));
		iTween.MoveFrom(iconSound, iTween.Hash("y",-10, "delay", tempDelay, "time", 0.2f,"islocal",true));
		iTween.MoveFrom(iconFacebook, iTween.Hash("y",-10, "delay", tempDelay, "time", 0.2f,"islocal",true));
		iTween.MoveFrom(iconTwitter, iTween.Hash("y",-10, "delay", tempDelay, "time", 0.2f,"islocal",true,"oncomplete","EndTween","oncompletetarget",this.gameObject));
	}
	
	/// <summary>
	/// Slides the items away in reverse order, icons first at 0 s and the title last at 1.1 s. At
	/// 1.3 s the ResetMenuPos callback restores their positions, hides them and ends the tween.
	/// </summary>
	void MenuOut()
	{
		float tempDelay = 0f;
		iTween.MoveTo(iconInfo, iTween.Hash("y",-10, "delay", tempDelay, "time", 0.2f,"islocal",true,"easetype","easeInExpo"));
		iTween.MoveTo(iconSound, iTween.Hash("y",-10, "delay", tempDelay, "time", 0.2f,"islocal",true,"easetype","easeInExpo"));
		iTween.MoveTo(iconFacebook, iTween.Hash("y",-10, "delay", tempDelay, "time", 0.2f,"islocal",true,"easetype","easeInExpo"));
		iTween.MoveTo(iconTwitter, iTween.Hash("y",-10, "delay", tempDelay, "time", 0.2f,"islocal",true,"easetype","easeInExpo"));
		tempDelay += 0.3f;
		iTween.MoveTo(btnShop, iTween.Hash("x",-10, "delay", tempDelay, "time", 0.2f,"islocal",true,"easetype","easeInExpo"));
		tempDelay += 0.2f;
		iTween.MoveTo(btnQuickplay, iTween.Hash("x",-10, "delay", tempDelay, "time", 0.2f,"islocal",true,"easetype","easeInExpo"));
		tempDelay += 0.2f;
		iTween.MoveTo(btnLegendary, iTween.Hash("x",-10, "delay", tempDelay, "time", 0.2f,"islocal",true,"easetype","easeInExpo"));
		tempDelay += 0.2f;
		iTween.MoveTo(btnStory, iTween.Hash("x",-10, "delay", tempDelay, "time", 0.2f,"islocal",true,"easetype","easeInExpo"));
		tempDelay += 0.2f;
		iTween.MoveTo(txt_zkick, iTween.Hash("x",10, "delay", tempDelay, "time", 0.2f,"islocal",true, "oncomplete", "ResetMenuPos","oncompletetarget",this.gameObject,"easetype","easeInExpo"));
	}
	
	void ResetMenuPos()
	{
		iconInfo.transform.localPosition 		= tempInfo;
		iconSound.transform.localPosition 		= tempSound;
		iconFacebook.transform.localPosition 	= tempFacebook;
		iconTwitter.transform.localPosition 	= tempTwitter;
		btnShop.transform.localPosition 		= tempShop;
		btnQuickplay.transform.localPosition 	= tempQuick;
		btnLegendary.transform.localPosition 	= tmpLegend;
		btnStory.transform.localPosition 		= tmpStory;
		txt_zkick.transform.localPosition		= tempTxt;
		
		iconInfo.SetActiveRecursively(false);
		iconSound.SetActiveRecursively(false);
		iconFacebook.SetActiveRecursively(false);
		iconTwitter.SetActiveRecursively(false);
		btnShop.SetActiveRecursively(false);
		btnQuickplay.SetActiveRecursively(false);
		btnLegendary.SetActiveRecursively(false);
		btnStory.SetActiveRecursively(false);
		txt_zkick.SetActiveRecursively(false);
		EndTween();
	}
	
	/// <summary>
	/// The state ends when the 0.3 s field-of-view tween from 60 to 42 finishes. That is before the
	/// map rotation and the camera move, which both finish at 0.5 s.
	/// </summary>
	void MapIn()
	{
		iTween.RotateTo(map, iTween.Hash("rotation",Vector3.zero, "time", 0.5f, "easetype", "linear"));
		float tempDelay = 0.2f;
		iTween.MoveTo(Camera.mainCamera.gameObject,iTween.Hash("y",-6.3f,"delay",tempDelay,"time",0.3f,"easetype","spring"));
		iTween.ValueTo(this.gameObject, iTween.Hash("from",60,"to",42,"time",0.3f, "onupdate","CameraZoom","oncomplete","EndTween","oncompletetarget",this.gameObject));
	}
	
	void MapOut()
	{
		Debug.Log(mapInit);
		iTween.RotateTo(map, iTween.Hash("rotation", mapInit, "time", 0.5f, "easetype", "linear"));
		float tempDelay = 0.2f;
		// x returns to 0 because swipes may have left the camera on chapter 2 or 3.
		iTween.MoveTo(Camera.mainCamera.gameObject,iTween.Hash("x",0,"y",-6.1f,"delay",tempDelay,"time",0.4f,"easetype","spring"));
		// Delayed like the camera move, so EndTween fires at 0.6 s, after the 0.5 s map rotation.
		iTween.ValueTo(this.gameObject, iTween.Hash("from",42,"to",60,"time",0.4f,"delay",tempDelay, "onupdate","CameraZoom","oncomplete","EndTween","oncompletetarget",this.gameObject));
	}
	
	/// <summary>
	/// onupdate target of the ValueTo tweens, which pass in each interpolated value.
	/// </summary>
	void CameraZoom(float val)
	{
		Camera.main.fieldOfView = val;
	}
	
	void EndTween()
	{
		isTween = false;
	}
	void ResetTouchEnable()
	{
		if(!touchEnable)
		{
			touchEnable = true;
		}
	}
	void EnableSwipe()
	{
		swipeEnable = true;
		EndTween();
	}
	
	IEnumerator AsyncActivateSelector()
	{
		yield return new WaitForSeconds(1f);
		levelSelect.SetActiveRecursively(true);
	}
	/// <summary>
	/// oncomplete target of the shop fade; passes on GameController's current level, stage and
	/// challenge.
	/// </summary>
	void ChangeLevel(string levelName)
	{
		EventManager.ChangeLevel(levelName,SingletonMonoBehaviour<GameController>.Instance.level,SingletonMonoBehaviour<GameController>.Instance.stage,SingletonMonoBehaviour<GameController>.Instance.challenge);
	}
	
	/// <summary>
	/// The only place isActionOn is cleared, so menu taps stay blocked until this notification
	/// ends.
	/// </summary>
	void OnNotificationEnd(bool state)
	{
		isActionOn = false;
	}
	
	/// <summary>
	/// Pausing clears the splash flag and reloads this scene, so resuming replays the logo states
	/// instead of showing the menu.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			//app on paused;
			SingletonMonoBehaviour<GameController>.Instance.splashClosed = false;
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}
