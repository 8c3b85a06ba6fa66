/*
 * Runs a ball-kicking mini game: a swipe that starts on the ball launches it toward the swiped
 * point with an optional sideways curve, and collisions and triggers then score targets, stacks
 * and coins. Drag gestures set a launch velocity from the swipe's duration and direction,
 * FixedUpdate keeps bending the flight until the first collision, and OnResetPosition puts the
 * ball back and checks for game over. The mode comes from gameTimer: -1 means a limited number of
 * kicks, while a positive value is a countdown in seconds. Streak and double-hit detection compare
 * streakCount with kickAttempt, so the two counters must be updated in step.
 */
using UnityEngine;
using System.Collections;

public class MiniGameController : MonoBehaviour {

    #region VARIABLE
    //public variable
    public bool gameButtonEnable = true;
    /// <summary>
    /// When true, a swipe may end over any collider, not only one tagged "target".
    /// </summary>
    public bool allTarget = true;
    public bool touchEnable = true;
    public float defCurvePower = 3f;
    public float defVelo_r = 18f;

    public float launchTime = 0f;

    public GameObject shootObject = null;
    public GameObject particle;
    public GameObject wall;

    /// <summary>
    /// Kick count used only until OnSpawnFinished replaces it with the level's ball amount.
    /// </summary>
    public int toleransi = 0;

    //private variable

    private bool shoot = true;
    /// <summary>
    /// Set by the first collision of a shot so that the curve force in FixedUpdate stops once the
    /// ball has struck something.
    /// </summary>
    private bool isSkip = false;

    private int score = 0;
    private int highScore = 0;

    private Vector3 startPosition;
    private Quaternion startQuater;

    private int kickAttempt = 0;
    private int streakCount = 0;

    private bool isLaunch = false;
    private bool swipeLock = false;

    private bool menuOpened = true;

    private bool tapToReset = false;
    private bool gameOverState = false;

    private bool dragShootEnable = false;
    private bool ballGoRight = true;

    private float curvePower = 0f;
    /// <summary>
    /// Holds the drag's start time until OnDragEnd turns it into the drag's length in seconds.
    /// </summary>
    private float dragDuration = 0f;

    private Vector2 startNorm = Vector2.zero;
    private Vector2 endNorm = Vector2.zero;
    /// <summary>
    /// Sign picks the curve side (positive left, negative right). It keeps its value until the next
    /// non-straight shot sets it or a straight shot zeroes it.
    /// </summary>
    private float curvePowerRadius = 0f;
    private string curveState = null;
    private LevelData levelData;

    private int streakCombo = 0;
    /// <summary>
    /// -1 selects kick-count mode; any other value is the seconds left in timed mode.
    /// </summary>
    private int gameTimer = 0;

    private int totalStreak = 0, totalCurve = 0, totalChain = 0, totalBall = 0;
    #endregion VARIABLE

    #region UNITY_FUNCTION
    private void Awake() {
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    private void Start() {
        startPosition = shootObject.transform.localPosition;
        startQuater = shootObject.transform.localRotation;

        launchTime = Time.time;

        shootObject.rigidbody.maxAngularVelocity = 20f;
        shootObject.rigidbody.mass = 1f;
        shootObject.rigidbody.drag = 0f;

        // Enables touch so a shot can be taken before any parameter page is shown.
        OnParamClose();

        kickAttempt = toleransi;

        shootObject.rigidbody.isKinematic = true;
        wall.SetActiveRecursively(true);
    }

    /// <summary>
    /// Each handler added here is removed in OnDisable, so a disabled controller receives no
    /// gestures or game events.
    /// </summary>
    private void OnEnable() {
        Gesture.onDraggingStartE += OnDragStart;
        Gesture.onDraggingE += OnDrag;
        Gesture.onDraggingEndE += OnDragEnd;
        Gesture.onMouse1UpE += OnPressed;
        Gesture.onTouchUpE += OnPressed;

        EventManager.onBallCollisionE += OnHit;
        EventManager.onBallTriggerE += OnBallCoin;
        EventManager.onSpawnFinishedE += OnSpawnFinished;
        EventManager.onSoundButtonE += OnSoundButton;

        EventManager.onParamPageOpenE += OnParamOpen;
        EventManager.onParamPageCloseE += OnParamClose;

        EventManager.onKickOffE += OnKickOff;
    }

    private void OnDisable() {
        Gesture.onDraggingStartE -= OnDragStart;
        Gesture.onDraggingE -= OnDrag;
        Gesture.onDraggingEndE -= OnDragEnd;
        Gesture.onMouse1UpE -= OnPressed;
        Gesture.onTouchUpE -= OnPressed;

        EventManager.onBallCollisionE -= OnHit;
        EventManager.onBallTriggerE -= OnBallCoin;
        EventManager.onSpawnFinishedE -= OnSpawnFinished;
        EventManager.onSoundButtonE -= OnSoundButton;

        EventManager.onParamPageOpenE -= OnParamOpen;
        EventManager.onParamPageCloseE -= OnParamClose;

        EventManager.onKickOffE -= OnKickOff;
    }
    #endregion UNITY_FUNCTION

    #region GESTURE_FUNCTION
    private void OnPressed(Vector2 pos) {
        // A tap only resets after AsyncTapToReset has armed it (0.5 s after a collision) and at
        // least one second after launch, and never once the game is over.
        if (tapToReset && Time.time - launchTime > 1f && !gameOverState) {
            OnResetPosition();
        }
    }

    private void OnDragStart(DragInfo drag) {
        var ray = Camera.main.ScreenPointToRay(drag.pos);
        RaycastHit hit;

        // A shot is armed only when the drag begins on an object tagged "ball".
        if (touchEnable && Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.transform.tag == "ball") {
            dragShootEnable = true;
            dragDuration = Time.time;

            startNorm = drag.delta.normalized;
        }
    }

    private void OnDragEnd(DragInfo drag) {
        var ray = Camera.main.ScreenPointToRay(drag.pos);
        RaycastHit hit;

        if (touchEnable && dragShootEnable && kickAttempt > 0 && Physics.Raycast(ray, out hit, Mathf.Infinity)) {
            if (hit.transform.tag == "target" || allTarget) {
                Vector2 curNorm = drag.delta.normalized;

                // Accepts only upward swipes whose direction is no more than about 64 degrees from
                // vertical.
                if (curNorm.y > 0 && curNorm.x > -0.9f && curNorm.x < 0.9f) {
                    Vector3 targetPoint = hit.point;
                    targetPoint.y += 0.28f;
                    // A hit behind the origin is replaced by a fixed point just in front of it.
                    if (targetPoint.z < 0) {
                        targetPoint.y = 0.1f;
                        targetPoint.z = 0.7f;
                    }

                    dragDuration = Time.time - dragDuration;
                    endNorm = drag.delta.normalized;

                    Vector2 bothSwipe = startNorm + endNorm;
                    Vector2 singleSwipe = startNorm - endNorm;

                    curveState = "STRAIGHT";

                    // Nearly equal start and end directions count as straight; otherwise the side
                    // toward which the swipe's direction turned gives the curve.
                    if (singleSwipe.sqrMagnitude < 0.1f) {
                        curveState = "STRAIGHT";
                    } else {
                        if (startNorm.x < endNorm.x) {
                            curveState = "CURVE_RIGHT";
                        }

                        if (startNorm.x > endNorm.x) {
                            curveState = "CURVE_LEFT";
                        }
                    }

                    // Quicker swipes kick harder and curve less. With the defaults and a 0.2 s
                    // drag, velocity is 18 - 2.4 = 15.6 (kept within 13..23) and curvePower is 3 +
                    // 2 = 5 (kept within 0..6).
                    float velocity_r = Mathf.Clamp(defVelo_r - dragDuration * 12, defVelo_r - 5, defVelo_r + 5);
                    curvePower = Mathf.Clamp(defCurvePower + dragDuration * 10, defCurvePower - 3, defCurvePower + 3);

                    // Swipes shorter than 0.14 s or longer than 0.3 s get a random offset on each
                    // axis, as integers from -3 to 2, which makes them inaccurate.
                    if (dragDuration < 0.14f || dragDuration > 0.3f) {
                        targetPoint += new Vector3(Random.Range(-3, 3), Random.Range(-3, 3), Random.Range(-3, 3));
                    }

                    targetPoint = targetPoint - shootObject.transform.position;

                    float distance = Mathf.Sqrt(Mathf.Pow(targetPoint.x, 2) + Mathf.Pow(targetPoint.z, 2));
                    // Ballistic solution with horizontal speed velocity_r: flight time is distance
                    // / velocity_r, so the needed vertical speed is dy / t + g * t / 2. For
                    // example, with distance 18, velocity 18 and dy 0, t is 1 s and force_y is
                    // about 4.9.
                    float force_y = targetPoint.y * velocity_r / distance + (Physics.gravity.magnitude * distance) / (2 * velocity_r);
                    float force_x = 0;

                    switch (curveState) {
                        case "CURVE_LEFT":
                            curvePowerRadius = curvePower * distance;
                            break;
                        case "CURVE_RIGHT":
                            curvePowerRadius = (curvePower * distance) * -1;
                            break;
                    }

                    // The initial sideways speed is aimed against the curve, by curvePowerRadius /
                    // (2 * velocity), so that the constant force in FixedUpdate bends the ball
                    // back toward the target.
                    force_x = velocity_r * targetPoint.x / distance + (curvePowerRadius) / (2 * velocity_r);

                    switch (curveState) {
                        case "STRAIGHT":
                            curvePowerRadius = 0;
                            force_x = velocity_r * targetPoint.x / distance;
                            break;
                    }

                    float force_z = velocity_r * targetPoint.z / distance;

                    shootObject.rigidbody.isKinematic = false;

                    Vector3 powerSet = new Vector3(force_x, force_y, force_z);
                    shootObject.rigidbody.velocity = powerSet;

                    var spinForce = velocity_r * targetPoint.x / distance;
                    // The sideways spin is scaled from the horizontal aim so that the ball visibly
                    // rotates toward its lateral direction.
                    shootObject.rigidbody.angularVelocity = new Vector3(10, 0, spinForce * -1.2f);

                    EventManager.BallLaunch();

                    touchEnable = false;
                    dragShootEnable = false;

                    launchTime = Time.time;
                    isLaunch = true;

                    shootObject.GetComponent<TrailRenderer>().time = 0.5f;

                    AudioController.Play("Sound_Ball_Kick", shootObject.transform.position, shootObject.transform, 1f, 0f, 0f);

                    // In kick mode every shot costs one kick, and the HUD shows the kicks left. In
                    // timed mode the shot count is kept in streakCount instead.
                    if (gameTimer == -1) {
                        kickAttempt--;
                        EventManager.KickAttemptUpdate(kickAttempt);
                    } else { streakCount++; }
                }
            }
        }
    }

    private void OnDrag(DragInfo drag) {
        float duration = Time.time - dragDuration;

        // Drags held longer than 0.75 s since the drag began are cancelled and cannot launch.
        if (duration > 0.75f) {
            dragShootEnable = false;
        }
    }
    #endregion GESTURE_FUNCTION

    private void FixedUpdate() {
        if (!isSkip) {
            if (isLaunch) {
                // Applies a constant sideways force opposite to the initial curve offset, each
                // physics step, until the first collision sets isSkip.
                if (curvePowerRadius > 0) {
                    shootObject.rigidbody.AddForce(new Vector3(curvePower * -1, 0, 0));
                } else if (curvePowerRadius < 0) {
                    shootObject.rigidbody.AddForce(new Vector3(curvePower, 0, 0));
                }
            }
        }

        // Auto-resets a launched ball three seconds after the kick, whether or not it hit
        // anything.
        if (isLaunch && Time.time - launchTime > 3) {
            OnResetPosition();
        }
    }

    /// <summary>
    /// Trigger handler for coins and reset zones. It reports streak, double and curve events like
    /// OnHit but adds no score and leaves streakCombo unchanged.
    /// </summary>
    private void OnBallCoin(Collider collider) {
        if (collider.tag == "reset") {
            OnResetPosition();
            return;
        }

        if (streakCount == kickAttempt + 1) {
            EventManager.StreakShot(collider.transform, 0);
        }

        if (streakCount == kickAttempt) {
            EventManager.DoubleHit(collider.transform);
        }

        if (curveState != "STRAIGHT") {
            EventManager.CurveShot(collider.transform);
        }

        streakCount = kickAttempt;

        Vector3 pos = collider.transform.position;
        pos += Vector3.up;
        LoadParticle(collider.transform.position);

        if (collider.tag == "hidden") {
            collider.gameObject.SetActiveRecursively(false);
            return;
        }

        // Coins are moved out of play and hidden before currency is granted and saved, so each
        // coin pays once.
        collider.transform.position = new Vector3(0, 0, -10);
        collider.gameObject.SetActiveRecursively(false);

        EventManager.OnChangeCurrency(500);
        EventManager.OnSaveInventory();
    }

    public void OnHit(Collision collision, string name) {
        // Damps the ball after impact: spin keeps 20% and speed keeps 88%.
        isSkip = true;
        StartCoroutine(AsyncTapToReset(0.5f));

        shootObject.rigidbody.isKinematic = false;
        shootObject.rigidbody.angularVelocity = shootObject.rigidbody.angularVelocity * 0.2f;
        shootObject.rigidbody.velocity = shootObject.rigidbody.velocity * 0.88f;

        Vector3 pos = collision.transform.position;
        
        switch (collision.collider.tag) {
            case "target":
            // A target hit continues the combo if the previous shot also scored (count == kick +
            // 1). It counts as a double hit if this same shot already scored (count == kick).
            // Otherwise the combo resets to zero.
            case "targetNonRandom": {
                    #region TARGET
                    int curve = 0; int chain = 0;

                    if (streakCount == kickAttempt + 1) {
                        streakCombo++;
                        EventManager.StreakShot(collision.transform, streakCombo);
                    } else if (streakCount == kickAttempt) {
                        EventManager.DoubleHit(collision.transform);
                        chain = 100;
                    } else {
                        streakCombo = 0;
                        EventManager.StreakShot(collision.transform, streakCombo);
                    }

                    if (curveState != "STRAIGHT") {
                        EventManager.CurveShot(collision.transform);
                        curve = 50;
                    }

                    streakCount = kickAttempt;

                    AddScore(streakCombo, curve, chain, 0, 100);
                    StartCoroutine(ASyncDestroyObject(collision.gameObject, pos, true));
                    // Untagging stops a second collision from scoring the same object and removes
                    // it from CountTarget right away, even though it stays visible for two more
                    // seconds.
                    collision.collider.tag = "Untagged";
                    break;
                    #endregion TARGET
                }
            case "hidden": {
                    AddScore(0, 0, 0, 0, 0);
                    StartCoroutine(ASyncDestroyObject(collision.gameObject, pos, false));
                    collision.collider.tag = "Untagged";
                    break;
                }
            case "stack": {
                #region STACK
                // On the level named "level_1_5" stack pieces give no score; all of that stack's
                // pieces are only untagged. Elsewhere the whole parent stack scores 10 and is
                // hidden.
                if (Application.loadedLevelName != "level_1_5") {
                    AddScore(0, 0, 0, 0, 10);
                    collision.collider.tag = "Untagged";
                    StartCoroutine(ASyncDestroyObject(collision.transform.parent.gameObject, pos, false));
                }
                else {
                    foreach(Transform single in collision.transform.parent.transform.GetComponentsInChildren<Transform>()) {
                        if(single.tag == "stack") {
                            single.tag = "Untagged";
                        }
                    }
                }
                break;
                #endregion STACK
                }
        }
    }

    /// <summary>
    /// Score is point times a multiplier (2, 4 or 6 when the streak equals that value, otherwise 1)
    /// plus the curve and chain bonuses. For example, streak 2 with curve 50 and point 100 gives
    /// 200 + 50 = 250.
    /// </summary>
    public void AddScore(int streak, int curve, int chain, int ball, int point) {
        int multiplier = 1;

        switch (streak) {
            case 2:
                multiplier = 2;
                break;
            case 4:
                multiplier = 4;
                break;
            case 6:
                multiplier = 6;
                break;
        }

        int totalScore = (point * multiplier) + curve + chain;

        score += totalScore;

        // totalStreak counts scoring calls made during a non-zero combo, not the length of the
        // combo.
        if (streak != 0) {
            totalStreak++;
        }

        totalCurve += curve;
        totalChain += chain;

        EventManager.ScoreUpdate(score, totalStreak, totalCurve, totalChain, totalBall);
    }

    public void OnResetPosition() {
        isSkip = false;
        isLaunch = false;
        swipeLock = false;
        tapToReset = false;

        // The body is made non-kinematic while its velocities are cleared, then kinematic again so
        // that it rests at the start pose.
        shootObject.rigidbody.isKinematic = false;

        // Shortens the trail so that it does not draw a streak from the old position back to the
        // start.
        shootObject.GetComponent<TrailRenderer>().time = 0.01f;
        shootObject.transform.localPosition = startPosition;
        shootObject.transform.localRotation = startQuater;

        shootObject.rigidbody.velocity = Vector3.zero;
        shootObject.rigidbody.angularVelocity = Vector3.zero;

        shootObject.rigidbody.isKinematic = true;

        EventManager.BallResetPosition();

        // Touch is restored only when no parameter page is open.
        if (!menuOpened) {
            touchEnable = true;
            dragShootEnable = false;
        }

        // In kick mode, clearing every object tagged "target" wins and adds 25 points per unused
        // kick (3 left gives 75). Running out of kicks with targets left loses.
        if (gameTimer == -1) {
            if (CountTarget() == 0) {
                totalBall = kickAttempt * 25;
                score += totalBall;
                EventManager.ScoreUpdate(score, totalStreak, totalCurve, totalChain, totalBall);
                OnParamOpen();
                gameOverState = true;
                EventManager.GameOverNotif(true);
            } else if (kickAttempt == 0) {
                OnParamOpen();
                gameOverState = true;
                EventManager.GameOverNotif(false);
            }
        }
    }

    /// <summary>
    /// The particle effect plays immediately, and the object stays visible for two seconds before
    /// it is hidden.
    /// </summary>
    IEnumerator ASyncDestroyObject(GameObject go, Vector3 pos, bool spawnCoin) {
        LoadParticle(pos);

        yield return new WaitForSeconds(2f);

        go.SetActiveRecursively(false);
    }

    /// <summary>
    /// One shared particle object is moved and shown for each effect, so a new hit moves the effect
    /// from the previous one.
    /// </summary>
    private void LoadParticle(Vector3 pos) {
        particle.transform.position = pos;
        particle.SetActiveRecursively(true);
    }

    private void OnResetLevel() {
        Application.LoadLevel(Application.loadedLevel);
        isSkip = false;
        isLaunch = false;

        touchEnable = true;
        dragShootEnable = false;
        tapToReset = false;
    }

    /// <summary>
    /// Reads the kick count and timer for the current level, stage and challenge from the scene's
    /// "Level Data" object. The HUD shows kicks in kick mode and seconds in timed mode.
    /// </summary>
    private void OnSpawnFinished() {
        int level = SingletonMonoBehaviour<GameController>.Instance.level;
        int stage = SingletonMonoBehaviour<GameController>.Instance.stage;
        int challenge = SingletonMonoBehaviour<GameController>.Instance.challenge;

        GameObject go = GameObject.FindGameObjectWithTag("Level Data");
        levelData = go.GetComponent<LevelData>();

        LevelDetails detail = levelData.getLevelInfo(level, stage);

        kickAttempt = detail.ballAmts[challenge];
        gameTimer = detail.timer[challenge];

        if (gameTimer == -1) {
            EventManager.KickAttemptUpdate(kickAttempt);
        } else {
            EventManager.KickAttemptUpdate(gameTimer);
        }
    }

    /// <summary>
    /// Blocks swipes while a parameter page is open, and stops OnResetPosition from turning touch
    /// back on.
    /// </summary>
    public void OnParamOpen() {
        touchEnable = false;
        menuOpened = true;
    }
    
    public void OnParamClose() {
        touchEnable = true;
        menuOpened = false;
    }

    public void OnParamNext() {

    }

    public void OnParamBack() {

    }

    public void OnSoundButton() {

    }

    private void OnKickOff() {
        OnParamClose();

        // The countdown starts only in timed mode. A gameTimer of -1 or 0 starts none.
        if(gameTimer > 0) {
            StartCoroutine(CountdownTimer());
        }
    }

    private int CountTarget() {
        int total = GameObject.FindGameObjectsWithTag("target").Length;
        return total;
    }

    private IEnumerator AsyncTapToReset(float delay) {
        yield return new WaitForSeconds(delay);
        tapToReset = true;
    }

    /// <summary>
    /// Ticks once per second and sends the remaining seconds through the same HUD event as kicks.
    /// Reaching zero ends the game as a win with no ball bonus.
    /// </summary>
    private IEnumerator CountdownTimer() {
        while(gameTimer > 0) {
            yield return new WaitForSeconds(1f);
            gameTimer--;

            EventManager.KickAttemptUpdate(gameTimer);
        }

        if(gameTimer == 0) {
            EventManager.ScoreUpdate(score, totalStreak, totalCurve, totalChain, 0);
            OnParamOpen();
            gameOverState = true;
            EventManager.GameOverNotif(true);
        }
    }
}
