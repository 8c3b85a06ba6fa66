using UnityEngine;

public class SplashLoaderController : MonoBehaviour {
	public SplashLoaderController(){}
	// Use this for initialization
	void Start () {
		Application.LoadLevel("testMain");
	}
}
