/*
 * Runs a three-step in-game tutorial as a state machine: drag to shoot at a target, curve a shot
 * into a target, then read a briefing that a touch dismisses. The TutorialUpdate coroutine calls
 * TutorialState repeatedly, waiting stateDelay seconds before each call. Ball, curve, reset and
 * gesture events only set flags, and the WAIT states read those flags. Each PREP state spawns a
 * target from the prefab at a marker in targets and shows localized text. iTween moves a hand hint
 * straight up in the first step and along handPath_1 in the curve step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour {
	public 	  List<GameObject>	targets;
	public 	  Transform[] 		handPath_1;
	public	  GameObject		prefab;
	public 	  tk2dSlicedSprite	tutTextBox;
	public 	  GameObject		briefChallengeSprite;
	/// <summary>
	/// These are heights for the sliced tutorial text box; BRIEF_PREP enlarges it to BIG.
	/// </summary>
	const	  float				SMALL = 200f;
	const	  float				BIG = 750f;
	private   Status			state;
	private	  Transform[]		targetTransforms;
	private	  Vector3[]			targetPos;
	private	  Vector3[]			targetEuler;
	private	  tk2dTextMesh		tutorialText;
	private	  GameObject		level;
	private	  GameObject		hand;
	private   GameObject		bgTuts;
	private	  GameObject		textBox;
	/// <summary>
	/// Event handlers set the per-shot flags isHit, isTarget, isReset and isCurve, and ResetVar
	/// clears all four.
	/// </summary>
	private	  bool				isHit;
	private	  bool				isTarget;
	private	  bool				isReset;
	private	  bool				isCurve;
	private	  bool				isTween;
	private	  bool				isUpdate;
	private	  bool				endTuts;
	/// <summary>
	/// Progress along handPath_1, from 0 to 1. AnimateHand tweens it and HandUpdate applies it to
	/// the hand.
	/// </summary>
	private	  float				percentage;
	private   int				counter;
	/// <summary>
	/// Seconds waited before the next TutorialState call. Each FINISH state sets it to 1 so its
	/// praise text stays up for a second.
	/// </summary>
	private	  float				stateDelay;
	private	  GameObject []		pool;
	private	  GameObject		spawnedTarget;

	/// <summary>
	/// Each step runs PREP, which sets up once, then WAIT, which is polled until the flags decide,
	/// then FINISH, which shows praise.
	/// </summary>
	enum Status {
		D2S_PREP,
		D2S_WAIT,
		D2S_FINISH,
		CS_PREP,
		CS_WAIT,
		CS_FINISH,
		BRIEF_PREP,
		BRIEF_WAIT,
		BRIEF_FINISH,
		TUTS_FINISH,
	};	
	
	void Awake() {
		tutorialText = GameObject.Find("tutorialText").GetComponent<tk2dTextMesh>();
		level = GameObject.Find ("Level");
		hand = GameObject.Find ("Hand");	
		bgTuts = GameObject.Find ("bgTuts");
		textBox = GameObject.Find ("textBox");	
	}
	
	void Start () {
		isHit = false;
		isCurve = false;
		isTarget = false;
		// This start position matches ResetAnimState; AnimateDragToShoot moves the hand up in y
		// from here.
		hand.transform.localPosition = new Vector3(-29f, -557f, 0f);
		briefChallengeSprite.SetActiveRecursively(false);
		state = Status.D2S_PREP;
		StartCoroutine(TutorialUpdate());
	}	
	
	void OnEnable(){
		EventManager.onBallCollisionE		+= OnBallCollisionEnter;
		EventManager.onBallTriggerE			+= OnBallTriggerEnter;
		EventManager.onCurveShotE			+= OnCurveShot;
		EventManager.onBallResetPositionE	+= OnResetPos;
		EventManager.onDoubleHitE			+= OnDoubleHit;
		Gesture.onDraggingStartE			+= OnDragStart;
		Gesture.onTouchUpE					+= OnTouch;
		Gesture.onMouse1E					+= OnTouch;
	}
	
	void OnDisable(){
		EventManager.onBallCollisionE 		-= OnBallCollisionEnter;
		EventManager.onBallTriggerE			-= OnBallTriggerEnter;
		EventManager.onCurveShotE			-= OnCurveShot;
		EventManager.onBallResetPositionE	-= OnResetPos;
		EventManager.onDoubleHitE			-= OnDoubleHit;
		Gesture.onDraggingStartE			-= OnDragStart;
		Gesture.onTouchUpE					-= OnTouch;
		Gesture.onMouse1E					-= OnTouch;
	}
	
	/// <summary>
	/// The loop exits once TUTS_FINISH sets endTuts. The 0.01 s wait means WAIT states are polled
	/// at most every 0.01 s even when stateDelay is 0.
	/// </summary>
	IEnumerator TutorialUpdate(){
		while(!endTuts){
			yield return new WaitForSeconds(stateDelay);
			TutorialState();
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	/// <summary>
	/// Any collision sets isHit. isTarget is set only during the two WAIT states, and only for a
	/// collider tagged "target".
	/// </summary>
	void OnBallCollisionEnter(Collision collision, string name){
		isHit = true;
		switch(state){
		case Status.D2S_WAIT:
		case Status.CS_WAIT:
			if(collision.collider.tag == "target")
				isTarget = true;
			break;
		}
	}
	
	void OnBallTriggerEnter(Collider collider){
	}
	
	void OnCurveShot(Transform transform){
		isCurve = true;
	}
	
	/// <summary>
	/// Starting a drag hides the text, box, background and hand, and stops both the hand tween and
	/// the path coroutine. The next PREP state brings them back.
	/// </summary>
	void OnDragStart(DragInfo dragInfo){
		ChangeText(string.Empty);
		textBox.SetActiveRecursively(false);
		iTween.Stop(hand);
		StopUpdate();
		hand.renderer.enabled = false;
		bgTuts.SetActiveRecursively(false);
	}
	
	void OnResetPos(){
		isReset = true;
	}	
	
	void OnDoubleHit(Transform transform){
	}
	/// <summary>
	/// Only the briefing waits for a touch; both touch-up and mouse events route here, and every
	/// other state ignores them.
	/// </summary>
	void OnTouch(Vector2 pos){
		if(state == Status.BRIEF_WAIT){
			state = Status.BRIEF_FINISH;
		}
	}
	
	void AnimateDragToShoot(){
		hand.renderer.enabled = true;
		// Moves the hand from local y -557 up to -136.36 over 1.75 s, then restarts from the
		// bottom each loop.
		iTween.MoveTo(hand, iTween.Hash("y", -136.36f, "time", 1.75f, "islocal", true, "looptype", iTween.LoopType.loop));		
	}
	
	void ResetAnimState(){
		ResetVar();
		hand.transform.localPosition = new Vector3(-29f, -557f, 0f);
		hand.renderer.enabled = true;
	}
	
	/// <summary>
	/// Clears the flags left by the previous shot, so an old hit or reset can't decide the next
	/// WAIT state.
	/// </summary>
	void ResetVar(){
		isHit = false;
		isTarget = false;
		isReset = false;
		isCurve = false;
		bgTuts.SetActiveRecursively(true);
	}
	
	void TutorialState(){
		switch(state){
		case Status.D2S_PREP:
			ResetAnimState();
			ChangeText(Localization.instance.Get("drag2Shoot").Replace("\\n", "\n"));
			textBox.SetActiveRecursively(true);
			AnimateDragToShoot();
			LoadTarget(0);
			EventManager.KickOffButton();
			state = Status.D2S_WAIT;
			stateDelay = 0f;
			break;
		// Hit, target and reset together lead to FINISH. Hitting something other than the target
		// and then resetting goes back to PREP with a fresh target; for example, a shot into a
		// wall gives isHit true and isTarget false. A reset with no hit leaves the state
		// unchanged.
		case Status.D2S_WAIT:
			if(isHit && isTarget && isReset)
				state = Status.D2S_FINISH;
			else if(isHit && !isTarget && isReset)
				state = Status.D2S_PREP;
			else {
			}
			stateDelay = 0f;
			break;
		case Status.D2S_FINISH:
			ResetVar();
			ChangeText(Localization.instance.Get("goodJob").Replace("\\n", "\n"));
			textBox.SetActiveRecursively(true);
			state = Status.CS_PREP;
			stateDelay = 1f;
			break;
		case Status.CS_PREP:
			ResetAnimState();
			ChangeText(Localization.instance.Get("tryCurve").Replace("\\n", "\n"));
			textBox.SetActiveRecursively(true);
			LoadTarget(1);
			// SlideComplete puts the hand at the start of the path and starts the 0 to 1 tween. It
			// is also the tween's oncomplete callback, so the slide repeats.
			SlideComplete();
			// Stopping first keeps a HandUpdate left over from an earlier curve attempt from
			// running alongside the new one.
			StopUpdate();
			StartCoroutine("HandUpdate");
			state = Status.CS_WAIT;
			stateDelay = 0f;
			break;
		// Success needs a hit, a target, a curve and a reset. A shot without a curve followed by a
		// reset retries the step. If the spawned target has been deactivated, another one is
		// loaded while the state stays CS_WAIT.
		case Status.CS_WAIT:
			if(isHit && isTarget && isCurve && isReset)
				state = Status.CS_FINISH;
			else if(isHit && !isCurve && isReset)
				state = Status.CS_PREP;
			else if(!spawnedTarget.active){
				LoadTarget(1);
			}
			stateDelay = 0f;
			break;
		case Status.CS_FINISH:
			ResetVar();
			ChangeText(Localization.instance.Get("great").Replace("\\n", "\n"));
			textBox.SetActiveRecursively(true);
			state = Status.BRIEF_PREP;
			stateDelay = 1f;
			break;
		case Status.BRIEF_PREP:
			ResetAnimState();
			// The box grows to BIG height and the text moves down 180 units to make room for the
			// longer briefing text.
			tutTextBox.dimensions = new Vector2(tutTextBox.dimensions.x, BIG);
			tutorialText.transform.Translate(0f,-180f,0f);
			ChangeText(Localization.instance.Get("briefTutorial").Replace("\\n", "\n"));
			textBox.SetActiveRecursively(true);
			briefChallengeSprite.SetActiveRecursively(true);
			hand.renderer.enabled = false;
			state = Status.BRIEF_WAIT;
			stateDelay = 0f;
			break;
		case Status.BRIEF_WAIT:
			
			break;
		// BRIEF_FINISH passes straight to TUTS_FINISH on the next poll.
		case Status.BRIEF_FINISH:
			state = Status.TUTS_FINISH;
			break;
		case Status.TUTS_FINISH:
			endTuts = true;
			ChangeText(string.Empty);
			textBox.SetActiveRecursively(false);
			briefChallengeSprite.SetActiveRecursively(false);
			StopCoroutine("TutorialUpdate");
			EventManager.GameOverNotif(true);
			break;
		}
	}
	
	void ChangeText(string s){
		tutorialText.text = s; tutorialText.Commit();
	}
	
	void LoadTarget(int i){
		// Every earlier "bottle(Clone)" under Level is deactivated before a new target spawns, so
		// retries don't leave old targets visible.
		foreach(Transform t in GameObject.Find ("Level").GetComponentsInChildren<Transform>()){
			if(t.name == "bottle(Clone)")
				t.gameObject.SetActiveRecursively(false);
		}
		GameObject g = Instantiate(prefab) as GameObject;
		// The clone takes the marker's parent and local position, so it appears exactly at marker
		// i. Index 0 is the drag step and index 1 the curve step.
		g.transform.parent = targets[i].transform.parent;
		g.transform.localPosition = targets[i].transform.localPosition;
		spawnedTarget = g;
	}
		
	void AnimateHand(){
		iTween.Stop(gameObject);
		// Tweens percentage from its current value to 1 over 2 s with a cubic ease.
		// SlidePercentage stores each value, and SlideComplete resets it to 0 and starts again.
		iTween.ValueTo(gameObject, iTween.Hash("from", percentage,
												"to", 1,
												"time", 2f,
												"easetype", iTween.EaseType.easeInOutCubic,
												"onupdate", "SlidePercentage",
												"oncomplete", "SlideComplete",
												"oncompletetarget", gameObject));
		isTween = true;
	}	
	
	void SlidePercentage(float p){
		percentage = p;
	}
	
	void SlideComplete(){
		isTween = false;
		percentage = 0f;
		iTween.PutOnPath(hand, handPath_1, percentage);
		AnimateHand();
	}	
	
	void StopUpdate(){
		isUpdate = false;
		StopCoroutine("HandUpdate");
	}
	
	IEnumerator HandUpdate(){
		isUpdate = true;
		// The loop runs only during the curve states and until StopUpdate clears isUpdate.
		while((state == Status.CS_WAIT || state == Status.CS_PREP) && isUpdate) {
			yield return new WaitForSeconds(0.01f);
			iTween.PutOnPath(hand, handPath_1, percentage);
		}
	}
}
