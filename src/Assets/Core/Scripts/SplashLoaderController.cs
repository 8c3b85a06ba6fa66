using UnityEngine;

public class SplashLoaderController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Leaves the splash scene as soon as it starts.
		Application.LoadLevel("testMain");
	}
}
