/*
 * Moves a gladiator down a shared grid of waypoints, one row per step, and pushes it back a row
 * when something hits it. A coroutine wakes every stepDelay seconds. It frees the waypoint the
 * gladiator last claimed, picks the next cell, claims it and starts an iTween move. When that move
 * finishes, StepComplete clears isAnimating and checks for the last row. Waypoints live in
 * GladiatorGameController.waypoints, where IsActive serves as an occupancy flag that every
 * gladiator reads when choosing a column. Pause, finish and timer events from EventManager stop or
 * restart the loop.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class Gladiator : MonoBehaviour
{
	public float stepForwardTime = 1.5f;
	public float stepBackwardTime = 0.5f;
	public float stepDelay = 1f;
	public GameObject hitParticle;
	public int initialColumn = 1;
	public int initialRow;

	private int currentRow;
	private int nextRow;
	private int currentColumn;
	private int nextColumn;
	private Transform _nextPos;
	private Transform _currentPos;
	private Transform[] path;
	private int stepCount;
	private bool isAnimating;
	private bool isGameOver;
	private bool isSteppingBackward;
	private bool isPaused;
	/// <summary>
	/// Index in the shared waypoint list of the waypoint this gladiator claimed most recently;
	/// DeactivateLastWaypointState frees exactly this one.
	/// </summary>
	private int lastIndex;
	private int currentIndex;
	private tk2dSpriteAnimator animatedSprite;

	private  void Awake ()
	{
		InitAnimatedSprite ();
	}

	private void Start ()
	{
		SetInitialParameter ();
		PlaceObjectToInitialPosition ();
	}

	private void SetInitialParameter ()
	{
		currentRow = 0;
		currentColumn = 1;
		path = new Transform[2];
		isGameOver = false;
		isSteppingBackward = false;
		// Starts paused, so the step loop only runs after OnKickOff or the pause-close handler
		// clears the flag.
		isPaused = true;
	}

	private IEnumerator StepCoroutine (float delay)
	{
		do {
			if (isPaused)
				break;
			// A pause raised during this wait does not cancel the step below; the loop still takes
			// one step and only exits at the while check.
			yield return new WaitForSeconds (delay);
			if (IsNotGameOverAndNotAnimating ())
				DeactivateLastWaypointState ();
			StepForward ();
		} while(!isGameOver && !isPaused);
	}

	private void SetForwardPath ()
	{
		path [0] = GetObjectTransformInRowAndColumn (currentRow, currentColumn);
		path [1] = GetObjectTransformInRowAndColumn (nextRow, nextColumn);
		// Writes the height-corrected position back into the waypoint transforms themselves, so
		// the shared waypoint objects are moved to this gladiator's height.
		path [0].position = CorrectedTargetPositionToSelfHeight (path [0]);
		path [1].position = CorrectedTargetPositionToSelfHeight (path [1]);
	}

	private void PlaceObjectToInitialPosition ()
	{
		// Start runs this after SetInitialParameter, so these inspector values replace its default
		// row and column.
		currentColumn = initialColumn;
		currentRow = initialRow;

		Transform initialPos = GetObjectTransformInRowAndColumn (currentRow, currentColumn);
		transform.position = CorrectedTargetPositionToSelfHeight (initialPos);
		SetCurrentWaypointStateToActive ();
		// The starting cell counts as the last claimed one, so the first step frees it.
		lastIndex = currentIndex;
	}

	private Vector3 CorrectedTargetPositionToSelfHeight (Transform inputTransform)
	{
		Vector3 targetWorldPosition = inputTransform.position;
		// Keeps the target's local x and z but takes local y from this object, then converts back
		// to world space. For an unrotated, unscaled object at height 1 and a waypoint at (3, 0,
		// 5), the result is (3, 1, 5).
		Vector3 targetLocalPosition = transform.InverseTransformPoint (targetWorldPosition);
		Vector3 selfLocalPosition = transform.InverseTransformPoint (transform.position);
		Vector3 correctedTargetLocalPosition = new Vector3 (targetLocalPosition.x, selfLocalPosition.y, targetLocalPosition.z);
		Vector3 correctedTargetWorldPosition = transform.TransformPoint (correctedTargetLocalPosition);
		return correctedTargetWorldPosition;
	}

	private Transform GetObjectTransformInRowAndColumn (int row, int column)
	{
		List<Waypoint> targetList = GetWaypointAtRow (row);
		if (targetList.Count > 0) {
			GameObject go = targetList.Find (new Predicate<Waypoint> (
				waypoint => waypoint.Column == column)
			).WaypointGameobject;
			return go.transform;
		}
		return null;
	}

	private List<Waypoint> GetWaypointAtRow (int index)
	{
		List<Waypoint> waypointAtRow = GladiatorGameController.waypoints.FindAll (new Predicate<Waypoint> (
			waypoint => waypoint.Row == index));
		return waypointAtRow;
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
		EventManager.onGladiatorGameFinishedE += OnGameOverBroadcasted;
		EventManager.onGameOverE += OnLevelTimerOver;
		EventManager.onParamPageOpenE += OnPauseScreenOpened;
		EventManager.onParamPageCloseE += OnPauseScreenClosed;
	}

	private void DisableEventListener ()
	{
		EventManager.onGladiatorGameFinishedE -= OnGameOverBroadcasted;
		EventManager.onGameOverE -= OnLevelTimerOver;
		EventManager.onParamPageOpenE -= OnPauseScreenOpened;
		EventManager.onParamPageCloseE -= OnPauseScreenClosed;
	}

	private void OnKickOff ()
	{
		isPaused = false;
		StartCoroutine ("StepCoroutine", stepDelay);
	}

	private void OnCollisionEnter (Collision collision)
	{
		// A collider named Ball, Lion or Gladiator counts as a hit; the particle is placed at the
		// other object's position.
		switch (collision.collider.name) {
			case "Ball":
			case "Lion":
			case "Gladiator":
				{
					SetHitParticle (collision.transform);
					ObjectHitByBall ();
					animatedSprite.Play ("hit");
					break;
				}
		}
	}

	private void SetHitParticle (Transform hitTransform)
	{
		GameObject particleEffect = CFX_SpawnSystem.GetNextObject (hitParticle, true);
		particleEffect.transform.position = hitTransform.position;
	}

	private void OnGameOverBroadcasted ()
	{
		isGameOver = true;
		StopAnimation ();
	}

	private void OnLevelTimerOver (bool isPass)
	{
		OnGameOverBroadcasted ();
	}

	private void OnPauseScreenOpened ()
	{
		isPaused = true;
	}

	private void OnPauseScreenClosed ()
	{
		isPaused = false;
		// Stops any loop still running before starting a new one, so only one step loop is active.
		StopCoroutine ("StepCoroutine");
		StartCoroutine ("StepCoroutine", stepDelay);
	}

	private void StepForward ()
	{
		if (IsNotGameOverAndNotAnimating ()) {
			// The target cell is chosen, the path built and the cell claimed before the tween
			// starts. Current row and column take the target values at once, so during the move
			// they already name the destination.
			SetNextRowColumn ();
			SetForwardPath ();
			SetNextWaypointStateToActive ();
			MoveObjectBasedOnPath (0f, stepForwardTime);
			AssignNextRowColumnToCurrent ();
			animatedSprite.Play ("walking");
		}
	}

	private void SetNextRowColumn ()
	{
		nextRow = currentRow + 1;
		SetNextColumn ();
	}

	private void SetNextColumn ()
	{
		// At the right edge it steps left and at the left edge it steps right. Otherwise it steps
		// right when Random.value exceeds 0.4, about 60 percent of the time, and left otherwise.
		// With columnCount 3, column 2 goes to 1, column 0 goes to 1, and column 1 goes to 0 or 2.
		if (currentColumn >= GladiatorGameController.columnCount - 1) {
			nextColumn = currentColumn - 1;
		} else if (currentColumn <= 0) {
			nextColumn = currentColumn + 1;
		} else {
			if (UnityEngine.Random.value > 0.4f) {
				nextColumn = currentColumn + 1;
			} else {
				nextColumn = currentColumn - 1;
			}
		}
		// If the chosen cell is already claimed, the gladiator stays in its current column
		// instead.
		if (CheckWaypointState ()) {
			nextColumn = currentColumn;
		}
	}

	private bool CheckWaypointState ()
	{
		return GladiatorGameController.waypoints.Find (
			new Predicate<Waypoint> (wp => wp.Row == nextRow && wp.Column == nextColumn)
		).IsActive;
	}

	private void AssignNextRowColumnToCurrent ()
	{
		currentRow = nextRow;
		currentColumn = nextColumn;
	}

	private void MoveObjectBasedOnPath (float delay, float travelTime)
	{
		iTween.MoveTo (this.gameObject,
			iTween.Hash (
				"path", path,
				"delay", delay,
				"movetopath", false,
				"time", travelTime,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "StepComplete",
				"oncompletetarget", this.gameObject
			)
		);
		// iTween calls StepComplete on this object when the move ends, and that clears this flag
		// again.
		isAnimating = true;
	}

	private void StepComplete ()
	{
		isAnimating = false;
		// With stepPerLine 5, arriving at row 4 ends the game.
		if (currentRow >= GladiatorGameController.stepPerLine - 1) {
			GameOver ();
		}
		if (isSteppingBackward) {
			isSteppingBackward = false;
		}
		if (isPaused) {
			animatedSprite.Stop ();
		}
	}

	private void GameOver ()
	{
		isGameOver = true;
		EventManager.OnGladiatorGameFinished ();
	}

	private bool IsNotGameOverAndNotAnimating ()
	{
		if (!isGameOver && !isAnimating) {
			return true;
		}
		return false;
	}

	private void ObjectHitByBall ()
	{
		// A hit during a backward step is ignored until that step completes.
		if (!isSteppingBackward) {
			// Stopping the tween clears isAnimating, which StepBack needs in order to pass its
			// check. The cell claimed for the interrupted step is freed before the retreat claims
			// another.
			StopAnimation ();
			DeactivateLastWaypointState ();
			StepBack ();
		}
	}

	private void StopAnimation ()
	{
		isAnimating = false;
		iTween.Stop (this.gameObject);
	}

	private void StepBack ()
	{
		// At row 0 a hit only halts the current move, and the step loop moves the gladiator
		// forward again later.
		if (currentRow > 0) {
			if (IsNotGameOverAndNotAnimating ()) {
				SetStepBackRowColumn ();
				SetBackwardPath ();
				SetNextWaypointStateToActive ();
				MoveObjectBasedOnPath (0.1f, stepBackwardTime);
				AssignNextRowColumnToCurrent ();
			} else {
				Debug.Log ("animating..");
			}
		} else {
			Debug.Log ("CANT!!!");
		}
	}

	private void SetBackwardPath ()
	{
		isSteppingBackward = true;
		// Because the path starts from the current transform, the retreat begins wherever the
		// interrupted move left the gladiator.
		path [0] = this.transform;
		path [1] = GetObjectTransformInRowAndColumn (nextRow, nextColumn);
		path [1].position = CorrectedTargetPositionToSelfHeight (path [1]);
	}

	private void SetStepBackRowColumn ()
	{
		// Uses the same column rule as forward steps, so a retreat also shifts sideways unless the
		// chosen cell is claimed.
		nextRow = currentRow - 1;
		SetNextColumn ();
	}

	private void SetNextWaypointStateToActive ()
	{
		lastIndex = GetWaypointIndexInRowAndColumn (nextRow, nextColumn);
		GladiatorGameController.waypoints [lastIndex].IsActive = true;
	}

	private void SetCurrentWaypointStateToActive ()
	{
		currentIndex = GetWaypointIndexInRowAndColumn (currentRow, currentColumn);
		GladiatorGameController.waypoints [currentIndex].IsActive = true;
	}


	private int GetWaypointIndexInRowAndColumn (int row, int column)
	{
		int foundIndex = GladiatorGameController.waypoints.FindIndex(
			new Predicate<Waypoint> (waypoint => waypoint.Row == row && waypoint.Column == column));
		return foundIndex;
	}

	private void DeactivateLastWaypointState ()
	{
		GladiatorGameController.waypoints [lastIndex].IsActive = false;
	}

	private void InitAnimatedSprite ()
	{
		animatedSprite = GetComponent<tk2dSpriteAnimator> ();
	}
}
