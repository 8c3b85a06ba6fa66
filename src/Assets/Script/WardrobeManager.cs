using UnityEngine;

public class WardrobeManager : MonoBehaviour {
	public WardrobeManager(){
	}
	void Start () {
	}

	void Update () {
	}


}
