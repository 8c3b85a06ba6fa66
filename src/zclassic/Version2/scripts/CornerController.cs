/*
 * Listens to EventManager ball events: when the ball collides with an object tagged bullseye, its
 * velocity is replaced with a fixed (15, -1, 0), while trigger hits on bullseye do nothing.
 */
using UnityEngine;
using MadLevelManager;
using System.Collections.Generic;

public class CornerController : MonoBehaviour {
	private const float VELO_ADD = 5f;
	
	/// <summary>
	/// Found by name in Awake; GameObject.Find gives null if no object named Ball exists.
	/// </summary>
	private GameObject ball;
	private static Dictionary<string, int> scoreType;
	
	private static Dictionary<string, int> passType;
	
	void Awake() {
		LoadAllResources();
	}
	
	void Start () {
		
	}
	
	void OnEnable() {
		EnableEventListener();
	}
	
	void OnDisable() {
		DisableEventListener();
	}
	
	void LoadAllResources() {
		ball = GameObject.Find("Ball");
	}
	
	void EnableEventListener() {
		EventManager.onBallTriggerE += new EventManager.BallTriggerColliderHandler(OnBallHitTrigger);
		EventManager.onBallCollisionE += new EventManager.BallCollisionHandler(OnBallCollision);
	}
	
	void DisableEventListener() {
		// Removing a freshly built delegate still works, because delegates compare equal by target
		// and method.
		EventManager.onBallTriggerE -= new EventManager.BallTriggerColliderHandler(OnBallHitTrigger);
		EventManager.onBallCollisionE -= new EventManager.BallCollisionHandler(OnBallCollision);
	}
	
	private void OnBallHitTrigger(Collider collider) {
		switch(collider.tag) {
			case "bullseye" :
				break;
			 
		}
	}
	
	private void OnBallCollision(Collision collision, string name) {
		switch(collision.collider.tag) {
			case "bullseye" :
				ball.rigidbody.velocity = new Vector3(15, -1, 0);
				break;
			 
		}
	}
}
