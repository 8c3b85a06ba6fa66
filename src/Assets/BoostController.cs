/*
 * Lets the player toggle two pre-kick boosts, a tap boost at index 0 and a multi-coin boost at
 * index 1. Switching one on charges its price from the player's currency and switching it off
 * refunds it. Each accepted press flips its flag, lights or greys the matching sprites, shows the
 * running price and saves the inventory. Kick-off then fires one event per selected boost, and a
 * 0.2 second lock ignores presses in between.
 */
using UnityEngine;
using System.Collections;

public class BoostController : MonoBehaviour {

	private GameData gameData;
	
	public tk2dTextMesh tmBoostInfo;
	public tk2dTextMesh tmKickOff;
	
	public GameObject[] boosts;
	
	private bool isTap = false;
	private bool isCoin = false;
	/// <summary>
	/// Index 0 is the tap boost and index 1 the coin boost everywhere; ChangeButtonColor reads
	/// boosts by the same indices, so the boosts array needs at least BOOST_COUNT entries.
	/// </summary>
	private bool[] boostsState;
	
	private const int TAP_PRICE = 2500;
	private const int COIN_PRICE = 350;
	private const int BOOST_COUNT = 2;
	
	private bool isButtonPressed = false;
	
	public tk2dTextMesh tmCoin;
	
	//event
	void OnEnable() {
	}
	
	void OnDisable() {
	}
	
	void OnKickOff() {
		if (boostsState[0] == true) {
			EventManager.BoostTap();
		}
		if (boostsState[1] == true) {
			EventManager.BoostMultiCoin();
		}
	}
	
	// Use this for initialization
	void Start () {
		
		boostsState = new bool[BOOST_COUNT];
		
		for(int i=0; i<BOOST_COUNT; i+=1) {
			boostsState[i] = false;
		}
		
		GameObject myGameData = GameObject.FindGameObjectWithTag("Game Data");
		// Every price check and the coin label read the currency from this GameData component.
		gameData = myGameData.GetComponent<GameData>();
		
		ChangeButtonText(false);
		ChangeButtonColor();
		ChangeBoostText(string.Empty, false);
		
		UpdateCoin();
	}
	
	void OnTapPressed() {
		if (!isButtonPressed) {
			isButtonPressed = true;
			
			boostsState[0] = !boostsState[0];
			
			ChangeButtonColor();
			
			// Price shown after the toggle: tap just turned off while coin is on shows 350, both
			// on shows 2850, and tap on alone shows 2500; with both off the false state argument
			// hides the text.
			if (!boostsState[0] && boostsState[1]) {
				ChangeBoostText(COIN_PRICE.ToString(), true);
			}
			else if (boostsState[1] && boostsState[0]) {
				ChangeBoostText((TAP_PRICE + COIN_PRICE).ToString(), boostsState[0]);
			}
			else {
				ChangeBoostText(TAP_PRICE.ToString(), boostsState[0]);
			}
			
			if (boostsState[0]) {
				if (CheckMoney(-TAP_PRICE)) {
					EventManager.OnChangeCurrency(-TAP_PRICE);
					UpdateCoin();
				}
				else {
					// Purchase refused: the flag is flipped back so nothing was charged, and the
					// price is shown with the localized no-coins message, its literal \n sequences
					// turned into real line breaks.
					boostsState[0] = !boostsState[0];
					ChangeBoostText( TAP_PRICE.ToString() + "\n" + Localization.instance.Get("noCoins").Replace("\\n","\n"), true);
					ChangeButtonColor();
				}
			}
			else {
				// Switching off returns the full price that was charged when the boost was
				// switched on.
				EventManager.OnChangeCurrency(TAP_PRICE);
				UpdateCoin();
			}
			
			EventManager.OnSaveInventory();
			
			// The kick-off label reads buy while any boost is selected, otherwise the go label.
			ChangeButtonText(boostsState[0] || boostsState[1]);
			
			StartCoroutine(ButtonTimeout());
		}
	}
	
	void OnCoinPressed() {
		if (!isButtonPressed) {
			isButtonPressed = true;
			
			boostsState[1] = !boostsState[1];
			
			ChangeButtonColor();
			
			if (!boostsState[1] && boostsState[0]) {
				ChangeBoostText(TAP_PRICE.ToString(), true);
			}
			else if (boostsState[0] && boostsState[1]) {
				ChangeBoostText((TAP_PRICE + COIN_PRICE).ToString(), boostsState[1]);
			}
			else {
				ChangeBoostText(COIN_PRICE.ToString(), boostsState[1]);
			}
			
			if (boostsState[1]) {
				if (CheckMoney(-COIN_PRICE)) {
					EventManager.OnChangeCurrency(-COIN_PRICE);
					UpdateCoin();
				}
				else {
					boostsState[1] = !boostsState[1];
					ChangeBoostText(COIN_PRICE.ToString() + "\n" + Localization.instance.Get("noCoins").Replace("\\n","\n"), true);
					ChangeButtonColor();
				}
			}
			else {
				EventManager.OnChangeCurrency(COIN_PRICE);
				UpdateCoin();
			}
			
			EventManager.OnSaveInventory();
			
			ChangeButtonText(boostsState[0] || boostsState[1]);
			
			StartCoroutine(ButtonTimeout());
		}
	}
	
	void OnKickOffPressed() {
		AudioController.Play("Sound_Button");
		OnKickOff();
		EventManager.KickOffButton();
	}
	
	void OnClosePressed() {
		AudioController.Play("Sound_Button");
		OnKickOff();
		EventManager.KickOffButton();
	}
	
	void ChangeBoostText(string text, bool state) {
		if (state) {
			tmBoostInfo.text = text;
			tmBoostInfo.Commit();
		}
		else {
			tmBoostInfo.text = string.Empty;
			tmBoostInfo.Commit();
		}
	}
	
	void ChangeButtonText(bool state) {
		if (state) {
			tmKickOff.text = Localization.instance.Get("buy");
		}
		else {
			tmKickOff.text = Localization.instance.Get("goButton");
		}
		tmKickOff.Commit();
	}
	
	void ChangeButtonColor() {
		for(int i=0; i < BOOST_COUNT; i+=1) {
			tk2dSprite[] components = boosts[i].GetComponentsInChildren<tk2dSprite>();
			
			foreach(tk2dSprite component in components) {
				if (boostsState[i]) {
					component.color = new Color(1,1,1);
				}
				else {
					component.color = new Color(0.5f,0.5f,0.5f);
				}
			}
		}
	}
	
	/// <summary>
	/// Callers pass a negative price; for example, currency 2000 with price -2500 gives -500 and
	/// fails, while currency exactly 2500 gives 0 and passes.
	/// </summary>
	bool CheckMoney(int price) {
		if (gameData.playerCurrency + price < 0) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Clears the press lock after 0.2 seconds so a quick double tap cannot toggle a boost twice.
	/// </summary>
	IEnumerator ButtonTimeout() {
		yield return new WaitForSeconds(0.2f);
		isButtonPressed = false;
	}

	void UpdateCoin() {
		tmCoin.text = gameData.playerCurrency.ToString();
		tmCoin.Commit();
	}
}
