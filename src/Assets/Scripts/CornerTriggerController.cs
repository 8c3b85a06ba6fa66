/*
 * Enables the corner trigger when the ball is launched and disables it on reset, and fires the
 * goal-kick event a second after the ball enters it. The box collider starts disabled in Start, so
 * the ball can only set it off between a launch and the next reset.
 */
using UnityEngine;
using System.Collections;

public class CornerTriggerController : MonoBehaviour {

	private BoxCollider cornerCollider;

	private void Awake () {
		cornerCollider = GetComponent<BoxCollider>();
	}

	private void Start () {
		ResetTriggerParameter();
	}

	private void OnEnable () {
		EnableEventListener();
	}

	private void OnDisable () {
		DisableEventListener();
	}

	private void EnableEventListener () {
		EventManager.onBallResetPositionE += OnBallResetPos;
		EventManager.onBallLaunchE += OnBallLaunched;
	}

	private void DisableEventListener () {
		EventManager.onBallResetPositionE -= OnBallResetPos;
		EventManager.onBallLaunchE -= OnBallLaunched;
	}

	/// <summary>
	/// Unity runs an IEnumerator OnTriggerEnter as a coroutine. The collider is disabled only after
	/// the one-second wait, so each further entry during that wait starts its own delayed goal
	/// kick.
	/// </summary>
	private IEnumerator OnTriggerEnter (Collider collider) {
		if (collider.gameObject.name == "Ball") {
			yield return new WaitForSeconds(1);
			EventManager.OnGoalKick();
			cornerCollider.enabled = false;
		}
	}	

	private void OnBallResetPos () {
		ResetTriggerParameter();
	}

	private void OnBallLaunched () {
		cornerCollider.enabled = true;
	}

	private void ResetTriggerParameter () {
		cornerCollider.enabled = false;
	}
}
