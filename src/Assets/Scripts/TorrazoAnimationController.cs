/*
 * Shows the Torrazo sprite on a country map path and runs it along the path to a chosen stage.
 * Each country has a path of transforms and a table of ten path fractions, one per stage. Start
 * places the sprite at the fraction for GameController's current country and stage, and Update
 * re-places it every frame at percentage. On the map event, SlideTo tweens percentage toward the
 * target stage's fraction while SlidePercentage turns the sprite to face its direction of travel.
 * SlideComplete then returns it to idle and loads the briefing 0.2 seconds later.
 */
using UnityEngine;
using System.Collections;

public class TorrazoAnimationController : MonoBehaviour {

	/// <summary>
	/// These are path fractions from 0 to 1, indexed by stage minus one. Stage 1 on the Brazil path
	/// is at the path's start, while the Italy table runs in reverse and starts at the path's end.
	/// </summary>
	private float[] brazilPos = new float[] {0f, 0.11f, 0.22f, 0.33f, 0.44f, 0.55f, 0.66f, 0.77f, 0.88f, 1f};
	private float[] italyPos = new float[] {1f, 0.88f, 0.74f, 0.67f, 0.57f, 0.52f, 0.43f, 0.32f, 0.11f, 0f};
	private float[] japanPos = new float[] {0f, 0.09f, 0.24f, 0.34f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 1f};

	public Transform[] pathBrazil;
	public Transform[] pathItaly;
	public Transform[] pathJapan;

	private tk2dSpriteAnimator torrazo;
	/// <summary>
	/// Position along the current country's path, from 0 to 1. Update reads it every frame, so
	/// changing it moves the sprite.
	/// </summary>
	public float percentage;

	/// <summary>
	/// True while a slide runs. Map presses are ignored until SlideComplete clears it.
	/// </summary>
	private bool isTween = false;
	/// <summary>
	/// Last x position of the sprite, compared at each tween step to tell rightward travel from
	/// leftward travel.
	/// </summary>
	private float lastX = 0f;

	public int country = 0;

	private void OnEnable () {
		EventManager.onMapAnimationPressedE += AnimateTorrazo;
	}

	private void OnDisable () {
		EventManager.onMapAnimationPressedE -= AnimateTorrazo;
	}

	private void Awake () {
		torrazo = GameObject.Find("TorrazoRun").GetComponent<tk2dSpriteAnimator>();
		// The sprite stays hidden until Start has placed it on the path, so it is not seen at its
		// scene position first.
		torrazo.renderer.enabled = false;
	}

	void Start () {
		torrazo.Play("idle");
		percentage = 0f;

		switch (SingletonMonoBehaviour<GameController>.Instance.selectedCountry) {
		case 0 :
			// The stage is 1-based, so stage 3 reads index 2.
			percentage = brazilPos[SingletonMonoBehaviour<GameController>.Instance.stage - 1];
			iTween.PutOnPath(torrazo.gameObject, pathBrazil, percentage);
			break;
		case 1 :
			percentage = italyPos[SingletonMonoBehaviour<GameController>.Instance.stage - 1];
			iTween.PutOnPath(torrazo.gameObject, pathItaly, percentage);
			break;
		case 2 :
			percentage = japanPos[SingletonMonoBehaviour<GameController>.Instance.stage - 1];
			iTween.PutOnPath(torrazo.gameObject, pathJapan, percentage);
			break;
		}
		torrazo.renderer.enabled = true;

		lastX = torrazo.transform.position.x;
	}

	private void RunComplete () {
		torrazo.Play("idle");
	}

	private void GoToPos (int pos) {
		torrazo.Play("run");
	}

	/// <summary>
	/// Here level 1, 2 and 3 select the Brazil, Italy and Japan tables. If the sprite already sits
	/// at the target fraction, the briefing loads at once. Otherwise the sprite runs there and
	/// SlideComplete loads the briefing.
	/// </summary>
	private void AnimateTorrazo (int level, int stage) {
		switch (level) {
		case 1 :
			if (!isTween) {
				if (percentage != brazilPos[stage-1]) {
					SlideTo(brazilPos[stage -1]);
					torrazo.Play("run");
				} else {
					EventManager.BriefingLoad();
				}
			}
			Debug.Log(stage);
			break;

		case 2 :
			if (!isTween) {
				if (percentage != italyPos[stage-1]) {
					SlideTo(italyPos[stage -1]);
					torrazo.Play("run");
				} else {
					EventManager.BriefingLoad();
				}
			}
			break;
		
		case 3 :
			if (!isTween) {
				if (percentage != japanPos[stage-1]) {
					SlideTo(japanPos[stage -1]);
					torrazo.Play("run");
				} else {
					EventManager.BriefingLoad();
				}
			}
			break;
		}
	}

	private void SlideTo (float position) {
		// Stops any tween on the sprite itself, because Update positions the sprite directly.
		iTween.Stop(torrazo.gameObject);
		// The tween drives percentage rather than a transform. With speed 0.2, the length of a
		// slide scales with its distance along the path; for example, 0.11 to 0.33 lasts about 1.1
		// seconds.
		iTween.ValueTo(gameObject, iTween.Hash("from", percentage, "to", position, 
		                                       "speed", 0.2f, "easetype", iTween.EaseType.linear,
		                                       "onupdate", "SlidePercentage", "oncomplete", "SlideComplete", "oncompletetarget", gameObject));
		
		isTween = true;
	}

	void SlidePercentage (float p) {
		percentage = p;
		// A scale x of 1 faces the sprite one way and -1 mirrors it. A step with no change in x
		// counts as leftward.
		if ((torrazo.transform.position.x - lastX) > 0)
		{
			torrazo.transform.localScale = new Vector3 (1f,1f,1f);
			
		}else{
			torrazo.transform.localScale = new Vector3 (-1f,1f,1f);
		}
		lastX = torrazo.transform.position.x;
	}

	/// <summary>
	/// Placing the sprite every frame keeps it on the path while percentage changes during a slide.
	/// </summary>
	void Update () {
		switch (SingletonMonoBehaviour<GameController>.Instance.selectedCountry) {
		case 0 :
			iTween.PutOnPath(torrazo.gameObject, pathBrazil, percentage);
			break;
		case 1 :
			iTween.PutOnPath(torrazo.gameObject, pathItaly, percentage);
			break;
		case 2 :
			iTween.PutOnPath(torrazo.gameObject, pathJapan, percentage);
			break;
		}
	}

	void SlideComplete () {
		torrazo.Play("idle");
		isTween = false;
		StartCoroutine(LoadBrief(0.2f));
	}

	IEnumerator LoadBrief (float delay) {
		yield return new WaitForSeconds(delay);
		EventManager.BriefingLoad();
	}
}
