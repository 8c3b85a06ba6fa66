/*
 * Runs a defender that roams sideways near the bullseye and hops when the ball is launched.
 * FixedUpdate calls whichever method AIstate holds; the follow and wait states do nothing, so
 * visible motion comes from iTween. That motion is a ping-pong roam, then on launch a 0.4 s rise
 * of one unit, a 0.4 s drop and a fresh roam. The heading states instead lerp toward targetPos and
 * back to jumpPos in two phases.
 */
using UnityEngine;
using System.Collections;

public class DefenderController : MonoBehaviour {

	private const float AI_COROUTINE_UPDATE = 0.02f;

	private const float headingSpeed = 1.0f;
	private const float headingDelay = 0.5f;

	private delegate void AIdelegate();
	private AIdelegate AIstate;

	private Vector3 targetPos = Vector3.zero;
	
	private float followSpeed = 5f;
	private float roamSpeed = 0.1f;
	private int roamCount;
	
	/// <summary>
	/// Guards RoamAroundTarget so only one roaming tween is started; OnBallLaunched clears it,
	/// which lets EndJump start a new roam.
	/// </summary>
	private bool isTween = false;

	private float headingTime;
    private float headingDistance;
    private Vector3 jumpPos;
	
	//awake
	void Awake () {

	}
	
	// Use this for initialization
	void Start () {
		ResetHeaderPosition();
		
		AIstate = FollowTarget;
		
		RoamAroundTarget();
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
		AIstate = FollowTarget;
		// The roam is stopped first so the jump's MoveBy does not fight the ping-pong MoveTo.
		iTween.Stop(gameObject, "MoveTo");
		isTween = false;
		
		Jump();
	}
	
	void WaitForBall() {
	}
	
	void FollowTarget() {
	}
	
	void RoamAroundTarget() {
		Transform target = GameObject.Find("bullseye_objects").transform;
		
		Vector3 checkInverseTargetPos = transform.InverseTransformPoint(target.position);
		Vector3 checkInverseSelfPos = transform.InverseTransformPoint(transform.position);
		
		int direction;
		if (checkInverseTargetPos.x > 0) {
			direction = 2;
		} else {
			direction = -2;
		}
		
		// Works in the defender's own local space so only its local x changes: it aims at the
		// bullseye's local x plus up to 3 units either way, keeping its own local y and z.
		Vector3 newVector = new Vector3(checkInverseTargetPos.x + UnityEngine.Random.Range(-3f, 3f), checkInverseSelfPos.y, checkInverseSelfPos.z);
		newVector = transform.TransformPoint(newVector);
		
		float timeOffset = Random.Range(1f, 3f);
		
		if (!isTween) {
			isTween = true;
			iTween.MoveTo(gameObject, iTween.Hash("position", newVector, "time", timeOffset, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
		}
	}
	
	void Jump() {
		iTween.MoveBy(gameObject, iTween.Hash("x", 0, "y", 1, "z", 0, "time", 0.4f, "oncomplete", "Landing", "oncompletetarget", gameObject));
	}
	
	void Landing() {
		iTween.MoveBy(gameObject, iTween.Hash("x", 0, "y", -1, "z", 0, "time", 0.4f, "oncomplete", "EndJump", "oncompletetarget", gameObject));	
	}
	
	void EndJump() {
		RoamAroundTarget();
	}
	
	void HeaderJumping() {
		float distCovered = (Time.time - headingTime) * headingSpeed;
		float fractionOfJourney = distCovered / headingDistance;
		
		transform.position = Vector3.Lerp(transform.position, targetPos, fractionOfJourney);
		
		// Each step lerps from the current position with a growing fraction; with distance 2 and
		// speed 1 the switch to landing comes after 0.6 seconds.
		if (fractionOfJourney >= 0.3f) { 
			headingTime = Time.time;			
		    headingDistance = Vector3.Distance(transform.position, jumpPos);
		    AIstate = HeaderLanding;
		}
	}
	
	IEnumerator DelayedHeading() {
		yield return new WaitForSeconds(headingDelay);
		
		headingTime = Time.time;
		headingDistance = Vector3.Distance(transform.position, targetPos);
		jumpPos = transform.position;
		
		AIstate = HeaderJumping;
	} 
	
	void HeaderLanding() {
		float distCovered = (Time.time - headingTime) * headingSpeed;
		float fractionOfJourney = distCovered / headingDistance;
		
		transform.position = Vector3.Lerp(transform.position, jumpPos, fractionOfJourney);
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
