/*
 * Target objects reaching the sea are untagged and hidden. All except object_collider also freeze
 * and raise SeaTrigger.
 */
using UnityEngine;

public class SeaColliderController : MonoBehaviour {
	
	void OnTriggerEnter(Collider collider){
		switch(collider.tag){
			case "target":
				if(collider.name != "object_collider"){
					EventManager.SeaTrigger();
					collider.rigidbody.isKinematic = true;
				}
				collider.tag = "Untagged";
				collider.gameObject.SetActiveRecursively(false);
				break;
		}
	}
}
