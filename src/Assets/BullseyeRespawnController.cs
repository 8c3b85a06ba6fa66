/*
 * Moves a bullseye to a random local position whenever the ball enters its trigger, or hides it
 * when respawning is disabled. For the object named bullseye_red, its parent is moved or hidden
 * instead of itself.
 */
using UnityEngine;
using System.Collections;

public class BullseyeRespawnController : MonoBehaviour {

	public bool spawnEnable = true;
	public float minX, maxX, minY, maxY;
	private Transform spawnGameobject;
	
	// Use this for initialization
	void Start () {
		switch(gameObject.name) {
			case "bullseye_red":
				spawnGameobject = transform.parent;
				break;
			default:
				spawnGameobject = transform;
				break;
		}
	}

	void OnTriggerEnter(Collider col) {
		if ( col.gameObject.name == "Ball" ) {
			if (spawnEnable) {
				Vector3 newPos = Vector3.zero;
				
				do {
				    float randomX = Random.Range(minX, maxX);
				    float randomY = Random.Range(minY, maxY);
				    newPos = new Vector3(randomX, randomY, spawnGameobject.localPosition.z);
				}
			    while( Mathf.Abs(newPos.x - spawnGameobject.localPosition.x) < 0.05f);
			
				StartCoroutine(LoadPos(newPos));
			}
			else {
				spawnGameobject.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	IEnumerator LoadPos(Vector3 newPos) {
		yield return new WaitForSeconds(0.05f);
		spawnGameobject.localPosition = newPos;
	}

}
