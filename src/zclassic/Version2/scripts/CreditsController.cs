/*
 * Shows a credits sprite that fades in, holds, fades out and then loads the main scene;
 * FixedUpdate advances UIstate each time EndTween clears isTween. Timeline: fade-in from 0.2 to
 * 1.2 s, a 3 s hold, fade-out to about 5.2 s, then ChangeLevel. Escape jumps straight to the scene
 * change.
 */
using UnityEngine;
using MadLevelManager;

public class CreditsController : MonoBehaviour {
	
	private tk2dSprite sprite;
	private bool isTween;
	private int UIstate;
	private Vector3 spriteScale;
	private bool isEscapePressed;
	
	void Start () {
		sprite = GetComponent<tk2dSprite>();
		isTween = false;
		UIstate = 0;
		// Starts transparent so nothing shows during FadeIn's 0.2-second delay.
		sprite.color = new Color(1,1,1,0);
		isTween = true;
		FadeIn(0.2f);
		spriteScale = transform.localScale;
	}
	
	void FixedUpdate() {
		if(!isTween) {
			switch(UIstate) {
				case 0:
					UIstate++;
					ChangeUIState(UIstate);
					break;
				case 1:
					UIstate++;
					ChangeUIState(UIstate);
					break;
			}
		}
	}
	
	void ChangeUIState(int state) {
		isTween = true;
		switch(state) {
			case 1 :
				FadeOut(3f);
				break;
				
			case 2:
				EventManager.ChangeLevel("main", GameController.Instance.level, GameController.Instance.stage, GameController.Instance.challenge);
				break;
				
				
		}
	}
	
	public void FadeIn(float delay) {
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "delay", delay
										,"onupdate", "UpdateAlpha", "oncomplete", "EndTween", 
										"oncompletetarget", gameObject));
	}
	
	public void FadeOut(float delay) {
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, "delay", delay
										,"onupdate", "UpdateAlpha", "oncomplete", "EndTween", 
										"oncompletetarget", gameObject));
	}
	
	void UpdateAlpha(float newAlpha) {
		// Driven every frame by iTween's onupdate with the tweened value; only alpha changes.
		sprite.color = new Color(1,1,1,newAlpha);
		
	}
	
	private void EndTween() {
		isTween = false;
		
	}
	
	
	void Update() {
		if(Input.GetKeyUp(KeyCode.Escape)) {
            // Allows one Escape only; state 2 has no FixedUpdate case, so jumping there also ends
            // the automatic steps.
            if(!isEscapePressed) {
			 	UIstate = 2;
				ChangeUIState(UIstate);
				isEscapePressed = true;
			}
        }
	}
	
}
