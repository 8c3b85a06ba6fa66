/*
 * Shows a floating score number where the ball hits a waiter, bocah or maling, reusing text
 * objects from the minusText pool. OnBallCollision picks the point value from LevelController by
 * the tag of the hit collider. LoadText takes the first pooled object, sets its text and moves it
 * beside the hit point. DelayedPooling puts the object back at its old position and returns it to
 * the list after delayValue seconds. While the pool is empty, no number is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlleyEffectController : MonoBehaviour {
	/// <summary>
	/// Seconds a number stays on screen before it goes back to the pool.
	/// </summary>
	const float delayValue = 1.0f;

	public List<GameObject> minusText;

	private void Awake () {
	
	}

	private void Start () {
	
	}
	
	private void OnEnable () {
		EnableEventListener();
	}

	private void OnDisable () {
		DisableEventListener();
	}

	private void EnableEventListener () {
		EventManager.onBallCollisionE += OnBallCollision;
	}

	private void DisableEventListener () {
		EventManager.onBallCollisionE -= OnBallCollision;
	}
	private void OnBallCollision (Collision collision,string name) {
		switch (collision.collider.tag) {
			case ("waiter") :
			LoadText (collision.transform.position,LevelController.PointWaiter);
			break;
			case ("bocah"):
			LoadText (collision.transform.position,LevelController.PointBocah);
			break;
			case ("maling"):
			LoadText (collision.transform.position,LevelController.PointMaling);
			break;
		}
	}

	private void LoadText (Vector3 pos, int textValue) {
		// The text is lifted 0.1 on y and shifted 1 lower on z, so a hit at (2, 0, 5) shows its
		// number at (2, 0.1, 4).
		Vector3 posE = new Vector3(pos.x, pos.y + 0.1f, pos.z - 1f);
		
		if(minusText.Count > 0 && minusText[0]) {
			GameObject goText = minusText[0];
			Vector3 poolPos = goText.transform.position;
			ChangeText(goText, textValue);
			goText.transform.position = posE;
			minusText.RemoveAt(0);
			StartCoroutine(DelayedPooling(goText, poolPos));
		}
	}

	IEnumerator DelayedPooling (GameObject go, Vector3 poolPos) {
		yield return new WaitForSeconds(delayValue);
		go.transform.position = poolPos;
		minusText.Add(go);
	}
	
	void ChangeText (GameObject effectText, int textValue) {
		tk2dTextMesh text = effectText.GetComponent<tk2dTextMesh>();
		text.text = textValue.ToString();
		text.Commit();
	}
}
