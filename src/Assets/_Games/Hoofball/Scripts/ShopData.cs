/*
 * An empty MonoBehaviour whose Start and Update hooks do no work.
 */
using UnityEngine;

public class ShopData : MonoBehaviour {

	#region Unity Methods
	void Start() {
	}

	void Update() {
	}

	#endregion
}
