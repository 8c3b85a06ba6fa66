/*
 * Keeps a set of target shirts of which only a few are active at once. Start hides all of them and
 * activates initialSpawn of them at random. When the ball triggers a shirt tagged jersey, one more
 * inactive shirt is activated at once. The hit shirt's parent is deactivated 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class TargetJerseyController : MonoBehaviour {

	public GameObject[] shirts;
	public int initialSpawn = 2;

	private void OnEnable () {
		EventManager.onBallTriggerE += OnHitTrigger;	
		EventManager.onKickOffE += OnKickOff;	
	}

	private void OnDisable () {
		EventManager.onBallTriggerE -= OnHitTrigger;
		EventManager.onKickOffE -= OnKickOff;	
	}

	private void Start () {
		foreach (GameObject o in shirts) {
			o.SetActiveRecursively(false);
		}

		SpawnShirts(initialSpawn);		
	}

	private void SpawnShirts (int spawnCount) {
		int count = 0;
		float chance = 0.3f;
		//choose a random jersey
		do {
			// Each pass gives every inactive shirt a 30% chance. Passes repeat until spawnCount
			// shirts are activated or no inactive shirt is left, and array order decides which
			// shirt a pass reaches first.
			foreach (GameObject o in shirts) {
				if (count < spawnCount && Random.value < chance && !o.active) {
					o.SetActiveRecursively(true);
					count ++;
				}
			} 
		} while (count < spawnCount && System.Array.Exists(shirts, o => !o.active));
	}

	private void OnHitTrigger (Collider collider) {
		// Only a collider named shirt counts. RemoveJersey deactivates that collider's parent
		// object.
		if (collider.gameObject.tag == "jersey" && collider.name == "shirt") {
			SpawnShirts(1);
			StartCoroutine(RemoveJersey(collider));
		}
	}

	private void OnKickOff () {
		CallRespawnJersey();
	}

	private IEnumerator RemoveJersey (Collider collider) {
		yield return new WaitForSeconds(1.5f);
		collider.transform.parent.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Waits three seconds, then hides one random active shirt and shows one random inactive one.
	/// The shirt shown can be the one just hidden.
	/// </summary>
	private IEnumerator RespawnJersey () {
		yield return new WaitForSeconds(3);
		DestroyActiveJersey (1);
		SpawnShirts(1);
	}

	private void DestroyActiveJersey (int destroyCount) {
		int count = 0;
		float chance = 0.3f;
		//choose a random jersey
		do {
			// Mirrors SpawnShirts: each pass gives every active shirt a 30% chance until
			// destroyCount shirts are deactivated or no active shirt remains.
			foreach (GameObject o in shirts) {
				if (count < destroyCount && Random.value < chance && o.active) {
					o.SetActiveRecursively(false);
					count ++;
				}
			} 
		} while (count < destroyCount && System.Array.Exists(shirts, o => o.active));
	}

	private void CallRespawnJersey () {
		Debug.Log(SingletonMonoBehaviour<GameController>.Instance.stage);
		switch (SingletonMonoBehaviour<GameController>.Instance.level) {
		case 1 :
			break;
		case 2 :
			break;
		case 3 :
			break;
		}
	}
}
