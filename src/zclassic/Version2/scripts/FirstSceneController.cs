/*
 * Language selection screen: each language handler plays the button sound, sets
 * Localization.instance.currentLanguage to its key and loads testMain. isPaused blocks these
 * handlers while a parameter page or the quit prompt is open; EventManager's page open and close
 * events set and clear it, and both the exit button and Escape open the quit prompt.
 */
using UnityEngine;
using MadLevelManager;

public class FirstSceneController : MonoBehaviour {
	/// <summary>
	/// Stays true after a quit prompt opens until onParamPageCloseE calls OnUnpause.
	/// </summary>
	private bool isPaused;
	
	void OnEnable() {
		EventManager.onParamPageCloseE += OnUnpause;
		EventManager.onParamPageOpenE += OnPause;
	}
	
	void OnDisable() {
		EventManager.onParamPageCloseE -= OnUnpause;
		EventManager.onParamPageOpenE -= OnPause;
	}
	
	/// <summary>
	/// All thirteen language handlers follow this pattern and differ only in the key; the language
	/// is set before LoadLevel so testMain starts with it.
	/// </summary>
	private void OnEnglish() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_ENG";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnJapanese() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_JPN";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnPortuguese() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_POR";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnFrench() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_FRE";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnGerman() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_GER";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnItalian() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_ITA";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnSpanish() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_SPA";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnVietnamese() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_VIET";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnChinese() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_CHI";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnKorean() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_KOR";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnThailanese() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_THA";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnRussian() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_RUS";
			Application.LoadLevel("testMain");
		}
	}
	
	private void OnTurkish() {
		if(!isPaused) {
			AudioController.Play("Sound_Button");
			
			Localization.instance.currentLanguage = "Torrazo_Edited_TUR";
			Application.LoadLevel("testMain");
		}
	}
	
	/// <summary>
	/// Sets isPaused even when a prompt is already open, unlike Escape in Update, which checks
	/// first.
	/// </summary>
	private void OnExitButtonPressed() {
		isPaused = true;
		EventManager.OpenNotification("quit", "Quit game?", true, true, string.Empty);
	}
	
	
	
	private void OnPause() {
		isPaused = true;
	}
	
	private void OnUnpause() {
		isPaused = false;
	}
	
	private void Update() {
		if(Input.GetKeyUp(KeyCode.Escape)) {
            // The check keeps repeated Escape presses from opening more prompts.
            if(!isPaused) {
			 	isPaused = true;
				EventManager.OpenNotification("quit", "Quit game?", true, true, string.Empty);
			}
        }
	}
}
