/*
 * Turns its object about its own z axis by speed degrees each frame.
 */
using UnityEngine;

public class RotateGear : MonoBehaviour {
	public float speed = 1f;

	void Update () {
		transform.Rotate(0, 0, speed);
	}
}
