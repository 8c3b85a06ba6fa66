/*
 * Switches the parent's rigidbody from kinematic to physics-driven when an object named Ball, or
 * tagged target or ball, enters this trigger.
 */
using UnityEngine;

public class ExtraColliderController : MonoBehaviour {

	private GameObject parent;

	private void Awake () {
		parent = transform.parent.gameObject;
	}

	private void OnTriggerEnter (Collider collider) {
		switch (collider.name) {
		case "Ball" :
			parent.rigidbody.isKinematic = false;
			break;
		}
		switch (collider.tag) {
		case "target" :
			parent.rigidbody.isKinematic = false;
			break;

		case "ball" :
			parent.rigidbody.isKinematic = false;
			break;
		}
		
	}
}
