/*
 * Places the camera parent at one of the objects tagged kickPos and moves it to a different random
 * one after each ball reset. Start finds the index whose position matches the camera's current
 * one, then snaps to it. On reset, OnBallResetPos picks a new index, and SetCameraPosition applies
 * that position and rotation after cameraDelay seconds. With enable false the camera stays put,
 * although the index still changes.
 */
using UnityEngine;

public class KickingPositionController : MonoBehaviour {

	private Transform cameraParent;
	private GameObject[] kickingPos;
	private int posCount;
	private int currentPos;
	private GameObject ball;

	public bool enable = true;
	public float cameraDelay = 0.3f;

	private void Awake () {
		GetAllPosition();
		ball = GameObject.Find("Ball");
		cameraParent = GameObject.Find("Camera Parent").transform;
		currentPos = 0;
	}

	private void Start () {
		// If several kickPos objects share the camera's position, the last match wins. With no
		// match, the index stays 0.
		for (int i = 0; i < kickingPos.Length; i ++) {
			if (kickingPos[i].transform.position == cameraParent.transform.position) {
				currentPos = i;
			}
		}

		SetCameraPosition();

	}

	private void OnEnable () {
		EnableEventListener();
	}

	private void OnDisable () {
		DisableEventListener();
	}

	private void GetAllPosition () {
		kickingPos = GameObject.FindGameObjectsWithTag("kickPos");
		posCount = kickingPos.Length;
	}

	private void EnableEventListener () {
		EventManager.onBallResetPositionE += OnBallResetPos;
	}

	private void DisableEventListener () {
		EventManager.onBallResetPositionE -= OnBallResetPos;
	}


	private void SetCameraPosition () {
		if (!enable) { return; }
		if(currentPos > kickingPos.Length)
		{
			OnBallResetPos();
		}

		cameraParent.position = kickingPos[currentPos].transform.position;
		cameraParent.eulerAngles = new Vector3(kickingPos[currentPos].transform.rotation.eulerAngles.x, 
		                                       kickingPos[currentPos].transform.rotation.eulerAngles.y, 
		                                       kickingPos[currentPos].transform.rotation.eulerAngles.z);
	}

	private void OnBallResetPos () {
		int val = 0;
		int t = 0;

		// Redraws to avoid repeating the current index, but stops after eleven draws. With only
		// one position, that cap ends the loop and the same index is kept.
		do {
			val = Random.Range (0, posCount);
			t ++;
			if(t > 10) break;	// don't hang, motherfucker
		} while ( currentPos == val );

		currentPos = val;

		Invoke("SetCameraPosition", cameraDelay);
	}


}
