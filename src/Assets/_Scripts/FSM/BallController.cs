/*
 * Owns one ball's state machine and tuning values. It registers the four state objects and gives
 * each a reference back to this controller. Whenever the ball is activated from the pool, its
 * physics and trail are reset. Each physics collision is broadcast with the ball attached, so the
 * states and the level controller react through the shared event.
 */
using UnityEngine;


public class BallController : FSMSystem
{

    public enum CurveState
    {
        STRAIGHT,
        CURVE_L,
        CURVE_R
    }

    /// <summary>
    /// BallHit grants the curve bonus for any value other than STRAIGHT; reset to STRAIGHT on every
    /// activation.
    /// </summary>
    [HideInInspector]
    public CurveState curveState;

    /// <summary>
    /// Acceleration applied on each physics step while the ball is launched; cleared on every
    /// activation.
    /// </summary>
    [HideInInspector]
    public Vector3 curveBalancer;

    [HideInInspector]
    public GameObject swipeZone;

    private bool isObjectPooled;

    //Add States to FSM
    [HideInInspector]
    public ReadyToSwipe s_readyToSwipe;

    [HideInInspector]
    public BallLaunched s_ballLaunched;

    [HideInInspector]
    public BallHit s_ballHit;

    [HideInInspector]
    public BallPooled s_ballPooled;

    public float trailTime = 0.5f;
    public float unspawnDelay = 0.8f;
    public float ballSpeed = 18f;
    public float curveRatio = 3;
    public int curveBonus = 50;
    public int coinBonus = 50;

    protected void Awake()
    {
        swipeZone = GameObject.Find("Swipe Zone");
    }

    protected void Start()
    {

        //Initialize FSM
        StartFSM();

        // OnEnable runs before Start on first activation, while this flag is still false. So the
        // first state change comes from StartFSM, and later activations enter the ready state from
        // OnEnable.
        isObjectPooled = true;

    }

    void OnEnable()
    {
        SetBallParameters();
        EnableSwipeZone();

        if (isObjectPooled)
            GoToState(s_readyToSwipe);
    }

    void OnDisable()
    {
    }


    #region Utility

    void SetBallParameters()
    {

        curveState = CurveState.STRAIGHT;

        // The velocities are zeroed while the body is non-kinematic, then the ball is frozen as
        // kinematic until launch.
        rigidbody.isKinematic = false;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.isKinematic = true;

        if (GetComponent<TrailRenderer>() != null)
        {
            GetComponent<TrailRenderer>().time = trailTime;
        }

        curveBalancer = Vector3.zero;

    }

    void EnableSwipeZone()
    {
        swipeZone.layer = LayerMask.NameToLayer("Default");
    }

    #endregion

    #region Event Listener

    void StartFSM()
    {
        //Add all states to state list
        AddState(s_readyToSwipe);
        AddState(s_ballLaunched);
        AddState(s_ballHit);
        AddState(s_ballPooled);

        //Assign this object to each state for easy accessing
        s_readyToSwipe.parent = this;
        s_ballLaunched.parent = this;
        s_ballHit.parent = this;
        s_ballPooled.parent = this;

        // States use parent when entered, so the references above must be set before this call.
        GoToState(s_readyToSwipe);
    }

    void OnCollisionEnter(Collision collision)
    {
        EventsManager.OnBallCollision(collision, this);
        // Adding zero leaves the total unchanged but re-sends the score events.
        ScoreController.AddScore(0);
    }

    #endregion



}
