/*
 * Plays the splash fly-through. After a 2 s wait, a ValueTo tween drives percentage from 0 to 0.7
 * over 8 s. Each frame, Update places the camera on movePath and the look target on lookPath at
 * that fraction, facing the point on lookPath. When the tween completes, the main menu scene
 * loads.
 */
using UnityEngine;
using System.Collections;

public class SplashCameraController : MonoBehaviour
{
	public Transform[]	movePath;
	public Transform[] 	lookPath;
	public Transform lookTarget;
	
	public float percentage;
	public Texture2D cameraTexture;
	
	Rect	buttonPlay = new Rect(10,Screen.height-55,100,50);
	float	slideTime = 8.0f;
	bool	touchEnable = true;
	bool	buttonState = true;
	
	void Awake()
	{
		Application.targetFrameRate = 60;
	}
	
	// Use this for initialization
	void Start ()
	{
		percentage = 0.0f;
		iTween.CameraFadeAdd(cameraTexture,200);
		StartCoroutine(StartSplash());
	}
	
	void OnGUI()
	{
	}
	
	void OnDrawGizmos()
	{
		iTween.DrawPath(movePath,Color.magenta);
		iTween.DrawPath(lookPath,Color.cyan);
		
		Gizmos.color = Color.black;
		Gizmos.DrawLine(transform.position,lookTarget.position);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// percentage is a 0 to 1 fraction of the path, so at 0.7 the camera halts 70% of the way
		// along movePath.
		iTween.PutOnPath(gameObject, movePath, percentage);
		iTween.PutOnPath(lookTarget, lookPath, percentage);
		transform.LookAt(iTween.PointOnPath(lookPath, percentage));
	}
	
	/// <summary>
	/// Stops this object's running tweens first, so only one ValueTo writes percentage at a time.
	/// </summary>
	void SlideTo(float position, float time)
	{
		//slides camera from current position to a goal at <position>
		//over a period of seconds
		iTween.Stop(this.gameObject);
		
		// easeInCirc starts slowly and speeds up toward the end; the oncomplete loads the menu
		// scene.
		iTween.ValueTo ( this.gameObject, iTween.Hash (
			"from", percentage,
			"to", position,
			"time", time,
			"easetype", iTween.EaseType.easeInCirc,
			"onupdate", "SlidePercentage",
			"oncomplete", "EnterMainMenu",
			"oncompletetarget", this.gameObject));
	}

	void SlidePercentage(float p)
	{
		percentage = p;
	}
	
	void CameraFade()
	{
		iTween.CameraFadeTo(iTween.Hash("amount",1,"time",1,"oncomplete","EnterMainMenu","oncompletetarget",this.gameObject));
	}
	
	void EnterMainMenu()
	{
		Application.LoadLevel("TorrazoSplashMainMenu");
	}
	
	IEnumerator StartSplash()
	{
		yield return new WaitForSeconds(2f);
		SlideTo(0.7f, slideTime);
	}
}
