/*
 * State object for forward movement; OnEnter and OnExit pair listener setup with teardown, and
 * GladiatorController assigns parent at runtime.
 */
using UnityEngine;
using System;

[Serializable]
public class GladiatorMovingForward : FSMState {

	[NonSerialized]
	public GladiatorController parent;

	private Transform[] path;
	
	public override void OnEnter ()
	{
		SetEventListener ();
	}
	
	public override void OnExit ()
	{
		DiscardEventListener ();
	}

	public override void OnFixedUpdate ()
	{

	}

	public override void OnUpdate ()
	{

	}
	
	private void SetEventListener ()
	{

	}
	
	private void DiscardEventListener ()
	{

	}

	private void MoveForward ()
	{
		path = new Transform[2];

	}

}
