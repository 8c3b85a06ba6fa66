/*
 * Shows the ball skin that matches whichever ball item (ids 13 to 16) the saved game data marks as
 * equipped. Start first forces NoSkin, which hides the renderer. If an object tagged "Game Data"
 * exists, Start then scans the equipped flags and applies the skin it finds, so without that
 * object the ball stays hidden.
 */
using UnityEngine;

public class AngryBirdSkinManager : MonoBehaviour {
	private const int FaceElement = 0;
	private const int TextureElement = 1;

	public Material[] skinFaces;
	public Material[] skinTextures;
	
	public enum AngryBirdSkins {
		NoSkin,
		RedBall,
		YellowBall,
		BlackBall,
		GreenBall
	}

	#region Variables
	public AngryBirdSkins activeSkin;
	AngryBirdSkins lastActiveSkin;
	private const int minimalBallID = 13;
	private const int maximalBallID = 16;
	private Renderer myRenderer;
	GameData gameData;
	#endregion	

	#region Monobehaviour methods
	void Awake() {
		myRenderer = renderer;
	}

	void Start() {
		activeSkin = AngryBirdSkins.NoSkin;
		lastActiveSkin = AngryBirdSkins.NoSkin;

		ChangeBallSkin();

		if (GameObject.FindGameObjectWithTag("Game Data")) {
			GameObject gameDataObj = GameObject.FindGameObjectWithTag("Game Data");
			gameData = gameDataObj.GetComponent<GameData>();
			
			CheckEquippedBall();
		}
	}
	#endregion

	private void CheckEquippedBall() {
		bool isEquipped = false;
		for (int i = minimalBallID; i <= maximalBallID; i++) {
			if (gameData.itemsEquipped.TryGetValue(i.ToString(), out isEquipped)) {
				if (isEquipped) {
					// Subtracting 12 turns an item id into an enum value: id 13 gives 1 (RedBall)
					// and id 16 gives 4 (GreenBall). When several are equipped, the highest id is
					// applied last and wins.
					activeSkin = (AngryBirdSkins)(i - (minimalBallID - 1));
					ChangeBallSkin();
				}
			}
		}
	}

	private void ChangeBallSkin() {

		if (activeSkin.Equals(AngryBirdSkins.NoSkin)) {
			myRenderer.enabled = false;
			return;
		} else {
			myRenderer.enabled = true;
		}
		int skinIndex = (int)activeSkin;
		Debug.Log(skinIndex);
		if (skinIndex > skinTextures.Length) {
			skinIndex = skinTextures.Length - 1;
		}
		Material[] customSkin = new Material[2];
		// Enum value 1 uses element 0 of both arrays; the texture fills material slot 0 and the
		// face fills slot 1.
		customSkin[0] = skinTextures[skinIndex - 1];
		customSkin[1] = skinFaces[skinIndex - 1];
		myRenderer.materials = customSkin;
		lastActiveSkin = activeSkin;
	}

}
