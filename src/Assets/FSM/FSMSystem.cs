/*
 * Holds FSMState objects and forwards Unity's Update, FixedUpdate and LateUpdate to the current
 * one, if there is one. GoToState calls the old state's OnExit before the new state's OnEnter and
 * ignores null. It also accepts states never passed to AddState, which skips null and duplicates.
 */
using UnityEngine;
using System.Collections.Generic;


public class FSMSystem : MonoBehaviour
{
	private List<FSMState> states = new List<FSMState>();
	private FSMState currentState;

	public void AddState(FSMState state)
	{
		if (state != null && !states.Contains(state))
			states.Add(state);
	}

	public void GoToState(FSMState state)
	{
		if (state == null)
			return;

		if (currentState != null)
			currentState.OnExit();

		currentState = state;
		currentState.OnEnter();
	}

	protected void Update()
	{
		if (currentState != null)
			currentState.OnUpdate();
	}

	protected void FixedUpdate()
	{
		if (currentState != null)
			currentState.OnFixedUpdate();
	}

	protected void LateUpdate()
	{
		if (currentState != null)
			currentState.OnLateUpdate();
	}
}
