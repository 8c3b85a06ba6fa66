/*
 * Repeatedly throws the object from its starting local position with random linear and angular
 * velocity. Start, and each collision with anything not tagged target, schedules a throw after a
 * random 0.5 to 2.5 seconds. isWaiting ignores collisions during that wait, so only one throw is
 * pending at a time.
 */
using UnityEngine;
using System.Collections;

public class ObjectThrower : MonoBehaviour {

	public int minVeloX;
	public int maxVeloX;
	public int minVeloY;
	public int maxVeloY;
	private Vector3 velo;
	private Vector3 angularVelo;
	private Vector3 startPos;
	private bool isWaiting;

	void Start () {
		startPos = transform.localPosition;
		StartCoroutine(DelayThrow(Random.Range(0.5f,2.5f)));
	}

	void OnCollisionEnter (Collision collision) {
		if (collision.collider.tag == "target" || isWaiting) {
			return;
		}
		StartCoroutine(DelayThrow(Random.Range(0.5f,2.5f)));
	}

	void ThrowObject () {
		transform.localPosition = startPos;

		rigidbody.isKinematic = false;
		// The integer Random.Range excludes the max, so minVeloX 2 and maxVeloX 5 give 2, 3 or 4,
		// and each spin component is 2 to 4.
		velo = new Vector3(Random.Range(minVeloX,maxVeloX), Random.Range(minVeloY,maxVeloY), 0);
		angularVelo = new Vector3(Random.Range(2, 5), Random.Range(2, 5), Random.Range(2, 5));
		rigidbody.velocity = velo;
		rigidbody.angularVelocity = angularVelo;
	}

	IEnumerator DelayThrow (float delay) {
		isWaiting = true;
		yield return new WaitForSeconds(delay);
		isWaiting = false;
		ThrowObject();
	}
}
