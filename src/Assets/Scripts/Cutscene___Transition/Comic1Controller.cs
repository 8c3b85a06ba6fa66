/*
 * Plays the first comic cutscene, then loads chapter 2, stage 1 on bronze. Start fades the camera
 * in from black, places it at a fixed start point, begins a linear 13-second pan and schedules the
 * first panel slide. FixedUpdate advances UIstate each time a panel tween finishes through
 * EndTween. The last panel's tween calls Fade, and the fade-out then calls GotoLevel. A tap or
 * mouse-up skips straight to GotoLevel, but only after ActivateSkip clears isPressed 1.5 seconds
 * in.
 */
using UnityEngine;
using System.Collections;

public class Comic1Controller : MonoBehaviour {

	public Texture2D cameraTexture;
	GameObject panel1, panel2;
	Rect buttonNext = new Rect(120,Screen.height-55,100,50);
	int UIstate;
	bool stateEnable = true;
	bool isTween;
	Color spriteColor;
	bool isPressed;

	void OnEnable() {
		Gesture.onTouchUpE += Pressed;
		Gesture.onMouse1UpE += Pressed;
	}
	
	void OnDisable() {
		Gesture.onTouchUpE -= Pressed;
		Gesture.onMouse1UpE -= Pressed;
	}
	
	void Pressed(Vector2 pos) {
		// isPressed makes a skip fire at most once.
		if(!isPressed) {
			isPressed=true;
			GotoLevel();
		}
	}
	
	void Awake() {
		Application.targetFrameRate = 60;
		// Skip input is blocked from the start; the ActivateSkip coroutine started in Start
		// re-opens it.
		isPressed=true;
	}
	
	IEnumerator ActivateSkip() {
		yield return new WaitForSeconds(1.5f);
		isPressed=false;
	}
	
	// Use this for initialization
	void Start () {
		
		iTween.CameraFadeAdd(cameraTexture,200);
		iTween.CameraFadeFrom( 1, 0.8f);
		Camera.main.transform.position=new Vector3(194.0f,720.0f,-505.0f);
		UIstate = 3;
		ChangeUIState(UIstate);
		if(!AudioController.IsPlaying("Music_Quintino")) { AudioController.PlayMusic("Music_Quintino"); }
		AudioController.SetCategoryVolume("Ambient",0);
		 StartCoroutine(ActivateSkip());
	}
	
	void FixedUpdate()
	{
		if(!isTween && stateEnable)
		{
			switch(UIstate)
			{
				case 0:
				case 1:
				case 3:
				case 4:
					Debug.Log("end");
					// UIstate goes from 3 to 4 and then to 5; state 5 is not listed, so advancing
					// stops there and only its Fade callback remains.
					UIstate += 1;
					ChangeUIState(UIstate);
				break;
			}
		}
	}
	
	void ChangeUIState(int state)
	{
		// Cleared only by EndTween, so the next state waits for the current panel tween to finish.
		isTween = true;
		switch(state)
		{
			case 0:
			break;
			case 1:
			break;
			case 2:
			break;
			case 3:
				Animate(1.5f);
				PanelController(1,2.6f);
				break;
			case 4:
				PanelController(2,4.3f);
				break;
			case 5:
				PanelController(3,4.5f);
				break;

		}
	}
	
	void Animate(float initDelay)
	{
		float delay=initDelay;
		iTween.MoveBy(Camera.main.gameObject,iTween.Hash("x",3342,"time",13f,"delay",delay,"easetype","linear"));
	}
	
	void PanelController(int val,float initDelay)
	{
		float delay = initDelay;
		switch(val)
		{
			case 1:
				panel1 = GameObject.Find("panel12");
				panel2 = GameObject.Find("panel13");
				// The total delay for panel13 is 2.6 + 1.8 = 4.4 seconds.
				delay +=1.8f;
				iTween.MoveFrom(panel2,iTween.Hash("y",0, "delay",delay,"time",0.5f,"islocal",true,"oncomplete", "EndTween", "oncompletetarget", this.gameObject));
			break;
			case 2:
				panel1 = GameObject.Find("panel15");
				iTween.MoveFrom(panel1,iTween.Hash("y",-200, "delay",delay,"time",0.5f,"islocal",true,"oncomplete", "EndTween", "oncompletetarget", this.gameObject));
			break;
			case 3:
				panel1 = GameObject.Find("panel16");
				iTween.MoveFrom(panel1,iTween.Hash("y",1800, "delay",delay,"time",0.5f,"islocal",true,"oncomplete", "Fade", "oncompletetarget", this.gameObject));
			break;
		}
	}
	
	void EndTween()
	{
		isTween = false;
	}
	
	void Fade()
	{
         // Fades to full cover over 0.8 seconds after a 1.1 second wait, then calls GotoLevel.
         iTween.CameraFadeTo(iTween.Hash("amount",1,"time",0.8f,"delay",1.1f,"oncomplete","GotoLevel","oncompletetarget",this.gameObject));
	}
	
	void GotoLevel()
	{
		EventManager.ChangeLevel("level_2_1", 2, 1, Challenge.BRONZE);
	}
	
}
