using UnityEngine;

public class LoadingSceneController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Application.LoadLevel(GameController.Instance.nextScene);
	}
}
