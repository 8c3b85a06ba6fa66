/*
 * Shows the hourglass only while the bgFade object's renderer is enabled, and checks this on every
 * physics step.
 */
using UnityEngine;

public class LoadingHourglassController : MonoBehaviour {

	private GameObject bgFade;

	void Start () {
		bgFade = GameObject.Find("bgFade");
	}

	void FixedUpdate () {
		if (bgFade.renderer.enabled){
			renderer.enabled = true;
		}else{
			renderer.enabled = false;
		}
	}
}
