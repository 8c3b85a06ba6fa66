/*
 * Drives the in-game HUD and the end-of-game summary for a level in which a ball hits targets. It
 * subscribes to EventManager and Gesture events in OnEnable, reads the chapter, stage and
 * challenge from GameController and the level data, and updates counters, banners, the score meter
 * and star markers as events arrive. Target hits go into two parallel lists, and a single
 * notification coroutine takes them off one at a time. The pause bar, the markers drawn over level
 * targets and an idle timer that shows those markers again share the barMax, gameIsRunning and
 * lastTouchTime fields. Game over works out and saves a star rating, and the summary buttons lead
 * to scene changes, a level reset or the end of a multiplayer match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewGUIController : MonoBehaviour
{
    /// <summary>
    /// Width of the full score meter in local units; UpdateScoreMeter places the star markers at a
    /// fraction of it, so a threshold half as large as the top one sits at 287.5.
    /// </summary>
    private const int MAX_BAR = 575;
    private const float MARK_TIMEOUT = 10;
    /// <summary>
    /// Seconds without a touch, while gameIsRunning is true and the game is not over, before
    /// FixedUpdate shows the target markers again.
    /// </summary>
    private const float IDLE_TIMEOUT = 10;
    /// <summary>
    /// Sprite names for the extend-game offer: PLUS_BALL when the level's timer for this challenge
    /// is negative, otherwise PLUS_TIME.
    /// </summary>
    private const string PLUS_BALL = "plus_ball";
    private const string PLUS_TIME = "plus_time";
    /// <summary>
    /// Currency granted by PostToSocialMedia and, once per controller, by OnLeaderboardPressed.
    /// </summary>
    private const int POST_REWARD = 100;

    public GameObject level;
    public GameObject bar;
    public GameObject notif;
    public tk2dSprite btnPlayPause;
    public tk2dSprite btnSound;
    public tk2dSprite iconGameType;
    private tk2dTextMesh counterTarget1, counterTarget2, counterTarget3, counterTarget4, counterTarget5;

    /// <summary>
    /// Index-matched HUD columns: sprtIcons[i] and counterTargets[i] are the icon and the count of
    /// the same column, and the parent of each counter holds the renderers that DisableUnusedIcon
    /// switches.
    /// </summary>
    public tk2dSprite[] sprtIcons;
    public tk2dTextMesh[] counterTargets;

    /// <summary>
    /// spriteGreat, spriteTorrazo and textGreat are shown together for one second by
    /// ASyncLoadStreak.
    /// </summary>
    public tk2dSprite spriteGreat, spriteTorrazo, spriteMulti, spriteNotif, spriteTimeAttack;
    /// <summary>
    /// countTarget and maxTarget belong to the sliding hit notification panel.
    /// </summary>
    public tk2dTextMesh countTarget, maxTarget, kickAttempt, textScore;
    
    public GameObject[] anchorGUI;
    public GameObject anchorSummary;
    public GameObject anchorObjective;
    public GameObject bgPlayPause;
    public GameObject coin;
    public tk2dTextMesh coinText;

    public tk2dSprite scoreMeter;
    public GameObject[] starMeters;

    public GameObject mark;
    public Transform anchorPoint;

    public tk2dTextMesh textGreat;

    /// <summary>
    /// Per-type target counts; CountTarget sets them to zero and UpdateNotif lowers one by one per
    /// hit, and ChangeColumn shows whatever they hold at redraw time.
    /// </summary>
    private int countCan = 0, countColaCan = 0, countBottle = 0, countPot = 0, countPizza = 0;
    /// <summary>
    /// Per-type maxima, copied from the counts only by CountTarget(true); ASyncLoadNotif subtracts
    /// a queued count from these to show progress.
    /// </summary>
    private int maxCan = 0, maxCola = 0, maxBottle = 0, maxPot = 0, maxPizza = 0;
    /// <summary>
    /// True while playing and false while paused; OnPlayPausePressed picks the slide direction from
    /// it.
    /// </summary>
    private bool conditionPlay;

    /// <summary>
    /// Hit queue kept as two lists at matching indexes: targetEvent holds the icon name and
    /// targetCount holds the type's count just after the hit. ASyncLoadNotif consumes index 0 of
    /// both, so entries must be added and removed in pairs.
    /// </summary>
    private List<string> targetEvent;
    private List<int> targetCount;
    /// <summary>
    /// runningCoroutine stops UpdateNotif from starting a second drainer, runningTween blocks pause
    /// toggles until the bar slide ends, and runningNotif blocks a second slide-in while one is
    /// moving.
    /// </summary>
    private bool runningCoroutine, runningTween, runningNotif;
    private int totalScore;
    private GameData gameData;
    private LevelData levelData;
    private LevelDetails levelDetail;
    /// <summary>
    /// Stays false until kickoff, so the pause button does nothing before play begins.
    /// </summary>
    private bool pauseEnable;
    /// <summary>
    /// Set once a scene-changing button runs and never cleared here, so repeated presses cannot
    /// queue several level changes.
    /// </summary>
    private bool isButtonPressed;
    private int levelChapter;
    private int levelStage;
    /// <summary>
    /// Challenge value of this level, used directly as an index into the level's per-challenge
    /// arrays.
    /// </summary>
    private int challengeType;
    private bool bottleOn, colaOn, canOn, potOn, pizzaOn;
    /// <summary>
    /// Which of the five HUD columns DisplayTargets has already filled in the current pass.
    /// </summary>
    private bool[] cols = new bool[5];
    /// <summary>
    /// Distance the pause bar slides; Start sets it to 750, and TranslatePosition later sets it
    /// from the number of visible target icons.
    /// </summary>
    private float barMax;

    private tk2dButton btnSoundFunction;
    private bool gameIsOver, gameSuccess;
    private tk2dButton[] btnSummary;
    /// <summary>
    /// True while the extend-game offer is open; Update ignores Escape until OnNotifClose clears
    /// it.
    /// </summary>
    private bool isNotifOn;
    private int multiCount;

    /// <summary>
    /// Set only after the first marker display finishes, which gates both OnTouch and the idle
    /// check in FixedUpdate.
    /// </summary>
    private bool gameIsRunning;
    /// <summary>
    /// Time of the last touch or idle marker display, compared against IDLE_TIMEOUT.
    /// </summary>
    private float lastTouchTime;
    List<GameObject> loadedMarks;
    private bool isEscapePressed;
    /// <summary>
    /// Makes the leaderboard reward a one-time grant for this instance.
    /// </summary>
    private bool isLeaderboardRewarded;

    /// <summary>
    /// Each handler added here must be removed in OnDisable with the same delegate, or the events
    /// keep calling into a disabled or destroyed controller.
    /// </summary>
    void OnEnable()
    {
        EventManager.onBallCollisionE += this.OnBallHit;
        EventManager.onKickAttemptUpdateE += this.OnKickAttempt;
        EventManager.onGameOverE += this.OnGameOverNotif;
        EventManager.onStreakShotE += this.OnStreakShot;
        EventManager.onDoubleHitE += this.OnDoubleHit;
        EventManager.onCurveShotE += this.OnCurveShot;
        EventManager.onScoreUpdateE += this.OnScoreUpdate;
        EventManager.onScoreMultiE += this.OnScoreMulti;
        EventManager.onBallResetPositionE += this.OnResetPosition;
        EventManager.onSpawnFinishedE += this.OnSpawnFinished;
        EventManager.onKickOffE += this.OnKickOff;
        EventManager.onCoinUpdateE += this.OnCoinUpdate;
        EventManager.onCancelNotificationE += this.OnCancelNotification;
        EventManager.onIAPSuccessful += this.OnIAPsuccess;

        // Touch and mouse input share OnTouch, so either one resets the idle timer.
        Gesture.onTouchE += this.OnTouch;
        Gesture.onMouse1E += this.OnTouch;

        EventManager.onParamPageCloseE += this.OnNotifClose;
    }

    void OnDisable()
    {
        EventManager.onBallCollisionE -= this.OnBallHit;
        EventManager.onKickAttemptUpdateE -= this.OnKickAttempt;
        EventManager.onGameOverE -= this.OnGameOverNotif;
        EventManager.onStreakShotE -= this.OnStreakShot;
        EventManager.onDoubleHitE -= this.OnDoubleHit;
        EventManager.onCurveShotE -= this.OnCurveShot;
        EventManager.onScoreUpdateE -= this.OnScoreUpdate;
        EventManager.onScoreMultiE -= this.OnScoreMulti;
        EventManager.onBallResetPositionE -= this.OnResetPosition;
        EventManager.onSpawnFinishedE -= this.OnSpawnFinished;
        EventManager.onKickOffE -= this.OnKickOff;
        EventManager.onCoinUpdateE -= this.OnCoinUpdate;
        EventManager.onCancelNotificationE -= this.OnCancelNotification;
        EventManager.onIAPSuccessful -= this.OnIAPsuccess;

        Gesture.onTouchE -= this.OnTouch;
        Gesture.onMouse1E -= this.OnTouch;

        EventManager.onParamPageCloseE -= this.OnNotifClose;
    }

    void Awake()
    {
        // Created in Awake, which Unity runs before OnEnable, so the hit queue exists before any
        // collision event can arrive.
        targetEvent = new List<string>();
        targetCount = new List<int>();
        btnSoundFunction = btnSound.GetComponentInChildren<tk2dButton>();
        // The buttons are cached before Start deactivates anchorSummary, because the default
        // GetComponentsInChildren skips inactive objects and could miss them later.
        btnSummary = anchorSummary.GetComponentsInChildren<tk2dButton>();
    }

    void Start()
    {
        gameIsOver = false;
        barMax = 750f;
        conditionPlay = true;
        pauseEnable = false;
        // Banners, the summary, the pause background and the coin popup all start hidden; event
        // handlers show them later.
        spriteGreat.renderer.enabled = false;
        textGreat.renderer.enabled = false;
        spriteTorrazo.renderer.enabled = false;
        spriteMulti.renderer.enabled = false;
        spriteTimeAttack.gameObject.SetActiveRecursively(false);
        anchorSummary.SetActiveRecursively(false);
        bgPlayPause.SetActiveRecursively(false);
        coin.SetActiveRecursively(false);

        // Moves the bar by the initial 750; later pause and resume slides use barMax as
        // TranslatePosition updates it.
        bar.transform.Translate(0, barMax, 0);
        // Parks the hit notification 350 units to the left; ASyncLoadNotif slides it in by +350
        // and snaps it back by -350.
        notif.transform.Translate(-350, 0, 0);
        // Picks the score meter artwork by challenge; any other value keeps the sprite set in the
        // scene.
        switch(GameController.Instance.challenge)
        {
            case Challenge.BRONZE:
                scoreMeter.spriteId = scoreMeter.GetSpriteIdByName("bar_bronze");
                break;

            case Challenge.SILVER:
                scoreMeter.spriteId = scoreMeter.GetSpriteIdByName("bar_silver");
                break;

            case Challenge.GOLDEN:
                scoreMeter.spriteId = scoreMeter.GetSpriteIdByName("bar_golden");
                break;
        }
        
        // LoadLevelData must run before UpdateScoreMeter, because the meter reads its thresholds
        // from levelDetail.
        LoadLevelData();
        UpdateScoreMeter();
    }

    /// <summary>
    /// Finds the data objects by tag, so a scene with no object tagged Game Data or Level Data
    /// throws a NullReferenceException at GetComponent. OnSpawnFinished runs this again to refresh
    /// the HUD.
    /// </summary>
    void LoadLevelData()
    {
        GameObject dataGO = GameObject.FindGameObjectWithTag("Game Data");
        gameData = dataGO.GetComponent<GameData>();
        levelChapter = GameController.Instance.level;
        levelStage = GameController.Instance.stage;
        challengeType = GameController.Instance.challenge;
        GameObject dataLevel = GameObject.FindGameObjectWithTag("Level Data");
        levelData = dataLevel.GetComponent<LevelData>();
        levelDetail = levelData.getLevelInfo(levelChapter, levelStage);

        // Overwrites any value set in the Inspector; LoadMark searches this object's children for
        // targets.
        level = GameObject.Find("Level");

        // The three timed modes show a clock icon and the time display, and all other modes show
        // the ball icon; OnIAPsuccess repeats the same check.
        if (levelDetail.challengeTypes[challengeType] == "timeAttack" || 
            levelDetail.challengeTypes[challengeType] == "timedProgressive" || 
            levelDetail.challengeTypes[challengeType] == "timedSkeeball")
        {
            iconGameType.spriteId = iconGameType.Collection.GetSpriteIdByName("icon_clock");
            spriteTimeAttack.gameObject.SetActiveRecursively(true);
        }
        else
        {
            iconGameType.spriteId = iconGameType.Collection.GetSpriteIdByName("icon_ball");
            spriteTimeAttack.gameObject.SetActiveRecursively(false);
        }

        // Passing true also copies the counts, just reset to zero, into the max fields.
        CountTarget(true);
    }

    void FixedUpdate()
    {
        // Runs every physics step, so the icon follows isSoundOn whichever code changed it.
        if (GameController.Instance.isSoundOn)
        {
            btnSound.spriteId = btnSound.Collection.GetSpriteIdByName("button_sound_on");
        }
        else
        {
            btnSound.spriteId = btnSound.Collection.GetSpriteIdByName("button_sound_off");
        }

        // Resetting lastTouchTime here means the next idle display comes at least 10 seconds
        // later, longer than the 2-second marker coroutine.
        if(Time.time - lastTouchTime > IDLE_TIMEOUT && gameIsRunning && !gameIsOver)
        {
            StartCoroutine(DelayedLoadMark(0f));
            lastTouchTime = Time.time;
        }
    }

    void OnScoreUpdate(int score, int streak, int curve, int chain, int bounce)
    {
        // Only the total is kept; streak, curve, chain and bounce are not read here.
        totalScore = score;
        UpdateScoreMeter();
    }

    void OnBallHit(Collision collision, string name)
    {
        // UpdateNotif queues the hit before CountTarget resets and redraws the counters.
        UpdateNotif(collision);
        CountTarget(false);
    }

    void OnKickAttempt(int count)
    {
        // tk2d text meshes apply new text only after Commit.
        kickAttempt.text = count.ToString();
        kickAttempt.Commit();
    }

    /// <summary>
    /// Swaps the in-game HUD for the summary and rates the result: bronze gives 0 to 3 stars from
    /// score thresholds, a passed silver gives 4, any other passed challenge gives 5, and a failed
    /// non-bronze gives 0. For example, bronze with passingPoint[0] 1000, starThreshold 2000 and
    /// 4000, and a score of 2500 earns 2 stars.
    /// </summary>
    void OnGameOverNotif(bool isPass)
    {
        gameIsOver = true;
        gameSuccess = isPass;

        foreach (GameObject GUI in anchorGUI)
        {
            GUI.SetActiveRecursively(false);
        }

        anchorSummary.SetActiveRecursively(true);

        int stars = 0;
        if (challengeType == Challenge.BRONZE)
            stars = totalScore >= levelDetail.starThreshold[1] ? 3 : totalScore >= levelDetail.starThreshold[0] ? 2 : totalScore >= levelDetail.passingPoint[0] ? 1 : 0;
        else if (isPass)
            stars = challengeType == Challenge.SILVER ? 4 : 5;
        // Flattens chapter and stage into one slot: chapter 1 stage 1 is slot 0, and each chapter
        // starts MAXSTORYSTAGES slots after the one before.
        int index = (levelChapter - 1) * GameController.MAXSTORYSTAGES + levelStage - 1;
        // Only a better rating overwrites the stored one, and an index past the array is skipped;
        // progress is saved in either case.
        if (index < gameData.gameStars.Length && stars > gameData.gameStars[index])
            gameData.gameStars[index] = stars;
        EventManager.OnSaveProgress();
    }

    void OnResetPosition()
    {
        CountTarget(false);
    }

    void OnStreakShot(Transform transform, int streak)
    {
        // Streaks and double hits use the same banner coroutine and differ only in sprite name,
        // text and offset.
        StartCoroutine(ASyncLoadStreak("notif_great"));
    }

    void OnDoubleHit(Transform transform)
    {
        StartCoroutine(ASyncLoadStreak("notif_excellente"));
    }

    void OnCurveShot(Transform transform)
    {
    }

    void OnScoreMulti(int multi)
    {
    }

    void OnSpawnFinished()
    {
        LoadLevelData();
    }

    /// <summary>
    /// Kickoff hides the objective, allows pausing, shows markers after half a second and restarts
    /// the idle clock.
    /// </summary>
    void OnKickOff()
    {
        anchorObjective.SetActiveRecursively(false);
        pauseEnable = true;

        StartCoroutine(DelayedLoadMark(0.5f));
        lastTouchTime = Time.time;
        // Turns the summary buttons on; ExtendGamePressed can turn them off again.
        EnableSummaryScreenButton(true);
    }

    void EnableSummaryScreenButton(bool state)
    {
        foreach(tk2dButton button in btnSummary)
        {
            button.enabled = state;
        }
    }

    /// <summary>
    /// Shows markers over the targets, waits two seconds and removes them. gameIsRunning becomes
    /// true only after this first run, so touches and idle checks count only from then.
    /// </summary>
    IEnumerator DelayedLoadMark(float initDelay)
    {
        yield return new WaitForSeconds(initDelay);
        LoadMark();
        FadeMark(1.7f);
        yield return new WaitForSeconds(2f);
        gameIsRunning = true;
        DestroyMark();
    }

    void OnTouch(Vector2 pos)
    {
        // Touches made before the first marker display finishes do not reset the idle timer.
        if (gameIsRunning)
        {
            lastTouchTime = Time.time;
        }
    }

    void OnCoinUpdate(int val)
    {
        StartCoroutine(AsyncLoadCoin(val));
    }

    /// <summary>
    /// Undoes OnGameOverNotif after a purchase so play can go on: it clears the game-over flags,
    /// shows the HUD, hides the summary, banners and popups, and applies the mode icon again.
    /// </summary>
    void OnIAPsuccess(string productId, int productEnum)
    {
        gameIsOver = false;
        gameSuccess = false;

        foreach (GameObject GUI in anchorGUI)
        {
            GUI.SetActiveRecursively(true);
        }

        spriteGreat.renderer.enabled = false;
        textGreat.renderer.enabled = false;
        spriteTorrazo.renderer.enabled = false;
        spriteMulti.renderer.enabled = false;

        if (levelDetail.challengeTypes[challengeType] == "timeAttack" || 
            levelDetail.challengeTypes[challengeType] == "timedProgressive" || 
            levelDetail.challengeTypes[challengeType] == "timedSkeeball")
        {
            iconGameType.spriteId = iconGameType.Collection.GetSpriteIdByName("icon_clock");
            spriteTimeAttack.gameObject.SetActiveRecursively(true);
        }
        else
        {
            iconGameType.spriteId = iconGameType.Collection.GetSpriteIdByName("icon_ball");
            spriteTimeAttack.gameObject.SetActiveRecursively(false);
        }

        anchorSummary.SetActiveRecursively(false);
        bgPlayPause.SetActiveRecursively(false);
        coin.SetActiveRecursively(false);

        UpdateScoreMeter();
    }

    void OnCancelNotification()
    {
        // Re-enables the summary buttons that ExtendGamePressed disabled while its offer was open.
        EnableSummaryScreenButton(true);
    }

    void OnNotifClose()
    {
        // Clearing the flag lets Escape reach the pause and summary actions again.
        if(isNotifOn)
        {
            isNotifOn = false;
        }
    }

    #region button
    /// <summary>
    /// Ignored after game over, before kickoff and while a bar slide is still moving. While playing
    /// it slides the bar down by barMax, opens the pause page, enables the sound button and shows
    /// markers; while paused it does the reverse.
    /// </summary>
    void OnPlayPausePressed()
    {
        if (!gameIsOver && pauseEnable && !runningTween)
        {
            if (!conditionPlay)
            {
                AudioController.Play("Sound_Button");
                // When the 0.5-second slide ends, iTween calls PlayPauseEnable on this object,
                // which clears runningTween.
                iTween.MoveBy(bar, iTween.Hash("y", barMax, "time", 0.5f,
                                          "oncomplete", "PlayPauseEnable", "oncompletetarget", this.gameObject));

                bgPlayPause.SetActiveRecursively(false);
                EventManager.ParamPageClose();
                btnPlayPause.spriteId = btnPlayPause.Collection.GetSpriteIdByName("button_pause");
                conditionPlay = true;
                runningTween = true;
                // The sound button can be clicked only while paused.
                btnSoundFunction.enabled = false;
                DestroyMark();
            }
            else
            {
                AudioController.Play("Sound_Button");
                iTween.MoveBy(bar, iTween.Hash("y", barMax*-1, "time", 0.5f,
                                          "oncomplete", "PlayPauseEnable", "oncompletetarget", this.gameObject));

                bgPlayPause.SetActiveRecursively(true);
                EventManager.ParamPageOpen();
                btnPlayPause.spriteId = btnPlayPause.Collection.GetSpriteIdByName("button_play");
                conditionPlay = false;
                runningTween = true;
                btnSoundFunction.enabled = true;
                LoadMark();
            }
        }
    }

    void PlayPauseEnable()
    {
        runningTween = false;
    }

    /// <summary>
    /// A multiplayer game aborts the match and goes to the splash scene; single player returns to
    /// the main scene with the current level, stage and challenge.
    /// </summary>
    void OnMainMenuPressed()
    {
        //Avoid multiple button press
        if (isButtonPressed)
            return;
        if(GameController.Instance.isMultiplayerGame)
        {
            MatchmakingController.instance.AbortMultiplayerGame();
            EventManager.ChangeLevel("splash", 1, 1, Challenge.BRONZE);
            isButtonPressed = true;
            return;
        }
        else
        {
            AudioController.Play("Sound_Button");
            EventManager.ChangeLevel("main", GameController.Instance.level, GameController.Instance.stage, GameController.Instance.challenge);
        }
        isButtonPressed = true;
    }

    void OnReplayPressed()
    {
        //Avoid multiple button press
        if (isButtonPressed)
            return;
        // Only a finished multiplayer game ends the match with the final score; every other case,
        // in either mode, resets the level.
        if(GameController.Instance.isMultiplayerGame && gameIsOver)
        {
            MatchmakingController.instance.EndMultiplayerGame(totalScore);
            EventManager.ChangeLevel("splash", 1, 1, Challenge.BRONZE);
            isButtonPressed = true;
            return;
        }
        AudioController.Play("Sound_Button");
        EventManager.ResetLevel();
        isButtonPressed = true;
    }

    void OnSoundPressed()
    {
        // Toggles and saves the option; FixedUpdate changes the button sprite on its next step.
        if (GameController.Instance.isSoundOn)
        {
            GameController.Instance.isSoundOn =  false;
            EventManager.OnSaveOptions();
        }
        else
        {
            GameController.Instance.isSoundOn = true;
            EventManager.OnSaveOptions();
        }
    }

    /// <summary>
    /// Stage 10 of chapter 1 or 2 on the golden challenge goes to the ending scene, and anything
    /// else falls through to OnMainMenuPressed. isButtonPressed is not set on that path, so the
    /// delegated method's own guard still passes.
    /// </summary>
    void OnNextLevelPressed()
    {
        //Avoid multiple button press
        if (isButtonPressed)
            return;
        if(GameController.Instance.isMultiplayerGame)
        {
            MatchmakingController.instance.EndMultiplayerGame(totalScore);
            EventManager.ChangeLevel("splash", 1, 1, Challenge.BRONZE);
            isButtonPressed = true;
            return;
        }
        // Inventory is saved before any single-player scene change from this button.
        EventManager.OnSaveInventory();

        if (GameController.Instance.level == 1 &&
            GameController.Instance.stage == 10 &&
            GameController.Instance.challenge == Challenge.GOLDEN)
        {
            EventManager.ChangeLevel("ending", GameController.Instance.level, GameController.Instance.stage, GameController.Instance.challenge);
            isButtonPressed = true;
        }
        else if(GameController.Instance.level == 2 &&
            GameController.Instance.stage == 10 &&
            GameController.Instance.challenge == Challenge.GOLDEN)
        {
            EventManager.ChangeLevel("ending", GameController.Instance.level, GameController.Instance.stage, GameController.Instance.challenge);
            isButtonPressed = true;
        }
        else
        {
            OnMainMenuPressed();
        }
    }

    /// <summary>
    /// Opens the paid extend-game offer; isNotifOn blocks Escape, and the summary buttons stay
    /// disabled until OnCancelNotification turns them back on.
    /// </summary>
    void ExtendGamePressed()
    {
        isNotifOn = true;
        EnableSummaryScreenButton(false);
        int itemId = 25; //Extend Game
        PriceData.ItemDetails item = PriceData.GetItemById(itemId);
        string sprite = PLUS_TIME;

        if (levelDetail.timer[challengeType] < 0)
            sprite = PLUS_BALL;

        // The localized text contains literal backslash-n sequences, which become line breaks, and
        // the [xxx] placeholder is replaced by the item's formatted price.
        EventManager.OpenNotification("extendGame", Localization.instance.Get("ItemDescExtendGame").Replace("\\n", "\n").Replace("[xxx]", item.formattedPrice.ToString()), true, true, sprite, item);
    }

    #endregion

    /// <summary>
    /// Only colliders tagged target or targetNonRandom count. Each known name lowers its type's
    /// count by one and queues the icon with the new count; an unknown name queues nothing but
    /// still starts a drainer if none is running.
    /// </summary>
    void UpdateNotif(Collision collision)
    {
        if (collision.collider.tag == "target" || collision.collider.tag == "targetNonRandom")
        {
            switch (collision.collider.name)
            {
                case "cola_can":
                    countColaCan -= 1;
                    targetEvent.Add("icon_cola");
                    targetCount.Add(countColaCan);
                    break;

                case "bottle":
                // Both bottle names share the bottle count and icon.
                case "bottle_cola":
                    countBottle -= 1;
                    targetEvent.Add("icon_aqua");
                    targetCount.Add(countBottle);
                    break;

                case "flowerpot_empty":
                    countPot -= 1;
                    targetEvent.Add("icon_pot");
                    targetCount.Add(countPot);
                    break;

                case "can":
                    countCan -= 1;
                    targetEvent.Add("icon_can");
                    targetCount.Add(countCan);
                    break;

                case "pizza_box":
                    countPizza -= 1;
                    targetEvent.Add("icon_pizza");
                    targetCount.Add(countPizza);
                    break;
            }

            // One coroutine drains the whole queue, so later hits only append to it.
            if (!runningCoroutine)
            {
                StartCoroutine(ASyncLoadNotif());
            }
        }
    }

    /// <summary>
    /// Resets all five counts to zero; with first set to true, the maxima are copied from those
    /// zeros. It then refreshes the columns and hides those whose counter reads 0.
    /// </summary>
    void CountTarget(bool first)
    {
        countCan = 0;
        countColaCan = 0;
        countBottle = 0;
        countPot = 0;
        countPizza = 0;

        if (first)
        {
            maxCan = countCan;
            maxCola = countColaCan;
            maxBottle = countBottle;
            maxPot = countPot;
            maxPizza = countPizza;
        }

        DisplayTargets();
        DisableUnusedIcon();
    }

    /// <summary>
    /// Shows the banner sprites and the localized text for one second; the two known names get
    /// their own text and offset, and any other name keeps the previous text.
    /// </summary>
    IEnumerator ASyncLoadStreak(string spriteName)
    {
        spriteGreat.spriteId = spriteGreat.Collection.GetSpriteIdByName(spriteName);
        spriteTorrazo.spriteId = spriteTorrazo.Collection.GetSpriteIdByName(spriteName);

        switch(spriteName)
        {
            case "notif_excellente":
                textGreat.text = Localization.instance.Get("amazing");
                textGreat.Commit();
                textGreat.transform.localPosition = new Vector3(0, -16, textGreat.transform.localPosition.z);
                break;

            case "notif_great":
                textGreat.text = Localization.instance.Get("great");
                textGreat.Commit();
                textGreat.transform.localPosition = new Vector3(-10, -6, textGreat.transform.localPosition.z);
                break;
        }

        spriteGreat.renderer.enabled = true;
        textGreat.renderer.enabled = true;
        spriteTorrazo.renderer.enabled = true;
        yield return new WaitForSeconds(1);
        spriteGreat.renderer.enabled = false;
        textGreat.renderer.enabled = false;
        spriteTorrazo.renderer.enabled = false;
    }

    IEnumerator AsyncLoadMulti()
    {
        spriteMulti.renderer.enabled = true;
        yield return new WaitForSeconds(1);
        spriteMulti.renderer.enabled = false;
    }

    /// <summary>
    /// Drains the hit queue. After 0.5 s it slides the panel in unless a slide is under way. For
    /// each entry it shows that type's maximum and steps the counter from max minus count minus 1
    /// to max minus count over two seconds, so a maximum of 5 and a queued count of 3 shows 1, then
    /// 2. Once the queue is empty it snaps the panel back and allows a new drainer.
    /// </summary>
    IEnumerator ASyncLoadNotif()
    {
        runningCoroutine = true;
        float maxCount = 0;
        float currentCount = 0;
        yield return new WaitForSeconds(0.5f);

        if (!runningNotif)
        {
            runningNotif = true;
            iTween.MoveBy(notif, iTween.Hash("x", 350, "time", 0.9f,
                                      "oncomplete", "ResetRunningNotif", "oncompletetarget", this.gameObject, "ignoretimescale", true));
        }

        // Hits added during the waits are picked up by this same loop.
        while (targetEvent.Count > 0)
        {
            spriteNotif.spriteId = spriteNotif.Collection.GetSpriteIdByName(targetEvent[0]);

            switch (targetEvent[0])
            {
                case "icon_cola":
                    maxCount = maxCola;
                    maxTarget.text = maxCola.ToString();
                    maxTarget.Commit();
                    break;

                case "icon_aqua":
                    maxCount = maxBottle;
                    maxTarget.text = maxBottle.ToString();
                    maxTarget.Commit();
                    break;

                case "icon_pot":
                    maxCount = maxPot;
                    maxTarget.text = maxPot.ToString();
                    maxTarget.Commit();
                    break;

                case "icon_can":
                    maxCount = maxCan;
                    maxTarget.text = maxCan.ToString();
                    maxTarget.Commit();
                    break;

                case "icon_pizza":
                    maxCount = maxPizza;
                    maxTarget.text = maxPizza.ToString();
                    maxTarget.Commit();
                    break;
            }

            currentCount = (maxCount - targetCount[0]) - 1;
            countTarget.text = currentCount.ToString();
            countTarget.Commit();

            yield return new WaitForSeconds(1);
            currentCount = (maxCount - targetCount[0]);
            countTarget.text = currentCount.ToString();
            countTarget.Commit();

            yield return new WaitForSeconds(1);

            // Both lists drop index 0 together so they stay aligned.
            targetEvent.RemoveAt(0);
            targetCount.RemoveAt(0);
        }

        notif.transform.Translate(-350, 0, 0);
        runningCoroutine = false;
    }

    void ResetRunningNotif()
    {
        runningNotif = false;
    }

    IEnumerator AsyncLoadCoin(int val)
    {
        coinText.text = "+" + val.ToString();
        coinText.Commit();
        coin.SetActiveRecursively(true);
        yield return new WaitForSeconds(1);
        coin.SetActiveRecursively(false);
    }

    /// <summary>
    /// Fills columns from left to right with types whose count is positive, in the priority order
    /// bottle, cola, can, pot, pizza; each type takes at most one column and each column holds one
    /// type. With only cola 2 and can 3, cola goes to column 0 and can to column 1. Columns left
    /// unassigned keep their previous icon and text.
    /// </summary>
    void DisplayTargets()
    {
        bottleOn = colaOn = canOn = potOn = pizzaOn = false;

        for(int c=0; c<5; c++)
        {
            cols[c] = false;
        }

        for (int i = 0; i < 5; i++)
        {
            if (countBottle > 0 && !bottleOn && !cols[i])
            {
                cols[i] = true;
                bottleOn = true;

                ChangeColumn(i, "bottle");
            }

            if (countColaCan > 0 && !colaOn && !cols[i])
            {
                cols[i] = true;
                colaOn = true;

                ChangeColumn(i, "cola");
            }

            if (countCan > 0 && !canOn && !cols[i])
            {
                cols[i] = true;
                canOn = true;

                ChangeColumn(i, "can");
            }

            if (countPot > 0 && !potOn && !cols[i])
            {
                cols[i] = true;
                potOn = true;

                ChangeColumn(i, "pot");
            }

            if (countPizza > 0 && !pizzaOn && !cols[i])
            {
                cols[i] = true;
                pizzaOn = true;

                ChangeColumn(i, "pizza");
            }
        }
    }

    /// <summary>
    /// Sets one column's icon and counter text from the current count of the given type; an unknown
    /// type changes nothing.
    /// </summary>
    void ChangeColumn(int colNum, string type)
    {
        switch (type)
        { 
            case "bottle":
                sprtIcons[colNum].spriteId = sprtIcons[colNum].Collection.GetSpriteIdByName("icon_aqua");
                counterTargets[colNum].text = countBottle.ToString();
                counterTargets[colNum].Commit();
                break;

            case "cola":
                sprtIcons[colNum].spriteId = sprtIcons[colNum].Collection.GetSpriteIdByName("icon_cola");
                counterTargets[colNum].text = countColaCan.ToString();
                counterTargets[colNum].Commit();
                break;

            case "can":
                sprtIcons[colNum].spriteId = sprtIcons[colNum].Collection.GetSpriteIdByName("icon_can");
                counterTargets[colNum].text = countCan.ToString();
                counterTargets[colNum].Commit();
                break;

            case "pot":
                sprtIcons[colNum].spriteId = sprtIcons[colNum].Collection.GetSpriteIdByName("icon_pot");
                counterTargets[colNum].text = countPot.ToString();
                counterTargets[colNum].Commit();
                break;

            case "pizza":
                sprtIcons[colNum].spriteId = sprtIcons[colNum].Collection.GetSpriteIdByName("icon_pizza");
                counterTargets[colNum].text = countPizza.ToString();
                counterTargets[colNum].Commit();
                break;
        }
    }

    /// <summary>
    /// A counter whose text is exactly "0" hides every renderer under its parent; any other text
    /// shows them and counts as a visible icon.
    /// </summary>
    void DisableUnusedIcon()
    {
        int iconCount = 0;

        foreach (tk2dTextMesh counter in counterTargets)
        {
            if (counter.text == "0")
            {
                foreach (Renderer rendererIcon in counter.transform.parent.gameObject.GetComponentsInChildren<Renderer>())
                {
                    rendererIcon.enabled = false;
                }
            }
            else
            {
                foreach (Renderer rendererIcon in counter.transform.parent.gameObject.GetComponentsInChildren<Renderer>())
                {
                    rendererIcon.enabled = true;
                }
                iconCount += 1;
            }
        }

        TranslatePosition(iconCount);
    }

    /// <summary>
    /// Maps the number of visible icons to the pause bar's slide distance, about 91 units per icon,
    /// from 292 for none to 657 for four; five or more leaves barMax unchanged.
    /// </summary>
    void TranslatePosition(int iconCount)
    {
        switch (iconCount)
        { 
            case 0:
                barMax = 292;
                break;

            case 1:
                barMax = 383;
                break;

            case 2:
                barMax = 474;
                break;

            case 3:
                barMax = 566;
                break;

            case 4:
                barMax = 657;
                break;
        }
    }

    void UpdateScoreMeter()
    {
        switch (GameController.Instance.challenge)
        {
            case Challenge.BRONZE:
                float newPosition;
                // Bronze scales everything to starThreshold[1]. With passingPoint[0] 1000 and
                // starThreshold 2000 and 4000, the first marker sits at 1000/4000*575 = 143.75,
                // the second at 287.5, and a score of 3000 fills the meter to 0.75.
                float maxThreshold = levelDetail.starThreshold[1];

                //Show star 1 -> 1 star
                newPosition = (float)levelDetail.passingPoint[0] / maxThreshold * MAX_BAR;
                starMeters[0].transform.localPosition = new Vector3(newPosition, starMeters[0].transform.localPosition.y, starMeters[0].transform.localPosition.z);

                //Show star 2 -> 2 stars
                newPosition = (float)levelDetail.starThreshold[0] / maxThreshold * MAX_BAR;
                starMeters[1].transform.localPosition = new Vector3(newPosition, starMeters[1].transform.localPosition.y, starMeters[1].transform.localPosition.z);
                float currVal = (float)totalScore / (float)levelDetail.starThreshold[1];

                // Clamped so that scores past the top threshold keep the meter at full width.
                if(currVal > 1)
                    currVal = 1;

                scoreMeter.scale = new Vector3(currVal, 1, 1);

                // Stars light up cumulatively and are never switched off here.
                if (totalScore >= levelDetail.passingPoint[0])
                {
                    starMeters[0].GetComponent<tk2dSprite>().spriteId = starMeters[0].GetComponent<tk2dSprite>().GetSpriteIdByName("star_on");

                    if (totalScore >= levelDetail.starThreshold[0])
                    {
                        starMeters[1].GetComponent<tk2dSprite>().spriteId = starMeters[1].GetComponent<tk2dSprite>().GetSpriteIdByName("star_on");

                        if (totalScore >= levelDetail.starThreshold[1])
                        {
                            starMeters[2].GetComponent<tk2dSprite>().spriteId = starMeters[2].GetComponent<tk2dSprite>().GetSpriteIdByName("star_on");
                        }
                    }
                }
                break;

            case Challenge.SILVER:
            case Challenge.GOLDEN:
                // Silver and golden show a single goal: the meter fills toward passingPoint
                // indexed by the challenge, the two lower markers are hidden, and the last one
                // lights at that goal.
                maxThreshold = levelDetail.passingPoint[GameController.Instance.challenge];
                currVal = (float)totalScore / (float)levelDetail.passingPoint[GameController.Instance.challenge];

                if (currVal > 1)
                    currVal = 1;

                scoreMeter.scale = new Vector3(currVal, 1, 1);

                starMeters[0].SetActiveRecursively(false);
                starMeters[1].SetActiveRecursively(false);

                if (totalScore >= levelDetail.passingPoint[GameController.Instance.challenge])
                {
                    starMeters[2].GetComponent<tk2dSprite>().spriteId = starMeters[2].GetComponent<tk2dSprite>().GetSpriteIdByName("star_on");
                }
                break;
        }
    }

    /// <summary>
    /// Replaces the markers: it clears the old ones, then puts a mark instance under this HUD over
    /// each active target or targetNonRandom object below level, except objects named
    /// object_collider.
    /// </summary>
    void LoadMark()
    {
        DestroyMark();

        foreach (Transform child in level.transform.GetComponentsInChildren<Transform>())
        {
            if (child.tag == "target" || child.tag == "targetNonRandom")
            {
                if (child.gameObject.active && child.name != "object_collider")
                {
                    GameObject markObj = Instantiate(mark) as GameObject;
                    markObj.transform.parent = this.transform;
                    // Viewport coordinates run from 0 to 1, so multiplying by the scaled
                    // resolution gives HUD units, and y is shifted down by 40% of the height
                    // beyond native. A scaled 1024x768, native height 640 and viewport (0.5, 0.5)
                    // give (512, 332.8).
                    Vector3 viewPos = Camera.main.WorldToViewportPoint(child.position);
                    // The tk2dCamera must sit on this same GameObject.
                    float nativeWidth = gameObject.GetComponent<tk2dCamera>().nativeResolutionWidth;
                    float nativeHeight = gameObject.GetComponent<tk2dCamera>().nativeResolutionHeight;
                    Vector2 scaledRes = gameObject.GetComponent<tk2dCamera>().ScaledResolution;
                    markObj.transform.localPosition = new Vector3((int)scaledRes.x * viewPos.x, (int)scaledRes.y * viewPos.y - ((scaledRes.y-nativeHeight)*0.4f), 900);
                }
            }
        }
    }

    /// <summary>
    /// Removes every object tagged mark in the scene, so mark instances are cleared only if they
    /// carry that tag; Unity destroys them at the end of the frame.
    /// </summary>
    void DestroyMark()
    {
        foreach (GameObject loadedMark in GameObject.FindGameObjectsWithTag("mark"))
        {
            GameObject.Destroy(loadedMark);
        }
    }

    /// <summary>
    /// Records the current marks into loadedMarks only while the list is null; later calls keep the
    /// first list until ClearMarkList sets it back to null.
    /// </summary>
    void FadeMark(float fadeTime)
    {
        if (loadedMarks == null)
        {
            loadedMarks = new List<GameObject>();
            foreach (GameObject loadedMark in GameObject.FindGameObjectsWithTag("mark"))
            {
                loadedMarks.Add(loadedMark);
            }
        }
    }

    void ClearMarkList()
    {
        loadedMarks.RemoveRange(0, loadedMarks.Count);
        loadedMarks = null;
    }

    /// <summary>
    /// Posts the current total score, then grants POST_REWARD currency and saves the inventory so
    /// it persists.
    /// </summary>
    void PostToSocialMedia()
    {
        Debug.Log("Submitting score to Facebook.. " + totalScore);
        SocialController.Instance.PostToFacebook("I just won " + totalScore + " points at Torrazo: The Official Game!");
        EventManager.OnChangeCurrency(POST_REWARD);
        EventManager.OnSaveInventory();
    }

    /// <summary>
    /// The reward is granted once per controller; later presses only log and return.
    /// </summary>
    void OnLeaderboardPressed()
    {
        Debug.Log("Showing Leaderboard..");
        if (isLeaderboardRewarded)
            return;
        isLeaderboardRewarded = true;
        EventManager.OnChangeCurrency(POST_REWARD);
        EventManager.OnSaveInventory();
    }

    /// <summary>
    /// Escape is ignored while the extend-game offer is open. After game over it acts as the
    /// next-level button on success and the main-menu button on failure; during play it toggles
    /// pause.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && !isNotifOn)
        {
            if (gameIsOver)
            {
                if (gameSuccess)
                {
                    OnNextLevelPressed();
                }
                else
                {
                    OnMainMenuPressed();
                }
            }
            else
            {
                OnPlayPausePressed();
            }
        }
    }
}
