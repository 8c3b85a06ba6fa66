/*
 * Idle state a ball occupies while it waits in the pool; entering and leaving it do nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class BallPooled : FSMState
{
    [NonSerialized]
    public BallController parent;

    public override void OnEnter()
    {
        
    }

    public override void OnExit()
    {
        
    }
}
