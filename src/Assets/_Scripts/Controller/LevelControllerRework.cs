/*
 * Runs one round of a level. It reads the ball count and time limit from the GameController
 * singleton and the tagged level data, fills a pool of balls and spawns one in front of the ball
 * camera. Ball events from EventsManager drive the cycle of launch, kick count-down, unspawn and
 * respawn. Parameter-menu events from EventManager pause play or start it. Targets are counted
 * when spawning finishes and decremented on hits. After each unspawn, or when the countdown runs
 * out, the round can end, and a pass or fail notification is sent by comparing the total score
 * with the challenge's passing point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelControllerRework : MonoBehaviour
{

    /// <summary>
    /// Number of balls instantiated into the pool at load.
    /// </summary>
    private const int BALL_POOL = 10;
    private const int TARGET_POOL = 15;
    private const float CONTINOUS_SPAWN_DELAY = 0.1f;
    private const int BALL_AMMO = 5;
    private const int TIME_LIMIT = 10;
    /// <summary>
    /// When true, the next ball appears shortly after each launch rather than after the previous
    /// ball unspawns.
    /// </summary>
    public bool isContinousSpawn;
    private GameObject level;
    /// <summary>
    /// The camera, pool root and ball list are static so the static SpawnBall and UnspawnBall can
    /// reach them; every Awake replaces them.
    /// </summary>
    private static GameObject ballCamera;
    private static GameObject pool;
    /// <summary>
    /// Remaining kicks. The value -5 is never decremented and always allows another ball.
    /// </summary>
    private int kickAttempt;
    /// <summary>
    /// Seconds left. The value -1 selects the kick-limited end checks in CekGameOver.
    /// </summary>
    private int gameTimer;
    private static List<GameObject> ballPool;
    private static List<GameObject> targetPool;
    /// <summary>
    /// Targets still standing; reaching zero lets CekGameOver end the round.
    /// </summary>
    private int activeTargetCount;

    private int gameLevel = 1;
    private int gameStage = 1;
    private int gameChallenge;
    private LevelData levelData;
    private LevelDetails levelDetail;

    private bool isGameOver;
    private bool touchEnable;
    private bool isMenuOpened;
    private bool isTimerOn;
    /// <summary>
    /// Set at kick-off, together with lockGameTimer, so that OnSpawnFinished stops resetting the
    /// kick count and timer.
    /// </summary>
    private bool lockGameTimer;
    private bool lockGameBall;

    #region debugProperties

    /// <summary>
    /// Resource paths of the ball prefabs, indexed by the equipped ball index.
    /// </summary>
    private string[] ballDebugPath = {"Prefabs/Balls/Ball Default",
        "Prefabs/Balls/adidas AdiPro",
        "Prefabs/Balls/adidas Cafusa",
        "Prefabs/Balls/adidas Finale Blue",
        "Prefabs/Balls/adidas Finale Green",
        "Prefabs/Balls/adidas Telstar",
        "Prefabs/Balls/Ball Samsung"
        };
    
    #endregion

    void Awake()
    {
        InitVariables();
    }

    // Use this for initialization
    void Start()
    {
        // Level details must load first because SetGameLimits indexes their arrays by
        // gameChallenge.
        GetLevelDetail();       
        SetGameLimits();
       
        // The pool must be filled before SpawnBall takes its first entry.
        LoadBallPool();
        SpawnBall();
        
        
    }

    void OnEnable()
    {
        EnableEventListeners();
    }

    void OnDisable()
    {
        DisableEventListeners();
    }

    // Core

    void InitVariables()
    {
        // The round starts paused with touch disabled; the OnParamOpen call below keeps it that
        // way until kick-off.
        Application.targetFrameRate = 60;
        level = GameObject.Find("Level");
        ballCamera = GameObject.Find("Ball Camera");
        pool = GameObject.FindGameObjectWithTag("objectPool");
        ballPool = new List<GameObject>();
        targetPool = new List<GameObject>();

        //Initial
        OnParamOpen();
    }

    void SetGameLimits() {
        //Limitations
        kickAttempt = levelDetail.ballAmts[gameChallenge];
        gameTimer = levelDetail.timer[gameChallenge];

        activeTargetCount = 0;
        isGameOver = false;
    }

    void GetLevelDetail() {
        // The challenge value indexes every per-challenge array in the level details.
        gameLevel = SingletonMonoBehaviour<GameController>.Instance.level;
        gameStage = SingletonMonoBehaviour<GameController>.Instance.stage;
        gameChallenge = SingletonMonoBehaviour<GameController>.Instance.challenge;

        GameObject levelDataGO = GameObject.FindGameObjectWithTag("Level Data");
        levelData = levelDataGO.GetComponent<LevelData>();
        levelDetail = levelData.getLevelInfo(gameLevel, gameStage);
    }

    void EnableEventListeners()
    {
        //Ball
        EventsManager.onBallLaunchedE += OnBallLaunched;
        EventsManager.onBallUnspawnedE += OnBallUnspawned;
        EventsManager.onBallCollisionE += OnBallCollisionEnter;

        //Parameter Menu
        EventManager.onParamPageOpenE += OnParamOpen;
        EventManager.onParamPageCloseE += OnParamClose;
        EventManager.onKickOffE += OnKickOff;

        EventManager.onSpawnFinishedE += OnSpawnFinished;

        EventManager.onSeaTriggerE += OnSeaTriggered;
    }

    void DisableEventListeners()
    {
        //Ball
        EventsManager.onBallLaunchedE -= OnBallLaunched;
        EventsManager.onBallUnspawnedE -= OnBallUnspawned;
        EventsManager.onBallCollisionE -= OnBallCollisionEnter;

        //Parameter Menu
        EventManager.onParamPageOpenE -= OnParamOpen;
        EventManager.onParamPageCloseE -= OnParamClose;
        EventManager.onKickOffE -= OnKickOff;

        EventManager.onSpawnFinishedE -= OnSpawnFinished;

        EventManager.onSeaTriggerE -= OnSeaTriggered;
    }

    // Ball Control

    private static void SpawnBall()
    {
        // Takes the first pooled ball; an empty pool makes this index throw.
        GameObject ball = ballPool[0];
        ballPool.RemoveAt(0);

        // The ball is placed at local (0, -1, 4) under the ball camera. Activating it triggers the
        // ball's OnEnable, which resets it and enters the ready state.
        ball.transform.parent = ballCamera.transform;
        ball.transform.localPosition = new Vector3(0, -1, 4);
        ball.SetActiveRecursively(true);
    }

    //Pooling mechanism that should be in PoolController but it's easier this way
    public static void UnspawnBall(GameObject ball)
    {
        // Also used to fill the pool at load, so new instances start inactive, under the pool root
        // at its origin.
        ballPool.Add(ball);
        ball.SetActiveRecursively(false);
        ball.transform.parent = pool.transform;
        ball.transform.localPosition = Vector3.zero;
    }

    void LoadBallPool()
    {
        int equippedBallIndex = GetEquippedBallIndex();

        //Debug
        equippedBallIndex = 4;

        // Clamps the index to the last path so the array lookup stays in range.
        if (equippedBallIndex >= ballDebugPath.Length) { equippedBallIndex = ballDebugPath.Length - 1; }

        for (int i = 0; i < BALL_POOL; i++)
        {
            GameObject ball = Instantiate(Resources.Load(ballDebugPath[equippedBallIndex])) as GameObject;
            UnspawnBall(ball);
        }
    }

    private void DestroyBallPool()
    {
    }

    private int GetEquippedBallIndex()
    {
        return 0;
    }

    // Target Control

    /// <summary>
    ///    Assigns certain active targets from target spawner
    /// </summary>    
    private void SpawnTarget()
    {
        activeTargetCount++;
    }

    /// <summary>
    ///    Unspawns active targets when they are hit
    /// </summary>        
    private void UnspawnTarget()
    {
        activeTargetCount--;
    }

    private void LoadTargetPool()
    {
    }

    private void DestroyTargetPool()
    {
    }

    #region Events

    private void OnBallUnspawned(BallController ball)
    {
        //Unspawn the ball
        UnspawnBall(ball.gameObject);

        //Reset the ball if it reaches maximum distance
        if ((kickAttempt > 0 || kickAttempt == -5) && !isContinousSpawn)
        {
            // A replacement spawns here only without continuous spawning, because in that mode
            // OnBallLaunched spawns it. With no kicks left, no ball appears.
            SpawnBall();
        }

        //End current game
        CekGameOver();
    }

    private void OnBallLaunched(BallController ball)
    {
        // Each launch uses one kick, so 5 becomes 4; -5 stays unchanged.
        if (kickAttempt != -5) { kickAttempt--; }

        //Delay continous ball spawn
        if (isContinousSpawn && (kickAttempt > 0 || kickAttempt == -5))
        {
            // In continuous mode the next ball appears CONTINOUS_SPAWN_DELAY seconds after the
            // launch instead of on unspawn.
            StartCoroutine(DelayedSpawnBall(CONTINOUS_SPAWN_DELAY));
        }
    }

    #endregion

    #region Game Logic

    private IEnumerator DelayedSpawnBall(float delay)
    {
        yield return new WaitForSeconds(delay);
        SpawnBall();
    }

    private IEnumerator CountdownTimer()
    {
        // Ticks once per second. The loop also stops if gameTimer drops to zero or below
        // elsewhere.
        while (gameTimer > 0)
        {
            yield return new WaitForSeconds(1);
            // Seconds are removed only while the menu is closed, but the display update below is
            // sent on every tick.
            if (isTimerOn)
            {
                gameTimer -= 1;
                // Under five seconds the clock sound is started once and plays until the round
                // ends.
                if (gameTimer < 5 && !AudioController.IsPlaying("Ambient_Clock"))
                {
                    AudioController.Play("Ambient_Clock");
                }
            }
            EventManager.KickAttemptUpdate(gameTimer);         
        }

        // Time running out ends the round only if nothing else already has. No time bonus is
        // given, so the last ScoreUpdate slot is 0.
        if (gameTimer == 0 && !isGameOver)
        {
            EventManager.ScoreUpdate(ScoreController.getTotalScore(), 0, ScoreController.getCurveScore(), ScoreController.getChainScore(), 0);   
            OnParamOpen();
            isGameOver = true;

            AudioController.Stop("Ambient_Clock");
            

            // Passing needs strictly more than the passing point; an equal score fails.
            if (ScoreController.getTotalScore() > levelDetail.passingPoint[gameChallenge])
            {
                EventManager.GameOverNotif(true);              
            }
            else
            {
                EventManager.GameOverNotif(false);
            }
        }
    }

    private void LevelGameOver()
    {
        if (!isGameOver)
        {
            isGameOver = true;
        }
    }

    private void CekGameOver() {
        //Checker when a level is in timed mode
        if (gameTimer == -1)
        {
            // With the timer at -1, the round ends once no targets remain, unless the challenge
            // type is "progressive". Leftover kicks are then paid as a bonus: 3 kicks give 75
            // points, and -5 gives none.
            if (activeTargetCount == 0 && !isGameOver && levelDetail.challengeTypes[gameChallenge] != "progressive")
            {
                int ballScore;
                if (kickAttempt == -5)
                {
                    ballScore = 0;
                }
                else
                {
                    ballScore = kickAttempt * 25;
                }
                ScoreController.AddBallScore(ballScore);

                EventManager.ScoreUpdate(ScoreController.getTotalScore(), 0, ScoreController.getCurveScore(), ScoreController.getChainScore(), ScoreController.getBallScore());
                OnParamOpen();
                isGameOver = true;

                if (ScoreController.getTotalScore() > levelDetail.passingPoint[gameChallenge])
                {
                    EventManager.GameOverNotif(true);
                }
                else
                {
                    EventManager.GameOverNotif(false);
                }
            }
            else if (kickAttempt == 0 && !isGameOver) {
                // Out of kicks with targets still standing, the round ends without a bonus.
                OnParamOpen();
                isGameOver = true;
                if (ScoreController.getTotalScore() > levelDetail.passingPoint[gameChallenge])
                {
                    EventManager.GameOverNotif(true);
                }
                else
                {
                    EventManager.GameOverNotif(false);
                }
            }
        }
        //checker when a level is in time based mode
        else if(gameTimer > 0 && activeTargetCount == 0 && !isGameOver && levelDetail.challengeTypes[gameChallenge] != "timedProgressive")
        {
            // Stopping by name works because OnKickOff started the countdown with its string name.
            StopCoroutine("CountdownTimer");
            // Each unused second is worth 25 points, so 4 seconds left adds 100.
            int timeScore = gameTimer * 25;
            ScoreController.AddTimeScore(timeScore);
            EventManager.ScoreUpdate(ScoreController.getTotalScore(), 0, ScoreController.getCurveScore(), ScoreController.getChainScore(), ScoreController.getTimeScore());
            OnParamOpen();
            isGameOver = true;

            if (ScoreController.getTotalScore() > levelDetail.passingPoint[gameChallenge])
            {
                EventManager.GameOverNotif(true);
            }
            else
            {
                EventManager.GameOverNotif(false);
            }
        }
    }

    private void CountActiveTargets()
    {
        //Count targets
        activeTargetCount = 0;
        // GetComponentsInChildren includes the level root itself and, by default, only components
        // on active objects.
        Transform[] targetsInScene = level.transform.GetComponentsInChildren<Transform>();
        foreach(Transform t in targetsInScene) {
            // Objects with any of these tags count as targets, except those named
            // "object_collider".
            if (t.tag == "target" 
                || t.tag == "jersey" 
                || t.tag == "bullseye" 
                || t.tag == "skeeball100" 
                || t.tag == "skeeball50"
                )
            {
                if (t.gameObject.active)
                {
                    if (t.name != "object_collider")
                    {
                        activeTargetCount++;
                    }
                }
            }
        }

        // Bullseyes outside the level hierarchy are added here; the IsChildOf check stops those
        // inside it from being counted twice.
        GameObject[] ptargets = GameObject.FindGameObjectsWithTag("bullseye");
        foreach (GameObject t in ptargets)
        {
            if (t.active && !t.transform.IsChildOf(level.transform))
            {
                activeTargetCount++;
            }
        }
    }

    #endregion

    #region ParamMenu Control

    /// <summary>
    /// Runs when the menu opens and whenever a round ends, pausing the countdown and touch input.
    /// </summary>
    void OnParamOpen()
    {
        touchEnable = false;
        isMenuOpened = true;
        isTimerOn = false;
    }

    void OnParamClose()
    {
        touchEnable = true;
        isMenuOpened = false;
        isTimerOn = true;
    }

    void OnKickOff()
    {
        // Only the first kick-off of a round does anything; later calls are ignored.
        if (!lockGameTimer) {
            OnParamClose();
            if (gameTimer > 0)
            {
                // Only levels with a positive time limit count down.
                StartCoroutine("CountdownTimer");
            }
            lockGameBall = true;
            lockGameTimer = true;
            EventManager.ParamPageClose();
        } 
    }

    void OnSpawnFinished()
    {
        // The level details are re-read each time spawning finishes.
        GetLevelDetail();
        if (!lockGameBall)
        {
            // Until kick-off, every finished spawn resets the limits from the level details.
            kickAttempt = levelDetail.ballAmts[gameChallenge];
        }

        if (!lockGameTimer)
        {
            gameTimer = levelDetail.timer[gameChallenge];
        }

        // Kick-limited levels show the remaining kicks, with -5 shown as 0; timed levels show the
        // seconds left.
        if (gameTimer == -1)
        {
            if (kickAttempt == -5)
            {
                EventManager.KickAttemptUpdate(0);
            }
            else
            {
                EventManager.KickAttemptUpdate(kickAttempt);
            }
        }
        else
        {
            EventManager.KickAttemptUpdate(gameTimer);
        }

        // Recounting after spawning lets the end checks see the real number of targets.
        CountActiveTargets();
    }

    #endregion

    #region Event Listener

    void OnBallCollisionEnter(Collision collision, BallController ball)
    {
        // This listener receives the collisions of every ball, not only the active one.
        string tag = collision.collider.tag;

        switch (tag)
        {
            case "target":
            case "targetNonRandom":
                // A hit lowers the target count, except when kicks are -5.
                if (kickAttempt != -5)
                {
                    activeTargetCount--;
                }

                // In timed levels each hit adds one second.
                if (gameTimer > 0)
                {
                    gameTimer++;
                }

                break;
        }
    }

    void OnSeaTriggered()
    {
        // Counts as a target removal. The round's end is checked on the next ball unspawn.
        activeTargetCount--;
    }

    #endregion

}
