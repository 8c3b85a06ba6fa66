/*
 * Drops time to a quarter when the ball hits a stack piece. It shrinks the physics step by the
 * same factor and restores normal speed half a second later, or on ball reset, game over or level
 * change.
 */
using UnityEngine;

public class SlowMoController : MonoBehaviour {
	float newTimeScale;
	float bulletTime;
	float slowFactor = 4f;
	// Use this for initialization
	
	void Start () {
		// StartBulletTime runs only when timeScale is exactly 1, and StopBulletTime only at this
		// value.
		newTimeScale = Time.timeScale / slowFactor;
		StopBulletTime();
	}
	
	void OnEnable(){
		EventManager.onBallCollisionE += StartBulletTime;
		EventManager.onBallResetPositionE += StopBulletTime;
		EventManager.onGameOverE += OnGameOver;
		EventManager.onChangeLevelE += ChangeLevel;
	}
	
	void OnDisable(){
		EventManager.onBallCollisionE -= StartBulletTime;
		EventManager.onBallResetPositionE -= StopBulletTime;
		EventManager.onGameOverE -= OnGameOver;
		EventManager.onChangeLevelE -= ChangeLevel;
	}
	
	void StartBulletTime(UnityEngine.Collision collision, string name){
		if(collision.collider.tag == "stack"){
			if(name == "Ball"){
				if(Time.timeScale == 1.0f){
					Time.timeScale = newTimeScale;
					// These divisions are undone by the multiplications in StopBulletTime. The
					// timeScale checks on both sides keep them paired, so the step is never
					// divided twice.
					Time.fixedDeltaTime /= slowFactor;
					Time.maximumDeltaTime /= slowFactor;
					bulletTime = Time.time;
				}
			}
		}
	}
	
	void StopBulletTime(){
		if(Time.timeScale == newTimeScale){
			Time.timeScale = 1.0f;
			Time.fixedDeltaTime *= slowFactor;
			Time.maximumDeltaTime *= slowFactor;
		}
	}
	
	void OnGameOver(bool isPass){
		StopBulletTime();
	}
	
	void ChangeLevel(string sceneName, int level, int stage, int challenge){
		StopBulletTime();
	}
	
	// Update is called once per frame
	void Update () {
		// Time.time runs scaled, so at quarter speed the 0.5 s takes about 2 s of real time.
		if(Time.time - bulletTime > 0.5f){
			StopBulletTime();
		}
	}
}
