/*
 * Shows the ball only when item 17 is marked equipped in saved game data. Start hides it first,
 * and it stays hidden if no "Game Data" object or key exists.
 */
using UnityEngine;

public class BrazucaBallSkinManager : MonoBehaviour {

	#region Variables
	private const string ballID = "17";
	private GameData gameData;
	private Renderer myRenderer;
	#endregion

	#region Monobehaviour methods
	/// <summary>
	/// Caches the renderer here so Start can use it.
	/// </summary>
	void Awake() {	
		SetReferences();
	}
		
	void Start() {
		myRenderer.enabled = false;
		if (GameObject.FindGameObjectWithTag("Game Data")) {
			GameObject gameDataObj = GameObject.FindGameObjectWithTag("Game Data");
			gameData = gameDataObj.GetComponent<GameData>();

			CheckEquippedBall();
		}
	}
	#endregion

	private void SetReferences() {
		myRenderer = renderer;
	}

	private void CheckEquippedBall() {
		bool isEquipped = false;
		if (gameData.itemsEquipped.TryGetValue(ballID, out isEquipped)) {
			if (isEquipped) {
				myRenderer.enabled = true;
			}
		}
	}
	
}
