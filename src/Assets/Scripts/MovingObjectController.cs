/*
 * Moves the object by (x, y, z) over animationTime, either looping back and forth or repeating the
 * same one-way trip. In one-way mode each run snaps back to the starting local position recorded
 * in Start. It then waits a random delay between 0.1 and delayTime seconds before moving again.
 */
using UnityEngine;

public class MovingObjectController : MonoBehaviour {

    public float x, y, z;
    public float animationTime;
	public bool isPingPong;

	private Vector3 initPosition;
	public float delayTime = 2.5f;

	void Start () {
		initPosition = transform.localPosition;
		Move();
	}

	void Move () {
		if(isPingPong) {
			iTween.MoveBy(gameObject, iTween.Hash("x", x, "y", y, "z", z, "time", animationTime, "looptype", iTween.LoopType.pingPong , "easetype", iTween.EaseType.linear));
		} else {
			float delay = Random.Range(0.1f,delayTime);
			transform.localPosition = initPosition;
			iTween.MoveBy(gameObject, iTween.Hash("x", x, "y", y, "z", z, "time", animationTime, "delay", delay, "easetype", iTween.EaseType.linear,
			                                      "oncomplete", "Move", "oncompletetarget", gameObject));			
		}
	}
}
