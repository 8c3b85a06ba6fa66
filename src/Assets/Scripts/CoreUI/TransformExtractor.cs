using UnityEngine;

public class TransformExtractor : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Logs the world position and rotation once, so placement values can be read from the
		// console.
		Debug.Log(transform.position + " " + transform.rotation);
	}
}
