/*
 * Disables its own box collider when the ball passes through and re-enables it on each ball reset,
 * so the trigger reacts to the ball only once per attempt.
 */
using UnityEngine;

public class GoalTriggerController : MonoBehaviour {

	void OnEnable () {
		EventManager.onBallResetPositionE += BallResetPosition;
	}

	void OnDisable () {
		EventManager.onBallResetPositionE -= BallResetPosition;
	}

	private void OnTriggerEnter (Collider collider) {
		if (collider.gameObject.name == "Ball") {
			gameObject.GetComponent<BoxCollider>().enabled = false;
		}
	}

	void BallResetPosition () {
		gameObject.GetComponent<BoxCollider>().enabled = true;
	}
}
