/*
 * Moves a board that patrols sideways and dashes to line up with a smart target. Roaming repeats
 * an iTween MoveBy of roamingDistance along x from its own oncomplete, and hitting a limiter
 * trigger reverses the sign. An activated smart target stops the patrol and starts a named tween
 * to the target's x. Its completion, or a ball reset during it, clears _isMoving, may flip
 * direction and resumes roaming after a delay.
 */
using UnityEngine;

public class SmartBoardController : MonoBehaviour {

	/// <summary>
	/// Set while a dash is running, so further activations are ignored until MoveComplete.
	/// </summary>
	private bool _isMoving;
	
	private float _movingSpeed;
	
	private float _boardMoveDelay;
	
	public float[] boardDefaultSpeed = {3.0f, 4.0f, 5.0f};
	
	public float roamingSpeed = 2.0f;
	public float roamingDistance = 8.0f;
	
	// awake
	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {
		InitParameters();
		Roaming();
	}
	
	//===event===
	void OnEnable() {
		EnableEventListener();
	}
	
	void OnDisable() {
		DisableEventListener();
	}
	
	void EnableEventListener() {
		EventManager.onSmartTargetActivatedE	+=OnSmartTargetActivated;
		EventManager.onBallResetPositionE		+=OnBallResetPosition;
	}
	
	void DisableEventListener() {
		EventManager.onSmartTargetActivatedE	-= OnSmartTargetActivated;
		EventManager.onBallResetPositionE		-= OnBallResetPosition;
	}
	
	void OnCollisionEnter(Collision collision) {
	}
	
	void OnTriggerEnter(Collider collider) {
		BounceIfHitLimiter(collider);
	}
	
	void OnSmartTargetActivated(GameObject gameObject) {
		StopRoaming();
		MoveBoardToPosition(gameObject.transform.position);
	}
	
	void OnBallResetPosition() {
		if (_isMoving) {
				iTween.StopByName(gameObject, "moveToPos");
				// Stopping the dash by name skips its oncomplete, so MoveComplete is called
				// directly to resume roaming after 0.5 s instead of the usual 1 s.
				MoveComplete(0.5f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void FixedUpdate() {
	}
	
	void LateUpdate() {
	}
	
	// for public method
	
	public void MoveBoardToPosition(Vector3 targetPos) {
		
		if (!_isMoving) {
			_isMoving = true;
			
			Vector3 boardPos = ConversePosition(targetPos);
			
			RandomBoardMovingSpeed();
			
			iTween.MoveTo(gameObject, iTween.Hash("name", "moveToPos", "position",boardPos, "speed",_movingSpeed, "delay",_boardMoveDelay, "easetype",iTween.EaseType.easeOutQuad, "oncomplete","MoveComplete", "oncompletetarget", gameObject, "oncompleteparams", 1f));
		}
	}
	
	// for privte method
	
	void InitParameters() {
		_isMoving = false;
	}
	
	/// <summary>
	/// Takes object because iTween passes oncompleteparams that way; the shown callers pass a
	/// float, which the cast at the end needs.
	/// </summary>
	void MoveComplete(object parameters) {
		_isMoving = false;
		
		if (Random.value < 0.5f) {
			roamingDistance = roamingDistance * -1;
		}
		
		Invoke("Roaming", (float)parameters);
	}
	
	Vector3 ConversePosition(Vector3 inputVector) {
		Vector3 newVector;
		
		
		// The target is taken into the board's local space so only its local x is copied, keeping
		// the board on its own track.
		Vector3 checkInversePos = transform.InverseTransformPoint(inputVector);
		Vector3 myInversePos = transform.InverseTransformPoint(transform.position);
		
		newVector = new Vector3(checkInversePos.x, myInversePos.y, myInversePos.z);
		newVector = transform.TransformPoint(newVector);
		
		return newVector;
	}
	
	void RandomBoardMovingSpeed() {
		// base board moving speed upon challenge
		if (GameController.Instance) {
   			// Challenge is used as an index into boardDefaultSpeed, so it must stay within that
   			// array's length.
   			_movingSpeed = boardDefaultSpeed[GameController.Instance.challenge];
		}
		else {
			_movingSpeed = boardDefaultSpeed[0] + Random.Range(-0.8f, 0.8f);
		}

		_boardMoveDelay = Random.Range(0.2f, 0.5f);
		
		Debug.Log(_movingSpeed + ", " + _boardMoveDelay);
	}
	
	void BounceIfHitLimiter(Collider collider) {
		switch(collider.name) {
			case "limiterLeft":
			case "limiterRight":
			StopRoaming(); // iTween way
			roamingDistance *= -1;
			Roaming();
			break;
		}
	}
	
	//=============iTween============
	
	void Roaming() {
		iTween.MoveBy(gameObject, iTween.Hash("name", "roaming", "x",roamingDistance, "speed", roamingSpeed, "oncomplete","Roaming", "oncompletetarget", gameObject, "easetype",iTween.EaseType.linear));
	}
	
	void StopRoaming() {
		iTween.StopByName(gameObject, "roaming");
	}
}
