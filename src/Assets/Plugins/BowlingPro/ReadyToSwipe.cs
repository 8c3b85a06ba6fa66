/*
 * Ball state that waits for a swipe and turns it into a launch. On entry it enables input, aligns
 * the ball's yaw to its lane and subscribes to drag events. A drag must start on the swipe zone;
 * that records the start time and first movement direction. Drags longer than 0.75 seconds cancel
 * the shot. On release, the direction is checked, the curve chosen, the aim point fixed and a
 * launch velocity computed. The rigidbody is then launched, the controller moves to the launched
 * state and an event is raised. Every release resets the drag state.
 */
using System;
using UnityEngine;

[Serializable]
public class ReadyToSwipe : FSMState
{
	[System.NonSerialized()] public BallController parent;
	/// <summary>
	/// Minimum horizontal distance, in world units, between the ball and an aim point that is not
	/// tagged target.
	/// </summary>
	private const float MIN_RADIUS = 2f;
	private const int DRAG_TIME_MULTIPLIER = 12;
	private const int CURVE_TIME_MULTIPLIER = 10;
	

	private bool inputEnable;
	private float dragStartTime;
	private Vector2 startNorm, endNorm;

	private bool isDragging = false;
	private bool shootEnable = false;
	private Vector3 targetPosition;
	
	public override void OnEnter ()
	{
		SetInitialParameter ();
		SetEventListener ();
	}

	public override void OnExit ()
	{
		DiscardEventListener ();
	}
	
	
	private void SetEventListener () 
	{
		Gesture.onDraggingStartE += OnDragStart;
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDragEnd;
	}

	private void DiscardEventListener ()
	{
		Gesture.onDraggingStartE -= OnDragStart;
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDragEnd;
	}
	
	private void OnDragStart (DragInfo dragInfo)
	{
		if (inputEnable)
		{
			Ray screenRay = Camera.main.ScreenPointToRay (dragInfo.pos);
			RaycastHit tempHit;
			if (Physics.Raycast(screenRay, out tempHit, Mathf.Infinity))
			{
				if (tempHit.transform.tag == "swipeZone")
				{
					SetDragStatus(dragInfo);
					// Moving the swipe zone to the Ignore Raycast layer lets the release raycast
					// hit the lane or target behind it; ResetDragStatus restores the Default
					// layer.
					DisableSwipeZone();
				}
			}
		}
	}

	private void OnDragging (DragInfo dragInfo)
	{
		if (isDragging)
		{
			float draggingTime = Time.time - dragStartTime;
			if (draggingTime > .75f) 
			{
				shootEnable = false;
			}
		}
	}
	
	private void OnDragEnd (DragInfo dragInfo)
	{
		if (shootEnable)
		{
			Ray screenRay = Camera.main.ScreenPointToRay (dragInfo.pos);
			RaycastHit tempHit;
			if (Physics.Raycast(screenRay, out tempHit, Mathf.Infinity))
			{
				// Direction of the last movement delta, compared with startNorm, the direction of
				// the first movement delta.
				endNorm = dragInfo.delta.normalized;
				if (ValidateDragDelta (endNorm))
				{
					float draggingTime = Time.time - dragStartTime;
						
					Vector2 minus = startNorm - endNorm;
					// Reset first, because SetCurveState leaves the state unchanged when the x
					// components are equal but the difference is large.
					parent.curveState = BallController.CurveState.STRAIGHT;
					SetCurveState(minus);
					
					CalibrateTargetPosition(tempHit);
					
					Vector3 ballSpeed = CalculateBallSpeed(draggingTime);
					ShootBall (ballSpeed);
					

					parent.GoToState(parent.s_ballLaunched);
					EventsManager.OnBallLaunched(parent);
					
				}
			}
		}
		// Runs after every release, shot or not, so the swipe zone is always raycastable again.
		ResetDragStatus ();
	}
	
	private void SetDragStatus (DragInfo dragInfo)
	{
		dragStartTime = Time.time;
		startNorm = dragInfo.delta.normalized;
		isDragging = true;
		shootEnable = true;
	}
	
	private void ResetDragStatus ()
	{
		dragStartTime = 0f;
		isDragging = false;
		shootEnable = false;
		EnableSwipeZone ();
	}
	
	private bool ValidateDragDelta (Vector2 normalizedValue)
	{
		// Accepts only upward swipes whose unit direction has |x| below 0.9, meaning within about
		// 64 degrees of straight up. (0.5, 0.87) passes; (0.95, 0.31) fails.
		if (normalizedValue.y > 0f && normalizedValue.x > -0.9f && normalizedValue.x < 0.9f)
		{
			return true;
		}
		return false;
	}
	
	private void CalibrateTargetPosition (RaycastHit hit)
	{
		targetPosition = hit.point;
		if (hit.transform.CompareTag ("target"))
		{
			targetPosition.y += 0.2f;
		}
		else
		{
			// Aim points closer than MIN_RADIUS are pushed forward to local z = 2 while keeping
			// local x and y. A hit 1.5 units ahead becomes 2 units ahead. This keeps the
			// horizontal divisor in CalculateBallSpeed at least 2 for these hits.
			float dis = Vector3.Distance(parent.transform.position, new Vector3(targetPosition.x, parent.transform.position.y, targetPosition.z));
			if(dis < MIN_RADIUS)
			{
				Vector3 localTargetPosition;
				localTargetPosition = parent.transform.InverseTransformPoint(targetPosition);
				localTargetPosition.z = MIN_RADIUS;
				targetPosition = parent.transform.TransformPoint(localTargetPosition);
			}
		}
	}
	
	private void SetCurveState(Vector2 vector)
	{
		// Curves only when the start and end directions differ by a squared length of 0.1 or more.
		// Start (0, 1) and end (0.6, 0.8) give a difference of (-0.6, 0.2), with squared length
		// 0.4, so the shot curves right.
		if (vector.sqrMagnitude < 0.1f)
			parent.curveState = BallController.CurveState.STRAIGHT;
		else if (startNorm.x < endNorm.x)
			parent.curveState = BallController.CurveState.CURVE_R;
		else if (startNorm.x > endNorm.x)
			parent.curveState = BallController.CurveState.CURVE_L;
	}
	
	private void DisableSwipeZone ()
	{
		parent.swipeZone.layer = LayerMask.NameToLayer ("Ignore Raycast");
	}

	private void EnableSwipeZone ()
	{
		parent.swipeZone.layer = LayerMask.NameToLayer ("Default");
	}

	private void SetInitialParameter ()
	{
		inputEnable = true;
		SetBallInitialRotation();
	}

	private void SetBallInitialRotation()
	{
		Vector3 lanePositionRotation = parent.transform.parent.eulerAngles;
		lanePositionRotation = new Vector3(0f, lanePositionRotation.y, 0f);
		
		// Angles are read before the ball is turned, because any of these objects parented under
		// the ball would turn with it.
		GameObject[] objectWithTagBallChild = GameObject.FindGameObjectsWithTag("ballChildren");
		Vector3[] ballChildrenRotation = new Vector3[objectWithTagBallChild.Length];
		int i = 0;
		foreach (GameObject ball in objectWithTagBallChild)
		{
			ballChildrenRotation[i] = ball.transform.eulerAngles;
			i++;
		}

		parent.transform.eulerAngles = lanePositionRotation;
		
		i = 0;
		foreach (GameObject ball in objectWithTagBallChild)
		{
			ball.transform.eulerAngles = ballChildrenRotation[i] + parent.transform.parent.eulerAngles;
			i++;
		}
		
	}
	

	private Vector3 CalculateBallSpeed(float dragDuration)
	{
		// Longer drags lower the speed and raise the curve ratio, capped at 5 and 3 respectively.
		// With ballSpeed 20, curveRatio 2 and a 0.2-second drag, the speed is 17.6 and the ratio
		// 4. Any drag over about 0.42 seconds gives ballSpeed - 5.
		float oldSpeed = parent.ballSpeed - dragDuration * DRAG_TIME_MULTIPLIER;
		float dynamicBallSpeed = Mathf.Clamp(oldSpeed, parent.ballSpeed - 5f, parent.ballSpeed + 5f);
		
		float oldCurveRatio = parent.curveRatio + dragDuration * CURVE_TIME_MULTIPLIER;
		float dynamicCurveRatio = Mathf.Clamp(oldCurveRatio, parent.curveRatio - 3f, parent.curveRatio + 3f);

		float distance = Vector3.Distance(parent.transform.position, new Vector3(targetPosition.x, parent.transform.position.y, targetPosition.z));

		Vector3 distanceVector;
		distanceVector = targetPosition - parent.transform.position;
		distanceVector = parent.transform.InverseTransformDirection(distanceVector);

		float gravity = Physics.gravity.magnitude;
		// Projectile launch: horizontal speed s over horizontal distance d gives flight time t =
		// d/s. The vertical speed then needs dy/t to reach the target height plus g·t/2 to offset
		// gravity.
		float vy = (distanceVector.y * dynamicBallSpeed / distance) + (gravity * distance) / (2 * dynamicBallSpeed);
		
		float curveAmount = 0.0f;
		Vector3 balancerAmount = Vector3.zero;
		
		switch (parent.curveState)
		{
			case BallController.CurveState.CURVE_L:
				curveAmount = dynamicCurveRatio * distance;
				balancerAmount = new Vector3(dynamicCurveRatio * -1, 0f, 0f);
				break;
			case BallController.CurveState.CURVE_R:
				curveAmount = dynamicCurveRatio * distance * -1;
				balancerAmount = new Vector3(dynamicCurveRatio, 0f, 0f);
				break;
		}
		
		// The curve term curveAmount/(2s) equals ratio·t/2 for flight time t = d/s. Its sign is
		// opposite to the x of curveBalancer.
		float vx = (dynamicBallSpeed * distanceVector.x / distance) + (curveAmount) / (2*dynamicBallSpeed);
		float vz = (dynamicBallSpeed * distanceVector.z / distance);
		
		parent.curveBalancer = parent.transform.TransformDirection(balancerAmount);
		
		Vector3 ballSpeedVector = new Vector3(vx, vy, vz);
		ballSpeedVector = parent.transform.TransformDirection(ballSpeedVector);
		
		return ballSpeedVector;
	}

	private void ShootBall (Vector3 speedVector)
	{
		parent.rigidbody.isKinematic = false;
		parent.rigidbody.velocity = speedVector;
		float localSpeedVectorX = parent.transform.InverseTransformDirection(speedVector).x;
		// Spin of 10 about local x, plus a local z spin opposite to the sideways speed, scaled by
		// 1.2.
		parent.rigidbody.angularVelocity = parent.transform.TransformDirection(new Vector3(10f, 0f, localSpeedVectorX * -1.2f));
	}
	
	private void TestPhysics (float draggingTime, Vector2 minus)
	{
		// Aims at the object tagged target instead of a raycast hit, then runs the same curve,
		// speed and launch steps as a release.
		GameObject targetObject = GameObject.FindGameObjectWithTag("target");
		targetPosition = targetObject.transform.position;
		parent.curveState = BallController.CurveState.STRAIGHT;
		SetCurveState(minus);
		
		Vector3 ballSpeed = CalculateBallSpeed(draggingTime);
		ShootBall (ballSpeed);
	}
	
}
