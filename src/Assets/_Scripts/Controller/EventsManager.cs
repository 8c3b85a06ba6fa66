/*
 * Static relay for ball and score events. Game code calls a raiser such as OnBallLaunched or
 * UpdateScore, which invokes the matching static event with the same arguments and does nothing
 * when no handler is attached. Handlers run synchronously, in subscription order, inside that
 * call. Because the events are static, handlers stay attached across scene loads until removed,
 * and an object destroyed while still subscribed keeps being called.
 */
using UnityEngine;

public class EventsManager {
	public delegate void BallHandler(BallController ball);
	public static event BallHandler onBallLaunchedE;
	public static event BallHandler onBallUnspawnedE;

	public delegate void BallCollisionHandler(Collision collision, BallController ball);
	public static event BallCollisionHandler onBallCollisionE;

	/// <summary>
	/// All five score events share this signature but each has its own event and raiser, so a
	/// handler hears only the kind it subscribed to.
	/// </summary>
	public delegate void ScoreHandler(int score);
	public static event ScoreHandler onUpdateScoreE;
	public static event ScoreHandler onUpdateBallScoreE;
	public static event ScoreHandler onUpdateTimeScoreE;
	public static event ScoreHandler onUpdateCurveScoreE;
	public static event ScoreHandler onUpdateChainScoreE;

	public static void OnBallLaunched(BallController ball){
		if (onBallLaunchedE != null) {
			onBallLaunchedE (ball);
		}
	}

	public static void OnBallUnspawned(BallController ball){
		if (onBallUnspawnedE != null) {
			onBallUnspawnedE (ball);
		}
	}

	public static void OnBallCollision(Collision collision, BallController ball){
		if (onBallCollisionE != null) {
			onBallCollisionE (collision, ball);
		}
	}

	public static void UpdateScore(int score){
		if (onUpdateScoreE != null) {
			onUpdateScoreE (score);
		}
	}

	public static void UpdateBallScore(int score){
		if (onUpdateBallScoreE != null) {
			onUpdateBallScoreE (score);
		}
	}

	public static void UpdateTimeScore(int score){
		if (onUpdateTimeScoreE != null) {
			onUpdateTimeScoreE (score);
		}
	}

	public static void UpdateCurveScore(int score){
		if (onUpdateCurveScoreE != null) {
			onUpdateCurveScoreE (score);
		}
	}

	public static void UpdateChainScore(int score){
		if (onUpdateChainScoreE != null) {
			onUpdateChainScoreE (score);
		}
	}
}
