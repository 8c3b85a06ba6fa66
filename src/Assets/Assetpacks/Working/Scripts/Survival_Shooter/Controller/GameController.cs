/*
 * Runs story progression and scene changes as a persistent singleton. Level, stage and challenge
 * select a story stage; unlockedLevelCount counts the unlocked stages out of MAXSTORYLEVELS ×
 * MAXSTORYSTAGES = 30, and unlockedLevels mirrors that count as flags. EventManager drives it. A
 * change-level event fades the camera with iTween. When the fade completes, OnChangeLevel stores
 * the new position, raises all save events, maps the requested name to a real scene and loads it,
 * mostly through the loading scene. A game-over event advances the unlock count. GameData is found
 * by tag in Start, and its load handler writes saved values back into this object's public fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : SingletonMonoBehaviour<GameController> {
	
	// Useful Constants
	public const int MAXSTORYLEVELS = 3;
	/// <summary>
	/// Each story level has 10 stages, so flat stage indexes run 0..29 across the 30-slot arrays
	/// here and in GameData.
	/// </summary>
	public const int MAXSTORYSTAGES = 10;
	public const int MAXSTORYCHALLENGES = 3;
	
	// Game Mode
	public enum GameMode {STORY, FREE};
	
	// Current Game Status
	public int level = 1;
	public int stage = 1;
	public int challenge = 0;
	
	// Quest States
	public bool[] unlockedLevels;
	
	// Cheats
	public List<bool> playedStoryStages;
	public int unlockedLevelCount = 1;
	
	// Global Vars
	public bool splashClosed = false;
	public GameMode gameMode = GameMode.STORY;
	public Texture2D cameraTexture = null;
	public string nextScene;
	public string lastScene;

	// Game Option for a Player
	private bool m_isSoundOn = true; 
	// Music Setting
	[HideInInspector]
	public string[] musicNames = { 
		"Brazil",
		"Italy",
		"Japan"
	};
	
	// Single and Multiplayer
	// Entah kenapa dibuat public?
	// Sekarang script penyimpan nya terpisah
	public int selectedCountry = 0;
	public Vector3 mapCamPos = new Vector3(0,0,0);
	
	// Intro & Comic State
	public bool introEnable	 	 	= true;
	public bool comicItalyEnable 	= true;
	public bool comicJapanEnable	= true;
	public bool comicStadiumEnable	= true;
	public bool factsEnable			= true;
	
	// Reward State
	public bool kite = true;
	public bool nest = true;

	public bool isCheatOn = false;

	public bool isMultiplayerGame = false;

	private GameData gameData;

	/// <summary>
	/// The setter also applies the change to the audio output, setting global volume to 100 when on
	/// and 0 when off.
	/// </summary>
	public bool isSoundOn{
		get{ return m_isSoundOn; }
		set{ m_isSoundOn = value;
			if(value){
				AudioController.SetGlobalVolume(100f);
			}else{
				AudioController.SetGlobalVolume(0f);
			}
		}
	}
	
	/// <summary>
	/// Handlers are attached while enabled and detached in OnDisable, so a disabled or destroyed
	/// instance stops receiving EventManager calls.
	/// </summary>
	void OnEnable() {
		EventManager.onChangeLevelE += LevelFader;
		EventManager.onGameOverE += OnGameOver;
		EventManager.onResetLevelE += OnResetLevel;
	}
	
	void OnDisable() {
		EventManager.onChangeLevelE -= LevelFader;
		EventManager.onGameOverE -= OnGameOver;
		EventManager.onResetLevelE -= OnResetLevel;
	}

	protected override void Awake ()
	{
		// The base Awake runs the singleton setup before anything else here.
		base.Awake ();
		Application.targetFrameRate = 60;
	}
	
	// Use this for initialization
	void Start () {
		// Both arrays must exist before ChangeLevelStatus, which writes unlockedLevels.
		playedStoryStages = new List<bool>(new bool[30]);

		unlockedLevels = new bool[30];
		gameMode = GameMode.STORY;
		// With a count of 1 this unlocks only index 0. The saved count that OnLoadGame writes
		// later replaces unlockedLevelCount but does not refill unlockedLevels.
		ChangeLevelStatus(1, 1);
		
		// LoadGameData has to run before OnLoadGame is raised, because OnChangeLevel later reads
		// gameData.unlockedChapters.
		LoadGameData();

		EventManager.OnLoadGame();
	}

	private void LoadGameData(){
			// Needs an object tagged "Game Data" that carries a GameData component in the scene.
			GameObject gameData =  GameObject.FindGameObjectWithTag("Game Data");

		this.gameData = gameData.GetComponent<GameData>();
	}

	public void UnlockAllLevel(){
		// Sets the count to 30, so prog is 29 and every index passes i <= prog.
		unlockedLevelCount = MAXSTORYLEVELS * MAXSTORYSTAGES;
		GameObject gameData =  GameObject.FindGameObjectWithTag("Game Data");
		GameData gamedata = gameData.GetComponent<GameData>();

		for(int i = 0; i < (MAXSTORYLEVELS * MAXSTORYSTAGES); i++){
			int prog = unlockedLevelCount - 1;
			if(i <= prog){
				unlockedLevels[i] = true;
			}else {
				unlockedLevels[i] = false;
			}
			gamedata.gameStars[i] = 5;

			// The progress save is raised once per loop pass, 30 times in total, and each pass
			// rewrites the saved stars and count.
			EventManager.OnSaveProgress();
		}
		// Reloads the current scene so the new unlock state shows.
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void ResetLevel(){
		// Sets the count to 1, so only index 0 stays unlocked and each star slot goes back to -1,
		// the value the star total skips.
		unlockedLevelCount = 1;
		GameObject gameData =  GameObject.FindGameObjectWithTag("Game Data");
		GameData gamedata = gameData.GetComponent<GameData>();
		for(int i = 0; i < (MAXSTORYLEVELS * MAXSTORYSTAGES); i++){
			int prog = unlockedLevelCount - 1;
			if(i <= prog){
				unlockedLevels[i] = true;
			}else {
				unlockedLevels[i] = false;
			}
			gamedata.gameStars[i] = -1;
			EventManager.OnSaveProgress();
		}
		Application.LoadLevel(Application.loadedLevel);
	}

	public Vector3 MapCamPos{
		get{return mapCamPos;}
		set{mapCamPos=value;}
	}
	
	private void ChangeLevelStatus(int levelID, int stageID) {		
		// Flattens level and stage into a 1-based count. For example, level 2 stage 3 gives
		// (2-1)*10+3 = 13, which unlocks indexes 0..12.
		int progress = (levelID - 1) * MAXSTORYSTAGES + stageID;
		// The count only ever grows here; a lower progress leaves it unchanged.
		if (progress > unlockedLevelCount) {
			unlockedLevelCount = progress;
		}
		
		for(int i = 0; i < (MAXSTORYLEVELS * MAXSTORYSTAGES); i++){
			int prog = unlockedLevelCount - 1;
			if(i <= prog){
				unlockedLevels[i] = true;
			} else {
				unlockedLevels[i] = false;
			}
		}
	}
	
	public void OnBackButton(){
		Application.LoadLevel(lastScene);
	}
	
	// Reset level
	private void OnResetLevel(){
		Application.LoadLevel(Application.loadedLevelName);
	}

private void OnGameOver(bool isPass){

	// Defaulting
	int levelID = 1;
	int stageID = 1;

	if(isPass){
		stageID = stage + 1;
		levelID = level;
		// Passing stage 10 rolls over to stage 1 of the next level. For example, level 1 stage 10
		// becomes (2,1), progress 11.
		if(stageID > MAXSTORYSTAGES){
			levelID = level + 1;
			stageID = 1;
			// After the last level the level is clamped to 3 with stage 1, progress 21. That is
			// below any count already reached there, so nothing changes.
			if(levelID > MAXSTORYLEVELS){
				levelID = MAXSTORYLEVELS;
			}
		}
	}

	ChangeLevelStatus(levelID, stageID);
}

// Invoked to change the next scene
private void LevelFader(string sceneName, int levelID, int stageID, int challengeID){
	Hashtable ht = new Hashtable();
	Hashtable vals = new Hashtable();

	vals.Add("sceneName", sceneName);
	vals.Add("levelID", levelID);
	vals.Add("stageID", stageID);
	vals.Add("challengeID", challengeID);

	// The fade runs for 0.3 s. On completion iTween calls OnChangeLevel on this gameObject and
	// passes vals as its argument.
	ht.Add("amount", 1);
	ht.Add("time", 0.3f);
	ht.Add("oncomplete", "OnChangeLevel");
	ht.Add("oncompletetarget", gameObject);
	ht.Add("oncompleteparams", vals);

	// Calls the FadeOut.
	iTween.CameraFadeAdd(cameraTexture, 200 );
	iTween.CameraFadeTo(ht);
}

private void OnChangeLevel(object vals){
	// The casts require the boxed types LevelFader stored: a string and three ints.
	Hashtable valsAttrib = (Hashtable) vals;

	string sceneName = (string) valsAttrib["sceneName"];
	int levelID = (int) valsAttrib["levelID"];
	int stageID = (int) valsAttrib["stageID"];
	int challengeID = (int) valsAttrib["challengeID"];

	level = levelID;
	stage = stageID;
	challenge = challengeID;

	// lastScene is the scene being left; OnBackButton returns to it and the "main" branch below
	// reads it.
	lastScene = Application.loadedLevelName;
	nextScene = sceneName;

	// All state is saved before any scene load. LoadLoadingScreen only opens ZCGLoadingScene, and
	// nextScene keeps the real destination.
	EventManager.OnSaveInventory();
	EventManager.OnSaveProgress ();
	EventManager.OnSaveOptions();

	if (nextScene == "credits"){
		nextScene = "TorrazoCredits";
		LoadLoadingScreen ();
		return;
	}
	
	if (nextScene == "ending"){
		nextScene = "TorrazoLevelEnding";
		LoadLoadingScreen ();
		return;
	}
	
	if (nextScene == "tutorial"){
		nextScene = "testTuts";
		LoadLoadingScreen ();
		return;
	}
	
	// "main" alternates between the facts/trivia screen and the map. From testMain the flag is set
	// to true, so facts are shown and the flag is cleared. Returning from TorrazoFacts or
	// TorrazoTrivia keeps it false, so testMap loads and the flag is re-armed. From Shop,
	// LanguageSelector or any other scene it goes straight to testMap.
	if ( nextScene == "main"){
		if(lastScene == "Shop" || lastScene == "LanguageSelector") {
			factsEnable = false;
		} else if(lastScene == "testMain") {
			factsEnable = true;
		} else if(lastScene != "TorrazoFacts" && lastScene != "TorrazoTrivia") {
			factsEnable = false;
			// Ads are shown only while chapter 0 is locked, and never for level 1 stages 1–2.
			if(gameData.unlockedChapters[0] == false) {
				if (this.level != 1 || this.stage > 2)
					AdsManager.Instance.DisplayAds();			
			}
		}

		if(factsEnable){
			this.factsEnable = false;
			LoadFactsTrivia();

		} else {
			this.factsEnable = true;
			nextScene = "testMap";
			LoadLoadingScreen ();
		}
		
		return;
	}
	
	if (nextScene == "splash"){
		nextScene = "testMain";
		LoadLoadingScreen ();
		return;
	}

	// Shop
	if (nextScene == "shop"){
		nextScene = "Shop";
		LoadLoadingScreen ();
		return;
	}

	// Language Selector
	if (nextScene == "languageSelector"){
		nextScene = "LanguageSelector";
		LoadLoadingScreen ();
		return;
	}

	// Starting the Game ... first time only
	if(this.factsEnable){
		this.factsEnable = false;
		LoadFactsTrivia();

	} else {

		switch (this.level) {
	    case 1:
	        switch (this.stage) {
	        case 1:
	            // The comic-style flags toggle. The first entry clears the flag and shows the
	            // comic; the next entry loads the stage and sets the flag again, so every later
	            // attempt shows the comic once more.
	            switch (this.challenge ) {
	            case Challenge.BRONZE:
				if(introEnable && this.challenge == Challenge.BRONZE) {
					introEnable = false;
					EventManager.OnSaveProgress();
					nextScene = "TorrazoComic" ;
				} else {
					nextScene = "testTuts";
					introEnable = true;
					EventManager.OnSaveProgress();
				}
				break;
	            case Challenge.SILVER: 
	            case Challenge.GOLDEN:
				nextScene = "level_1_1";
				break;
	            }
	            break;
	        case 2:
				if(comicStadiumEnable && this.challenge == Challenge.BRONZE) {
					comicStadiumEnable = false;
					EventManager.OnSaveProgress();
					nextScene = "TorrazoComic 3";
				} else {
	            	nextScene = "level_jersey_1";
	            	comicStadiumEnable = true;
					EventManager.OnSaveProgress();
	            }
	            break;
	        case 3:
	            nextScene = "level_1_3";
	            break;
	        case 4:
	            nextScene = "level_1_2";
	            break;
	        case 5:
	            nextScene = "level_1_7";
	            break;
	        case 6:
	            nextScene = "level_1_8";
	            break;
	        case 7:
	            nextScene = "level_1_9";
	            break;
	        case 8:
	            nextScene = "level_jersey_stadium";
	            break;
	        case 9:
	            nextScene = "level_penalty_stadium";
	            break;
	        case 10:
	            nextScene = "level_1_10";
	            break;
	        }
	        break;
	    case 2:
	        switch (this.stage) {
	        case 1:
				if(comicItalyEnable && this.challenge == Challenge.BRONZE) {
					comicItalyEnable = false;
					EventManager.OnSaveProgress();
					nextScene = "TorrazoComic 1";
				} else {
	            	nextScene = "level_corner_stadium";
	            	comicItalyEnable = true;
					EventManager.OnSaveProgress();
	            }
	            break;
	        case 2:
	            nextScene = "level_penalty_stadium_italy_1";
	            break;
	        case 3:
	            nextScene = "level_freekick_italy_1";
	            break;
	        case 4:
	            nextScene = "level_alleyway_shirt";
	            break;
	        case 5:
	            nextScene = "level_Italy_5_Gondola";
	            break;
	        case 6:
	            nextScene = "level_Italy_6_Pisa";
	            break;
	        case 7:
	            nextScene = "level_penalty_smartKeeper";
	            break;
	        case 8:
	            nextScene = "level_jersey_training_italy";
	            break;
	        case 9:
	            nextScene = "level_freekick_heading";
	            break;
	        case 10:
	            nextScene = "level_Italy_10_coloseum";
	            break;
	        }
	        break;
	    case 3:
	        switch (this.stage) {
	        case 1:
				// Unlike the level 1 and 2 comics, this check ignores the challenge.
				if(comicJapanEnable) {
					comicJapanEnable = false;
					EventManager.OnSaveProgress();
					nextScene = "TorrazoComic 2";
				} else {
	            	nextScene = "level_3_1";
	            	comicJapanEnable = true;
					EventManager.OnSaveProgress();
	            }
	            break;
	        case 2:
	            nextScene = "level_3_1";
	            break;
	        case 3:
	            nextScene = "level_3_1";
	            break;
	        case 4:
	            nextScene = "level_3_2";
	            break;
	        case 5:
	            nextScene = "level_3_2";
	            break;
	        case 6:
	            nextScene = "level_3_2";
	            break;
	        case 7:
	            nextScene = "level_3_3";
	            break;
	        case 8:
	            nextScene = "level_3_3";
	            break;
	        case 9:
	            nextScene = "level_3_3";
	            break;
	        case 10:
	            nextScene = "level_3_4";
	            break;
	        case 11:
	            nextScene = "level_3_5";
	            break;
			case 12:
				nextScene = "qte";
				break;
	        }
	        break;
	    }
		
	        // A level/stage pair with no case leaves nextScene as the name passed to LevelFader.
	        LoadLoadingScreen();

		}

}

	    private void LoadFactsTrivia(){
		
			// Random.Range on ints excludes the upper bound, so this returns 0 or 1 and each
			// screen has even odds.
			if(Random.Range(0,2) == 1){
				Application.LoadLevel("TorrazoFacts");
			} else {
				Application.LoadLevel("TorrazoTrivia");
			}

		}
		
		private void LoadLoadingScreen() {		
			Application.LoadLevel("ZCGLoadingScene");
		}
	}
