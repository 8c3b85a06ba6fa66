/*
 * Moves the shared "Camera Parent" to this object's position and rotation at Start, but only when
 * GameController's challenge index equals this component's option, so each challenge can have its
 * own kick spot in one scene.
 */
using UnityEngine;

public class KickingPositionManager : MonoBehaviour {
	
	public enum ChallengeOption { Bronze, Silver, Gold };
	public ChallengeOption challengeOption;
	
	private Transform _cameraParent;
	
	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {
		SetInitialParameters();
		ChangeCameraPosition();
	}
	
	void OnEnable(){}
	void OnDisable(){}
	
	void SetInitialParameters () {
		_cameraParent = GameObject.Find( "Camera Parent" ).transform;
	}
	
	void ChangeCameraPosition () {
		if ( SingletonMonoBehaviour<GameController>.Instance.challenge == (int)challengeOption ) {
			_cameraParent.position = transform.position;	
			_cameraParent.eulerAngles = transform.rotation.eulerAngles;
		}
	}
}
