/*
 * Runs one round of a ball-kicking level. It subscribes to gesture and game events and turns a tap
 * or an upward swipe on the ball into a launch velocity, plus a sideways acceleration that bends
 * the shot onto the aimed point. It scores whatever the ball touches by tag, and returns the ball
 * to its start pose after a collision, a tap or 4.5 seconds. Round limits come from LevelData for
 * the GameController's level, stage and challenge: kickAttempt holds the balls left, and gameTimer
 * is -1 for ball-limited rounds or a countdown in seconds. OnSpawnFinished loads these limits and
 * counts targets, and OnKickOff locks them and starts the timer. CekGameOver ends the round by
 * comparing score with the level's passing points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Added to kickAttempt, and in timed rounds also to gameTimer, when OnExtendGame continues a
    /// finished round.
    /// </summary>
    private const int extendValue = 30;
	/// <summary>
	/// Smallest horizontal distance allowed between the ball and a non-target aim point;
	/// CalibrateTargetPosition pushes closer points forward to this distance.
	/// </summary>
	private const float MIN_RADIUS = 1.5f;

    /// <summary>
    /// Negative points passed to AddScore for "bocah" and "waiter" collisions; AddScore floors the
    /// running score at zero.
    /// </summary>
    public const int PointBocah = -50;
    public const int PointWaiter = -100;
    public const int PointMaling = 200;
    /// <summary>
    /// Time.time of the last launch; FixedUpdate resets the ball once 4.5 seconds have passed since
    /// it.
    /// </summary>
    public float launchTime;
    /// <summary>
    /// Two-slot coin pool: Start hides both, and ASyncDestroyObject shows one at a destroyed
    /// target's position; only indexes 0 and 1 are read.
    /// </summary>
    public GameObject[] coins;
	/// <summary>
	/// Popup that ASyncLoadPoint shows when a target hit adds a second to the timer.
	/// </summary>
	public GameObject addTime;
    /// <summary>
    /// Hit effects: SetHitParticle uses index 0 by default and indexes 1 to 4 for equipped items 13
    /// to 16.
    /// </summary>
    public GameObject[] particles;
    public int toleransi;

    public bool gameButtonEnable = true;
    /// <summary>
    /// When true, any surface hit by a tap's raycast can be aimed at; OnDragEnd refuses to shoot
    /// while it is false.
    /// </summary>
    public bool allTarget = true;
    /// <summary>
    /// Switches input from swipe to tap shooting; OnTapShoot sets it.
    /// </summary>
    public bool isTapShootActive = false;
	/// <summary>
	/// Master gate for shooting: cleared on each launch and while the parameter menu is open, and
	/// set again by OnResetPosition or OnParamClose.
	/// </summary>
	public bool touchEnable = true;

    /// <summary>
    /// Fallbacks used by CalculateBallSpeed; SetBallParameters replaces both when a Game Data
    /// object exists.
    /// </summary>
    private float defCurvePower = 3f;
    private float defVelo_r = 18f;
    private bool shoot = true;
	private bool menuOpened = true;
	private bool ballGoRight = true;
	/// <summary>
	/// Blocks a new tap shot until EnableTapShoot sets it again 1.5 seconds after a reset.
	/// </summary>
	private bool tapShootEnable = true;
	/// <summary>
	/// Lets CountdownTimer decrement only while no menu is open.
	/// </summary>
	private bool timerOn = true;

    private GameObject shootObject;
    private GameObject level;

    private LevelData levelData;
	private LevelDetails levelDetail;

	private int score;
    private int highScore;
    /// <summary>
    /// Local pose of the ball captured in Start (and OnBiggerBall), restored on every reset.
    /// </summary>
    private Vector3 startPosition;
    /// <summary>
    /// World poses of the ball's parent; ChangePosition moves the parent between the start pose and
    /// the two fixed alternatives.
    /// </summary>
    private Vector3 initTransform;
    private Vector3 levelTransform1;
    private Vector3 levelTransform2;

    private Quaternion initQuaternion;
    private Quaternion startQuater;
    private Quaternion levelQuaternion1;
    private Quaternion levelQuaternion2;

	/// <summary>
	/// Balls left in a ball-limited round; the value -5 lets kicks go on without being counted
	/// down, and is shown as 0.
	/// </summary>
	private int kickAttempt;
	private int coinCounter;
	/// <summary>
	/// Streak detector compared with kickAttempt on hits: each hit sets it to kickAttempt, and each
	/// launch lowers kickAttempt (or raises this in timed rounds). So at the next hit,
	/// kickAttempt+1 means the previous kick hit too, and equality means a second hit by the same
	/// kick. For example, a hit with 5 kicks left sets it to 5; the next launch leaves 4 kicks, so
	/// a hit then sees 5 == 4+1.
	/// </summary>
	private int streakCount;

	/// <summary>
	/// Set at the first collision so FixedUpdate stops applying the curve force.
	/// </summary>
	private bool isSkip;
	private bool isLaunch;
	private bool swipeLock;
	/// <summary>
	/// Set after a collision so the next press resets the ball instead of shooting.
	/// </summary>
	private bool tapToReset;
	private bool gameOverState;
	private bool dragShootEnable;

	private float curvePower;
	private float dragDuration;

	private Vector2 startNorm;
	private Vector2 endNorm;
	private float curvePowerRadius;
	/// <summary>
	/// One of "STRAIGHT", "CURVE_LEFT" or "CURVE_RIGHT"; any value except "STRAIGHT" earns curve
	/// bonuses on hits.
	/// </summary>
	private string curveState;

	/// <summary>
	/// Consecutive-hit count passed to AddScore as the streak; reset to 0 when a hit breaks the
	/// chain.
	/// </summary>
	private int streakCombo;
	/// <summary>
	/// -1 means a ball-limited round; a positive value is the number of seconds left.
	/// </summary>
	private int gameTimer;
	private int levelChapter;
	private int levelStage;
	private int challengeType;
	/// <summary>
	/// Both set at kick-off so that later OnSpawnFinished calls keep the current timer and ball
	/// count; the timer's expiry clears them again.
	/// </summary>
	private bool lockGameTimer;
	private bool lockGameBalls;
	private GameObject hitParticle;

	/// <summary>
	/// World-space sideways acceleration computed by CalculateBallSpeed and applied every physics
	/// step until the first collision.
	/// </summary>
	private Vector3			 curveCorrect;
	private Vector3			 targetPosition;

	/// <summary>
	/// Running totals sent with every ScoreUpdate; totalBall is the end-of-round bonus for unused
	/// kicks or seconds.
	/// </summary>
	private int totalStreak;
	private int totalCurve;
	private int totalChain;
	private int totalBall;
	/// <summary>
	/// Targets still standing, counted by MakeTargetCount and lowered on target hits and sea
	/// triggers; zero triggers the cleared-level branch of CekGameOver.
	/// </summary>
	private int listCount;

	/// <summary>
	/// Id of the equipped ball (0 to 6) used to look up speed, curve and bonus in BallData.
	/// </summary>
	private int activeBall;
	private GameData gameData;
	/// <summary>
	/// Points added per curved hit; stays 0 when no Game Data object exists.
	/// </summary>
	private int CURVE_BONUS;

    #region Event
    /// <summary>
    /// Each handler added here is removed in OnDisable, so a disabled controller stops reacting to
    /// gestures and game events.
    /// </summary>
    void OnEnable()
    {
        Gesture.onDraggingStartE	+= OnDragStart;
        Gesture.onDraggingE			+= OnDrag;
        Gesture.onDraggingEndE		+= OnDragEnd;
        Gesture.onMouse1UpE 		+= OnPressed;
        Gesture.onTouchUpE 			+= OnPressed;

        EventManager.onBallCollisionE += OnBallCollision;
        EventManager.onSoundButtonE += OnSoundButton;
        EventManager.onBallTriggerE += OnBallCollider;

        EventManager.onParamPageOpenE += OnParamOpen;
        EventManager.onParamPageCloseE += OnParamClose;

        EventManager.onSpawnFinishedE += OnSpawnFinished;
        EventManager.onKickOffE += OnKickOff;

        EventManager.onBiggerBallE += OnBiggerBall;
        EventManager.onTapShootE += OnTapShoot;
        EventManager.onSeaTriggerE += OnSeaTriggered;
        EventManager.onGoalKickE += OnGoalKick;
		EventManager.onGladiatorGameFinishedE += OnMafiaFinished;

		EventManager.onIAPSuccessful += OnIAPSuccess;
		EventManager.onIAPFail += OnIAPFail;
    }

    void OnDisable()
    {
        Gesture.onDraggingStartE -= OnDragStart;
        Gesture.onDraggingE -= OnDrag;
        Gesture.onDraggingEndE -= OnDragEnd;
        Gesture.onMouse1UpE -= OnPressed;
        Gesture.onTouchUpE -= OnPressed;

        EventManager.onBallCollisionE -= OnBallCollision;
        EventManager.onSoundButtonE -= OnSoundButton;
        EventManager.onBallTriggerE -= OnBallCollider;

        EventManager.onParamPageOpenE -= OnParamOpen;
        EventManager.onParamPageCloseE -= OnParamClose;

        EventManager.onSpawnFinishedE -= OnSpawnFinished;
        EventManager.onKickOffE -= OnKickOff;

        EventManager.onBiggerBallE -= OnBiggerBall;
        EventManager.onTapShootE -= OnTapShoot;
        EventManager.onSeaTriggerE -= OnSeaTriggered;
        EventManager.onGoalKickE -= OnGoalKick;
		EventManager.onGladiatorGameFinishedE -= OnMafiaFinished;

		EventManager.onIAPSuccessful -= OnIAPSuccess;
		EventManager.onIAPFail -= OnIAPFail;
    }
    #endregion

    #region Unity Default Func
    /// <summary>
    /// Puts the controller in menu state with touch off until kick-off or a later OnParamClose
    /// opens input.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;

        // Looks up the ball and level root by object name; the rest of the class assumes both
        // exist and that the ball has a parent.
        shootObject = GameObject.Find("Ball");
        level = GameObject.Find("Level");

        OnParamOpen();
        isTapShootActive = false;
    }

    /// <summary>
    /// Captures the ball pose before any launch so every reset returns to it.
    /// </summary>
    void Start()
    {
        // set initial position to allow adjustment on units
        startPosition = shootObject.transform.localPosition;
        startQuater = shootObject.transform.localRotation;
        initTransform = shootObject.transform.parent.transform.position;
        initQuaternion = shootObject.transform.parent.transform.rotation;

        // animate level transform position
        levelTransform1 = new Vector3(-4.7f, 0, -0.1f);
        // The quaternions are not normalized; Unity uses them as given for the parent rotation in
        // ChangePosition.
        levelQuaternion1 = new Quaternion(0f, 0.2f, 0f, 1f);
        levelTransform2 = new Vector3(3.2f, 0f, -0.1f);
        levelQuaternion2 = new Quaternion(0f, -0.1f, 0f, 1f);

        launchTime = Time.time;

        // Unity caps angular velocity at 7 by default; raising it to 20 lets ShootBall's spin take
        // effect.
        shootObject.rigidbody.maxAngularVelocity = 20;
        shootObject.rigidbody.mass = 1;
        shootObject.rigidbody.drag = 0;

        coinCounter = 0;
        foreach (GameObject go in coins)
        {
            go.SetActiveRecursively(false);
        }

		// LevelDetails arrays are indexed by the challenge type, so ballAmts, timer, passingPoint
		// and challengeTypes must all have an entry for it.
		levelChapter = SingletonMonoBehaviour<GameController>.Instance.level;
		levelStage = SingletonMonoBehaviour<GameController>.Instance.stage;
		challengeType = SingletonMonoBehaviour<GameController>.Instance.challenge;

		GameObject ld = GameObject.FindGameObjectWithTag("Level Data");
		levelData = ld.GetComponent<LevelData>();
		levelDetail = levelData.getLevelInfo(levelChapter, levelStage);

		// initial kickattempt
		kickAttempt = levelDetail.ballAmts[challengeType];

		// Ball-specific tuning and the hit effect depend on Game Data; without it the defaults 18
		// and 3 and a zero curve bonus remain.
		if (GameObject.FindGameObjectWithTag ("Game Data")) {
			GameObject d = GameObject.FindGameObjectWithTag("Game Data");
			gameData = d.GetComponent<GameData>();

			CheckEquippedBall();
			SetBallParameters();
		}

		// Holds the ball still until ShootBall turns physics on.
		shootObject.rigidbody.isKinematic = true;

        score = 0;
        highScore = 0;

		SetHitParticle();
    }

    /// <summary>
    /// Handles mouse-up and touch-up; a press after a collision only resets the ball, and only
    /// tap-shoot mode fires from here.
    /// </summary>
    void OnPressed(Vector2 pos)
    {
        if (tapToReset && !gameOverState)
        {
            OnResetPosition();
            return;
        }
        
		if (isTapShootActive && !tapToReset && touchEnable && tapShootEnable)
        {
            // A kick is allowed while balls remain or when the count is the uncounted -5 value.
            if (kickAttempt > 0 || kickAttempt == -5)
            {
                if (!gameOverState)
                {
                    // Releases every rigidbody under the level root so the targets react to the
                    // ball.
                    Rigidbody[] allChildren = level.transform.GetComponentsInChildren<Rigidbody>();
                    foreach (Rigidbody child in allChildren)
                    {
                        child.isKinematic = false;
                    }

                    Ray ray = Camera.main.ScreenPointToRay(pos);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                    {
                        if (hit.transform.tag == "target" || allTarget)
                        {
                            // The random choice always overwrites "STRAIGHT", so tap shots curve
                            // left or right at even odds.
                            curveState = "STRAIGHT";
                            if (Random.value < 0.5f) {
                                curveState = "CURVE_RIGHT";
                            } else {
                                curveState = "CURVE_LEFT";
                            }

                            CalibrateTargetPosition(hit);
                            // A fixed duration of 1 gives, with the defaults, speed clamp(18-12,
                            // 13, 23) = 13 and curve clamp(3+10, 0, 6) = 6.
                            Vector3 speed = CalculateBallSpeed(1f);
                            ShootBall(speed);

							EventManager.BallLaunch();
							touchEnable = false;
                            launchTime = Time.time;
                            tapShootEnable = false;
                            isLaunch = true;
                            shootObject.GetComponent<TrailRenderer>().time = 0.5f;

							// Ball-limited rounds spend a kick and update the display, except for
							// -5; timed rounds instead raise streakCount by one so the streak test
							// still matches.
							if (gameTimer == -1) {
								if (kickAttempt == -5) { return; }
								kickAttempt--;
								EventManager.KickAttemptUpdate(kickAttempt);
							} else { streakCount++; }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A swipe arms a shot only when it starts on a collider tagged "ball"; its start time and
    /// first direction are stored for OnDragEnd.
    /// </summary>
    void OnDragStart(DragInfo drag)
    {
        Ray ray = Camera.main.ScreenPointToRay(drag.pos);
        RaycastHit hit;

        if (touchEnable)
        {
            if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.transform.tag == "ball")
            {
                dragShootEnable = true;
                dragDuration = Time.time;
                startNorm = drag.delta.normalized;
            }
        }
    }

    /// <summary>
    /// Fires the armed shot when the swipe ends over any collider, which becomes the aim point, and
    /// the final direction passes ValidateDragDelta.
    /// </summary>
    void OnDragEnd(DragInfo drag)
    {
        Ray ray = Camera.main.ScreenPointToRay(drag.pos);
        if (touchEnable && dragShootEnable)
        {
            if (kickAttempt > 0 || kickAttempt == -5)
            {
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, Mathf.Infinity) && allTarget)
                {
                    endNorm = drag.delta.normalized;
                    if (ValidateDragDelta(endNorm))
                    {
                        float dragDur = Time.time - dragDuration;
                        // The change between the first and last swipe directions decides the
                        // curve.
                        Vector2 dragNorm = startNorm - endNorm;
                        SetCurveState(dragNorm);

                        CalibrateTargetPosition(hit);
                        // Shorter swipes give faster, less curved shots; see CalculateBallSpeed.
                        Vector3 speed = CalculateBallSpeed(dragDur);
                        ShootBall(speed);

						EventManager.BallLaunch();
						touchEnable = false;
						dragShootEnable = false;
                        launchTime = Time.time;
                        isLaunch = true;
                        shootObject.GetComponent<TrailRenderer>().time = 0.5f;

						if (gameTimer == -1) {
							if (kickAttempt == -5) { return; }
							kickAttempt--;
							EventManager.KickAttemptUpdate(kickAttempt);
						} else { streakCount++; }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swipes still moving after 0.75 seconds disarm the shot, so slow drags do not launch.
    /// </summary>
    void OnDrag(DragInfo drag)
    {
        float dragDur = Time.time - dragDuration;
        if (dragDur > 0.75f)
        {
            dragShootEnable = false;
        }
    }

    /// <summary>
    /// ForceMode.Acceleration applies curveCorrect without regard to the ball's mass.
    /// </summary>
    void FixedUpdate() {
        if (!isSkip && isLaunch) {
            shootObject.rigidbody.AddForce(curveCorrect, ForceMode.Acceleration);
        }

        // Safety reset for a ball that never hits a reset trigger or collider.
        if (isLaunch && (Time.time - launchTime) > 4.5f) {
            OnResetPosition();
        }
    }
    #endregion

    #region Initial Unit Placement
    /// <summary>
    /// Forwards to SetBallInitialRotation.
    /// </summary>
    void SetInitialParameter()
    {
        SetBallInitialRotation();       
    }

	/// <summary>
	/// Gives the ball only its parent's yaw. The children tagged "ballChildren" have their world
	/// angles saved first and then set to those angles plus the parent's, so turning the ball does
	/// not simply carry them along.
	/// </summary>
	void SetBallInitialRotation() {
		Vector3 ballRotation = shootObject.transform.parent.eulerAngles;
		ballRotation = new Vector3(0, ballRotation.y, 0);
		GameObject[] rotObj = GameObject.FindGameObjectsWithTag("ballChildren");
		Vector3[] ballchildrenRot = new Vector3[rotObj.Length];
		
		int j = 0;
		foreach (GameObject go in rotObj)
		{
			ballchildrenRot[j] = go.transform.eulerAngles;
			j++;
		}
		
		shootObject.transform.eulerAngles = ballRotation;
		
		j = 0;
		foreach (GameObject go in rotObj)
		{
			go.transform.eulerAngles = ballchildrenRot[j] + shootObject.transform.parent.eulerAngles;
			j++;
		}
	}
    #endregion

    #region Ball Physics
    /// <summary>
    /// Works in the ball's local frame. With horizontal distance R and speed v, flight time is R/v,
    /// so the vertical speed is dy·v/R + g·R/(2v). A sideways speed of curve·R/(2v) in the opposite
    /// direction is added, so the constant side acceleration curve brings the ball back onto the
    /// aim point at arrival.
    /// </summary>
    Vector3 CalculateBallSpeed(float dragDuration)
    {
		// The swipe duration in seconds adjusts the base values: with defaults 18 and 3, 0.2 s
		// gives speed 18-2.4 = 15.6 (range 13 to 23) and curve 3+2 = 5 (range 0 to 6).
		float ballSpeed = Mathf.Clamp(defVelo_r - (dragDuration*12f), defVelo_r-5f, defVelo_r+5f);
		float curvePtr = Mathf.Clamp(defCurvePower + (dragDuration*10f), defCurvePower-3f, defCurvePower+3f);
		
        // Horizontal distance only: the target is projected to the ball's height.
        float shootAngleRadius = Vector3.Distance(shootObject.transform.position, new Vector3(targetPosition.x, shootObject.transform.position.y, targetPosition.z));
        Vector3 globalVector = targetPosition - shootObject.transform.position;
        Vector3 localVector = shootObject.transform.InverseTransformDirection(globalVector);
        // Example: R = 10, v = 15, height difference 1 gives 1·15/10 + 9.81·10/30 ≈ 1.5 + 3.27 =
        // 4.77.
        float y_Velocity = (localVector.y * ballSpeed / shootAngleRadius) + ((Physics.gravity.magnitude * shootAngleRadius) / (2 * ballSpeed));

        float curvePower1 = 0f;
        Vector3 sideVector = Vector3.zero;
        // A curve to the left starts the ball moving right and pulls it left with sideVector, and
        // the reverse for a right curve; "STRAIGHT" leaves both zero.
        switch (curveState)
        {
            case "CURVE_LEFT":
	            curvePower1 = (curvePtr * shootAngleRadius);
	            sideVector = new Vector3(curvePtr*-1f, 0f, 0f);
                break;

            case "CURVE_RIGHT":
				curvePower1 = (curvePtr * shootAngleRadius) * -1;
				sideVector = new Vector3(curvePtr, 0f, 0f);
                break;
        }

        // With curve 6, R = 10 and v = 15 the sideways offset is 60/30 = 2; the drift 2·t minus
        // 6·t²/2 at t = 10/15 is zero.
        float x_Velocity = (ballSpeed * localVector.x / shootAngleRadius) + curvePower1 / (2 * ballSpeed);
        float z_Velocity = ballSpeed * localVector.z / shootAngleRadius;

        // Stored for FixedUpdate in world space, because the force is applied with world axes.
        curveCorrect = shootObject.transform.TransformDirection(sideVector);
        Vector3 speedVector = new Vector3(x_Velocity, y_Velocity, z_Velocity);
        speedVector = shootObject.transform.TransformDirection(speedVector);

        return speedVector;
    }

    /// <summary>
    /// Turns physics on, sets the launch velocity and adds spin: a fixed 10 about the ball's x axis
    /// and a z spin proportional to the sideways launch speed.
    /// </summary>
    void ShootBall(Vector3 speedVector)
    {
        shootObject.rigidbody.isKinematic = false;
        shootObject.rigidbody.velocity = speedVector;

        float diffVelocity = (shootObject.transform.InverseTransformDirection(speedVector).x);
        shootObject.rigidbody.angularVelocity = shootObject.transform.TransformDirection(new Vector3(10f, 0f, diffVelocity * -1.2f));
    }

    /// <summary>
    /// A direction change with squared length under 0.1 (about 0.32) is straight. Otherwise the
    /// sign of the horizontal change picks the side; equal x values leave the previous curveState
    /// in place.
    /// </summary>
    void SetCurveState(Vector2 vector) {
		if (vector.sqrMagnitude < 0.1f) {
			curveState = "STRAIGHT";
		} else {
			if (startNorm.x < endNorm.x) {
				curveState = "CURVE_RIGHT";
			}
			
			if (startNorm.x > endNorm.x) {
                curveState = "CURVE_LEFT";
			}
		}
    }

    /// <summary>
    /// Accepts only swipes ending upward (y &gt; 0) with a horizontal share under 0.9, that is
    /// within about 64 degrees of straight up.
    /// </summary>
    bool ValidateDragDelta(Vector2 normalizedValue)
    {
        if (normalizedValue.y > 0f && (normalizedValue.x > -0.9f && normalizedValue.x < 0.9f))
        {
            return true;
        }
        return false;
    }

	// calibrate target position, ensure the target position is infront of ball
	void CalibrateTargetPosition(RaycastHit hit) {
        targetPosition = hit.point;
        if (hit.transform.CompareTag("target"))
        {
            // Aims 0.2 above the contact point on targets.
            targetPosition.y += 0.2f;
        }
        else
        {
            // Non-target aim points closer than MIN_RADIUS keep their local x and y but get local
            // z = MIN_RADIUS, e.g. local (0.3, -0.1, 0.5) becomes (0.3, -0.1, 1.5) ahead of the
            // ball.
            float diffPos = Vector3.Distance(shootObject.transform.position, new Vector3(targetPosition.x, shootObject.transform.position.y, targetPosition.z));
            if (diffPos < MIN_RADIUS)
            {
                Vector3 localTargetPos = shootObject.transform.InverseTransformPoint(targetPosition);
				localTargetPos.z = MIN_RADIUS;
                targetPosition = shootObject.transform.TransformPoint(localTargetPos);
            }
        }
	}
    #endregion

    #region Collider Event System
    /// <summary>
    /// Handles trigger contacts. Unlike OnBallCollision it never sets isSkip or tapToReset, so the
    /// ball keeps curving through triggers.
    /// </summary>
    void OnBallCollider(Collider collider)
    {
        switch (collider.tag)
        {
		case "wall":

			break;

        case "reset":
			OnResetPosition();
			break;

        case "hidden":
            // Hidden pickups give 5 coins, or 500 for the bird nest and kite, whose GameController
            // flags are cleared.
            int score = 5;                
            switch (collider.name)
            {
                case "bird_nest":
                    if (SingletonMonoBehaviour<GameController>.Instance.nest) {
                        SingletonMonoBehaviour<GameController>.Instance.nest = false;
                    }
                    score = 500;
                    break;

				case "kite":
					if (SingletonMonoBehaviour<GameController>.Instance.kite) {
						SingletonMonoBehaviour<GameController>.Instance.kite = false;
					}
					score = 500;
					break;
            }

            // Progress is saved before the pickup is hidden; the coins are then added and the
            // inventory saved.
            EventManager.OnSaveProgress();
            collider.gameObject.SetActiveRecursively(false);
            LoadParticle(collider.transform.position);

            EventManager.CoinUpdate(score);
			EventManager.OnChangeCurrency(score);
			EventManager.OnSaveInventory();
            break;

        case "stack":
            int stackpoint = 0;
            if (curveState != "STRAIGHT")
            {
                EventManager.CurveShot(collider.transform);
                stackpoint = 10;
            }
            LoadParticle(collider.transform.position);

            // Arguments are streak, curve bonus, chain bonus, ball bonus and base points.
            AddScore(0, stackpoint, 0, 0, 30);
            break;

        case "jersey":
            // The previous kick also hit, so the combo grows; otherwise it restarts at 0.
            if (streakCount == kickAttempt + 1)
            {
                streakCombo++;
				// Combos above 2 are announced as a double hit instead of a streak, but still
				// score with the combo value.
				if (streakCombo > 2) {
					EventManager.DoubleHit(collider.transform);
				} else {
	                EventManager.StreakShot(collider.transform, streakCombo);
				}
            }
            else
            {
                streakCombo = 0;
            }
            // Marks this kick as having hit, for the streak test of the next hit.
            streakCount = kickAttempt;

            int jerseyPoint = 0;
            if (curveState != "STRAIGHT")
            {
                EventManager.CurveShot(collider.transform);
                jerseyPoint = CURVE_BONUS;
            }
            LoadParticle(collider.transform.position);
            AddScore(streakCombo, jerseyPoint, 0, 0, 100);
            break;

        case "bullseye":
            if (streakCount == kickAttempt + 1)
            {
                streakCombo++;
				if (streakCombo > 2) {
					EventManager.DoubleHit(collider.transform);
				} else {
	                EventManager.StreakShot(collider.transform, streakCombo);
				}
            }
            else
            {
                streakCombo = 0;
            }
            streakCount = kickAttempt;
            
            int bullsEyePoint = 0;
            if (curveState != "STRAIGHT")
            {
                EventManager.CurveShot(collider.transform);
                // The bullseye curve bonus is 30 less than the ball's, which is negative when
                // CURVE_BONUS is below 30.
                bullsEyePoint = CURVE_BONUS - 30;
            }
            LoadParticle(collider.transform.position);
            AddScore(streakCombo, bullsEyePoint, 0, 0, 80);
            break;

        case "goal":
            int goalPoint = 0;
            if (curveState != "STRAIGHT") {
                EventManager.CurveShot(collider.transform);
                goalPoint = 5;
            }
            AddScore(0, goalPoint, 0, 0, 10);
            break;

        // Coins only raise effect events and award 500 currency; they do not change streakCombo or
        // the score.
        case "coin":
            if (streakCount == kickAttempt + 1)
            {
                EventManager.StreakShot(collider.transform, 0);
            }

            if (streakCount == kickAttempt)
            {
                EventManager.DoubleHit(collider.transform);
            }

            if (curveState != "STRAIGHT")
            {
                EventManager.CurveShot(collider.transform);
            }

            streakCount = kickAttempt;
            Vector3 particlePosition = collider.transform.position;
            particlePosition += Vector3.up;

            LoadParticle(collider.transform.position);

            // Parked away from the play area before being hidden so it cannot be touched again.
            collider.transform.position = new Vector3(0, 0, -10);
            collider.gameObject.SetActiveRecursively(false);
            EventManager.CoinUpdate(500);

			EventManager.OnChangeCurrency(500);
			EventManager.OnSaveInventory();
            break;

        // Both skee-ball tags share the streak and curve logic; only the base points differ, 500
        // and 200.
        case "skeeball100":
        case "skeeball50":
            if (streakCount == kickAttempt + 1) {
                streakCombo++;
				if (streakCombo > 2) {
					EventManager.DoubleHit(collider.transform);
				} else {
	                EventManager.StreakShot(collider.transform, streakCombo);
				}
            } else {
                streakCombo = 0;
			}
			streakCount = kickAttempt;

			int skeeHitPoint = 0;
			if (curveState != "STRAIGHT")
            {
                EventManager.CurveShot(collider.transform);
                skeeHitPoint = CURVE_BONUS;
            }

			int skeeHitValue = 0;
			switch (collider.tag) {
			case "skeeball100":
				skeeHitValue = 500;
				break;
                case "skeeball50":
				skeeHitValue = 200;
				break;
			}

            AddScore(streakCombo, skeeHitPoint, 0, 0, skeeHitValue);
            break;
        }
    }

    /// <summary>
    /// Counts a target lost to the sea as removed, so CekGameOver can still reach zero.
    /// </summary>
    public void OnSeaTriggered()
    {
        listCount--;
		Debug.Log(listCount+" ...");
    }
    #endregion

    #region Collision Based Event System
    /// <summary>
    /// Handles solid collisions. Every contact keeps 20% of the spin and 88% of the speed, stops
    /// the curve force and arms a reset; scoring depends on the collider's tag.
    /// </summary>
    public void OnBallCollision(Collision collision, string name)
    {
        shootObject.rigidbody.isKinematic = false;
        shootObject.rigidbody.angularVelocity = shootObject.rigidbody.angularVelocity * 0.2f;
        shootObject.rigidbody.velocity = shootObject.rigidbody.velocity * 0.88f;

        Vector3 particlePosition = collision.transform.position;

        int curvePoint = 0;
		int doubleHitPoints = 0;

		Debug.Log(collision.collider.tag);
        switch (collision.collider.tag)
        {
            case "target":
            case "targetNonRandom":
                // Retagging the target and its first child makes later contacts score nothing; the
                // target must have at least one child.
                collision.transform.tag = "Untagged";
                collision.transform.GetChild(0).tag = "Untagged";
                if (streakCount == kickAttempt + 1)
                {
                    streakCombo++;
					if (streakCombo > 2) {
						EventManager.DoubleHit(collision.transform);
					} else {
	                    EventManager.StreakShot(collision.transform, streakCombo);
					}
                }
                else
                {
                    // A second target hit by the same kick adds 100 chain points; any other break
                    // in the chain resets the combo.
                    if (streakCount == kickAttempt)
                    {
                        EventManager.DoubleHit(collision.transform);
						doubleHitPoints = 100;
                    }
                    else
                    {
                        streakCombo = 0;
                    }
                }

                if (curveState != "STRAIGHT")
                {
                    EventManager.CurveShot(collision.transform);
                    curvePoint = CURVE_BONUS;
                }

                streakCount = kickAttempt;
                AddScore(streakCombo, curvePoint, doubleHitPoints, 0, 100);
                LoadParticle(particlePosition);
				// The remaining-target count is not lowered while kicks are uncounted (-5).
				if (kickAttempt != -5) { listCount--; Debug.Log(listCount); }
				StartCoroutine(ASyncDestroyObject(collision.gameObject, particlePosition, true));
				// In timed rounds each target hit adds one second and shows the addTime popup.
				if (gameTimer > 0) {
					gameTimer++;
					StartCoroutine(ASyncLoadPoint(addTime, particlePosition));
				}
                break;	

            case "crystal":
                if (curveState != "STRAIGHT")
                {
                    EventManager.CurveShot(collision.transform);
                    curvePoint = CURVE_BONUS;
                }

                LoadParticle(particlePosition);
                AddScore(0, curvePoint, 0, 0, 30);
                break;	

            case "crystal2":
                if (curveState != "STRAIGHT")
                {
                    EventManager.CurveShot(collision.transform);
                    curvePoint = CURVE_BONUS;
                }

                LoadParticle(particlePosition);
                AddScore(0, curvePoint, 0, 0, 20);
                break;

            case "crystal3":
                if (curveState != "STRAIGHT")
                {
                    EventManager.CurveShot(collision.transform);
                    curvePoint = CURVE_BONUS;
                }

                LoadParticle(particlePosition);
                AddScore(0, curvePoint, 0, 0, 10);
                break;

            case "hidden":
				StartCoroutine(ASyncDestroyObject(collision.gameObject, particlePosition, false));
				
				// change tag to untagged to avoid duplicates
				collision.collider.tag = "Untagged";
                break;

            case "stack":
				// In the scene named "level_1_5" a stack hit scores nothing: every piece under the
				// parent is retagged and pushed before removal. Elsewhere it scores 10 and only
				// the touched collider is retagged.
				if (Application.loadedLevelName != "level_1_5") {
					AddScore(0, 0, 0, 0, 10);
					collision.collider.tag = "Untagged"; // change tag to untagged to avoid duplicates
					StartCoroutine (ASyncDestroyObject (collision.transform.parent.gameObject, particlePosition, false));
				} else {
					Transform[] stackParents = collision.transform.parent.transform.GetComponentsInChildren<Transform>();
					foreach (Transform t in stackParents) {
						if (t.tag == "stack") {
							t.tag = "Untagged"; // change tag to untagged to avoid duplicates
						}
					}

					collision.rigidbody.AddExplosionForce(0.3f, collision.transform.position, 1f);
					StartCoroutine (ASyncDestroyObject (collision.transform.parent.gameObject, particlePosition, false));
				}
                break;

            case "wong":
                if (streakCount == kickAttempt + 1)
                {
                    streakCombo++;
					if (streakCombo > 2) {
						EventManager.DoubleHit(collision.transform);
					} else {
	                    EventManager.StreakShot(collision.transform, streakCombo);
					}
                }
                else
                {
                    streakCombo = 0;
                }
                streakCount = kickAttempt;
                curvePoint = 0;
                if (curveState != "STRAIGHT")
                {
                    EventManager.CurveShot(collision.transform);

					curvePoint = CURVE_BONUS;
                }
                LoadParticle(collision.transform.position);
                AddScore(streakCombo, curvePoint, 0, 0, 100);

                break;

            case "maling":
                LoadParticle(collision.transform.position);
                AddScore(0, 0, 0, 0, 150);
                Debug.Log(".,.,.,.,.,.");
                break;

            case "waiter":
                LoadParticle(collision.transform.position);
                AddScore(0, 0, 0, 0, PointWaiter);
                break;

            case "bocah":
                LoadParticle(collision.transform.position);
                AddScore(0, 0, 0, 0, PointBocah);
                break;

            default:
                break;
        }

        // Any collision ends the curve force for the rest of the flight.
        isSkip = true;

		// ON TAP SHOOT
		if (isTapShootActive)
        {
			StartCoroutine(AsyncTapToReset(0.5f));
		}
        else
        {
            tapToReset = true;
        }

		// Collisions with objects under "Lion", "Gladiator" or "mafia" reset the ball on their own
		// after 0.2 s.
		if (collision.collider.transform.parent)
		{
	        switch (collision.collider.transform.parent.name)
	        {
	            case "Lion":
	            case "Gladiator":
	            case "mafia":
	                // on lion or gladiator mode
	                Invoke("OnResetPosition", 0.2f);
	                break;
	        }
		}
    }

    /// <summary>
    /// Only combos of exactly 2, 4 and 6 multiply the base points, by the same number. For example,
    /// streak 2, curve 50 and point 100 add 100·2 + 50 = 250. The ball argument is not used;
    /// totalBall is sent as it stands.
    /// </summary>
    public void AddScore(int streak, int curve, int chain, int ball, int point)
    {
        int streakMultiplier = 1;
        switch (streak)
        {
            case 2:
                streakMultiplier = 2;
                break;

            case 4:
                streakMultiplier = 4;
                break;

            case 6:
                streakMultiplier = 6;
                break;
        }

        int addScore = (point * streakMultiplier) + curve + chain;
        score += addScore;
		// The running score never drops below zero, but the curve and chain totals are kept
		// unclamped.
		if (score < 0) { score = 0; }
		
        // totalStreak counts scoring calls made during a streak, not distinct streaks.
        if (streak != 0)
        {
            totalStreak++;
        }

        totalCurve += curve;
        totalChain += chain;
		
        EventManager.ScoreUpdate(score, totalStreak, totalCurve, totalChain, totalBall);
    }
    #endregion

    #region Parameter Level Override
    /// <summary>
    /// Runs when level objects have spawned. It reloads level data and ball tuning, resets kicks
    /// and timer unless kick-off has locked them, updates the display and recounts targets.
    /// </summary>
    void OnSpawnFinished()
    {
		levelChapter = SingletonMonoBehaviour<GameController>.Instance.level;
		levelStage = SingletonMonoBehaviour<GameController>.Instance.stage;
		challengeType = SingletonMonoBehaviour<GameController>.Instance.challenge;

		GameObject ld = GameObject.FindGameObjectWithTag("Level Data");
		levelData = ld.GetComponent<LevelData>();
		levelDetail = levelData.getLevelInfo(levelChapter, levelStage);

		if (GameObject.FindGameObjectWithTag ("Game Data")) {
			GameObject d = GameObject.FindGameObjectWithTag("Game Data");
			gameData = d.GetComponent<GameData>();
			
			CheckEquippedBall();
			SetBallParameters();
		}

		if (!lockGameBalls) {
			kickAttempt = levelDetail.ballAmts[challengeType];
			// Starting streakCount at kickAttempt means the first kick's first hit sees
			// kickAttempt+1 and counts as combo 1.
			streakCount = kickAttempt;
		}
		
		if (!lockGameTimer) {
			gameTimer = levelDetail.timer[challengeType];
		}

		// The display shows kicks left in ball-limited rounds (0 for -5) and seconds left in timed
		// ones.
		if (gameTimer == -1) {
			if (kickAttempt == -5) { EventManager.KickAttemptUpdate(0); } else { EventManager.KickAttemptUpdate(kickAttempt); }
		} else {
			EventManager.KickAttemptUpdate(gameTimer);
		}

		MakeTargetCount();
    }

	/// <summary>
	/// Used after the ball is resized so resets return to its new local position.
	/// </summary>
	void OnBiggerBall()
	{
		// re-define initial start position
		startPosition = shootObject.transform.localPosition;
	}

	/// <summary>
	/// Turns on tap shooting and disables the DragDetector on the "Gesture" object so swipes stop.
	/// </summary>
	void OnTapShoot() {
		isTapShootActive = true;
		GameObject gesture = GameObject.Find("Gesture");
		gesture.GetComponent<DragDetector>().enabled = false;
	}

	void OnGoalKick()
	{
		OnResetPosition();
	}

	void OnIPANotificationOpened(string yesCmd, string text, bool enableYes, bool enableNo, string imageId, System.Object parameter) {
		Debug.Log("asdasd");
	}

	/// <summary>
	/// Literal "\n" sequences in the localized text are turned into real line breaks.
	/// </summary>
	void OnIAPFail(string errorMessage) {
		EventManager.OpenNotification("extendGameClose", Localization.instance.Get("IAPFailed").Replace("\\n", "\n"), false, true, string.Empty, null);
	}

	void OnIAPSuccess(string productId, int productEnum) {
		EventManager.OpenNotification("extendGameClose", Localization.instance.Get("IAPSuccess").Replace("\\n", "\n"), true, false, string.Empty, null);
		OnExtendGame();
	}

	/// <summary>
	/// Reopens a finished round: input is enabled again and 30 kicks are added, plus 30 seconds in
	/// timed rounds.
	/// </summary>
	void OnExtendGame() {
		gameOverState = false;
		OnParamClose();
		EventManager.OnExtendGame ();

		if (gameTimer == -1) {
			kickAttempt += extendValue;
		} else {
			kickAttempt += extendValue;
			gameTimer += extendValue;
		}

		if (gameTimer == -1) {
			if (kickAttempt == -5) { EventManager.KickAttemptUpdate(0); } else { EventManager.KickAttemptUpdate(kickAttempt); }
		} else {
			EventManager.KickAttemptUpdate(gameTimer);
		}
	}
    #endregion

    #region Event Button System
    /// <summary>
    /// Menu open: no shooting and the countdown is paused.
    /// </summary>
    public void OnParamOpen()
    {
        touchEnable = false;
        menuOpened = true;
        timerOn = false;
    }
    public void OnParamClose()
    {
        touchEnable = true;
        menuOpened = false;

        timerOn = true;
    }

    public void OnParamNext()
    {
    }

    public void OnParamBack()
    {
    }

    public void OnSoundButton()
    {
    	
    }

	/// <summary>
	/// Runs once per round, because lockGameTimer stays set until the timer ends. Starting the
	/// countdown by name lets CekGameOver stop it with StopCoroutine("CountdownTimer").
	/// </summary>
	void OnKickOff() {
		if (!lockGameTimer) {
			OnParamClose();
			if (gameTimer > 0) {
                
				StartCoroutine("CountdownTimer");
			}

			lockGameTimer = true;
            lockGameBalls = true;

            EventManager.ParamPageClose();
		}
	}
    #endregion

    #region Event Normal Func
    /// <summary>
    /// Reloads the current scene; the flag resets below apply to this instance only until the scene
    /// is replaced.
    /// </summary>
    void OnResetLevel()
    {
        Application.LoadLevel(Application.loadedLevelName);
        isSkip = false;
        isLaunch = false;
        touchEnable = true;
        dragShootEnable = false;
        tapShootEnable = true; 
        tapToReset = false;
        coinCounter = 0;
    }

    /// <summary>
    /// Returns the ball to its start pose: physics is briefly enabled so velocity and spin can be
    /// zeroed, then the ball is frozen again. The trail lifetime is shortened so the jump back
    /// leaves almost no trail. Ends with a game-over check.
    /// </summary>
    public void OnResetPosition()
    {
        isSkip = false;
        isLaunch = false;
        swipeLock = false;
        tapToReset = false;
        
        shootObject.rigidbody.isKinematic = false;
        shootObject.GetComponent<TrailRenderer>().time = 0.01f;
        shootObject.transform.localPosition = startPosition;
        shootObject.transform.localRotation = startQuater;

        // Remove Velocity
        shootObject.rigidbody.velocity = Vector3.zero;
        shootObject.rigidbody.angularVelocity = Vector3.zero;

        shootObject.rigidbody.isKinematic = true;
        
        EventManager.BallResetPosition();

        // Input returns only when no menu is open; tap shots also wait for EnableTapShoot.
        if (!menuOpened)
        {
            touchEnable = true;
            dragShootEnable = false;
            StartCoroutine(EnableTapShoot());
        }
        
        // check DefeatProgression
        CekGameOver();
    }

	/// <summary>
	/// Re-enables tap shots 1.5 seconds after a reset.
	/// </summary>
	IEnumerator EnableTapShoot() {
		yield return new WaitForSeconds(1.5f);
		tapShootEnable = true;
	}

    /// <summary>
    /// Moves the ball's parent from its current pose to one of the other two at even odds; a parent
    /// at none of the three poses stays where it is.
    /// </summary>
    void ChangePosition()
    {
        // random direction
        if (shootObject.transform.parent.transform.position == initTransform)
        {
            if (Random.value < 0.5f)
            {
                shootObject.transform.parent.transform.position = levelTransform1;
                shootObject.transform.parent.transform.rotation = levelQuaternion1;
            }
            else
            {
                shootObject.transform.parent.transform.position = levelTransform2;
                shootObject.transform.parent.transform.rotation = levelQuaternion2;
            }
        }
        else if (shootObject.transform.parent.transform.position == levelTransform1)
        {
            if (Random.value < 0.5f)
            {
                shootObject.transform.parent.transform.position = initTransform;
                shootObject.transform.parent.transform.rotation = initQuaternion;
            }
            else
            {
                shootObject.transform.parent.transform.position = levelTransform2;
                shootObject.transform.parent.transform.rotation = levelQuaternion2;
            }
        }
        else if (shootObject.transform.parent.transform.position == levelTransform2)
        {
            if (Random.value < 0.5f) {
                shootObject.transform.parent.transform.position = levelTransform1;
                shootObject.transform.parent.transform.rotation = levelQuaternion1;
			} else {
                shootObject.transform.parent.transform.position = initTransform;
                shootObject.transform.parent.transform.rotation = initQuaternion;
			}
        }
    }

    /// <summary>
    /// Hides a hit object 2 s later. Another 0.5 s later, with 2% chance and fewer than 2 coins
    /// shown this session, it shows a coin at the hit position. Slot 1 is used when only slot 0 is
    /// active, and slot 0 when slot 0 is free; with both active none is shown.
    /// </summary>
    IEnumerator ASyncDestroyObject(GameObject go, Vector3 pos, bool spawnCoin) {
		bool isTarget = false;
		if (go.tag == "target" || go.tag == "targetNonRandom") {
			isTarget = true;
		}
		
		yield return new WaitForSeconds(2f);
		go.SetActiveRecursively(false);
		
		yield return new WaitForSeconds(0.5f);
        if (Random.value < 0.02f && coinCounter < 2 && spawnCoin)
        {
            if (coins[0].active && !coins[1].active)
            {
                coins[1].SetActiveRecursively(true);
                coins[1].transform.position = pos;
                coinCounter += 1;
            }

            if ((!coins[0].active && coins[1].active) || (!coins[0].active && !coins[1].active))
            {
                coins[0].SetActiveRecursively(true);
                coins[0].transform.position = pos;
                coinCounter += 1;
            }
        }
    }

	/// <summary>
	/// Places the popup 0.1 above and 1 toward -z from the hit, lifts it 0.3 over 0.7 s, then hides
	/// it after 0.9 s and parks it at (0, 0, -11).
	/// </summary>
	IEnumerator ASyncLoadPoint(GameObject go, Vector3 pos) {
		go.SetActiveRecursively(false);
		pos = new Vector3(pos.x, pos.y+0.1f, pos.z-1f);
		go.transform.position = pos;
		go.SetActiveRecursively(true);
		
		iTween.MoveBy(go, iTween.Hash("y", 0.3f, "time", 0.7f));
		yield return new WaitForSeconds(0.9f);
		
		go.SetActiveRecursively(false);
		go.transform.position = new Vector3(0, 0, -11);
	}
	
	/// <summary>
	/// Releases every rigidbody under the level root after the given delay.
	/// </summary>
	IEnumerator ActivateRigid(float delay) {
        yield return new WaitForSeconds(delay);
        Rigidbody[] allChildren = level.transform.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody child in allChildren)
        {
            child.isKinematic = false;
        }
    }

    /// <summary>
    /// A single shared effect object is moved and shown, so a second hit moves it away from the
    /// first.
    /// </summary>
    void LoadParticle(Vector3 pos)
    {
        hitParticle.transform.position = pos;
		hitParticle.SetActiveRecursively(true);
    }

    /// <summary>
    /// Items "13" to "16" map to particles 1 to 4; when several are equipped, the highest number
    /// wins.
    /// </summary>
    void SetHitParticle()
    {
		hitParticle = particles[0];
		if (gameData == null) { return; }

		bool itemVal;
		for (int i = 13; i < 17; i++) {
			if (gameData.itemsEquipped.TryGetValue(i.ToString(), out itemVal)) {
				if (itemVal) {
					hitParticle = particles[i-12];
				}
			}
		}
    }

	/// <summary>
	/// Counts the same objects as MakeTargetCount but returns the number instead of storing it.
	/// </summary>
	int CountTarget() {
		int targetCount = 0;
		
		Transform[] allChildren = level.transform.GetComponentsInChildren<Transform>();
		foreach (Transform child in allChildren)
		{
			// Scoring tags under the level root count when active, except objects named
			// "object_collider".
			if (child.tag == "target" || child.tag == "jersey" || child.tag == "bullseye" || child.tag == "skeeball100" || child.tag == "skeeball50")
			{
				if (child.gameObject.active)
				{
                    if (child.name != "object_collider")
                    {
                        targetCount++;
                    }
				}
			}
		}

        // Bullseyes outside the level root are added here; those inside were already counted
        // above.
        GameObject[] gos = GameObject.FindGameObjectsWithTag("bullseye");

		foreach (GameObject go in gos)
		{
			if (go.active && !go.transform.IsChildOf(level.transform))
			{
				targetCount++;
			}
		}
		
		return targetCount;
	}
    #endregion

    #region Challenge Mode
	/// <summary>
	/// Arms the tap-to-reset after the given delay.
	/// </summary>
	IEnumerator AsyncTapToReset(float delay) {
		yield return new WaitForSeconds(delay);
		tapToReset = true;
	}

	/// <summary>
	/// Lowers the timer once per second while timerOn, plays the clock sound below 5 seconds and
	/// refreshes the display every second, paused or not. On reaching 0 it ends the round and
	/// releases the locks for the next kick-off.
	/// </summary>
	IEnumerator CountdownTimer() {
		while (gameTimer > 0) {
			yield return new WaitForSeconds(1);
			if (timerOn) {
				gameTimer--;
                if (gameTimer < 5 && !AudioController.IsPlaying("Ambient_Clock"))
                {
                    AudioController.Play("Ambient_Clock", 1f, 0, 0f);
                }
			}
			EventManager.KickAttemptUpdate(gameTimer);
		}
		
		if (gameTimer == 0) {
			if (!gameOverState) {
				EventManager.ScoreUpdate(score, totalStreak, totalCurve, totalChain, 0);
				OnParamOpen();
				gameOverState = true;
                lockGameTimer = false;
                lockGameBalls = false;
				
				AudioController.Stop("Ambient_Clock");
				
				// The round passes when the score reaches the passing points for this challenge.
				if (score >= levelDetail.passingPoint[challengeType]) {
					EventManager.GameOverNotif(true);
				} else {
					EventManager.GameOverNotif(false);
				}
			}
		}
	}

	/// <summary>
	/// In ball-limited rounds the game ends when every target is gone, except for "progressive"
	/// challenges, or when kicks reach 0. Clearing the targets pays 25 per kick left, e.g. 3 kicks
	/// give 75, and nothing for -5. In timed rounds clearing the targets stops the countdown and
	/// pays 25 per second left, except for "timedProgressive" challenges.
	/// </summary>
	void CekGameOver() {
		if (gameTimer == -1) {
			if (listCount == 0 && !gameOverState && levelDetail.challengeTypes[challengeType] != "progressive") {
				// score defeated bonus
				if (kickAttempt == -5) { totalBall = 0; } else { totalBall = kickAttempt * 25; }
				score += totalBall;
				EventManager.ScoreUpdate(score, totalStreak, totalCurve, totalChain, totalBall);
				OnParamOpen();
				gameOverState = true;
				if (score >= levelDetail.passingPoint[challengeType]) {
		        	EventManager.GameOverNotif(true);
				} else {
					EventManager.GameOverNotif(false);
				}
			} else if (kickAttempt == 0 && !gameOverState) {
				OnParamOpen();
				gameOverState = true;
                if (score >= levelDetail.passingPoint[challengeType])
                {
                    EventManager.GameOverNotif(true);
                }
                else
                {
                    EventManager.GameOverNotif(false);
                }
			}
		} else if (gameTimer > 0) {
			if (listCount == 0 && !gameOverState) {
				if (levelDetail.challengeTypes[challengeType] != "timedProgressive") {
					StopCoroutine("CountdownTimer");
					totalBall = gameTimer * 25;
					score += totalBall;
					EventManager.ScoreUpdate(score, totalStreak, totalCurve, totalChain, totalBall);
					OnParamOpen();
					gameOverState = true;

	                if (score >= levelDetail.passingPoint[challengeType]) {
	                	EventManager.GameOverNotif(true);
					} else {
						EventManager.GameOverNotif(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Repeats the game-over check every 0.1 s until the round ends.
	/// </summary>
	IEnumerator CheckerLoop() {
		while (!gameOverState) {
			yield return new WaitForSeconds(0.1f);
			CekGameOver();
		}
	}

	/// <summary>
	/// Rebuilds listCount from the active scoring objects, using the same rules as CountTarget.
	/// </summary>
	void MakeTargetCount() {
		listCount = 0;
		
		Transform[] allChildren = level.transform.GetComponentsInChildren<Transform>();
		foreach (Transform child in allChildren)
		{
			if (child.tag == "target" || child.tag == "jersey" || child.tag == "bullseye" || child.tag == "skeeball100" || child.tag == "skeeball50")
			{
				if (child.gameObject.active)
				{
                    if (child.name != "object_collider")
                    {
                        listCount++;
                    }
				}
			}
		}

        GameObject[] gos = GameObject.FindGameObjectsWithTag("bullseye");

        foreach (GameObject go in gos)
        {
            if (go.active && !go.transform.IsChildOf(level.transform))
            {
                listCount++;
            }
        }
	}
	#endregion
	#region Preference Manager
	/// <summary>
	/// Keys "0" to "6" in itemsEquipped mark ball items; the highest equipped one wins, and 0 is
	/// used when none is set.
	/// </summary>
	void CheckEquippedBall() {
		activeBall = 0;
		
		bool itemVal;
		for (int i = 0; i < 7; i++) {
			if (gameData.itemsEquipped.TryGetValue(i.ToString(), out itemVal)) {
				if (itemVal) {
					activeBall = i;
				}
			}
		}
	}

	/// <summary>
	/// Scenes with a "CornerController" or "FreekickController" object use fixed values 30, 3 and
	/// 50; otherwise the equipped ball's BallData values apply.
	/// </summary>
	void SetBallParameters() {
        if (GameObject.Find("CornerController")) {
            defVelo_r = 30f;
            defCurvePower = 3f;
			CURVE_BONUS = 50;
        } else if (GameObject.Find("FreekickController")) {
			defVelo_r = 30f;
            defCurvePower = 3f;
			CURVE_BONUS = 50;
		} else {
			defVelo_r = BallData.GetBallById(activeBall).ballSpeed;
			defCurvePower = BallData.GetBallById(activeBall).curvePower;
			CURVE_BONUS = BallData.GetBallById(activeBall).curveBonus;			
		}
	}
	#endregion

	#region Gladiator
    /// <summary>
    /// Sets the timer to 1 so a running countdown reaches 0 on its next unpaused tick and ends the
    /// round.
    /// </summary>
    void OnMafiaFinished() {
        gameTimer = 1;
        Debug.Log("mafia finished");
    }
	#endregion
}
