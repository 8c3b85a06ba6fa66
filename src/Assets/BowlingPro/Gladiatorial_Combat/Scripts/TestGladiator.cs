/*
 * Test object for single-step path movement. Start fills a two-point path whose first point is
 * this object's own transform. MoveTarget animates along that path with iTween over 1.5 seconds,
 * sets isAnimating and names StepComplete as the completion callback. Mouse-up gestures are
 * subscribed while the component is enabled and check isAnimating.
 */
using UnityEngine;

public class TestGladiator : MonoBehaviour
{
	private const float invokeTime = 1f;

	private int stepCount;
	private Transform[] path;
	private Transform _currentPos;
	private Transform _nextPos;
	private int _currentRow;
	private int _nextRow;
	private bool isAnimating;
	
	private void Awake ()
	{

	}
	
	private void Start ()
	{
		SetInitialParameter ();
		SetPath ();
	}
	
	private void SetInitialParameter ()
	{
		stepCount = 0;
		path = new Transform[2];
		isAnimating = false;
		// The first path point refers to this object's transform, so it follows the object
		// wherever it is.
		_currentPos = this.transform;
	}

	private void SetPath ()
	{
		path [0] = _currentPos;
		path [1] = _nextPos;
	}

	private void GetNextPos ()
	{
	}

	private void OnEnable ()
	{
		EnableEventListener ();
	}
	
	private void OnDisable ()
	{
		DisableEventListener ();
	}
	
	private void EnableEventListener ()
	{
		Gesture.onMouse1UpE += OnMouseUp;
	}
	
	private void DisableEventListener ()
	{
		Gesture.onMouse1UpE -= OnMouseUp;
	}
	
	private void OnMouseUp (Vector2 pos)
	{
		if (!isAnimating) {
		}
	}

	private void MoveTarget ()
	{
		// Linear movement over a fixed 1.5 seconds; iTween calls StepComplete on this object when
		// done.
		iTween.MoveTo (this.gameObject,
			iTween.Hash (
				"path", path,
				"movetopath", false,
				"time", 1.5f,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "StepComplete",
				"oncompletetarget", this.gameObject
			)
		);
		isAnimating = true;
	}

	private void StepComplete ()
	{
		
	}

	private void EndOfLine ()
	{
		Debug.Log ("end of line");
	}

	
	private void MoveTargetPerStep (int stepCount)
	{
		
	}
}
