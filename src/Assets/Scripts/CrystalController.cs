/*
 * Gives a crystal a random strength of 1 to 3 hits. Each ball hit lowers the strength and plays a
 * coin sound, and the hit at strength 1 deactivates the object. A coroutine sets the material and
 * tag from the current strength every 0.2 seconds, so a change shows up after a delay of up to
 * that long.
 */
using UnityEngine;
using System.Collections;

public class CrystalController : MonoBehaviour {

	public Material[] material;
	private int crystalState;

	void Start () {
		// The integer Random.Range excludes its upper bound, so this yields 1, 2 or 3.
		crystalState = Random.Range(1,4);

		StartCoroutine(FixedNumerator());
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.collider.name == "Ball") {
			switch (crystalState) {
				case 1 :
					gameObject.SetActiveRecursively(false);
					break;
				case 2 :
					crystalState--;
					break;
				case 3 :
					crystalState--;
					break;
			}

			//Coin Sound
			AudioController.Play("Sound_Coin");
		}
	}

	private IEnumerator FixedNumerator () {
		while (true) {
			yield return new WaitForSeconds(0.2f);

			switch (crystalState) {
				case 1 :
					renderer.material = material[2];
					gameObject.tag = "crystal";
					break;
				case 2 :
					renderer.material = material[1];
					gameObject.tag = "crystal2";
					break;
				case 3 :
					renderer.material = material[0];
					gameObject.tag = "crystal3";
					break;
			}
		}
	}	
}
