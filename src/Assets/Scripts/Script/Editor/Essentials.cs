/*
 * Clones each listed prefab that has no scene object with its name or its name plus "(Clone)",
 * keeps the clones across scene loads with DestroyDuplicates attached, then destroys itself.
 */
using UnityEngine;

public class Essentials : MonoBehaviour {
	public GameObject[] objectsToLoad;

	void Awake(){
		// Taken once before the loop, so a prefab listed twice in objectsToLoad is cloned twice.
		GameObject[] objects = FindObjectsOfType (typeof(GameObject)) as GameObject[];

		foreach (GameObject objectToLoad in objectsToLoad) {
			bool state = false;

			foreach (GameObject obj in objects) {
				if (obj.name == objectToLoad.name || obj.name == objectToLoad.name + "(Clone)") {
					state = true;
					break;
				} 
			}

			if (!state) {
				GameObject instantiation = Instantiate (objectToLoad) as GameObject;
				instantiation.AddComponent<DestroyDuplicates> ();

				DontDestroyOnLoad (instantiation);
			}
		}
		
		Destroy (gameObject);
	}
}
