/*
 * Moves the object back and forth along x by distance units with a linear iTween ping-pong loop
 * started in Start, each leg taking time seconds.
 */
using UnityEngine;

public class FlyingCardboardController : MonoBehaviour {

    public int distance = 5;
    public int time = 6;
    Vector3 initPos;
    
	void Start() {
        initPos = transform.position;

        iTween.MoveBy(gameObject, iTween.Hash("x", distance, "time", time, "easetype", "linear", "looptype", "pingPong"));
	}
    void ResetClone(GameObject clone) {
    }	

}
