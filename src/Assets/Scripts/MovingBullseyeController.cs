/*
 * Drives a bullseye, or for bullseye_red its parent, in straight iTween moves named bullseyeMove
 * that chain into each other through the oncomplete callback. A random offset is chosen at start.
 * Hitting a limiter stops the move, flips the matching axis and randomizes the other one. A ball
 * hit picks a new offset and, with isLockRandom, limits motion to one axis. Before each move,
 * lockX and lockY zero their axis.
 */
using UnityEngine;

public class MovingBullseyeController : MonoBehaviour {

    public float speed = 1.0f;
    public bool lockX = false;
    public bool lockY = false;
    public bool isLockRandom = false;
    private float x;
    private float y;
    private GameObject movingGameobject;

	public void StopMovement () {
		SetMovingGameobject();
		iTween.StopByName(movingGameobject, "bullseyeMove");
	}

	public void MoveFromStop () {
		int tries = 0;
		// Makes up to four draws for an offset of at least 1 on both axes. After that the last
		// draw is used even if one axis is 0; for example, x = 0 gives a purely vertical move.
		do {
			x = Random.Range(-10,10);
			y = Random.Range(-5,5);
			tries ++;
			if(tries > 3) break;

		} while (Mathf.Abs(x) < 1 || Mathf.Abs(y) < 1);

		Move();
	}

	void Start () {
		MoveFromStop();
	}

	void Move () {
		if (lockX) {x = 0;}
		if (lockY) {y = 0;}

		SetMovingGameobject();

        // With both axes locked no tween starts, so the chain of moves ends.
        if (!lockX || !lockY) {
			iTween.MoveBy(movingGameobject, iTween.Hash("name", "bullseyeMove", "x", x, "y", y, "speed", speed, "oncomplete", "Move", "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
        }
	}

	void OnTriggerEnter(Collider col) {
		if (col.name == "Ball") {
			x = Random.Range(-10, 10);
			y = Random.Range(-5, 5);

			if(isLockRandom) {
				StopMovement();
				// Exactly one axis ends up locked, because lockY is always set to the opposite of
				// lockX.
				if(Random.value > 0.5f) {
					lockX = true;
					lockY = !lockX;
				} else {
					lockX = false;
					lockY = !lockX;
				}
			}

		    Move ();
		    return;
		} else if(col.tag == "limiter") {
			if (!lockX || !lockY) {StopMovement();}
		}

		switch (col.name) {
			case "limiterTop":
				// Top and bottom limiters reverse vertical motion, and left and right limiters
				// reverse horizontal motion.
				y *= -1;
				if (!lockX) {
					x = Random.Range(-10,10);
				}
				break;
			case "limiterBot":
				y *= -1;
				if (!lockX) {
					x = Random.Range(-10,10);
				}
				break;
			case "limiterLeft":
				x *= -1;
				if (!lockY) {
					y = Random.Range(-5,5);
				}
				break;
			case "limiterRight":
				x *= -1;
				if (!lockY) {
					y = Random.Range(-5,5);
				}
				break;
		}

		Move();
	}

	void SetMovingGameobject () {
		switch (gameObject.name) {
		case "bullseye_red" :
			movingGameobject = transform.parent.gameObject;
			break;
		default :
			movingGameobject = gameObject;
			break;
		}
	}
}
