/*
 * Moves the parent object back and forth along a path while this sprite plays its walk animation.
 * A coroutine puts the parent on the path at percentage every 0.02 seconds, and iTween tweens
 * percentage between 0 and 1 with cubic easing, each completion starting the return leg. A ball
 * hit stops the tween, plays the fall animation and shortens later legs by 0.2 seconds, down to
 * 0.6. Movement resumes 0.75 seconds after the hit.
 */
using UnityEngine;
using System.Collections;

public class WongController : MonoBehaviour {

	public Transform[] path;

	private tk2dSpriteAnimator sprite;
	private float percentage;
	private GameObject parent;

	private float animationTime;

	private void Awake () {
		parent = transform.parent.gameObject;
		sprite = GetComponent<tk2dSpriteAnimator>();
	}

	private void Start () {
		sprite.Play("mov");
		percentage = 0;
		animationTime = 3;

		StartCoroutine(MovementUpdate());

		MoveTo(1);
	}

	private void OnCollisionEnter (Collision collision) {
		switch (collision.collider.name) {
		case "Ball" :
			sprite.Play("fall");
			iTween.Stop(gameObject);

			animationTime -= 0.2f;
			if (animationTime <= 0.6f) {animationTime = 0.6f;}

			Debug.Log (animationTime);

			StartCoroutine(StartMove());
			break;
		}
	}

	private void MoveTo (int i) {
		iTween.Stop(gameObject);
		// Tweening from the current percentage lets a resumed leg start where the hit left the
		// parent. Even a short remaining leg still takes the full animationTime.
		iTween.ValueTo(gameObject, iTween.Hash("from", percentage, "to", i, "time", animationTime, "easetype", iTween.EaseType.easeInOutCubic,
		                                       "onupdate", "MovePercentage", "oncomplete", "MoveComplete", "oncompletetarget", gameObject));
	}

	void MovePercentage (float p) {
		percentage = p;
	}

	void MoveComplete () {
		// A leg is aimed back toward 0 only when percentage is past 0.9, otherwise toward 1. After
		// a hit, a parent halfway back toward 0 therefore turns around toward 1.
		if (percentage > 0.9f) {
			MoveTo(0);
		} else {
			MoveTo(1);
		}
	}

	IEnumerator StartMove () {
		yield return new WaitForSeconds(0.75f);

		MoveComplete();

		sprite.Play("mov");
	}

	IEnumerator MovementUpdate () {
		while (true) {
			yield return new WaitForSeconds(0.02f);

			iTween.PutOnPath(parent, path, percentage);
		}
	}

}
