/*
 * Drives the stage briefing panel. It reads the current chapter and stage from GameController and
 * fills the title, screenshot, star row and challenge details from LevelData, GameData and
 * Localization. The player then picks a bronze, silver or gold challenge and kicks off the level.
 * Awake caches scene objects by name, and OnEnable relies on that cache to hook the tutorial
 * button; the challenge buttons are hooked from the challenges array. SetBriefingPage rebuilds all
 * shown state on Start and whenever EventManager raises onBriefLoadE, while activeChallenge,
 * challengeUnlocked and kickOffEnable are shared by the button handlers and decide what OnKickOff
 * sends to EventManager.ChangeLevel.
 */
using UnityEngine;
using System;

public class BriefingController : MonoBehaviour {
	public tk2dSprite[] stars;
	public GameObject[] selected;
	public GameObject[] challenges;
    tk2dButton[] button;
    /// <summary>
    /// Indexed by the Challenge constants; SetChallengeStatus recomputes the last two entries on
    /// every page load from the stage's star count.
    /// </summary>
    bool[] challengeUnlocked = new bool[] { true, false, false };
    bool kickOffEnable = true;
	
	int chapter, stage;
	int curLvl;
	GameData gameData;
	LevelData levelData;
	LevelDetails levelDetail;
	
	GameObject tutorialBalloon, lockedBalloon;
	GameObject briefingScreen, kickOffButton;
	tk2dButton tutorialButton;
	tk2dTextMesh stageTitle, challengeTitle, challengeInfo, passingPoint, challengeLimit, lockedText;
	tk2dSprite limitSprite, screenShot;

	int activeChallenge;
	
	void Awake() {
		LoadAllResources();
	}

	void OnEnable() {
		tutorialButton.ButtonDownEvent += OnTutorialDown;
		tutorialButton.ButtonUpEvent += OnTutorialUp;
		
		// OnDisable walks this same array to unsubscribe, so challenges must not change length
		// while the component is enabled.
		button = new tk2dButton[challenges.Length];
		for(int i = 0; i < challenges.Length; i++) {
			button[i] = challenges[i].GetComponentInChildren<tk2dButton>();
        	button[i].ButtonPressedEvent += OnChallengeButtonPressed;
		}
		
		EventManager.onBriefLoadE += OnLoadBriefing;
	}
	
	void OnDisable() {
		tutorialButton.ButtonDownEvent -= OnTutorialDown;
		tutorialButton.ButtonUpEvent -= OnTutorialUp;
		
		for(int i = 0; i < challenges.Length; i++) {
        	button[i].ButtonPressedEvent -= OnChallengeButtonPressed;
		}
		
		EventManager.onBriefLoadE -= OnLoadBriefing;
	}

	void Start() {
		SetBriefingPage();
	}
	
	void LoadAllResources() {
		tutorialBalloon = GameObject.Find("tutorialBalloon");
		lockedBalloon = GameObject.Find("lockedBalloon");
        briefingScreen = GameObject.Find("Briefing");
		kickOffButton = GameObject.Find("buttonKickOff");
        stageTitle = GameObject.Find("stageTitle").GetComponent<tk2dTextMesh>();
        challengeTitle = GameObject.Find("challengeTitle").GetComponent<tk2dTextMesh>();
        challengeInfo = GameObject.Find("challengeInfo").GetComponent<tk2dTextMesh>();
        passingPoint = GameObject.Find("passingPoint").GetComponent<tk2dTextMesh>();
        challengeLimit = GameObject.Find("challengeLimit").GetComponent<tk2dTextMesh>();
        limitSprite = GameObject.Find("limitSprite").GetComponent<tk2dSprite>();
        screenShot = GameObject.Find("screenShot").GetComponent<tk2dSprite>();
		tutorialButton = GameObject.Find("buttonTutorial").GetComponentInChildren<tk2dButton>();
	}
	
	void SetBriefingPage() {
		chapter = GameController.Instance.level;
		stage = GameController.Instance.stage;
		// Flat index into gameData.gameStars: chapter 1 stage 1 gives 0, and chapter 2 stage 3
		// gives MAXSTORYSTAGES + 2.
		curLvl = (chapter - 1) * GameController.MAXSTORYSTAGES + (stage - 1);
		
		gameData = GameObject.FindGameObjectWithTag("Game Data").GetComponent<GameData>();
		levelData = GameObject.FindGameObjectWithTag("Level Data").GetComponent<LevelData>();
		
		levelDetail = levelData.getLevelInfo(chapter, stage);

		// Localized strings hold a literal backslash-n, which is turned into a real line break
		// here.
		ChangeText(stageTitle, Localization.instance.Get("stageTitle_" + chapter + "_" + stage).Replace("\\n", "\n"));
		
		// Every load starts on bronze with kick-off enabled and both balloons hidden, so a choice
		// or lock message from an earlier stage does not carry over.
		activeChallenge = Challenge.BRONZE;
		kickOffEnable = true;
		tutorialBalloon.SetActiveRecursively(false);
		lockedBalloon.SetActiveRecursively(false);
		// These helpers read curLvl, levelDetail, chapter and stage, so they must follow the
		// assignments above.
		SetScreenShot();
		SetChallengeStatus();
		SetStar();
		SetInfo(Challenge.BRONZE);
		SetActiveSprite(Challenge.BRONZE);
		isEscapePressed = false;
	}
	
	bool isEscapePressed;
	void LateUpdate() {
		// isEscapePressed lets Escape close the briefing once per load; later presses are ignored
		// until SetBriefingPage clears the flag.
		if(Input.GetKeyUp(KeyCode.Escape) && !isEscapePressed) {
			isEscapePressed=true;
			OnCloseBriefing();
		}
	}
	
	void OnCloseBriefing() {
		// The panel is hidden by moving it off to x = 1000 rather than deactivating it;
		// OnLoadBriefing moves it back to the origin.
		briefingScreen.transform.localPosition = new Vector3(1000f, 0f, 0f);
		AudioController.Play("Sound_Button");
		EventManager.BriefingClose();
	}

	void OnLoadBriefing() {
		SetBriefingPage();
		briefingScreen.transform.localPosition = Vector3.zero;
	}
        
	void OnKickOff() {
		// kickOffEnable blocks repeated level loads from fast taps, and it stays false while a
		// locked challenge's balloon is shown.
		if(kickOffEnable) {
			kickOffEnable = false;
			// The scene name is built as level_<level>_<stage>, so level 2 stage 1 loads
			// level_2_1; the chosen challenge is passed along with it.
			EventManager.ChangeLevel("level_" + GameController.Instance.level + "_" + GameController.Instance.stage, GameController.Instance.level, GameController.Instance.stage, activeChallenge);
			AudioController.Play("Sound_Button");
		}
	}
	
	void OnTutorialDown(tk2dButton source) {
		tutorialBalloon.SetActiveRecursively(true);
	}
	
	void OnTutorialUp(tk2dButton source) {
		tutorialBalloon.SetActiveRecursively(false);
	}
	
	void OnChallengeButtonPressed(tk2dButton source) {
		int buttonPressed=Challenge.BRONZE;
		// The challenge is identified by the button's parent name; any other name falls back to
		// bronze.
		switch(source.transform.parent.name) {
			case "buttonBronze":
				buttonPressed=Challenge.BRONZE;
				break;
			case "buttonSilver":
				buttonPressed=Challenge.SILVER;
				break;
			case "buttonGold":
				buttonPressed=Challenge.GOLDEN;
				break;
		}
		if (activeChallenge!=buttonPressed) {
			// Choosing a locked challenge shows the lock message and disables kick-off, but it
			// leaves activeChallenge on the previous choice.
			if(challengeUnlocked[buttonPressed]==false) {
				lockedBalloon.SetActiveRecursively(true);
				// Looked up only after the balloon is activated, since GameObject.Find does not
				// return inactive objects.
				lockedText = GameObject.Find("lockedText").GetComponent<tk2dTextMesh>();
				kickOffEnable = false;
				switch(source.transform.parent.name) {
					case "buttonSilver":
						lockedText.text = Localization.instance.Get("silverLockInfo").Replace("\\n", "\n");
						break;
					case "buttonGold":
						lockedText.text = Localization.instance.Get("goldLockInfo").Replace("\\n", "\n");
						break;
				}
				lockedText.Commit();
			} else {
				ActivateKickOff(buttonPressed);
			}
		} else if (activeChallenge==buttonPressed) {
			ActivateKickOff(buttonPressed);
		}
		AudioController.Play("Sound_Button");
	}
	
	/// <summary>
	/// Commits to an unlocked challenge: it updates the text, the highlight and activeChallenge,
	/// then punches the kick-off button's scale.
	/// </summary>
	void ActivateKickOff(int buttonPressed) {
		kickOffEnable = true;
		lockedBalloon.SetActiveRecursively(false);
		SetInfo(buttonPressed);
		activeChallenge = buttonPressed;
		SetActiveSprite(activeChallenge);
		ScaleKickOffButton();
	}
	
	void ScaleKickOffButton() {
		iTween.PunchScale(kickOffButton, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.5f));
	}
	
	void SetStar() {
		// All five stars are reset first because the same sprites are reused across stages.
		for(int i = 1; i <= 5; i++) {
			stars[i - 1].spriteId = stars[i-1].Collection.GetSpriteIdByName("star_off");
		}
		int numStar = 0;
		numStar = gameData.gameStars[curLvl];
		if(numStar > 0) {
			// Lights the first numStar stars: 3 stars turns stars[0] to stars[2] on, and any value
			// above five lights all five.
			for(int i = 1; i <= 5; i++) {
				if(numStar >= i) {
					stars[i-1].spriteId = stars[i-1].Collection.GetSpriteIdByName("star_on");
				}
			}
		}
	}
	
	void SetScreenShot() {
		// With an empty name the sprite keeps whatever screenshot was shown before.
		if (levelDetail.screenShotName != string.Empty) {
			screenShot.spriteId = screenShot.Collection.GetSpriteIdByName(levelDetail.screenShotName);
		}
	}
	
	void SetActiveSprite(int challengeSelected) {
		for (int i=0; i<selected.Length; i++) {
			selected[i].SetActiveRecursively(false);
		}
		// challengeSelected is used as an index, so the Challenge constants must lie within the
		// bounds of selected.
		selected[challengeSelected].SetActiveRecursively(true);
	}
	
	void SetInfo(int challenge) {
		string challengeSelected="bronze";
		switch(challenge) {
			case Challenge.BRONZE:
				challengeSelected = "bronze";
				break;
			case Challenge.SILVER:
				challengeSelected = "silver";
				break;
			case Challenge.GOLDEN:
				challengeSelected = "gold";
				break;
		}

		// Keys take the form challengeTitle_<chapter>_<stage>_<bronze|silver|gold>. The same
		// challenge value indexes passingPoint, challengeTypes, timer and ballAmts of levelDetail.
		ChangeText(challengeTitle, Localization.instance.Get("challengeTitle_" + chapter + "_" + stage + "_" + challengeSelected));
		ChangeText(challengeInfo, Localization.instance.Get("challengeInfo_" + chapter + "_" + stage + "_" + challengeSelected).Replace("\\n", "\n"));
		ChangeText(passingPoint, levelDetail.passingPoint[challenge].ToString() + " pts");
		// The three timed challenge types show a clock icon and the timer in seconds in place of
		// [xxx]; all other types show a ball icon and the ball count.
		if(levelDetail.challengeTypes[challenge]=="timeAttack" || levelDetail.challengeTypes[challenge]=="timedProgressive" || levelDetail.challengeTypes[challenge]=="timedSkeeball") {
			limitSprite.spriteId = limitSprite.Collection.GetSpriteIdByName("icon_time");
			ChangeText(challengeLimit, Localization.instance.Get("secs").Replace("[xxx]", levelDetail.timer[challenge].ToString()));
		} else {
			limitSprite.spriteId = limitSprite.Collection.GetSpriteIdByName("icon_ball");
			// A ball amount of -5 is displayed as 0 balls.
			if(levelDetail.ballAmts[challenge]==-5) {
				ChangeText(challengeLimit, Localization.instance.Get("balls").Replace("[xxx]", "0"));
			} else {
				ChangeText(challengeLimit, Localization.instance.Get("balls").Replace("[xxx]", levelDetail.ballAmts[challenge].ToString()));
			}
		}
	}
	
	void SetChallengeStatus() {
        // disable buttons by default
		for(int i=1;i<3;i++) {
			// Resetting is needed because challengeUnlocked outlives a single page; without it, a
			// stage could inherit unlocks from the previous one.
			challengeUnlocked[i] = false;
			tk2dSprite[] sprites = challenges[i].GetComponentsInChildren<tk2dSprite>();
			foreach(tk2dSprite sprite in sprites) {
				if(sprite.name=="lock_icon") {
					// The lock icon is visible exactly while its challenge is locked.
					sprite.renderer.enabled = !challengeUnlocked[i];
				}
			}
		}
		
		// enable buttons based on number of stars earned
		if(gameData.gameStars[curLvl]>=3) {
			// Silver needs at least 3 stars and gold at least 4, so a stage with 3 stars unlocks
			// silver and keeps gold's lock icon visible.
			challengeUnlocked[1] = true;
			tk2dSprite[] sprites = challenges[1].GetComponentsInChildren<tk2dSprite>();
			foreach(tk2dSprite sprite in sprites) {
				if(sprite.name=="lock_icon") {
					sprite.renderer.enabled = !challengeUnlocked[1];
				}
			}
		}
		
		if(gameData.gameStars[curLvl]>=4) {
			challengeUnlocked[2] = true;
			tk2dSprite[] sprites = challenges[2].GetComponentsInChildren<tk2dSprite>();
			foreach(tk2dSprite sprite in sprites) {
				if(sprite.name=="lock_icon") {
					sprite.renderer.enabled = !challengeUnlocked[2];
				}
			}
		}
	}
	
	void ChangeText( tk2dTextMesh t, string s ) {
		// tk2dTextMesh needs Commit before the new text is shown.
		t.text = s; 
		t.Commit();	
	}
}
