/*
 * Chooses background music and ambience from the current chapter and stage at start, and plays
 * one-shot sounds for ball events raised through EventManager. Handlers are subscribed while the
 * component is enabled and removed when it is disabled. Each music or ambient helper checks
 * IsPlaying first, so a track that is already running is not started again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	private static Dictionary<string, int> soundMap;

	private static Dictionary<string, int> tapMap;

	void OnEnable(){
		EventManager.onBallTriggerE += OnBallCollider;
		EventManager.onBallCollisionE += OnBallCollision;
		EventManager.onBallLaunchE += OnBallLaunch;
	}

	/// <summary>
	/// The events are static, so without this removal they would keep calling this instance's
	/// handlers after it is gone.
	/// </summary>
	void OnDisable(){
		EventManager.onBallTriggerE -= OnBallCollider;
		EventManager.onBallCollisionE -= OnBallCollision;
		EventManager.onBallLaunchE -= OnBallLaunch;
	}

	void Start(){
		// GameController's level value is passed on as the chapter argument.
		int level = GameController.Instance.level;
		int stage = GameController.Instance.stage;
		int challenge = GameController.Instance.challenge;

		LoadAudio(level, stage, challenge);
	}

	void LoadAudio(int chapter, int stage, int challenge){
		// Only chapters 1 and 2 and the stages listed have music; any other value plays nothing.
		switch (chapter) {
		case 1:
			switch (stage) {
			case 1:
			case 2:
			case 3:
			case 10:
				PlayMusicQuintino ();
				break;
			case 5:
			case 6:
			case 7:
				PlayMusicBrazil ();
				break;
			case 4:
			case 8:
			case 9:
				PlayMusicStadium ();
				break;
			}
			break;
		case 2:
			// Italy music is requested for every chapter 2 stage before the stage-specific track,
			// so stage 5 asks for it twice and the IsPlaying check in PlayMusicItaly guards the
			// repeat.
			PlayMusicItaly ();
			switch (stage) {
			case 1:
			case 2:
			case 3:
			case 7:
			case 8:
			case 9:
				PlayMusicStadium ();
				break;
			case 5:
				PlayMusicItaly ();
				break;
			case 4:
			case 6:
				PlayMusicMafia ();
				break;
			case 10:
				PlayMusicColoseum ();
				break;
			default:
				break;
			}
			break;
		}
	}

	void OnBallCollider(Collider collider){

		// All the listed pickup and scoring tags share the coin sound; other tags make no sound.
		switch (collider.tag) {
			case "hidden":
			case "stack":
			case "jersey":
			case "bullseye":
			case "coin":
			case "skeeball100":
			case "skeeball50":
				AudioController.Play("Sound_Coin");
				break;
		}
	}

	void OnBallCollision(Collision collision, string name){

		// The kick sound plays on every collision, and the tags below add a second sound.
		AudioController.Play("Sound_Ball_Kick");

		switch (collision.collider.tag) {
		case "maling":
			AudioController.Play("Sound_Coin");
			break;
		case "waiter":
		case "bocah":
			AudioController.Play("Sound_Pot");
			break;
		}
	}

	void OnBallLaunch(){
		AudioController.Play("Sound_Ball_Kick");
	}

	private void PlayMusicStadium(){
		// Ambient volume is set to full each time, before the stadium ambience starts.
		AudioController.SetCategoryVolume ("Ambient", 1f);
		if (!AudioController.IsPlaying ("Music_Stadium")) {
			AudioController.PlayMusic ("Music_Stadium");
		} 
		if (!AudioController.IsPlaying ("Ambient_Stadium")) {
			AudioController.Play ("Ambient_Stadium");
		} 
	}

	private void PlayAmbientCrowd(){
		AudioController.SetCategoryVolume ("Ambient", 1f);
		if (!AudioController.IsPlaying ("Ambient_Crowd")) {
			AudioController.Play ("Ambient_Crowd");
		}
	}

	private void PlayMusicItaly(){
		if (!AudioController.IsPlaying ("Music_Italy")) {
			AudioController.PlayMusic ("Music_Italy");
		}
	}

	private void PlayMusicMafia(){
		if (!AudioController.IsPlaying ("Music_Mafia")) {
			AudioController.PlayMusic ("Music_Mafia");
		}
	}

	private void PlayMusicColoseum(){
		if (!AudioController.IsPlaying ("Music_Coloseum")) {
			AudioController.PlayMusic ("Music_Coloseum");
		}
	}

	private void PlayMusicQuintino(){
		AudioController.SetCategoryVolume ("Ambient", 1f);
		if (!AudioController.IsPlaying ("Music_Quintino")) {
			AudioController.PlayMusic ("Music_Quintino");
		}
		if (!AudioController.IsPlaying ("Ambient_Env")) {
			AudioController.Play ("Ambient_Env");
		}
	}

	private void PlayMusicBrazil(){
		AudioController.SetCategoryVolume ("Ambient", 1f);
		if (!AudioController.IsPlaying ("Music_Brazil")) {
			AudioController.PlayMusic ("Music_Brazil");
		}
		if (!AudioController.IsPlaying ("Ambient_Env")) {
			AudioController.Play ("Ambient_Env");
		}
	}
}
