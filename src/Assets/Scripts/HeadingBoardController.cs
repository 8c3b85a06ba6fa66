/*
 * Moves a heading striker that tracks the bullseye and jumps at it after each ball launch.
 * FixedUpdate runs the method in AIstate, and FollowTarget eases toward the bullseye. A launch
 * starts DelayedHeading, which after headingDelay records the start time, target and start
 * position and switches to HeaderJumping. HeaderLanding then returns to the start and hands back
 * to FollowTarget. When isAnimated is set, the sprite shows heading_1 while following, heading_2
 * while rising and heading_3 after ball contact or while landing.
 */
using UnityEngine;
using System.Collections;

public class HeadingBoardController : MonoBehaviour {

	private const float AI_COROUTINE_UPDATE = 0.02f;

	private const float moveSpeed = 3.0f;
	private const float headingSpeed = 1.0f;
	
	public bool isDefender = false;
	public bool isAnimated = false;

	private tk2dSprite strikerSprite;
	
	public float radius = 1f;
	public float headingDelay = 0.5f;
	public Color color = Color.white;
	
	// private var
	private delegate void AIdelegate();
	private AIdelegate AIstate;
	
	private Vector3 targetPos = Vector3.zero;
	
	private float followSpeed = 5f;
	
	private Vector3 bullseyePos;
    private Vector3 selfPos;
	private Vector3 jumpTargetPos;

	private Vector3 movePos;
	
	// heading variable
	private float headingTime;
    private float headingDistance;
    private Vector3 jumpPos;
	
	private bool isHeadingTriggered = false;
	
	//awake
	void Awake () {
		// The sprite is fetched only for animated strikers, and every sprite change below is
		// guarded by the same flag.
		if ( isAnimated ) {
			strikerSprite = GetComponent<tk2dSprite>();
		}
	}
	
	// Use this for initialization
	void Start () {
		ResetHeaderPosition();
		
		if (isAnimated) {
			strikerSprite.spriteId = strikerSprite.Collection.GetSpriteIdByName("heading_1");
		}
		
		AIstate = FollowTarget;
	}
	
	//===event===
	void OnEnable() {
		EnableEventListener();
	}
	
	void OnDisable() {
		DisableEventListener();
	}

	void EnableEventListener() {
		EventManager.onBallLaunchE += OnBallLaunched;
	}
	
	void DisableEventListener() {
		EventManager.onBallLaunchE -= OnBallLaunched;
	}
	
	void OnBallLaunched() {
		StartCoroutine(DelayedHeading());
	}
	
	// collider detect
	void OnTriggerEnter (Collider collider) {
		if ( isAnimated ) {
			if (collider.name == "Ball") {
				strikerSprite.spriteId = strikerSprite.Collection.GetSpriteIdByName("heading_3");
				isHeadingTriggered = true;
			}
		}
	}
	
	IEnumerator AIcoroutine() {
		yield return new WaitForSeconds(AI_COROUTINE_UPDATE);
	}
	
	// wait for ball input from user
	void WaitForBall() {
	}
	
	void FollowTarget() {
		
		if ( isAnimated ) {
			strikerSprite.spriteId = strikerSprite.Collection.GetSpriteIdByName("heading_1");
		}
		
		targetPos = GameObject.Find("bullseye_objects").transform.position;
		
		Vector3 newTargetPos = new Vector3(targetPos.x, transform.position.y, targetPos.z);
		
		// Defenders convert to local space so they slide only along their own local x. They also
		// store a jump target at the bullseye's local x and y but their own local z.
		if (isDefender) {
		
			Transform target = GameObject.Find("bullseye_objects").transform;
		
			bullseyePos = transform.InverseTransformPoint(target.position);
		    
			selfPos = transform.InverseTransformPoint(transform.position);
			
			newTargetPos = new Vector3(bullseyePos.x, selfPos.y, selfPos.z);
			newTargetPos = transform.TransformPoint(newTargetPos);
			
			jumpTargetPos = new Vector3(bullseyePos.x, bullseyePos.y, selfPos.z);
			jumpTargetPos = transform.TransformPoint(jumpTargetPos);
		}
		
		if ( Vector3.Distance(transform.position, newTargetPos ) != 0 ) {
			// Lerping by Time.deltaTime closes that fraction of the remaining gap each step, so
			// 0.02 moves 2% closer and the approach slows as it nears.
			transform.position = Vector3.Lerp(transform.position, newTargetPos, Time.deltaTime);
		}
	}
	
	void MoveToTarget() {
		AIstate = FollowTarget;
	}
	
	void HeaderJumping() {
	
		float distCovered = (Time.time - headingTime) * headingSpeed;
		float fractionOfJourney = distCovered / headingDistance;
		
		transform.position = Vector3.Lerp(transform.position, targetPos, fractionOfJourney);
		
		if ( isAnimated ) {
			if (!isHeadingTriggered) {
				strikerSprite.spriteId = strikerSprite.Collection.GetSpriteIdByName("heading_2");
			}
		}
		
		// The phase ends after 0.3 x headingDistance / headingSpeed seconds, for example 0.9 s for
		// distance 3; landing then measures its own distance back to jumpPos.
		if (fractionOfJourney >= 0.3f) { 
			headingTime = Time.time;			
		    headingDistance = Vector3.Distance(transform.position, jumpPos);
		    AIstate = HeaderLanding;
		}
	}
	
	IEnumerator DelayedHeading() {
		yield return new WaitForSeconds(headingDelay);
		
		headingTime = Time.time;
		
		// Non-defenders keep the bullseye world position from the last FollowTarget call as the
		// jump target.
		if (isDefender) {
			targetPos = jumpTargetPos;
		}
		
		headingDistance = Vector3.Distance(transform.position, targetPos);
		jumpPos = transform.position;
		
		AIstate = HeaderJumping;
	} 
	
	void HeaderLanding() {
		float distCovered = (Time.time - headingTime) * headingSpeed;
		float fractionOfJourney = distCovered / headingDistance;
		
		transform.position = Vector3.Lerp(transform.position, jumpPos, fractionOfJourney);
		
		if ( isAnimated ) {
			strikerSprite.spriteId = strikerSprite.Collection.GetSpriteIdByName("heading_3");
		}
		
		if (fractionOfJourney >= 0.3f) {
			AIstate = FollowTarget;	
		}
	}
	
	void ResetHeaderPosition() {
	}
	
	void UpdateAI () {
		AIstate();
	}

	//===update===
	void FixedUpdate() {
		UpdateAI();
	}
}
