/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class WardrobeManager : MonoBehaviour {
	void Start () {
	}

	void Update () {
	}


}
