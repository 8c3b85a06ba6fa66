/*
 * Drives one stage button on the level map: it shows the stage number, greys or whitens it by lock
 * state, and shows a bar with the stars earned. Start hides the bar and stars, finds GameData by
 * tag and computes the flat stage index, then CheckSelfStatus derives the state from star counts.
 * Briefing and parameter page events disable the button while either is open; on close, everything
 * is hidden and recomputed. Pressing an unlocked stage stores level and stage in GameController
 * and starts the map animation, while pressing a locked one posts the stars needed.
 */
using UnityEngine;

public class LevelStatusController : MonoBehaviour {
	
	public int levelID;
	public int stageID;
	/// <summary>
	/// Unlock threshold compared against GameData.totalStars; it is also the number sent with the
	/// locked notice.
	/// </summary>
	public int starToUnlock;
	public GameObject bar;
	public GameObject[] stars;
	public tk2dSprite sprite_stage;
	public tk2dTextMesh text_stage;
	
	private Status status;
	private GameData gameData;
	private int curLvl;
	private tk2dButton buttonStatus;
	/// <summary>
	/// Cleared while a briefing or parameter page is open. OnLevelPressed checks it in addition to
	/// the tk2dButton being disabled.
	/// </summary>
	private bool inputEnable = true;
	
	private enum Status{
		
		LOCKED,
		UNLOCKED
		
	}
	
	void Start () {
	
		bar.SetActiveRecursively(false);
		foreach( GameObject star in stars ) {
			star.SetActiveRecursively(false);
		}
		text_stage.text = stageID.ToString();
		text_stage.Commit();
		buttonStatus = GetComponent<tk2dButton>();
		LoadGameData();
		
	}
	void OnEnable(){
		EventManager.onBriefLoadE 		+= new EventManager.BriefingHandler(OnBriefLoad);
		EventManager.onBriefCloseE 		+= new EventManager.BriefingHandler(OnBriefClose);
		// Parameter page events reuse the briefing handlers, so both overlays block this button
		// the same way.
		EventManager.onParamPageOpenE 	+= new EventManager.ParamPageOpenHandler(OnBriefLoad);
    	EventManager.onParamPageCloseE 	+= new EventManager.ParamPageCloseHandler(OnBriefClose);
	}
	void OnDisable() {
		EventManager.onBriefLoadE 		-= new EventManager.BriefingHandler(OnBriefLoad);
		EventManager.onBriefCloseE 		-= new EventManager.BriefingHandler(OnBriefClose);
		EventManager.onParamPageOpenE 	-= new EventManager.ParamPageOpenHandler(OnBriefLoad);
    	EventManager.onParamPageCloseE 	-= new EventManager.ParamPageCloseHandler(OnBriefClose);
	}
	
	void LoadGameData(){
	
		GameObject obj = GameObject.FindGameObjectWithTag("Game Data");
		gameData = obj.GetComponent<GameData>();
		// Flat index into gameData.gameStars, with both IDs 1-based. With M stages per level,
		// level 2 stage 3 gives (1*M)+2 = M+2.
		curLvl = ( (levelID-1)*GameController.MAXSTORYSTAGES ) + (stageID-1);
		CheckSelfStatus();
		
	}
	
	void OnBriefLoad(){
		
		inputEnable = false;
		buttonStatus.enabled = false;
		
	}
	
	void OnBriefClose(){
		
		inputEnable = true;
		buttonStatus.enabled = true;
		// Hides the stars before recomputing, because CheckSelfStatus only ever turns them on.
		bar.SetActiveRecursively(false);
		foreach( GameObject star in stars ) {
			star.SetActiveRecursively(false);
		}
		CheckSelfStatus();
		
	}
	
	void OnLevelPressed(){
		
		if( inputEnable ){
			// Status is recomputed on every press, so a change in total stars since the last
			// refresh is seen.
			CheckSelfStatus();
			switch(status){
				
				case Status.LOCKED: 
					EventManager.MapNotif( true, starToUnlock );
				break;
				case Status.UNLOCKED:
					SingletonMonoBehaviour<GameController>.Instance.level 	= levelID;
					SingletonMonoBehaviour<GameController>.Instance.stage 	= stageID;
					EventManager.MapNotif( false, 0 );
					EventManager.OnMapAnimation(levelID, stageID);
				break;
			}
		}
		// The sound plays on every press, including while input is disabled.
		AudioController.Play("Sound_Button");
		
	}
	
	void CheckSelfStatus(){
		
		// Like a Holy Hack
		if(levelID==3){
			
			status = Status.LOCKED;
			sprite_stage.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b);
			text_stage.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b);
			text_stage.Commit();
			foreach(tk2dSprite sprite in GetComponentsInChildren<tk2dSprite>()){
				if (sprite.name == "comicon") {
					sprite.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b); }
			}
			
			return;
		}
		
		// The locked and unlocked branches both rewrite the stage and text colours, so a stage
		// that changes state is repainted on the next check.
		if( gameData.totalStars >= starToUnlock ) {
			
			status = Status.UNLOCKED;
			sprite_stage.color = new Color(1f, 1f, 1f);
			text_stage.color = new Color(1f, 1f, 1f);
			text_stage.Commit();
			
			if( gameData.gameStars[curLvl] > 0 ) {
				
				bar.SetActiveRecursively(true);
				foreach( GameObject star in stars ){
					star.SetActiveRecursively(true); }
			
				// Per-stage star value: 1 and 2 dim the unearned stars to dark grey, and 3 leaves
				// all stars lit. 4 or 5 also keep all stars lit and swap the stage sprite to the
				// silver or gold chapter art.
				switch(gameData.gameStars[curLvl]) {
					case 1:
						tk2dSprite star = stars[1].GetComponent<tk2dSprite>();
						star.color = new Color(0.2f, 0.2f, 0.2f);
						star = stars[2].GetComponent<tk2dSprite>();
						star.color = new Color(0.2f, 0.2f, 0.2f);
					break;
					case 2:
						star = stars[2].GetComponent<tk2dSprite>();
						star.color = new Color(0.2f, 0.2f, 0.2f);
					break;
					case 4:
						sprite_stage.spriteId = sprite_stage.Collection.GetSpriteIdByName("chapter_silver");
					break;
					case 5:
						sprite_stage.spriteId = sprite_stage.Collection.GetSpriteIdByName("chapter_gold");
					break;
				}
						
			}

		}
		else {
		
			status = Status.LOCKED;
			sprite_stage.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b);
			text_stage.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b);
			text_stage.Commit();
		}
		
	}

	void OldUnlockMethod(){
		// Like a Holy Hack
		if(levelID==3){
			
			status = Status.LOCKED;
			sprite_stage.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b);
			text_stage.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b);
			text_stage.Commit();
			foreach(tk2dSprite sprite in GetComponentsInChildren<tk2dSprite>()){
				if (sprite.name == "comicon") {
					sprite.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b); }
			}
			
			return;
		}
		
		int curLvl = ( (levelID-1)*GameController.MAXSTORYSTAGES ) + (stageID-1);
		if(SingletonMonoBehaviour<GameController>.Instance.unlockedLevels[curLvl]){

			status = Status.UNLOCKED;
			sprite_stage.color = new Color(1f, 1f, 1f);
			text_stage.color = new Color(1f, 1f, 1f);
			text_stage.Commit();
			
			if( gameData.gameStars[curLvl] > 0 ) {
				
				bar.SetActiveRecursively(true);
				foreach( GameObject star in stars ){
					star.SetActiveRecursively(true); }
			
				switch(gameData.gameStars[curLvl]) {
					case 1:
						tk2dSprite star = stars[1].GetComponent<tk2dSprite>();
						star.color = new Color(0.2f, 0.2f, 0.2f);
						star = stars[2].GetComponent<tk2dSprite>();
						star.color = new Color(0.2f, 0.2f, 0.2f);
					break;
					case 2:
						star = stars[2].GetComponent<tk2dSprite>();
						star.color = new Color(0.2f, 0.2f, 0.2f);
					break;
				}
						
			}

		}
		else {
		
			status = Status.LOCKED;
			sprite_stage.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b);
			text_stage.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b);
			text_stage.Commit();
		}
		
		foreach(tk2dSprite sprite in GetComponentsInChildren<tk2dSprite>()){
			if (sprite.name == "comicon") {
				if(SingletonMonoBehaviour<GameController>.Instance.unlockedLevels[curLvl]){
					sprite.color = new Color(1f, 1f, 1f);
				}
				else {
					sprite.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b);
				}
			}
		}
	}
	
}
