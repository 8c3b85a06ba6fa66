using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Advances numberOfStep steps along z, each with a random sidestep. A ball hit after a step undoes
/// that step, and finishing the last step ends the game.
/// </summary>
public class MafiaController : MonoBehaviour {
	
	private const float SideStepValue = 1f;
	private const int HolderThreshold = 2;
	private const float StepDelay = 2f;
	
	public int numberOfStep = 10;
	public float totalDistance = 10f;
	public float animationTime = 1f;
	
	//move along z-axis
	private float _step;
	private float x;
	private float y;
	private float delay;
	
	// event private var
	private bool isVulnerable = false;
	private bool isHit = false;
	
	// other variable
	private int posHolder; 
	private int stepDone;
	private List<Transform> childCollider;
	
	//awake
	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {
		GetChild();
		DistancePerStep();
		
		delay = 0;
	}
	
	//===event===
	void OnEnable() {
		EnableEventListener();
	}
	
	void OnDisable() {
		DisableEventListener();
	}
	
	void EnableEventListener() {
		EventManager.onKickOffE += OnKickOff;
	}
	
	void DisableEventListener() {
		EventManager.onKickOffE -= OnKickOff;
	}
	
	// physic collision
	void OnCollisionEnter(Collision collision) {
		switch(collision.collider.name) {
			case "Ball":
			// Nothing can be undone before the first step. isHit allows only one step back per
			// step.
			if ( isVulnerable && stepDone != 0 ) {
			    if ( !isHit ) { //hack
			    	// Stopping by name works only because DelayedStep is started with its string
			    	// name.
			    	StopCoroutine("DelayedStep");
					StepBack();
					isHit = true;
                }
			}
			break;
		}
	}
	
	void OnKickOff() {
		MovePerStep();
	}

	// Update is called once per frame
	void Update () {
		
		// While hit, this keeps the tags cleared every frame, overriding the tag DelayedStep sets
		// during the wait.
		if (isHit) {
			foreach(Transform var in childCollider) {
				var.tag = "Untagged";
			}
		}
	}
	
	void MovePerStep() {
		
		stepDone++;
		
		isVulnerable = false; // avoid mafia plate from detecting more than 1 hit per step
		isHit = false;
		
		// reset collider tags to avoid double coin when player press KickOff twice
		foreach(Transform var in childCollider) {
			var.tag = "Untagged";
		}
		
		Debug.Log("go");
		iTween.MoveBy(gameObject, iTween.Hash("x", x, "y", y, "z", _step, "delay", delay, "time", animationTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteStep", "oncompletetarget", gameObject));
	}
	
	void OnCompleteStep() {
		
		isVulnerable = true; //function onCollisionEnter active
		
		// posHolder counts net sidesteps and is kept within ±2. From 2, a right roll reaches 3, so
		// the step turns left and the count lands on 1.
		float offsetRandom = Random.value;
		
		// don't do the complicate math, because it became more complicate
		
		if ( offsetRandom < 0.6f ) { // chance 60%
			// go right
			x = SideStepValue;
			posHolder++;
			if ( posHolder > HolderThreshold ) {
				// counter side stepping
			    x = -SideStepValue;
			    posHolder -= 2;
			}
		}
		else { //chance 40%
		    // go left
			x = -SideStepValue;
			posHolder--;
			if ( posHolder < -HolderThreshold ) {
				// counter side stepping
			    x = SideStepValue;
			    posHolder += 2;
			}
		}
		
		// StepBack also ends in OnCompleteStep, so after a hit a new sidestep is rolled and the
		// next step is scheduled.
		if ( stepDone < numberOfStep ) {
			StartCoroutine("DelayedStep");
		}
		else {
			SetGameOver();
		}
	}
	
	IEnumerator DelayedStep() {
		
		foreach(Transform child in childCollider) {
			child.tag = "maling"; // moving should not give coin
		}
		
		yield return new WaitForSeconds(StepDelay);
		
		MovePerStep();
	}
	
	void DistancePerStep() {
		// numberOfStep must be above zero. 10 units over 10 steps gives 1 unit per step.
		_step = totalDistance / numberOfStep;
	}
	
	void StepBack() {
		stepDone--;
		
		isVulnerable = false;
		
		// Takes the last sidestep back out of posHolder. The step back itself moves only along -z
		// because x becomes 0.
		posHolder -= (int)(x / SideStepValue);
		x = 0;
		
		Debug.Log("back");
		iTween.MoveBy(gameObject, iTween.Hash("x", x, "y", y, "z", (-_step), "delay", delay, "time", animationTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteStep", "oncompletetarget", gameObject));
	}
	
	void GetChild() {
		childCollider = new List<Transform>(GetComponentsInChildren<Transform>());
	}
	
	void SetGameOver() {
		EventManager.OnGladiatorGameFinished();
	}
}
