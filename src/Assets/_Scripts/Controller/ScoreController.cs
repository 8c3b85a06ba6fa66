/*
 * Holds the running scores in static fields shared by all callers. Each Add method adds to its own
 * category and to the total. It then raises a per-category event on EventsManager and a five-slot
 * ScoreUpdate on EventManager, with zeros in the other slots. For example, AddCurveScore(50) with
 * a total of 100 leaves curve at 50 and total at 150, and sends ScoreUpdate(0, 0, 50, 0, 0).
 */
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    // Motivational score based mechanism
    static int totalScore;
    static int curveScore;
    static int chainScore;
    static int ballScore;
    static int timeScore;

    protected void Awake()
    {
        // Any ScoreController that wakes up clears all scores, including those carried over from a
        // previous scene.
        ResetScore();
    }

    private void ResetScore()
    {
        totalScore = 0;
        curveScore = 0;
        chainScore = 0;
        ballScore = 0;
        timeScore = 0;
    }

    public static void AddScore(int score)
    {
        // Changes only the total; calling it with 0 just re-sends the events.
        totalScore += score;

        //Send Event
        EventsManager.UpdateScore(totalScore);
        EventManager.ScoreUpdate(totalScore, 0, 0 ,0, 0);
    }

    public static void AddCurveScore(int score)
    {
        curveScore += score;
        totalScore += score;

        //Send Event
        EventsManager.UpdateCurveScore(curveScore);
        EventManager.ScoreUpdate(0, 0, curveScore, 0, 0);
    }

    public static void AddChainScore(int score)
    {
        chainScore += score;
        totalScore += score;

        //Send Event
        EventsManager.UpdateChainScore(chainScore);
        EventManager.ScoreUpdate(0, 0, 0, chainScore, 0);
    }

    public static void AddBallScore(int score)
    {
        ballScore += score;
        totalScore += score;

        //Send Event
        EventsManager.UpdateBallScore(ballScore);
        // Ball and time scores are both sent in the fifth ScoreUpdate slot.
        EventManager.ScoreUpdate(0, 0, 0, 0, ballScore);
    }

    public static void AddTimeScore(int score)
    {
        timeScore += score;
        totalScore += score;

        //Send Event
        EventsManager.UpdateTimeScore(timeScore);
        EventManager.ScoreUpdate(0, 0, 0, 0, timeScore);
    }

    public static int getTotalScore()
    {
        return totalScore;
    }

    public static int getBallScore()
    {
        return ballScore;
    }

    public static int getChainScore()
    {
        return chainScore;
    }

    public static int getCurveScore()
    {
        return curveScore;
    }

    public static int getTimeScore()
    {
        return timeScore;
    }
}
