/*
 * Base state with empty virtual hooks; subclasses override only the hooks they need.
 */
using UnityEngine;


public class FSMState 
{	
	public FSMState() { }
		
	public virtual void OnEnter() { }
	
	public virtual void OnEnter(object userData) { }

	public virtual void Reason() { }

	public virtual void OnUpdate() { }
	
	public virtual void OnFixedUpdate() { }
	
	public virtual void OnLateUpdate() { }

	public virtual void OnExit() { }
	
	public virtual void OnCoroutineUpdate() { }
}
