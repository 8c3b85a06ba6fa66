/*
 * State object for the vulnerable phase; entering and leaving pair listener setup with teardown,
 * with parent set by GladiatorController.
 */
using System;
using UnityEngine;

[Serializable]
public class GladiatorVulnerable : FSMState {

	[NonSerialized]
	public GladiatorController parent;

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
}
