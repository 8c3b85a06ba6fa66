/*
 * Plays an intro comic: the camera fades in and pans across the panels while staggered iTween
 * moves slide single panels into place, then the screen fades out and level_1_1 loads. Progress is
 * a small state machine: ChangeUIState starts a tween sequence and sets isTween, the last tween of
 * each sequence calls EndTween by name to clear it, and FixedUpdate then advances UIstate and
 * starts the next sequence. Start enters at state 3, so the run is 3, 4, 5 and it stays at 5,
 * which has no FixedUpdate case. A touch or mouse-1 release jumps straight to the level once
 * skipping opens after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class ComicController : MonoBehaviour {
	
	/// <summary>
	/// Texture for iTween's camera fade overlay, which Start adds and Fade reuses.
	/// </summary>
	public Texture2D cameraTexture;
	/// <summary>
	/// The panel fields are reused by each sequence: every call looks them up again with
	/// GameObject.Find, so they hold whichever panels the latest call found.
	/// </summary>
	private GameObject panel1;
	private GameObject panel2;
	private GameObject panel3;
	private GameObject panel4;
	private GameObject panel5;
	private GameObject panel6;
	private GameObject panel7;
	
	/// <summary>
	/// Current step of the sequence; FixedUpdate advances it from 0, 1, 3 or 4 whenever isTween is
	/// false.
	/// </summary>
	private int UIstate;
	/// <summary>
	/// Only EndTween clears this, so every sequence must end with a tween whose oncomplete is
	/// EndTween, or the state machine stops advancing.
	/// </summary>
	private bool isTween;
	private Color spriteColor;
	/// <summary>
	/// Starts true in Awake, so input is ignored until ActivateSkip clears it; after the first
	/// accepted press nothing sets it false again.
	/// </summary>
	private bool isPressed;
	
	/// <summary>
	/// Gate for FixedUpdate's state machine; nothing in this class sets it false.
	/// </summary>
	private bool stateEnable = true;
	
	private Rect buttonNext = new Rect(120, Screen.height - 55, 100, 50);
	
	private void OnEnable() {
		Gesture.onTouchUpE += Pressed;
		Gesture.onMouse1UpE += Pressed;
	}
	
	private void OnDisable() {
		Gesture.onTouchUpE -= Pressed;
		Gesture.onMouse1UpE -= Pressed;
	}
	
	/// <summary>
	/// Serves both touch-up and mouse-1-up; the position is ignored and only the first accepted
	/// press loads the level.
	/// </summary>
	private void Pressed(Vector2 pos) {
		if(!isPressed) {
			isPressed = true;
			GotoLevel();
		}
	}
	
	private IEnumerator ActivateSkip() {
		yield return new WaitForSeconds(1.5f);
		isPressed = false;
	}
	
	void Awake() {
		Application.targetFrameRate = 60;
		// Set before Start runs, so a release in the first frames cannot skip.
		isPressed = true;
	}
	
	// Use this for initialization
	void Start () {
		// CameraFadeAdd builds the overlay at depth 200, and CameraFadeFrom goes from fully
		// covered to clear over 0.8 seconds.
		iTween.CameraFadeAdd(cameraTexture, 200);
		iTween.CameraFadeFrom(1, 0.8f);
		
		// Start point of the pan that Animate runs.
		Camera.main.transform.position = new Vector3(194, 720, -505);
		
		// Entering at 3 skips the ComicIn and ComicOut states 0 to 2.
		UIstate = 3;
		ChangeUIState(UIstate);
		
		// Music that is already playing is left running instead of being restarted.
		if(!AudioController.IsPlaying("Music_Quintino")) {
			AudioController.PlayMusic("Music_Quintino");
		}	
			
		StartCoroutine(ActivateSkip());
	}
	
	void FixedUpdate() {
		// States 2 and 5 have no case, so the chain halts there; from 3, PanelController(1)'s
		// EndTween leads to 4, then 5, where it waits for Fade to load the level.
		if(!isTween && stateEnable) {
			switch(UIstate) {
				case 0:
					Debug.Log("end");
					UIstate++;
					ChangeUIState(UIstate);
					break;
				
				case 1:
					Debug.Log("end");
					UIstate++;
					ChangeUIState(UIstate);
					break;
				
		
				case 3:
					Debug.Log("end");
					UIstate++;
					ChangeUIState(UIstate);
					break;
						
				case 4:
					Debug.Log("end");
					UIstate++;
					ChangeUIState(UIstate);
					break;
				
			}
		}
	}
	
	void ChangeUIState(int state) {
		// Set before any tween starts so FixedUpdate cannot advance in between.
		isTween = true;
		switch(state) {
			case 0 :
				ComicIn(1, 0.5f);
				break;
			
			case 1:
				ComicOut(1, 0.7f);
				break;
				
			case 2:
				ComicIn(2, 0.5f);
				break;
			
			case 3 :
				// The pan does not call EndTween; the state advances on PanelController's last
				// tween, while the pan's end triggers Fade on its own.
				Animate(1.5f);
				PanelController(1, 1.8f);
				break;
				
			case 4:
				PanelController(2, 2.8f);
				break;
				
			case 5:
				PanelController(3, 4f);
				break;
		}
	}
	
	/// <summary>
	/// Delay accumulates per panel: with initDelay 0.5, page 1's panels start at 0.5, 1.2, 1.7, 2.2
	/// and 2.7 seconds.
	/// </summary>
	void ComicIn(int val, float initDelay) {
		float delay = initDelay;
		switch(val) {
			case 1:
				Camera.main.transform.position = new Vector3(0,0,-200);
				panel1 = GameObject.Find("panel11");
				panel2 = GameObject.Find("panel12");
				panel3 = GameObject.Find("panel13");
				panel4 = GameObject.Find("panel14");
				panel5 = GameObject.Find("panel15");
				
				// MoveFrom starts each panel at local x 1000 and slides it back to its placed
				// position; only panel5's tween reports completion.
				iTween.MoveFrom(panel1, iTween.Hash("x", 1000, "delay", delay, "time", 0.5f ,"islocal",true));
				delay += 0.7f;
				iTween.MoveFrom(panel2, iTween.Hash("x", 1000, "delay", delay, "time", 0.5f, "islocal", true));
				delay += 0.5f;
				iTween.MoveFrom(panel3, iTween.Hash("x", 1000, "delay", delay, "time", 0.5f, "islocal", true));
				delay += 0.5f;
				iTween.MoveFrom(panel4, iTween.Hash("x", 1000, "delay", delay, "time", 0.5f, "islocal", true));
				delay += 0.5f;
				iTween.MoveFrom(panel5, iTween.Hash("x", 1000, "delay", delay, "time", 0.5f, "oncomplete", "EndTween", 
												"oncompletetarget",gameObject , "islocal", true));
				
				break;
				
			case 2:
				Camera.main.transform.position = new Vector3(0,-1020,-200);
				panel1 = GameObject.Find("panel21");
				panel2 = GameObject.Find("panel22");
				panel3 = GameObject.Find("panel23");
				panel4 = GameObject.Find("panel24");
				panel5 = GameObject.Find("panel25");
				panel6 = GameObject.Find("panel26");
				panel7 = GameObject.Find("panel27");
				
				// Page 2 panels grow from zero scale in 0.5-second steps, so panel7 starts at
				// initDelay plus 3 seconds.
				iTween.ScaleFrom(panel1, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel2, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel3, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel4, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel5, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel6, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel7, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f,"oncomplete", "EndTween", "oncompletetarget", gameObject));
				break;
				
		}
	}
	
	void ComicOut(int val, float initDelay) {
		float delay = initDelay;
		switch(val) {
			case 1:
				Camera.main.transform.position = new Vector3(0,0,-200);
				panel1 = GameObject.Find("panel11");
				panel2 = GameObject.Find("panel12");
				panel3 = GameObject.Find("panel13");
				panel4 = GameObject.Find("panel14");
				panel5 = GameObject.Find("panel15");
				
				float timer = .5f;
				
				// All five page-1 panels share one delay and slide up to local y 1300 together.
				iTween.MoveTo(panel1, iTween.Hash("y", 1300, "delay", delay, "time", timer ,"islocal",true));
				iTween.MoveTo(panel2, iTween.Hash("y", 1300, "delay", delay, "time", timer ,"islocal",true));
				iTween.MoveTo(panel3, iTween.Hash("y", 1300, "delay", delay, "time", timer ,"islocal",true));
				iTween.MoveTo(panel4, iTween.Hash("y", 1300, "delay", delay, "time", timer ,"islocal",true));
				iTween.MoveTo(panel5, iTween.Hash("y", 1300, "delay", delay, "time", timer ,"oncomplete", "EndTween", 
												"oncompletetarget",gameObject ,"islocal",true));
				
				break;
				
			case 2:
				Camera.main.transform.position = new Vector3(0,-1020,-200);
				panel1 = GameObject.Find("panel21");
				panel2 = GameObject.Find("panel22");
				panel3 = GameObject.Find("panel23");
				panel4 = GameObject.Find("panel24");
				panel5 = GameObject.Find("panel25");
				panel6 = GameObject.Find("panel26");
				panel7 = GameObject.Find("panel27");
				
				iTween.ScaleFrom(panel1, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel2, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel3, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel4, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel5, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel6, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f));
				delay += 0.5f;
				iTween.ScaleFrom(panel7, iTween.Hash("scale", Vector3.zero, "delay", delay, "time", 0.3f,"oncomplete", "EndTween", "oncompletetarget", gameObject));
				break;
		}
	}
	
	void Animate(float initDelay) {
		float delay = initDelay;
		// Pans the camera 3722 units along x at constant speed for 15 seconds; with initDelay 1.5
		// it ends near 16.5 seconds and then calls Fade.
		iTween.MoveBy(Camera.main.gameObject, iTween.Hash("x", 3722, "time", 15,"delay", delay,"easetype", "linear"
														,"oncomplete", "Fade", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// Drops two panels in from a local y and ends with EndTween; val 1 with 1.8 starts panel12 at
	/// 1.8 s and panel13 at 2.6 s, finishing near 3.1 s after the call.
	/// </summary>
	void PanelController(int val, float initDelay) {
		float delay = initDelay;
		switch(val) {
			case 1:
				panel1  = GameObject.Find("panel12");
				panel2 = GameObject.Find("panel13");
				iTween.MoveFrom(panel1, iTween.Hash("y", 1300, "delay", delay, "time", 0.5f ,"islocal",true));
				delay += 0.8f;
				iTween.MoveFrom(panel2, iTween.Hash("y", 150, "delay", delay, "time", 0.5f ,"islocal",true,"oncomplete","EndTween", "oncompletetarget", gameObject));
				break;
				
			case 2:
				panel1 = GameObject.Find("panel15");
				panel2 = GameObject.Find("panel21");
				iTween.MoveFrom(panel1, iTween.Hash("y", 0, "delay", delay, "time", 0.5f ,"islocal",true));
				delay += 0.8f;
				iTween.MoveFrom(panel2, iTween.Hash("y", 1300, "delay", delay, "time", 0.5f ,"islocal",true,"oncomplete", "EndTween", "oncompletetarget", gameObject));
				break;
				
			case 3:
				panel1 = GameObject.Find("panel24");
				panel2 = GameObject.Find("panel25");
				iTween.MoveFrom(panel1, iTween.Hash("y", 1300, "delay", delay, "time", 0.5f ,"islocal",true));
				delay += 1.15f;
				iTween.MoveFrom(panel2, iTween.Hash("y", 150, "delay", delay, "time", 0.5f ,"islocal",true,"oncomplete", "EndTween", "oncompletetarget", gameObject));
				break;
		
		}
	}
	
	/// <summary>
	/// Called by name through iTween's oncomplete, so renaming it silently breaks the state
	/// machine.
	/// </summary>
	private void EndTween() {
		isTween = false;
	}
	
	private void Fade() {
		// Covers the screen over 0.8 seconds after a 0.7-second wait, so the level loads about 1.5
		// + 15 + 1.5 = 18 seconds after Start.
		iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", 0.8f, "delay", 0.7f, "oncomplete", "GotoLevel"
											,"oncompletetarget",gameObject));
	}
	
	/// <summary>
	/// Reached from Pressed or from Fade's oncomplete; passes 1, 1 and Challenge.BRONZE along with
	/// the scene name.
	/// </summary>
	private void GotoLevel() {
		EventManager.ChangeLevel("level_1_1", 1, 1, Challenge.BRONZE);
	}
}
