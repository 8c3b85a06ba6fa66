/*
 * Holds the player's saved state: currency, owned and equipped items, stars, high scores, story
 * flags, reward flags, unlocked chapters and the sound option. It reads and writes them with ES2
 * in response to EventManager events. Saving progress first copies the story flags and unlock
 * count from the GameController singleton, then writes every key. Loading does the reverse,
 * reading each key in its own try block so one failure does not stop the others. The load step can
 * first move saves from the WebPlayer location to File storage, re-writing them there. Stars use
 * -1 for a stage without a result, and totals ignore such entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameData : MonoBehaviour {

	public int playerCurrency;
	
	// Inventory System
	public Dictionary<string,bool> itemsOwned;
	public Dictionary<string,bool> itemsEquipped;
	
	// Progress System
	public int gameProgress;
	/// <summary>
	/// One entry per flat stage index 0..29; -1 marks a stage with no result.
	/// </summary>
	public int[] gameStars;
	/// <summary>
	/// Derived from gameStars. It is recomputed before each progress save and on Awake, but
	/// overwritten from storage on load.
	/// </summary>
	public int totalStars; // Total stars, recalculate using CountTotalStar()
	public int[,] gameHighScores;
	public bool[] rewardsUsed;

	public bool introEnable;
	public bool comicItalyEnable;
	public bool comicJapanEnable;
	public bool comicStadiumEnable;
	
	// IAP
	public bool[] unlockedChapters;
	
	// Reward State
	public bool nest = false;
	public bool kite = false;
	
	// Game Option for a Player
	public bool soundIsOn;
	
	// In-Game Debugging
	public bool overrideSave = false;
	public bool isAllLevelUnlocked;
	public bool resetLockAllLevelFlag;
	
	public string currentVersion = "1.0.18";

	/// <summary>
	/// Guards OnChangeCurrency against re-raising its own event without end.
	/// </summary>
	private bool isRaised = false;
	
	void OnEnable() {
		EventManager.onChangeCurrencyE += OnChangeCurrency;
		EventManager.onEquipItemE += OnEquipItem;
		EventManager.onUnequipItemE += OnUnequipItem;
		EventManager.onSaveInventoryE += OnSaveInventory;
		EventManager.onSaveProgressE += OnSaveProgress;
		EventManager.onSaveOptionsE += OnSaveOptions;
		EventManager.onLoadGameE += OnLoadGame;
		EventManager.onResetProfileE += OnResetProfile;
	}
	
	void OnDisable() {
		EventManager.onChangeCurrencyE -= OnChangeCurrency;
		EventManager.onEquipItemE -= OnEquipItem;
		EventManager.onUnequipItemE -= OnUnequipItem;
		EventManager.onSaveInventoryE -= OnSaveInventory;
		EventManager.onSaveProgressE -= OnSaveProgress;
		EventManager.onSaveOptionsE -= OnSaveOptions;
		EventManager.onLoadGameE -= OnLoadGame;
		EventManager.onResetProfileE -= OnResetProfile;
	}
	

	void Awake (){
		Debug.Log ("Awake Game Data ...");
		itemsOwned = new Dictionary<string,bool>();
		itemsEquipped = new Dictionary<string,bool>();
		
		// Starts every stage at -1 so CountTotalStar adds nothing until a result is recorded.
		gameStars = new int[30];
		for(int i = 0; i < 30; i++){
			gameStars[i] = -1;
		}
		
		playerCurrency = 0;
		introEnable = true;
		comicItalyEnable = true;
		comicJapanEnable = true;
		comicStadiumEnable = true;
		
		// High scores are indexed [level-1, stage-1], a 3 × 10 grid.
		gameHighScores = new int[GameController.MAXSTORYLEVELS,GameController.MAXSTORYSTAGES];
		unlockedChapters = new bool[3];		
		
		nest = true;
		kite = true;

		isRaised = false;
		
		CountTotalStar();
	}
	
	private void OnChangeCurrency(int change){
		// The first call adds the change, sets the flag and raises the event again with 0. If that
		// reaches this handler, the nested call adds nothing and clears the flag, so the chain
		// stops after one extra round.
		playerCurrency += change;

		if(!isRaised){
			isRaised = true;
			EventManager.OnChangeCurrency(0);
		} else {
			isRaised = false;
		}


	}
	
	private void OnEquipItem(string key){
		// The indexer adds a missing key or overwrites it, so equipping an unknown item creates
		// its entry.
		itemsEquipped[key] = true;
	}
	
	private void OnUnequipItem(string key){
		itemsEquipped[key] = false;
	}

	/** Void Events**/
	
	// Invoked for saving inventory
	private void OnSaveInventory(){
		try{
			Debug.LogWarning ("Saving Inventory");
			ES2.Save(playerCurrency, "playerCurrency");
			ES2.Save(itemsOwned, "itemsOwned");
			ES2.Save(itemsEquipped, "itemsEquipped");
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
	}
	
	// Invoked for saving progress
	private void OnSaveProgress(){
		// Copies the current state out of the GameController singleton first, so the saved values
		// match the live controller and not stale copies here.
		gameProgress = GameController.Instance.unlockedLevelCount;
		introEnable = GameController.Instance.introEnable;
		comicItalyEnable = GameController.Instance.comicItalyEnable;
		comicJapanEnable = GameController.Instance.comicJapanEnable;
		comicStadiumEnable = GameController.Instance.comicStadiumEnable;
		nest = GameController.Instance.nest;
		kite = GameController.Instance.kite;

		CountTotalStar();
		
		try{
			Debug.LogWarning ("Saving Progress");
			ES2.Save(gameProgress, "gameProgress");
			ES2.Save(gameStars, "gameStars");
			ES2.Save(gameHighScores,"gameHighScores");
			ES2.Save(rewardsUsed, "rewardsUsed");
			ES2.Save(introEnable, "introEnable");
			ES2.Save(comicItalyEnable, "comicItalyEnable");
			ES2.Save(comicJapanEnable, "comicJapanEnable");
			ES2.Save(comicStadiumEnable, "comicStadiumEnable");
			ES2.Save(nest, "nest");
			ES2.Save(kite, "kite");
			ES2.Save(totalStars,"totalStars");
			// The running version is stored as lastVersion; OnLoadGame compares it on the next
			// start.
			ES2.Save(currentVersion,"lastVersion");
			ES2.Save(unlockedChapters,"unlockedChapters");
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
	}

	
	// Invoked for saving all options settings
	private void OnSaveOptions(){
		soundIsOn = GameController.Instance.isSoundOn;
		try{
			Debug.LogWarning ("Saving Options");
			ES2.Save(soundIsOn, "soundIsOn");

		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
	}
	
	// Invoked when the player re-start or reopens the game
	private void OnLoadGame(){
		Debug.LogWarning ("Load Item");

		bool isPayingUser = false;
		// Checking for migration also changes the default save location, so the location is set
		// explicitly right after.
		bool shouldMigrate = ShouldMigrateToFile();

		if(shouldMigrate) {
			//LOAD data from WebPlayer Storage
			ES2GlobalSettings.defaultSaveLocation = ES2.SaveLocation.WebPlayer;
		} else {
			ES2GlobalSettings.defaultSaveLocation = ES2.SaveLocation.File;
		}

		Debug.Log("Migration status: "+shouldMigrate);

		try{
			if(ES2.Exists("playerCurrency")){
				Debug.Log ("Loading Currency..");
				playerCurrency = ES2.Load<int>("playerCurrency");
				// A saved currency key is taken as proof of an earlier paying player; the
				// unlockedChapters step below uses it.
				isPayingUser = true;
			}			
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		try{
			if(ES2.Exists("itemsOwned")){
				Debug.Log ("Loading Items Owned..");
				itemsOwned = ES2.LoadDictionary<string, bool>("itemsOwned");
			}
			
			if(ES2.Exists("itemsEquipped")){
				Debug.Log ("Loading Items Equipped..");
				itemsEquipped = ES2.LoadDictionary<string, bool>("itemsEquipped");
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		try{
			if(ES2.Exists("gameProgress")){
				Debug.Log ("Loading Game Progress..");
				gameProgress = ES2.Load<int>("gameProgress");
				// Sets only the count on the controller. Its unlockedLevels flags are not rebuilt
				// here.
				GameController.Instance.unlockedLevelCount = gameProgress;
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		try{
			if(ES2.Exists("introEnable")){
				Debug.Log ("Loading Intro Enable..");
				introEnable = ES2.Load<bool>("introEnable");
				GameController.Instance.introEnable = introEnable;
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		try{
			if(ES2.Exists("comicItalyEnable")){
				Debug.Log ("Loading Comic Italy..");
				comicItalyEnable = ES2.Load<bool>("comicItalyEnable");
				GameController.Instance.comicItalyEnable = comicItalyEnable;
			}
			
			if(ES2.Exists("comicJapanEnable")){
				Debug.Log ("Loading Comic Japan..");
				comicJapanEnable = ES2.Load<bool>("comicJapanEnable");
				GameController.Instance.comicJapanEnable = comicJapanEnable;
			}
			
			if(ES2.Exists("comicStadiumEnable")){
				Debug.Log ("Loading Comic Stadium..");
				comicStadiumEnable = ES2.Load<bool>("comicStadiumEnable");
				GameController.Instance.comicStadiumEnable = comicStadiumEnable;
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		try{
			if(ES2.Exists("nest")){
				Debug.Log ("Loading Nest..");
				nest = ES2.Load<bool>("nest");
				GameController.Instance.nest = nest;
			}
			
			if(ES2.Exists("kite")){
				Debug.Log ("Loading Kite..");
				kite = ES2.Load<bool>("kite");
				GameController.Instance.kite = kite;
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		try{
			if(ES2.Exists("gameStars")){
				Debug.Log ("Loading Game Stars..");
				gameStars = ES2.LoadArray<int>("gameStars");			
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		// The debug flags are applied after the stars load, so they replace the stored stars but
		// not the saved high scores or chapters.
		if(isAllLevelUnlocked){
			Debug.Log ("Unlock All Levels ...");
			DebugUnlockAllLevels();
		}
		
		if(resetLockAllLevelFlag){
			Debug.Log ("Reset All Levels ...");
			ResetAllLevels();
		}
		
		try{
			if(ES2.Exists("gameHighScores")){
				Debug.Log ("Loading High Scores..");
				gameHighScores = ES2.Load2DArray<int>("gameHighScores");
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		try{
			if(ES2.Exists("rewardsUsed")){
				Debug.Log ("Loading Rewards Used..");
				rewardsUsed = ES2.LoadArray<bool>("rewardsUsed");
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		try{
			if(ES2.Exists("soundIsOn")){
				Debug.Log ("Loading Sound..");
				soundIsOn = ES2.Load<bool>("soundIsOn");
				if(soundIsOn){
					GameController.Instance.isSoundOn = true;
				}else{
					GameController.Instance.isSoundOn = false;
				}
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}

		try{
			if(ES2.Exists("totalStars")){
				Debug.Log ("Loading Total Stars..");
				totalStars = ES2.Load<int>("totalStars");
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}
		
		try{
			if(ES2.Exists("unlockedChapters")){
				Debug.Log ("Loading Unlocked Chapters..");
				unlockedChapters = ES2.LoadArray<bool>("unlockedChapters");
			} else if (isPayingUser){
				Debug.Log ("Premium player detected!");
				
				unlockedChapters[0] = true;
				
				OnSaveProgress();
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}

		try{
			if(ES2.Exists("lastVersion")){
				Debug.Log ("Loading Last Version..");
				// Uses System.Version ordering. For example, a stored "1.0.17" is less than
				// "1.0.18", which triggers a progress save that also rewrites lastVersion.
				Version lastVersion = new Version(ES2.Load<string>("lastVersion"));
				Version currentVersion = new Version(this.currentVersion);
				if(lastVersion.CompareTo(currentVersion) < 0){
					OnSaveProgress();
				}
			}
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
		}

		// After loading from WebPlayer storage, the old keys are deleted there while that location
		// is still the default. Then everything in memory is written to File storage.
		if(shouldMigrate) {
			DeleteSaves();
			ES2GlobalSettings.defaultSaveLocation = ES2.SaveLocation.File;
			OnSaveOptions();
			OnSaveProgress();
			OnSaveInventory();
		}
	}

	// Erases all save data and resets the scene
	private void OnResetProfile(){

		// Resetting all variables ...
		itemsOwned = new Dictionary<string,bool>();
		itemsEquipped = new Dictionary<string,bool>();
		
		playerCurrency = 0;
		OnSaveInventory();

		gameStars = new int[30];
		for(int i = 0; i < 30; i++){
			gameStars[i] = -1;
		}
		// ResetLevel also clears stars, saves progress and requests a reload of the current scene;
		// the assignments below still run in this call.
		GameController.Instance.ResetLevel();

		GameController.Instance.introEnable = true;
		GameController.Instance.comicItalyEnable = true;
		GameController.Instance.comicJapanEnable = true;
		GameController.Instance.comicStadiumEnable = true;
		
		GameController.Instance.nest = true;
		GameController.Instance.kite = true;

		// Saves the restored story and reward flags, because the save inside ResetLevel ran before
		// they were set.
		OnSaveProgress();
	}

	private void CountTotalStar(){
		totalStars = 0;
		foreach(int countStar in gameStars){
			// Negative entries are skipped. For example, stars [3, 5, -1, …] give a total of 8.
			if(countStar >= 0){
				totalStars+=countStar;
			}
		}
	}

	/* Migration to Player Storage */

	private bool ShouldMigrateToFile() {
		// Leaves the default location changed as a side effect: WebPlayer when that store has no
		// progress, otherwise File.
		ES2GlobalSettings.defaultSaveLocation = ES2.SaveLocation.WebPlayer;

		try{
			if(ES2.Exists("gameProgress")){
				int stage = ES2.Load<int>("gameProgress");
				ES2GlobalSettings.defaultSaveLocation = ES2.SaveLocation.File;

				if(ES2.Exists("gameProgress")) {
					int fileStage = ES2.Load<int>("gameProgress");
					// Migrates only when the WebPlayer progress is ahead. For example, 12 there
					// and 5 in the file returns true; equal values return false.
					if(stage > fileStage) return true;
					return false;
				}
				// If there is no File, then there should be a webplayer data... migrate
				return true;
			}
			return false;
		}catch (ES2Exception e){
			Debug.LogError (e.Message);
			return false;
		}		
	}

	private void DeleteSaves(){
		// Deletes from whatever location is the current default; each key is removed only if it
		// exists.
		Debug.Log("Deleting all savegames..");

		if(ES2.Exists("playerCurrency")){
			ES2.Delete("playerCurrency");
		}

		if(ES2.Exists("itemsOwned")){
			ES2.Delete("itemsOwned");
		}

		if(ES2.Exists("itemsEquipped")){
			ES2.Delete("itemsEquipped");
		}

		if(ES2.Exists("gameProgress")){
			ES2.Delete("gameProgress");
		}

		if(ES2.Exists("introEnable")){
			ES2.Delete("introEnable");
		}
		
		if(ES2.Exists("comicItalyEnable")){
			ES2.Delete("comicItalyEnable");
		}
		
		if(ES2.Exists("comicJapanEnable")){
			ES2.Delete("comicJapanEnable");
		}
		
		if(ES2.Exists("comicStadiumEnable")){
			ES2.Delete("comicStadiumEnable");
		}
		
		if(ES2.Exists("nest")){
			ES2.Delete("nest");
		}
		
		if(ES2.Exists("kite")){
			ES2.Delete("kite");
		}
		
		if(ES2.Exists("gameStars")){
			ES2.Delete("gameStars");		
		}
		
		if(ES2.Exists("gameHighScores")){
			ES2.Delete("gameHighScores");
		}
		
		if(ES2.Exists("rewardsUsed")){
			ES2.Delete("rewardsUsed");
		}
		
		if(ES2.Exists("soundIsOn")){
			ES2.Delete("soundIsOn");	
		}

		if(ES2.Exists("totalStars")){
			ES2.Delete("totalStars");	
		}

		if(ES2.Exists("unlockedChapters")){
			ES2.Delete("unlockedChapters");	
		}

		if(ES2.Exists("lastVersion")){
			ES2.Delete("lastVersion");	
		}
	}

	private void DebugUnlockAllLevels(){
		for(int i = 0; i < 30; i++){
			// Touches only the stars; the controller's unlock count and flags stay as they are.
			gameStars[i] = 5;
		}
	}
	
	private void ResetAllLevels(){
		for(int i = 0; i < 30; i++){
			gameStars[i] = -1;
		}
	}
}
