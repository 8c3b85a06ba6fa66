/*
 * Handles a ball after its first contact. While this state is active, each collision of its own
 * ball slows the ball down, and hitting a target on a curved shot awards a bonus. Entering through
 * the parameterless OnEnter also schedules the ball's return to the pool. The collision listener
 * is added on entry and removed on exit, so only the active state reacts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class BallHit : FSMState
{
    [NonSerialized]
    public BallController parent;

    bool isHit;
    bool isFirstHit;

    #region Override Parent's Method

    public override void OnEnter()
    {
        SetEventListener();
        SetInitialParameter();
        // After unspawnDelay seconds the ball moves to the pooled state. The overload that takes
        // state data resets the flags but schedules no return.
        parent.StartCoroutine(UnspawnBall());
    }

    public override void OnEnter(System.Object stateData)
    {
        SetEventListener();
        SetInitialParameter();
    }

    public override void OnExit()
    {
        DiscardEventListener();
    }

    public override void OnFixedUpdate()
    {
    }

    #endregion

    #region Event Listener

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
        // The collision event fires for every ball, so contacts of other balls are ignored.
        if (ball != parent) return;
        isHit = true;
        DampBallSpeed();

        string tag = collision.collider.tag;

        switch (tag)
        {
            case "target":
                // Only a ball whose curveState is not STRAIGHT earns the bonus when it strikes an
                // object tagged "target".
                if (parent.curveState != BallController.CurveState.STRAIGHT)
                {
                    ScoreController.AddCurveScore(parent.curveBonus);
                }
                break;
        }
    }

    void DampBallSpeed()
    {
        // Each contact keeps 88% of the linear speed and 20% of the spin; for example, 10 m/s
        // becomes 8.8 m/s.
        parent.rigidbody.velocity = parent.rigidbody.velocity * 0.88f;
        parent.rigidbody.angularVelocity = parent.rigidbody.angularVelocity * 0.2f;
    }
    #endregion

    #region Utilities

    void SetInitialParameter()
    {
        isHit = false;
        isFirstHit = false;
    }

    IEnumerator UnspawnBall()
    {
        yield return new WaitForSeconds(parent.unspawnDelay);
        // Changing state runs OnExit first, which removes this listener. Only then is the unspawn
        // event raised, and its listeners return the ball to the pool.
        parent.GoToState(parent.s_ballPooled);
        EventsManager.OnBallUnspawned(parent);
    }

    #endregion
}
