/*
 * Runs a swipe-to-kick round. Start records the ball's rest pose, loads the ball budget for the
 * current level and stage, and fades the camera in. A swipe that begins on the ball and ends over
 * a hit point becomes a launch velocity and spin. EventManager collision and trigger events then
 * score targets, streaks, curves and goals. The ball returns to its rest pose on a tap after a
 * hit, on a reset trigger, or 4.5 s after launch. touchEnable gates input and is switched by the
 * parameter page, kick-off and each launch. The round ends at a reset with no balls left.
 */
using UnityEngine;
using System.Collections;

public class QteShootController : MonoBehaviour {
	public bool gameButtonEnable = true;
	public bool allTarget = true;
	public bool touchEnable = true;
	public float launchTime;
	public GameObject shootObject;	
	public GameObject bullseye;		
	public GameObject uiSummary;
	public float defCurvePower = -3f;
	public float defVelo_r = -18f;
	public int toleransi;

	public Texture2D cameraTexture;

	private bool shoot = true;
	private bool isSkip = false;
	private bool menuOpened = true;
	private int score;
	private int highScore;
	private bool ballGoRight = true;

	private Vector3 startPosition;
	private Quaternion startQuater;
	/// <summary>
	/// Balls left: this drops by one per launch, and a reset that finds it at 0 ends the round.
	/// </summary>
	private int kickAttempt;
	private int coinCounter;
	/// <summary>
	/// Holds the kickAttempt value at the last target hit, so OnHit can tell a consecutive-ball
	/// streak from a second hit by the same ball.
	/// </summary>
	private int streakCount;

	private bool isLaunch;
	private bool swipeLock;
	private bool tapToReset;
	private bool dragShootEnable = false;

	private float curvePower;
	private float dragDuration;
	private Vector2 startNorm;
	private Vector2 endNorm;
	private float curvePowerRadius;
	
	private string curveState;
	private bool isGoal;

	private LevelData levelData;
	private LevelDetails levelDetail;
	
	/// <summary>
	/// Sets the goal payout: OnQteFinished makes it 1.0 or 0.2. Until then it is 0, so a stack goal
	/// scores only its curve bonus.
	/// </summary>
	private float qteVal;

	private int streakCombo;
	private int totalStreak;
	private int totalCurve;
	private int totalChain;
	private int totalBall;

	void Awake () {
		Application.targetFrameRate = 60;
	}

	// Use this for initialization
	void Start () {
		// OnResetPosition restores this rest pose after every shot.
		startPosition = shootObject.transform.localPosition;
		startQuater = shootObject.transform.localRotation;
		
		launchTime = Time.time;
		shootObject.rigidbody.maxAngularVelocity = 20.0f;
		shootObject.rigidbody.mass = 1.0f;
		shootObject.rigidbody.drag = 0.0f;

		uiSummary.SetActiveRecursively(false);
		bullseye.SetActiveRecursively(false);
		
		isGoal = false;
		
		iTween.CameraFadeAdd(cameraTexture,200);
		iTween.CameraFadeFrom(1.0f, 1.0f);

		// Input starts locked as if the parameter page were open, and only OnParamClose or
		// kick-off unlock it.
		OnParamOpen();
		
		int level = GameController.Instance.level;
		int stage = GameController.Instance.stage;
		GameObject levelDataG = GameObject.FindGameObjectWithTag("Level Data");
		levelData = levelDataG.GetComponent<LevelData>();
		levelDetail = levelData.getLevelInfo(level, stage);
		// Only the first ballAmts entry is used. It is broadcast so listeners show the starting
		// count.
		kickAttempt = levelDetail.ballAmts[0];
		
		EventManager.KickAttemptUpdate(kickAttempt);
		Debug.Log(kickAttempt + " " + level + " " + stage);
	}
	
	void OnEnable(){
		Gesture.onDraggingStartE += OnDragStart;
		Gesture.onDraggingE += OnDrag;
		Gesture.onDraggingEndE += OnDragEnd;
		Gesture.onMouse1UpE += OnPressed;
		Gesture.onTouchUpE += OnPressed;
		EventManager.onSpawnFinishedE += OnSpawnFinished;
		EventManager.onBallCollisionE += OnHit;
		EventManager.onSoundButtonE += OnSoundButton;
		EventManager.onBallTriggerE += OnTriggerHit; 
		EventManager.onParamPageOpenE += OnParamOpen;
		EventManager.onParamPageCloseE += OnParamClose;
		EventManager.onKickOffE += OnKickOff;
		EventManager.onQteFinishedE += OnQteFinished;
	}
	
	void OnDisable(){
		Gesture.onDraggingStartE -= OnDragStart;
		Gesture.onDraggingE -= OnDrag;
		Gesture.onDraggingEndE -= OnDragEnd;
		Gesture.onMouse1UpE -= OnPressed;
		Gesture.onTouchUpE -= OnPressed;
		EventManager.onSpawnFinishedE -= OnSpawnFinished;
		EventManager.onBallCollisionE -= OnHit;
		EventManager.onSoundButtonE -= OnSoundButton;
		EventManager.onBallTriggerE -= OnTriggerHit; 
		EventManager.onParamPageOpenE -= OnParamOpen;
		EventManager.onParamPageCloseE -= OnParamClose;
		EventManager.onKickOffE -= OnKickOff;
		EventManager.onQteFinishedE -= OnQteFinished;
	}
	
	void OnPressed(Vector2 pos){
		if(tapToReset){
			// Tap-to-reset is armed only by OnHit, and taps within one second of launch are
			// ignored.
			if(Time.time - launchTime > 1){
				OnResetPosition();
			}
		}
	}
	
	void OnDragStart(DragInfo drag){
		Ray ray = Camera.main.ScreenPointToRay(drag.pos);
		RaycastHit hitInfo;
		// A swipe counts only if it starts on an object tagged ball while touch is enabled. At
		// this point dragDuration holds the start time, not a length.
		if(touchEnable){
			if(Physics.Raycast(ray, out hitInfo)){
				if(hitInfo.transform.tag == "ball"){
					dragShootEnable = true;
					dragDuration = Time.time;
					startNorm = drag.delta.normalized;
				}
			}
		}
	}
	
	void OnDragEnd(DragInfo drag){
		// Bullseye rigidbodies are handed to physics on every drag end, even one that does not
		// launch.
		foreach(Rigidbody rgb in bullseye.GetComponentsInChildren<Rigidbody>()){
			rgb.isKinematic = false;
		}
		
		Ray ray = Camera.main.ScreenPointToRay(drag.pos);
		RaycastHit hitInfo;
		if(touchEnable){
			if(dragShootEnable){
				if(kickAttempt > 0){
					if(Physics.Raycast(ray, out hitInfo)){
						// With allTarget set, any collider under the finger serves as the aim
						// point.
						if(hitInfo.transform.tag == "target" || allTarget){
							Vector2 norm = drag.delta.normalized;
							
							// The final swipe direction must point up and not nearly sideways. For
							// example, (0.5, 0.87) passes, while (0.95, 0.31) fails because x is
							// not under 0.9.
							if(norm.y > 0){
								if(norm.x > -0.9f && norm.x < 0.9f){
									Vector3 hitPosi = hitInfo.point;
									// The aim is raised 0.28. An aim with positive z is replaced
									// by y 0.1 and z -0.7, keeping its x.
									hitPosi.y += 0.28f;
									if(hitPosi.z > 0){
										hitPosi.y = 0.1f;
										hitPosi.z = -0.7f;
									}
									// dragDuration now becomes the swipe length in seconds.
									dragDuration = Time.time - dragDuration;
									endNorm = drag.delta.normalized;
									
									Vector2 addNorm = startNorm + endNorm;
									Vector2 decNorm = startNorm - endNorm;
									curveState = "STRAIGHT";
									// Curve comes from how the swipe direction changed. Start and
									// end directions within a squared distance of 0.1 count as
									// straight. Otherwise, an end x greater than the start x gives
									// CURVE_RIGHT, a smaller one gives CURVE_LEFT, and equal x
									// stays STRAIGHT.
									if(decNorm.sqrMagnitude < 0.1f){
										curveState = "STRAIGHT";
									}else{
										if(startNorm.x < endNorm.x){
											curveState = "CURVE_RIGHT";
										}
										if(startNorm.x > endNorm.x){
											curveState = "CURVE_LEFT";
										}
									}
									
									// Speed and curve scale with swipe length, clamped to ±5 and
									// ±3 of their defaults. With -18 and -3, a 0.2 s swipe gives w
									// = -20.4 and curvePower = -1. A 1 s swipe gives -30 and 7,
									// which clamp to -23 and 0.
									float w = Mathf.Clamp(defVelo_r - (dragDuration * 12) , defVelo_r - 5, defVelo_r + 5);
									curvePower = Mathf.Clamp(defCurvePower + (dragDuration * 10) , defCurvePower - 3, defCurvePower + 3);
									
									// A swipe outside 0.14 to 0.3 s scatters the aim by a random
									// integer from -3 to 2 on each axis, because the integer
									// overload of Random.Range excludes its maximum.
									if(dragDuration < 0.14f || dragDuration > 0.3f){
										hitPosi += new Vector3(Random.Range(-3, 3), Random.Range(-3, 3), Random.Range(-3, 3));
									}
									
									// From here on, hitPosi is the world-space offset from the
									// ball to the aim.
									hitPosi -= shootObject.transform.position;
												
									// value is the horizontal distance d. x and z share w in
									// proportion to the offset, and yPow is the ballistic vertical
									// speed y·w/d + g·d/(2w) for a flight time of d/w.
									float value = Mathf.Sqrt(Mathf.Pow(hitPosi.x, 2) + Mathf.Pow(hitPosi.z, 2));
									float yPow = hitPosi.y * w / value + Physics.gravity.magnitude * value / (2 * w);
									
									float xPow = 0;
									curvePowerRadius = 0;
 									xPow = w * hitPosi.x / value;
									
									float zPow = w * hitPosi.z / value;
									Vector3 vDir = new Vector3(xPow, yPow, zPow);
									
									Debug.Log(hitPosi);
									Debug.Log(vDir);
											
									shootObject.rigidbody.velocity = vDir;
									
									// Z spin follows the sideways speed, so wider aims spin more,
									// while x spin stays fixed at 10.
									float spin = w * hitPosi.x / value ;
									shootObject.rigidbody.angularVelocity = new Vector3(10f, 0f, spin * -1.2f);
									
									kickAttempt--;
									EventManager.BallLaunch();
									EventManager.KickAttemptUpdate(kickAttempt);
									// Input stays locked until OnResetPosition. isLaunch starts
									// the auto-reset timer in FixedUpdate.
									touchEnable = false;
									dragShootEnable = false;
									launchTime = Time.time;
									isLaunch = true;
									// The long trail shows the flight, and reset cuts it to 0.01
									// so the jump back leaves no streak.
									shootObject.GetComponent<TrailRenderer>().time = 0.5f;
								}
							}
						}
					}
				}
			}
		}
	}
	
	void OnDrag(DragInfo drag){
		// dragDuration still holds the start time here, so a swipe held past 0.55 s can never
		// launch.
		float dDur = Time.time - dragDuration;
		if(dDur > 0.55f){
		 	dragShootEnable = false;
		}
	}
	
	void FixedUpdate(){
		if(isSkip == false){
			if(isLaunch){
				if(curvePowerRadius > 0){
					shootObject.rigidbody.AddForce(new Vector3(curvePower * -1f, 0, 0));
				}else if(curvePowerRadius < 0){
					shootObject.rigidbody.AddForce(new Vector3(curvePower, 0, 0));
				}
			}
		}
		// Time.time is scaled, so during slow motion the 4.5 s takes longer in real time.
		if(isLaunch){
			if(Time.time - launchTime > 4.5f){
				OnResetPosition();
			}
		}
	}
	
	void OnTriggerHit(Collider collider){
		// Trigger volumes add no score. reset returns the ball, hidden objects vanish at once, and
		// a stack counts as a goal: its parent hides after a second while the summary shows for a
		// second.
		if(collider.tag == "reset"){
			OnResetPosition();
		}else{
			Vector3 pos = collider.transform.position;
			pos.y += 1;
			if(collider.tag == "hidden"){
				collider.gameObject.SetActiveRecursively(false);
			}else if(collider.tag == "stack"){
				Debug.Log("GOOOLLLLL");
				isGoal = true;
				StartCoroutine(ASyncDestroyObject(collider.transform.parent.gameObject, pos, false));
				StartCoroutine(AsyncLoadGreat());
			}		
		}
	}
	
	public void OnHit(Collision collision, string name){
		// Every collision call arms tap-to-reset and damps the ball to 20% spin and 88% speed, so
		// repeated contacts compound.
		isSkip = true;
		tapToReset = true;
		
		shootObject.rigidbody.angularVelocity = shootObject.rigidbody.angularVelocity * 0.2f;
		shootObject.rigidbody.velocity = shootObject.rigidbody.velocity * 0.88f;
		Vector3 pos = collision.transform.position;
		int curveBonus =  0;
		int chainBonus = 0;
		switch(collision.collider.tag){
			case "target":
			case "targetNonRandom":
				// Launch lowers kickAttempt, so a match one above means the previous ball also
				// hit: that extends the streak. An equal value means the same ball hit again: that
				// is a chain worth 100. Example with 5 balls: the first launch makes it 4, and a
				// hit resets the combo and stores 4. A second target hit by that ball is then a
				// chain. The next ball makes it 3, and its hit raises the combo to 1.
				if(streakCount == kickAttempt + 1){
					streakCombo++;
					EventManager.StreakShot(collision.transform, streakCombo);
				}else if(streakCount == kickAttempt){
					EventManager.DoubleHit(collision.transform);
					chainBonus = 100;
				}else{
					streakCombo = 0;
					EventManager.StreakShot(collision.transform, streakCombo);
				}
				
				if(curveState != "STRAIGHT"){
					EventManager.CurveShot(collision.transform);
					curveBonus = 50;
				}
				streakCount = kickAttempt;
				
				AddScore(streakCombo, curveBonus, chainBonus , 0, 100);
				StartCoroutine(ASyncDestroyObject(collision.gameObject, pos, true));
				// Untagging drops later hits on this object to the default case, so each target
				// scores once.
				collision.collider.tag = "Untagged";
				break;
			case "hidden":
				AddScore(0, 0, 0, 0, 0);	
				StartCoroutine(ASyncDestroyObject(collision.gameObject, pos, false));
				collision.collider.tag = "Untagged";
				break;
			case "stack":
				Debug.Log("GOOOLLLLL");
				isGoal = true;
				if(curveState != "STRAIGHT"){
					EventManager.CurveShot(collision.transform);
					curveBonus = 50;
				}
				// A goal pays 250 × qteVal, which is 250 after a good QTE and 50 otherwise, plus
				// 50 if the shot curved.
				AddScore(0, curveBonus, 0, 0, (int)(250 * qteVal));
				// Untagging every stack piece under the same parent stops the rest of that stack
				// from scoring again.
				foreach(Transform trans in collision.transform.parent.transform.GetComponentsInChildren<Transform>()){
					if(trans.tag == "stack"){
						trans.tag = "Untagged";
					}
				}
				collision.rigidbody.AddExplosionForce(0.3f, collision.transform.position, 1f);
				StartCoroutine(ASyncDestroyObject(collision.transform.parent.gameObject, pos, false));
				StartCoroutine(AsyncLoadGreat());
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// The multiplier applies only for a streak of exactly 2, 4 or 6, so 3 or 5 score at 1×.
	/// Example: streak 2, curve 50, chain 100 and point 100 give 100·2 + 50 + 100 = 350.
	/// totalStreak counts calls with a non-zero streak, not combo length.
	/// </summary>
	public void AddScore(int streak, int curve, int chain, int ball, int point){
		int multiple = 1;
		switch(streak){
			case 2:
				multiple = 2;
				break;
			case 4:
				multiple = 4;
				break;
			case 6:
				multiple = 6;
				break;
			default:
				multiple = 1;
				break;
		}
		int totalScore = point * multiple + curve + chain;
		score += totalScore;
		
		if(streak != 0){
			totalStreak++;
		}
		
		totalCurve += curve;
		totalChain += chain;
		totalBall += ball;
		EventManager.ScoreUpdate(score, totalStreak, totalCurve, totalChain, totalBall);
	}
	
	/// <summary>
	/// Clears flight state and puts the ball back still at its rest pose. Touch reopens only while
	/// the parameter page is closed. With no balls left, it locks touch and reports game over,
	/// passed if any goal happened this round, since isGoal is never cleared.
	/// </summary>
	public void OnResetPosition(){
		isSkip = false;
		isLaunch = false;
		swipeLock = false;
		tapToReset = false;
		
		shootObject.GetComponent<TrailRenderer>().time = 0.01f;
		shootObject.transform.localPosition = startPosition;
		shootObject.transform.localRotation = startQuater;
		shootObject.rigidbody.velocity = Vector3.zero;
		shootObject.rigidbody.angularVelocity = Vector3.zero;
		EventManager.BallResetPosition();
		if(!menuOpened){
			touchEnable = true;
			dragShootEnable = false;
		}
		
		if(kickAttempt == 0){
			touchEnable = false;
			if(isGoal){
				EventManager.GameOverNotif(true);
			}else{
				EventManager.GameOverNotif(false);
			}
		}
	}
	
	/// <summary>
	/// Loads the main menu after a goal, otherwise reloads the current scene.
	/// </summary>
	void ChangeLevel(){
		if(isGoal){
			Application.LoadLevel("TorrazoSplashMainMenu");
		}else{
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
	
	/// <summary>
	/// The object stays visible for one second so its physical reaction plays before it is hidden.
	/// </summary>
	IEnumerator ASyncDestroyObject(GameObject go, Vector3 pos, bool spawnCoin){
		LoadParticle(pos);
		yield return new WaitForSeconds(1.0f);
		go.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Shows go 0.2 above pos and 1 lower in z for 0.9 s, then hides it and parks it at (0, 0,
	/// -11).
	/// </summary>
	IEnumerator ASyncLoadPoint(GameObject go, Vector3 pos){
		go.SetActiveRecursively(false);
		pos = new Vector3(pos.x, pos.y + 0.2f, pos.z - 1);
		go.transform.position = pos;
		
		go.SetActiveRecursively(true);
		yield return new WaitForSeconds(0.9f);
		go.SetActiveRecursively(false);
		go.transform.position = new Vector3(0, 0, -11);
	}
	
	void LoadParticle(Vector3 pos){
	}
	
	void OnResetLevel(){
		Application.LoadLevel(Application.loadedLevel);
		isSkip = false;
		isLaunch = false;
		touchEnable = true;
		dragShootEnable = false;
		tapToReset = false;
		coinCounter = 0;
	}
	
	void OnSpawnFinished(){
		// Rebroadcasts the current ball count once spawning finishes.
		EventManager.KickAttemptUpdate(kickAttempt);
	}
	
	public void OnParamOpen(){
		touchEnable = false;
		menuOpened = true;
	}

	public void OnParamClose(){
		touchEnable = true;
		menuOpened = false;
	}

	public void OnParamNext(){

	}

	public void OnParamBack(){

	}
	
	public void OnSoundButton(){
	}
	
	/// <summary>
	/// Kick-off unlocks input and reveals the bullseye targets.
	/// </summary>
	void OnKickOff(){
		OnParamClose();
		bullseye.SetActiveRecursively(true);
	}
	
	void OnQteFinished(float val){
		// A value from 0.95 to 1.05 inclusive succeeds: the bullseye grows by 0.5 per axis and
		// goals pay in full. Otherwise it shrinks by 0.5 and goals pay 20%. Each call changes the
		// scale again, so results accumulate.
		if(val >= 0.95f && val <= 1.05f){
			bullseye.transform.localScale += new Vector3(0.5f,0.5f,0.5f);
			qteVal = 1.0f;
		}else{
			bullseye.transform.localScale -= new Vector3(0.5f,0.5f,0.5f);
			qteVal = 0.2f;
		}
	}
	
	IEnumerator AsyncLoadGreat(){
		uiSummary.SetActiveRecursively(true);
		yield return new WaitForSeconds(1f);
		uiSummary.SetActiveRecursively(false);
	}
}
