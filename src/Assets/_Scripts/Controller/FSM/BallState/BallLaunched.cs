/*
 * Drives a ball in flight. On each physics step before the first contact, it adds curveBalancer as
 * a mass-independent acceleration. The first collision of its own ball moves the controller to the
 * hit state, and OnExit removes the listener.
 */
using UnityEngine;
using System;

[Serializable]
public class BallLaunched : FSMState
{
    [NonSerialized]
    public BallController parent;

    bool isHit;

    #region FSM Core

    public override void OnEnter()
    {
        SetInitialParameter();
        SetEventListener();
    }

    public override void OnExit()
    {
        DiscardEventListener();
    }

    void SetInitialParameter()
    {
        isHit = false;
    }

    public override void OnFixedUpdate()
    {
        if (!isHit)
        {
            parent.rigidbody.AddForce(parent.curveBalancer, ForceMode.Acceleration);
        }
    }

    #endregion
    
    #region Listener

    void SetEventListener()
    {
        EventsManager.onBallCollisionE += OnBallCollision;
    }

    void DiscardEventListener()
    {
        EventsManager.onBallCollisionE -= OnBallCollision;
    }

    void OnBallCollision(Collision collision, BallController ball)
    {
        // Collisions reported for other balls are ignored.
        if (ball != parent) return;
        isHit = true;
        parent.GoToState(parent.s_ballHit);
    }
    #endregion




}
