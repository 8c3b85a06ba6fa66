/*
 * Keeps five on-screen score labels in step with ScoreController. The text meshes are looked up
 * once by object name, and the handlers are subscribed to the score events only while the
 * component is enabled. Each event rewrites the matching label from the static score getters. The
 * handlers ignore the value they are passed and read the current accumulated score instead, so a
 * label reads, for example, "total 150".
 */
using UnityEngine;

public class GuiController : MonoBehaviour
{

    private tk2dTextMesh totalScore;
    private tk2dTextMesh curveScore;
    private tk2dTextMesh chainScore;
    private tk2dTextMesh ballScore;
    private tk2dTextMesh timeScore;

    void Awake()
    {

        //Initialize Score variable
        totalScore = GameObject.Find("totalScore").GetComponent<tk2dTextMesh>();
        // GameObject.Find returns null when no object has that name, so each label object must
        // exist in the scene or the GetComponent call throws.
        curveScore = GameObject.Find("curveScore").GetComponent<tk2dTextMesh>();
        chainScore = GameObject.Find("chainScore").GetComponent<tk2dTextMesh>();
        ballScore = GameObject.Find("ballScore").GetComponent<tk2dTextMesh>();
        timeScore = GameObject.Find("timeScore").GetComponent<tk2dTextMesh>();

    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled GUI from receiving updates
    /// and leaves no handler behind on the static events.
    /// </summary>
    void OnEnable()
    {
        EnableEventListener();
    }

    void OnDisable()
    {
        DisableEventListener();
    }

    #region EventListener

    void EnableEventListener()
    {
        EventsManager.onUpdateScoreE += UpdateScore;
        EventsManager.onUpdateBallScoreE += UpdateBallScore;
        EventsManager.onUpdateTimeScoreE += UpdateTimeScore;
        EventsManager.onUpdateCurveScoreE += UpdateCurveScore;
        EventsManager.onUpdateChainScoreE += UpdateChainScore;
    }

    void DisableEventListener()
    {
        EventsManager.onUpdateScoreE -= UpdateScore;
        EventsManager.onUpdateBallScoreE -= UpdateBallScore;
        EventsManager.onUpdateTimeScoreE -= UpdateTimeScore;
        EventsManager.onUpdateCurveScoreE -= UpdateCurveScore;
        EventsManager.onUpdateChainScoreE -= UpdateChainScore;
    }

    void OnButtonPressed()
    {

    }
    #endregion

    #region 

    void UpdateScore(int score)
    {
        string total = "total " + ScoreController.getTotalScore().ToString();
        GameUtility.ChangeTextMesh(totalScore, total);
    }

    void UpdateChainScore(int score)
    {
        string chain = "chain " + ScoreController.getChainScore().ToString();
        GameUtility.ChangeTextMesh(chainScore, chain);
    }

    void UpdateCurveScore(int score)
    {
        string curve = "curve " + ScoreController.getCurveScore().ToString();
        GameUtility.ChangeTextMesh(curveScore, curve);
    }

    void UpdateTimeScore(int score)
    {
        string time = "time " + ScoreController.getTimeScore().ToString();
        GameUtility.ChangeTextMesh(timeScore, time);
    }

    void UpdateBallScore(int score)
    {
        string ball = "ball " + ScoreController.getBallScore().ToString();
        GameUtility.ChangeTextMesh(ballScore, ball);
    }
    #endregion
}
