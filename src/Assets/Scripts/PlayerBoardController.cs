/*
 * Moves the board back and forth by (x, y, z) in a linear ping-pong loop that starts after
 * initDelay. With isCummulative set, every ball reset shortens animationTime by cummulativeVal,
 * with a floor of 0.2. It then snaps the board back to its start and restarts the loop, so the
 * board speeds up attempt by attempt.
 */
using UnityEngine;

public class PlayerBoardController : MonoBehaviour {

	public float x, y, z;
	public float animationTime;
	public bool isCummulative;
	public float cummulativeVal;
	public float initDelay;

	private int count = 0;
	Vector3 initPos;

	void Start () {
		initPos = transform.localPosition;
		Move();
	}

	void OnEnable () {
		EventManager.onBallResetPositionE += OnBallResetPosition;
	}

	void OnDisable () {
		EventManager.onBallResetPositionE -= OnBallResetPosition;
	}

	void Move () {
		iTween.MoveBy(gameObject, iTween.Hash("x", x, "y", y,"z", z, "delay", initDelay, "time", animationTime, "looptype", iTween.LoopType.pingPong , "easetype", iTween.EaseType.linear));
	}

	void OnCompleteMove () {
		
	}

	void OnBallResetPosition () {
		if (isCummulative) {
			// For example, 1.0 with cummulativeVal 0.3 gives 0.7, then 0.4, then 0.1, which is
			// clamped to 0.2.
			animationTime -= cummulativeVal;
			if (animationTime < 0.2f) {animationTime = 0.2f;}
			iTween.Stop(gameObject);
			transform.localPosition = initPos;
			Move();
		}
	}
}
