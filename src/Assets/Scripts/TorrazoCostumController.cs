/*
 * Picks the shirt material from the items equipped in GameData. It starts from shirts[0] and
 * checks keys "1-2" through "6-2". The highest equipped number wins, because later matches
 * overwrite earlier ones.
 */
using UnityEngine;

public class TorrazoCostumController : MonoBehaviour {

	public Material[] shirts;

	private GameData gameData;

	void Start () {
		GameObject gameDataGo = GameObject.FindGameObjectWithTag("Game Data");
		gameData = gameDataGo.GetComponent<GameData>();

		renderer.material = shirts[0];

		for (int i = 1; i <= 6; i ++) {
			bool ballEquipped;
			if (gameData.itemsEquipped.TryGetValue(i.ToString() + "-2", out ballEquipped)) {
				if (ballEquipped) {
					renderer.material = shirts[i];
				}
			}
		}
	}
}
