/*
 * Pages a camera across three chapters with horizontal swipes and highlights the matching slider
 * sprite. Each accepted swipe moves HUDcam 800 units over 0.8 s and blocks further swipes until
 * iTween's oncomplete calls ResetTouchEnable; after each enable, swipes are ignored for 0.55 s.
 */
using UnityEngine;
using System.Collections;

public class FreePlayController : MonoBehaviour {
	public GameObject		HUDcam;
	public tk2dSprite[]		slider;
	
	private bool 			touchEnable;
	
	private int				chapterState;
	
	private Vector3			initPos;
	
	private void OnEnable() {
		Gesture.onSwipeE += Swiping;
				
		// Each enable restarts on chapter 1 and highlights the first slider sprite.
		chapterState = 1;
		ChangeSlider(chapterState);
		
		initPos = transform.position;
		
		switch(GameController.Instance.gameMode) {
			case GameController.GameMode.STORY:
				
				break;
				
			case GameController.GameMode.FREE:
				
				break;
		}
		
		StartCoroutine(EnableDelay());
	}
	
	private void OnDisable() {
		Gesture.onSwipeE -= Swiping;
	}
	
	
	// Use this for initialization
	void Start () {
		foreach(tk2dSprite spr in slider) {
			spr.color = new Color(0.7f, 0.7f, 0.7f);
		}
	}
	
	private void Swiping(SwipeInfo sw) {
		if(touchEnable) {
			float time = 0.8f;
			float moveDist = 800;
			
			Vector2 swDirection = sw.direction.normalized;
			
			// A normalised x of at most -0.8, within about 37 degrees of leftward, moves to the
			// next chapter; the camera's offset is (chapter - 1) × 800, so chapter 3 sits 1600
			// units along.
			if((swDirection.x <= -0.8f) && (chapterState != 3)) {
				chapterState++;
				touchEnable = false;
				iTween.MoveBy(HUDcam, iTween.Hash("x", moveDist, "time", time, "oncomplete", "ResetTouchEnable", "oncompletetarget", gameObject));
				ChangeSlider(chapterState);
				
			}
			if((swDirection.x >= 0.8f) && (chapterState != 1)) {
				chapterState--;
				touchEnable = false;
				iTween.MoveBy(HUDcam, iTween.Hash("x", -moveDist, "time", time, "oncomplete", "ResetTouchEnable", "oncompletetarget", gameObject));
				ChangeSlider(chapterState);
				
			}
		}
	}
	
	private void ResetTouchEnable() {
		if(!touchEnable) {
			touchEnable = true;
		}
	}
	
	private IEnumerator EnableDelay() {
		yield return new WaitForSeconds(0.55f);
		touchEnable = true;
	}
	
	private void ChangeSlider(int page) {
		foreach(tk2dSprite spr in slider) {
			spr.spriteId = spr.Collection.GetSpriteIdByName("slider_off");
		}
		// page runs from 1 to 3, so slider needs at least three sprites.
		slider[page - 1].spriteId = slider[page - 1].Collection.GetSpriteIdByName("slider_on");
	}
}
