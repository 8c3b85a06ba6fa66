/*
 * Picks the ball's material from the items equipped in GameData and forwards the ball's collisions
 * and trigger entries to EventManager. The material starts as balls[0]. Among keys "1" to "6" that
 * are marked equipped, the highest number wins, because later matches overwrite earlier ones.
 */
using UnityEngine;

public class EventBallController : MonoBehaviour {

	public Material[] balls;

	private GameData gameData;

	void Start () {
		GameObject gameDataGo = GameObject.FindGameObjectWithTag("Game Data");
		gameData = gameDataGo.GetComponent<GameData>();

		renderer.material = balls[0];

		for (int i = 1; i <= 6; i ++) {
			bool ballEquipped;
			if (gameData.itemsEquipped.TryGetValue(i.ToString(), out ballEquipped)) {
				if (ballEquipped) {
					renderer.material = balls[i];
				}
			}
		}
	}

	void OnCollisionEnter (Collision collision) {
		EventManager.BallHit(collision, gameObject.name);
	}

	void OnTriggerEnter (Collider collider) {
		EventManager.BallCoin(collider);
	}
}
