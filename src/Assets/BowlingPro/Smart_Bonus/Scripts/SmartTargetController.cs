/*
 * Makes a moving bullseye activate when a drag ends on it. A raycast from the drag's end point
 * must hit this object's own collider. The target then switches to its active skin, stops its
 * MovingBullseyeController, raises the activation event and starts a one-second timeout. When the
 * timeout ends, the target resets its skin and resumes moving. A ball entering its trigger cancels
 * any pending timeout and resets the target without resuming movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MovingBullseyeController))]
public class SmartTargetController : MonoBehaviour
{

	/// <summary>
	/// Seconds the target stays active after a successful drag before it resets and moves again.
	/// </summary>
	private const float activeStateTimeout = 1f;

	public Material[] targetSkins;

	private bool _isTargetActive;
	private bool _isTargetMoving;
	private MovingBullseyeController movingBullseyeController;
	
	
	private void Awake ()
	{
		
	}
	
	private void Start ()
	{
		SetTargetInitialParameters ();
	}
	
	private void OnEnable ()
	{
		EnableEventListener ();
	}
	
	private void OnDisable ()
	{
		DisableEventListener ();
	}
	
	private void Update ()
	{
		
	}
	
	private void FixedUpdate ()
	{
		
	}
	
	private void LateUpdate ()
	{
		
	}
	
	
	private void EnableEventListener ()
	{
		Gesture.onDraggingEndE += OnDragEnd;
	}
	
	private void DisableEventListener ()
	{
		Gesture.onDraggingEndE -= OnDragEnd;
	}
	
	private void OnCollisionEnter (Collision collision)
	{
	}
	
	private void OnTriggerEnter (Collider collider)
	{
		switch (collider.name)
		{
			case "Ball":
				{
					// Works because the coroutine was started by name; a timeout that was never
					// started is simply not stopped.
					StopCoroutine("DeactivateTargetState");
					ResetParameters();
					break;
				}
		}
	}
	
	private void OnPressed (Vector2 pos)
	{
		if (IsTargetClicked(pos))
		{
			_isTargetActive = true;
			ChangeTargetMaterial();
		}
	}
	
	private void OnDragEnd (DragInfo dragInfo)
	{
		if (IsTargetClicked(dragInfo.pos))
		{
			_isTargetActive = true;
			ChangeTargetMaterial ();
			StopTargetMovement ();
			EventManager.OnSmartTargetActivated(this.gameObject);
			StartCoroutine("DeactivateTargetState");
		}
	}
	
	
	private void SetTargetInitialParameters ()
	{
		movingBullseyeController = this.gameObject.GetComponent<MovingBullseyeController> ();
		ResetParameters ();
	}
	
	private void ResetParameters ()
	{
		_isTargetActive = false;
		_isTargetMoving = false;
		ChangeTargetMaterial();
	}
	
	private void ChangeTargetMaterial ()
	{
		// Skins are swapped only when at least two are set: index 0 is inactive and index 1 is
		// active.
		if (targetSkins.Length > 1) {
			if (!_isTargetActive) {
				transform.renderer.material = targetSkins [0];
			} else if (_isTargetActive) {
				transform.renderer.material = targetSkins [1];
			}
		}
		
	}
	
	private bool IsTargetClicked(Vector2 pos)
	{
		RaycastHit hit;
		Ray screenRay = Camera.main.ScreenPointToRay (pos);
		// Raycast reports only the nearest hit, so any collider in front of the target blocks
		// activation.
		if (Physics.Raycast(screenRay, out hit, Mathf.Infinity)) 
		{
			if (hit.collider.gameObject == this.gameObject)
			{
				return true;
			}
		}
		return false;
	}
	
	private void StopTargetMovement()
	{
		movingBullseyeController.StopMovement ();
	}
	
	private IEnumerator DeactivateTargetState()
	{
		yield return new WaitForSeconds(activeStateTimeout);
		ResetParameters();
		movingBullseyeController.MoveFromStop();
	}
	
}
