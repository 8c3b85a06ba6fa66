using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	public tk2dSprite striker;

	private bool isFirst = true;
	
	// Use this for initialization
	void Start () {
	}
	
	//===event===
	void OnEnable() {
		EventManager.onBallResetPositionE += OnBallResetPosition;
	}
	
	void OnDisable() {
		EventManager.onBallResetPositionE -= OnBallResetPosition;
	}
	
	// Update is called once per frame
	void Update () { 
		Vector3 v = Camera.mainCamera.transform.position;
        v.y = transform.position.y;
        // Looks at the camera position mirrored through itself, with the camera's height flattened
        // to its own. The sprite stays upright and faces the camera. Self x 0 and camera x 5 give
        // a look point at x -5.
        transform.LookAt(2f * transform.position - v);
	}

	//===update===
	
	void LateUpdate() {
		// flip sprite for left sided plate
		if ( isFirst ) {
			// isFirst make sure doing this only the first time
			// 60f is a magic number
			if ( transform.localEulerAngles.y < 60f ) {
				ChangeStrikerOrientation();
			}
			// Runs once, after the first Update has turned the plate.
			isFirst = false;
		}
	}
	
	void OnBallResetPosition() {
		ChangeStrikerOrientation();
	}
	
	void ChangeStrikerOrientation() {
		// Negating x mirrors the sprite. Each call toggles, so every reset flips it again.
		striker.scale = new Vector3(striker.scale.x * -1, striker.scale.y, striker.scale.z);
	}
}
