/*
 * Lets the player pick a UI language from a flag screen and then leaves for the previous scene.
 * Start collects the flag sprites by scene object name and dims the one that matches
 * Localization's current language. Each language handler writes its string to Localization, plays
 * the button sound and calls BackToLastScene. That method reads the last scene, level, stage and
 * challenge from GameController and hands them to EventManager.ChangeLevel. Two flags gate input:
 * isPaused follows the parameter page open and close events, and isPressed lets only the first
 * accepted press through.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageSelector : MonoBehaviour {

	/// <summary>
	/// Each constant is the exact value stored in Localization.currentLanguage.
	/// ChangeFlagTransparencyBasedOnActiveLanguage matches on the same strings, so changing one
	/// breaks the flag highlight.
	/// </summary>
	public const string ENG_text = 	  "Torrazo_Edited_ENG";
	public const string POR_text = 	  "Torrazo_Edited_POR";
	public const string JPN_text = 	  "Torrazo_Edited_JPN";
	public const string FRE_text = 	  "Torrazo_Edited_FRE";
	public const string GER_text = 	  "Torrazo_Edited_GER";
	public const string ITA_text = 	  "Torrazo_Edited_ITA";
	public const string SPA_text = 	  "Torrazo_Edited_SPA";
	public const string VIE_text = 	  "Torrazo_Edited_VIET";
	public const string CHI_text = 	  "Torrazo_Edited_CHI";
	public const string KOR_text = 	  "Torrazo_Edited_KOR";
	public const string THA_text = 	  "Torrazo_Edited_THA";
	public const string RUS_text = 	  "Torrazo_Edited_RUS";
	public const string TUR_text = 	  "Torrazo_Edited_TUR";
	
	/// <summary>
	/// Used both for the RGB channels and for full alpha, so flags are tinted plain white.
	/// </summary>
	private const float defaultSpriteColor = 1f;
	
	// PRIVATE
	private bool isPaused = false;
	/// <summary>
	/// Set by the first accepted press and never cleared in this class, so only one language or
	/// back press ever reaches BackToLastScene.
	/// </summary>
	private bool isPressed = false;
	/// <summary>
	/// The index order is fixed by InitLanguageFlag and must match the indices used in
	/// ChangeFlagTransparencyBasedOnActiveLanguage.
	/// </summary>
	private List<tk2dSprite> languageFlags;
	// PRIVATE
	
	void Start(){
		InitLanguageFlag();
		ChangeFlagTransparencyBasedOnActiveLanguage();
	}
	void OnEnable(){
		// Removing a fresh delegate in OnDisable works because delegates compare equal by target
		// and method, so these pairs stay balanced.
		EventManager.onParamPageCloseE += new EventManager.ParamPageCloseHandler(OnUnpause);
    	EventManager.onParamPageOpenE += new EventManager.ParamPageOpenHandler(OnPause);
	}
	void OnDisable(){
		EventManager.onParamPageCloseE -= new EventManager.ParamPageCloseHandler(OnUnpause);
    	EventManager.onParamPageOpenE -= new EventManager.ParamPageOpenHandler(OnPause);
	}
	
	/// <summary>
	/// Every language handler has this shape. The language must be written before BackToLastScene
	/// so that it is in place when the level change is requested.
	/// </summary>
	void OnEnglish(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = ENG_text;
			BackToLastScene();
		}
	}
	
	void OnJapanese(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = JPN_text;
			BackToLastScene();
		}
	}
	
	void OnPortuguese(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = POR_text;
			BackToLastScene();
		}
	}
	
	void OnFrench(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = FRE_text;
			BackToLastScene();
		}
	}
	
	void OnGerman(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = GER_text;
			BackToLastScene();
		}
	}
	
	void OnItalian(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = ITA_text;
			BackToLastScene();
		}
	}
	
	void OnSpanish(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = SPA_text;
			BackToLastScene();
		}
	}
	
	void OnVietnamese(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = VIE_text;
			BackToLastScene();
		}
	}
	
	void OnChinese(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = CHI_text;
			BackToLastScene();
		}
	}
	
	void OnKorean(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = KOR_text;
			BackToLastScene();
		}
	}
	
	void OnThailanese(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = THA_text;
			BackToLastScene();
		}
	}
	
	void OnRussian(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = RUS_text;
			BackToLastScene();
		}
	}
	
	void OnTurkish(){
		if( !isPaused && !isPressed ){
			isPressed = true;
			AudioController.Play("Sound_Button");
			Localization.instance.currentLanguage = TUR_text;
			BackToLastScene();
		}
	}
	
	/// <summary>
	/// Same guard as the language handlers, but the current language is left unchanged.
	/// </summary>
	void OnBackButtonPressed(){
		if( !isPaused && !isPressed ) {
			isPressed = true;
			AudioController.Play("Sound_Button");
			BackToLastScene();
		}
	}
	
	void OnPause(){
		isPaused = true;
	}
	void OnUnpause(){
		isPaused = false;
	}
	
	//-----------------//
	// CUSTOM METHODS //
	//----------------//
	
	void BackToLastScene(){
		// Example: lastScene "testMap" with level 1 and stage 4 leads to ChangeLevel("main", 1, 4,
		// challenge). Any name not listed in the switch is passed through unchanged.
		string strLastScene = SingletonMonoBehaviour<GameController>.Instance.lastScene;
		int iLevel 			= SingletonMonoBehaviour<GameController>.Instance.level;
		int iStage 			= SingletonMonoBehaviour<GameController>.Instance.stage;
		int iChallenge 		= SingletonMonoBehaviour<GameController>.Instance.challenge;
		switch(strLastScene) {
			case "testMain":
				strLastScene = "splash";
			break;
			case "testMap":
				strLastScene = "main";
			break;
		}
		
		EventManager.ChangeLevel(strLastScene, iLevel, iStage, iChallenge);
	}
	
	/// <summary>
	/// Each lookup needs an active object with that exact name and a tk2dSprite. If Find returns
	/// null, the GetComponent call throws.
	/// </summary>
	void InitLanguageFlag(){
		languageFlags = new List<tk2dSprite>();
		languageFlags.Add(GameObject.Find("English").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("Portuguese").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("Japanese").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("French").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("German").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("Italian").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("Spanish").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("Vietnamese").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("Chinese").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("Korean").GetComponent<tk2dSprite>());
		languageFlags.Add(GameObject.Find("Thailand").GetComponent<tk2dSprite>());
	}
	
	/// <summary>
	/// Resets every flag to opaque, then sets only the active language's flag to alpha 0.5. Russian
	/// and Turkish have no case and no flag entry, so with either one active all flags stay opaque.
	/// </summary>
	void ChangeFlagTransparencyBasedOnActiveLanguage(){
		ResetAllFlagsTransparency();
		switch(Localization.instance.currentLanguage){
			case ENG_text: 
				SetSpriteTransparency(languageFlags[0],0.5f);
			break;
			case POR_text:
				SetSpriteTransparency(languageFlags[1],0.5f);
			break;
			case JPN_text: 
				SetSpriteTransparency(languageFlags[2],0.5f);
			break;
			case FRE_text: 
				SetSpriteTransparency(languageFlags[3],0.5f);
			break;
			case GER_text: 
				SetSpriteTransparency(languageFlags[4],0.5f);
			break;
			case ITA_text: 
				SetSpriteTransparency(languageFlags[5],0.5f);
			break;
			case SPA_text: 
				SetSpriteTransparency(languageFlags[6],0.5f);
			break;
			case VIE_text:
				SetSpriteTransparency(languageFlags[7],0.5f);
			break;
			case CHI_text: 
				SetSpriteTransparency(languageFlags[8],0.5f);
			break;
			case KOR_text: 
				SetSpriteTransparency(languageFlags[9],0.5f);
			break;
			case THA_text: 
				SetSpriteTransparency(languageFlags[10],0.5f);
			break;
		}
	}
	
	void ResetAllFlagsTransparency(){
		foreach(tk2dSprite sprite in languageFlags){
			SetSpriteTransparency(sprite, defaultSpriteColor);
		}
	}
	
	void SetSpriteTransparency(tk2dSprite sprite, float transparencyValue){
		Color spriteColor = new Color(defaultSpriteColor,defaultSpriteColor,defaultSpriteColor,transparencyValue);
		sprite.color = spriteColor;
	}
	
	// Update is called once per frame
	void Update () {
		// Escape goes back without the isPressed check. Setting isPaused makes it a one-shot,
		// because both Update and every handler then ignore further input.
		if( Input.GetKeyUp(KeyCode.Escape) && !isPaused ) {
			isPaused = true;
			BackToLastScene();
		}
	}
	
}
