/*
 * Applies the volleyball skin for whichever item with id 0 to 6 is marked equipped in saved game
 * data, swapping mesh, material, rotation and scale. All four arrays share one skin index, so they
 * need matching entries. Without a "Game Data" object nothing changes.
 */
using UnityEngine;

public class BallChanger : MonoBehaviour {
	public Mesh[] ballMeshes;
	public Material[] ballMaterials;
	public int activeSkin;
	public Vector3[] ballRotations;
	public Vector3[] ballScales;

	private MeshFilter ownMesh;
	private int lastActiveSkin;

	GameData gameData;

	void Awake () {
		ownMesh = GetComponent<MeshFilter>();
		lastActiveSkin = 0;
	}
	
	void Start () {
		if (GameObject.FindGameObjectWithTag("Game Data")) {
			GameObject gameDataObj = GameObject.FindGameObjectWithTag("Game Data");
			gameData = gameDataObj.GetComponent<GameData>();
			
			CheckEquippedBall();
		}
	}
	
	private void ChangeBallSkin() {
		if (activeSkin > ballMeshes.Length)	{
			activeSkin = ballMeshes.Length - 1;
		}
		if (activeSkin > ballMaterials.Length) {
			activeSkin = ballMaterials.Length - 1;
		}
		
		ownMesh.mesh = ballMeshes[activeSkin];
		renderer.material = ballMaterials[activeSkin];
		lastActiveSkin = activeSkin;
	}

	private void CheckEquippedBall() {
		bool isEquipped = false;
		// Scans keys "0" to "6"; when several are equipped, the highest id is applied last and
		// wins.
		for (int i = 0; i < 7; i++) {
			if (gameData.itemsEquipped.TryGetValue(i.ToString(), out isEquipped)) {
				if (isEquipped) {
					activeSkin = i;
					ChangeBallSkin();
					ChangeBallTransform();
				}
			}
		}
	}

	private void ChangeBallTransform() {
		transform.localEulerAngles = ballRotations[activeSkin];
		transform.localScale = ballScales[activeSkin];
	}
}
