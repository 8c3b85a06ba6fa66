/*
 * Runs the main menu. Start shows only the start button and starts the menu music if it isn't
 * already playing; pressing start slides the country buttons and the Torrazo object into view.
 * Country buttons write selectedCountry and request the "main" scene at that country's level,
 * while Japan only opens a notice. isPaused, driven by the parameter page events, blocks most
 * handlers. Update keeps the sound icon in step with GameController.isSoundOn every frame and
 * routes Escape to the quit prompt.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {
	
	// PUBLIC
	public GameObject[] buttons;
	public GameObject startButton;
	
	// PRIVATE
	private Vector3 targetPos = new Vector3(-144f, -123f, 100f);
	private Vector3 initPos = new Vector3(140f, -123f, 80f);
	private GameObject notif;
	private GameObject iconQuit;
	private bool isOn, isPaused;
	private tk2dSprite btnSound;
	
	void Awake () {
		iconQuit = GameObject.Find("iconQuit");
		iconQuit.SetActiveRecursively(false);
		iconQuit.SetActiveRecursively(true);
	}
	
	void Start () {
		// Torrazo starts at initPos x 140. LoadButtons(false) resets it there and moves it by
		// -280, so it ends at x -140.
		GameObject.Find("Torrazo").transform.localPosition = initPos;
		LoadButtons( true );
		notif = GameObject.Find("NOTIF");
		notif.SetActiveRecursively(false);
		btnSound = GameObject.Find("sprtSound").GetComponent<tk2dSprite>();
		LoadAudio();
	}
	void OnEnable(){
		EventManager.onParamPageCloseE += new EventManager.ParamPageCloseHandler(OnUnpause);
    	EventManager.onParamPageOpenE += new EventManager.ParamPageOpenHandler(OnPause);
	}
	void OnDisable() {
		EventManager.onParamPageCloseE -= new EventManager.ParamPageCloseHandler(OnUnpause);
    	EventManager.onParamPageOpenE -= new EventManager.ParamPageOpenHandler(OnPause);
	}
	
	//-------------//
	// OnPress EVENTS
	//-------------//
	
	
	void OnBrazilPressed () {
		if( !isPaused ) {
			notif.SetActiveRecursively(false);
			SingletonMonoBehaviour<GameController>.Instance.selectedCountry = 0;
			// Brazil maps to country 0 and level 1, and Italy to country 1 and level 2. Both begin
			// at stage 1 on Bronze.
			RemoveButtons();
			EventManager.ChangeLevel( "main", 1, 1, Challenge.BRONZE );
			AudioController.Play("Sound_Button");
		}
	}
	
	void OnItalyPressed () {
		if( !isPaused ) {
			notif.SetActiveRecursively(false);
			SingletonMonoBehaviour<GameController>.Instance.selectedCountry = 1;
			RemoveButtons();
			EventManager.ChangeLevel( "main", 2, 1, Challenge.BRONZE );
			AudioController.Play("Sound_Button");
		}
	}
	
	void OnJapanPressed () {
		if( !isPaused ) {
			notif.SetActiveRecursively(true);
			AudioController.Play("Sound_Button");
		}
	}
	
	void OnStartPressed () {
		if( !isPaused ) {
			LoadButtons(false);
			AudioController.Play("Sound_Button");
		}
	}
	
	void OnSoundPressed () {
		
		if( !isPaused ) {
			// Only flips the flag and asks EventManager to save; the icon swap happens in Update.
			if(SingletonMonoBehaviour<GameController>.Instance.isSoundOn){
				SingletonMonoBehaviour<GameController>.Instance.isSoundOn = false;
				EventManager.OnSaveOptions();
			}
			else {
				SingletonMonoBehaviour<GameController>.Instance.isSoundOn = true;
				EventManager.OnSaveOptions();
			}
			AudioController.Play("Sound_Button");
		}
		
	}
	
	void OnLanguageSelect(){
		AudioController.Play("Sound_Button");
		// Not gated by isPaused. Forwards GameController's current level, stage and challenge
		// unchanged.
		EventManager.ChangeLevel("languageSelector", SingletonMonoBehaviour<GameController>.Instance.level, SingletonMonoBehaviour<GameController>.Instance.stage, SingletonMonoBehaviour<GameController>.Instance.challenge);
	}
	
	void OnQuitPressed(){
		if( !isPaused ) {
			EventManager.OpenNotification("quit", "Quit game?", true, true, string.Empty, null);
		}
	}
	
	void OnMultiPlayerPressed() {
		if( !isPaused ) {
			MatchmakingController.ShowMatchmakingDashboard();
		}
	}
	
	void OnPause(){
		isPaused = true;
	}
	void OnUnpause(){
		isPaused = false;
	}
	
	//----------//
	// CUSTOM
	//----------//
	
	void LoadButtons(bool showStart) {
		// The true case hides the menu buttons and shows start. The false case slides start 400
		// units left and has each button enter from 700 units to the right of its local spot over
		// 0.6s, all with zero delay.
		if(showStart){
			foreach( GameObject item in buttons ) {
				item.SetActiveRecursively(!showStart);
			}
			startButton.SetActiveRecursively(showStart);
		}
		else{
			float delay = 0f;
			iTween.MoveBy( startButton, iTween.Hash( "x", -400, "delay", delay, "time", 0.5f, "islocal", true ) );
			foreach( GameObject item in buttons ) {
				item.SetActiveRecursively(!showStart);
				// MoveFrom animates from the offset back to the current position, so each button
				// ends where it is placed in the scene.
				iTween.MoveFrom(item, iTween.Hash("x", 700, "delay", delay, "time", 0.6f, "islocal", true));
			}
			
			GameObject.Find("Torrazo").transform.localPosition = initPos;
			iTween.MoveBy( GameObject.Find("Torrazo"), iTween.Hash( "x", -280, "delay", delay, "time", 0.4f, "islocal", true ) );
		}
		
	}
	
	void RemoveButtons() {
		foreach( GameObject item in buttons ) {
			item.SetActiveRecursively(false);
		}
	}
	
	void LoadAudio() {
		if( !AudioController.IsPlaying( "Music_MainMenu" ) ) {
			AudioController.PlayMusic( "Music_MainMenu" );
		}
	}
	
	void OnCloseNotif() {
		notif.SetActiveRecursively(false);
	}
	
	void Update() {
		
		if(SingletonMonoBehaviour<GameController>.Instance.isSoundOn){
			btnSound.spriteId = btnSound.Collection.GetSpriteIdByName("sound_on");
		}
		else {
			btnSound.spriteId = btnSound.Collection.GetSpriteIdByName("sound_off");
		}
		
		if( Input.GetKeyUp(KeyCode.Escape) ) {
			OnQuitPressed();
		}
	}
}
