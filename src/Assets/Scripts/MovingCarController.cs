/*
 * Spawns a random car prefab as a child of this object and moves it by (x, y, z) over
 * animationTime. In ping-pong mode that single car loops back and forth. Otherwise each car waits
 * a random 0.5 to 3.1 seconds and drives once; on completion DestroyClone removes it and Move
 * spawns the next, so one car is on the road at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingCarController : MonoBehaviour {

    public float x, y, z;
    public float animationTime;
	public bool isPingPong;

    public List<GameObject> cars;
    private GameObject car;

    private float delay = 0;

	void Start () {
		Move();
	}

	void Move () {
        if (cars.Count > 0) {
            int rand = Random.Range(0, cars.Count);
            car = Instantiate(cars[rand], transform.localPosition, transform.rotation) as GameObject;
            car.transform.parent = transform;
            car.transform.localPosition = Vector3.zero;
            // Only the prefab at list index 1 gets this 5-unit lift on top of the zeroed local
            // position.
            if (rand == 1) {
                car.transform.localPosition += new Vector3(0, 5, 0);
            }
        }

		// With an empty cars list no car exists, so Move returns here and nothing moves.
		if (car == null) { return; }
		if(isPingPong) {
			iTween.MoveBy(car, iTween.Hash("x", x, "y", y, "z", z, "time", animationTime, "looptype", iTween.LoopType.pingPong , "easetype", iTween.EaseType.linear));
		} else {
			delay = Random.Range(0.5f, 3.1f);
            
            iTween.MoveBy(car, iTween.Hash("x", x, "y", y, "z", z, "time", animationTime, "delay", delay, "easetype", iTween.EaseType.linear,
			                               "oncomplete", "DestroyClone", "oncompletetarget", gameObject));			
		}
	}

    void DestroyClone () {
        Destroy(car);
        Move();
    }
}
