/*
 * At start, deactivates an object named bird_nest or kite unless GameController's matching nest or
 * kite flag is set. Objects with any other name are left as they are.
 */
using UnityEngine;

public class HiddenObjectSpawner : MonoBehaviour {

	void Start () {
		switch(gameObject.name) {
			case "bird_nest" :
				if ( !SingletonMonoBehaviour<GameController>.Instance.nest ) {
					gameObject.SetActiveRecursively(false);
				}
				break;
			case "kite" :
				if ( !SingletonMonoBehaviour<GameController>.Instance.kite ) {
					gameObject.SetActiveRecursively(false);
				} 
				break;
		}
	}
}
