/*
 * Scores and sounds a collision. If the object struck is tagged target, it adds 100 points and a
 * 50 chain bonus and reports the hit. Separately, this object's own name picks the impact sound,
 * and names not listed play none.
 */
using UnityEngine;

public class TargetController : MonoBehaviour {
	private int targetScore = 100;
	private int chainBonus = 50;
	
	void OnCollisionEnter(Collision collision) {
		switch(collision.collider.tag){
		case "target":
				ScoreController.AddScore(targetScore);
				ScoreController.AddChainScore(chainBonus);
				EventManager.BallHit(collision, transform.gameObject.name);
				break;
		}
		switch(transform.name){
			case "can":
			case "cola_can":
				AudioController.Play("Sound_Can");
				break;
			case "bottle":
				AudioController.Play("Sound_Plastic");
				break;
			case "bottle_cola":
				AudioController.Play("Sound_Glass");
				break;
			case "cardboard":	
			case "pizza_box":
				AudioController.Play("Sound_Cardboard");
				break;
			case "flowerpot_empty":
				AudioController.Play("Sound_Pot");
				break;
			case "bullseye":
				AudioController.Play("Sound_Window");
				break;
		}
	}
}
