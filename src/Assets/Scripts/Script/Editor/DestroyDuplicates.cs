/*
 * After each level load, destroys the first other object whose name plus "(Clone)" equals this
 * object's name.
 */
using UnityEngine;

public class DestroyDuplicates : MonoBehaviour {
	void OnLevelWasLoaded(int level){
		GameObject[] objects = FindObjectsOfType (typeof(GameObject)) as GameObject[];

		foreach (GameObject obj in objects) {
			if (gameObject.name == obj.name + "(Clone)" && gameObject != obj) {
				DestroyImmediate (obj);
				return;
			}
		}
	}
}
