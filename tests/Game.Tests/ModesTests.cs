/*
 * Builds small scenes by hand for the game modes and drives them with pointer drags and
 * EventManager calls: the mini game, the QTE shot, target spawning and the pooled-ball stages run
 * by LevelControllerRework. Mini, Qte and Rework each register and load one scene, and Ball and
 * Target make the shared pieces. Recorder subscribes to kick attempt updates, so a test can read
 * the latest remaining count. Kicks use WellTimed frames, except where a shorter swipe checks
 * scattering. Results are read from shown score texts, the game over event, the currency, and ball
 * positions and velocities.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

// J26 to J34: mini game, QTE, pooled balls, tutorial, gladiator, comics, credits and ending, facts and trivia,
// small components.
public class ModesTests : GameTest
{
	// A ball at the origin as the classic stages have it.
	static GameObject Ball ()
	{
		// A tagged ball with a 0.4 box and a kinematic body, plus seven blank materials for
		// EventBallController.
		GameObject ball = Go ("Ball", null, 0, 0.3f, 0, "ball").Box (0.4f);
		ball.AddComponent<MeshRenderer> ();
		ball.AddComponent<TrailRenderer> ();
		ball.AddComponent<Rigidbody> ().isKinematic = true;
		ball.AddComponent<EventBallController> ().balls = Enumerable.Range (0, 7).Select (i => new Material ()).ToArray ();
		return ball;
	}

	static GameObject Target (string name, GameObject parent, float x, float y, float z)
	{
		// Each target gets a child named after it with _mesh added.
		GameObject t = Go (name, parent, x, y, z, "target").Box ();
		Go (name + "_mesh", t);
		return t;
	}

	// The mini game and the QTE shot scatter a swipe shorter than 0.14 s or longer than 0.3 s: 12 frames take 0.2 s.
	const int WellTimed = 12;

	static List<int> Recorder ()
	{
		// The list receives every count sent after this call, so Last is the latest count.
		List<int> counts = new List<int> ();
		EventManager.onKickAttemptUpdateE += c => counts.Add (c);
		return counts;
	}

	void Mini (bool coin, int cans = 1)
	{
		Host.RegisterScene ("mini", () => {
			Essentials ();
			MainCamera ();
			Gesture ();
			MiniGameController mini = Go ("MiniGame").AddComponent<MiniGameController> ();
			mini.shootObject = Ball ();
			mini.particle = Go ("particle");
			mini.wall = Go ("wall", null, 0, 5, 40).Box (60);
			GameObject level = Go ("Level");
			// Cans are placed 3 apart starting at x -1.5 (so -1.5, then 1.5) at z 6, and the
			// spawner limit equals their number.
			for (int i = 0; i < cans; i++) Target ("can", level, i * 3 - 1.5f, 0.5f, 6);
			RandomSpawn spawn = Go ("spawner").AddComponent<RandomSpawn> ();
			spawn.level = level;
			spawn.targetLimit = cans;
			if (coin) Go ("coin", null, 1.5f, 2, 9, "coin").Box (1, true);
			Text ("textScore").gameObject.AddComponent<ScoreLevelController> ();
		});
		Load ("mini");
	}

	[Fact]
	public void J26_MiniGame_CountsTheKickScoresTheHitAndEndsAfterTheReset ()
	{
		List<int> counts = Recorder ();
		bool? passed = null;
		EventManager.onGameOverE += p => passed = p;
		Mini (false);
		// The mini game starts with 10 kicks, and one well-timed kick lowers the count to 9.
		Assert.Equal (10, counts.Last ());
		Kick (Find ("can"), WellTimed);
		Assert.Equal (9, counts.Last ());
		Host.Run (1.1f);
		Assert.Equal ("100", Shown ("textScore"));
		// A tap at (50, 700) puts the ball back at its start, after which the game is passed and
		// the score shows 325.
		Host.Tap (new Vector2 (50, 700));
		Assert.Equal (new Vector3 (0, 0.3f, 0), Find ("Ball").transform.position);
		Assert.Equal (true, passed);
		Assert.Equal ("325", Shown ("textScore"));
	}

	[Fact]
	public void MiniGame_GoesOnWhileTargetsStand ()
	{
		bool? passed = null;
		EventManager.onGameOverE += p => passed = p;
		// With two cans the first reset does not end the game; it passes only after the second can
		// is hit.
		Mini (false, 2);
		Kick (TargetAt (-1.5f, 6), WellTimed);
		Host.Run (1.5f);
		Host.Tap (new Vector2 (50, 700));
		Assert.Null (passed);
		Kick (TargetAt (1.5f, 6), WellTimed);
		Host.Run (1.5f);
		Host.Tap (new Vector2 (50, 700));
		Assert.Equal (true, passed);
	}

	[Fact]
	public void RandomSpawn_ShowsTheRandomTargetsBesideTheFixedOnes_UpToTheLimit ()
	{
		int finished = 0;
		EventManager.onSpawnFinishedE += () => finished++;
		Host.RegisterScene ("spawn", () => {
			GameObject level = Go ("Level");
			Target ("can", level, -1.5f, 0.5f, 6);
			// The second can is tagged targetNonRandom, so only the first counts as a target.
			Go ("can", level, 1.5f, 0.5f, 6, "targetNonRandom");
			RandomSpawn spawn = Go ("spawner").AddComponent<RandomSpawn> ();
			spawn.level = level;
			spawn.targetLimit = 4;
		});
		// Ends bounds the load at ten seconds, since the limit of 4 is larger than the one random
		// target on hand.
		Ends (() => Load ("spawn"));
		Assert.Equal (1, finished);
		Assert.Single (GameObject.FindGameObjectsWithTag ("target"));
	}

	[Fact]
	public void MiniGame_AMistimedSwipeIsScattered ()
	{
		Mini (false);
		// Six frames take 0.1 s, which is under 0.14 s, so the shot is scattered and should not
		// score 100.
		Kick (Find ("can"), 6);
		Host.Run (1.1f);
		Assert.NotEqual ("100", Shown ("textScore"));
	}

	[Fact]
	public void MiniGame_CoinsAddCurrency ()
	{
		Mini (true);
		Kick (Find ("coin"), WellTimed);
		Host.Run (1f);
		// The coin adds 500 and is gone; Find then returns null, and the object's bool conversion
		// gives false.
		Assert.Equal (500, Data.playerCurrency);
		Assert.False (Find ("coin"));
	}

	void Qte ()
	{
		Host.RegisterScene ("qte", () => {
			Essentials ();
			MainCamera ();
			Gesture ();
			QteShootController qte = Go ("Qte").AddComponent<QteShootController> ();
			qte.shootObject = Ball ();
			// The QTE ball is a free body resting on the pitch; the plain physics has no ground, so it floats.
			qte.shootObject.rigidbody.isKinematic = false;
			qte.shootObject.rigidbody.useGravity = false;
			qte.bullseye = Go ("bullseye");
			qte.uiSummary = Go ("summary");
			// The net is a kinematic box tagged stack, inside a goal at z 3.
			GameObject net = Go ("net", Go ("goal"), 0, 1, 3, "stack").Box (2);
			net.AddComponent<Rigidbody> ().isKinematic = true;
			Text ("textScore").gameObject.AddComponent<ScoreLevelController> ();
		});
		Load ("qte");
	}

	[Fact]
	public void J27_QteShot_TheQteResultSizesTheBullseyeAndScoresTheGoal ()
	{
		List<int> counts = Recorder ();
		Qte ();
		// Find sees only active objects, so the bullseye is hidden until kick-off.
		Assert.Null (Find ("bullseye"));
		EventManager.KickOffButton ();
		Assert.NotNull (Find ("bullseye"));
		EventManager.OnSpawnFinished ();
		Assert.Equal (10, counts.Last ());
		// The QTE result sets the bullseye's scale directly: 0.5 gives 0.5 and 1.0 gives 1.
		EventManager.OnQteFinished (0.5f);
		Assert.Equal (0.5f, Find ("bullseye").transform.localScale.x);
		EventManager.OnQteFinished (1.0f);
		Assert.Equal (1f, Find ("bullseye").transform.localScale.x);
		Kick (Find ("net"), WellTimed);
		Assert.Equal (9, counts.Last ());
		Host.Run (0.5f);
		// A goal scores 250 and shows the summary within half a second.
		Assert.Equal ("250", Shown ("textScore"));
		Assert.NotNull (Find ("summary"));
		// The tap resets the ball only after a further 0.6 s.
		Host.Run (0.6f);
		Host.Tap (new Vector2 (50, 700));
		Assert.Equal (new Vector3 (0, 0.3f, 0), Find ("Ball").transform.position);
	}

	[Fact]
	public void QteShot_AMistimedSwipeIsScattered ()
	{
		Qte ();
		EventManager.KickOffButton ();
		EventManager.OnQteFinished (1.0f);
		Kick (Find ("net"), 6);
		Host.Run (0.5f);
		Assert.NotEqual ("250", Shown ("textScore"));
	}

	/// <summary>
	/// Places targets cans at z 8; cameraZ places the camera, with the swipe zone two units ahead
	/// of it, and extra adds objects last.
	/// </summary>
	void Rework (int targets, float cameraZ = -4, System.Action extra = null)
	{
		Host.RegisterScene ("rework", () => {
			Essentials ();
			Camera cam = MainCamera (0, 1, cameraZ, 0);
			cam.name = "Ball Camera";
			Go ("LevelController").AddComponent<LevelControllerRework> ();
			Gesture ();
			Go ("pool", null, 0, -50, 0, "objectPool");
			Go ("Swipe Zone", null, 0, 0.2f, cameraZ + 2, "swipeZone").Box (3);
			Go ("wall", null, 0, 5, 40).Box (60);
			GameObject level = Go ("Level");
			for (int i = 0; i < targets; i++) Target ("can", level, i * 3 - 1.5f, 0.5f, 8);
			RandomSpawn spawn = Go ("spawner").AddComponent<RandomSpawn> ();
			spawn.level = level;
			spawn.targetLimit = targets;
			Go ("Score").AddComponent<ScoreController> ();
			foreach (string name in new[] { "totalScore", "curveScore", "chainScore", "ballScore", "timeScore" }) Text (name);
			Go ("Gui").AddComponent<GuiController> ();
			if (extra != null) extra ();
		});
		// Supplies the ball prefab that the rework level loads from resources.
		Host.Resource ("Prefabs/Balls/adidas Finale Green", Host.Prefab (() => {
			GameObject ball = Go ("Ball", null, 0, 0, 0, "ball").Box (0.4f);
			ball.AddComponent<TrailRenderer> ();
			ball.AddComponent<Rigidbody> ();
			ball.AddComponent<BallController> ();
			return ball;
		}));
		// Three frames are stepped so that the pool and the first ball are in place before the
		// checks.
		Load ("rework", 3);
	}

	static GameObject PooledBall { get { return GameObject.FindGameObjectsWithTag ("ball").Single (); } }

	[Fact]
	public void J28_PooledBalls_KicksFromTheSwipeZoneHitTheTargets_TheNextBallComes_TheGameEnds ()
	{
		bool? passed = null;
		EventManager.onGameOverE += p => passed = p;
		Rework (2);
		// One tagged ball is out, and the pool holds nine children.
		Assert.Single (GameObject.FindGameObjectsWithTag ("ball"));
		Assert.Equal (9, Find ("pool").transform.childCount);
		EventManager.KickOffButton ();
		GameObject first = PooledBall;
		Host.Drag (Host.ScreenPoint (first), Host.ScreenPoint (GameObject.FindGameObjectsWithTag ("target").First ()), 20);
		Assert.False (first.GetComponent<Rigidbody> ().isKinematic);
		// After its hit the first ball is disabled, and the next one appears at the origin.
		RunUntil (() => !first.activeSelf, 3);
		Assert.Equal (new Vector3 (0, 0, 0), PooledBall.transform.position);
		Host.Step (2);
		Host.Drag (Host.ScreenPoint (PooledBall), Host.ScreenPoint (GameObject.FindGameObjectsWithTag ("target").Last ()), 20);
		// The second kick ends the game as failed, with a ball score of 200.
		RunUntil (() => passed != null, 3);
		Assert.Equal (false, passed);
		Assert.Equal ("ball 200", Shown ("ballScore"));
	}

	[Fact]
	public void LevelControllerRework_TimedStageCountsDownOnce_GivesBallsWithoutLimit_AndEndsWhenTheTimeRunsOut ()
	{
		bool? passed = null;
		EventManager.onGameOverE += p => passed = p;
		Host.RegisterScene ("boot", Scenes.Essentials);
		Load ("boot");
		// Stage 5 is set on the controller before the rework scene loads, and the count then
		// starts at 60.
		Controller.stage = 5;
		List<int> counts = Recorder ();
		Rework (1);
		Assert.Equal (60, counts.Last ());
		// Kick-off is sent twice, yet after 2.05 s the count is 58, so the countdown runs only
		// once.
		EventManager.KickOffButton ();
		EventManager.KickOffButton ();
		Host.Run (2.05f);
		Assert.Equal (58, counts.Last ());
		GameObject first = PooledBall;
		Host.Drag (Host.ScreenPoint (first), Host.ScreenPoint (Find ("can")), 20);
		RunUntil (() => !first.activeSelf, 3);
		// A spent ball does not end a timed stage; a new ball replaces it.
		Assert.Null (passed);
		Assert.NotSame (first, PooledBall);
		// The game ends with the count at 0, within 60 s of run time.
		RunUntil (() => passed != null, 60);
		Assert.Equal (0, counts.Last ());
	}

	[Fact]
	public void BallLaunched_AndBallHit_AnswerOnlyTheirOwnBallsContact ()
	{
		Rework (1);
		// Continuous spawn brings a second ball while the first is still in flight.
		Find ("LevelController").GetComponent<LevelControllerRework> ().isContinousSpawn = true;
		EventManager.KickOffButton ();
		GameObject first = PooledBall;
		bool firstHit = false;
		EventsManager.onBallCollisionE += (c, ball) => firstHit |= ball.gameObject == first;
		// Both balls are aimed 100 pixels above the wall's screen point.
		Vector2 wall = Host.ScreenPoint (Find ("wall")) + new Vector2 (0, 100);
		Host.Drag (Host.ScreenPoint (first), wall, 20);
		Host.Step (10);
		GameObject second = GameObject.FindGameObjectsWithTag ("ball").Single (b => b != first);
		Host.Drag (Host.ScreenPoint (second), wall, 20);
		List<float> speeds = new List<float> ();
		// Steps up to 180 frames (3 s) while the first ball is active, recording its z velocity
		// once it has hit something.
		for (int i = 0; i < 180 && first.activeSelf; i++) {
			Host.Step ();
			if (firstHit && first.activeSelf) speeds.Add (first.GetComponent<Rigidbody> ().velocity.z);
		}
		Assert.False (first.activeSelf);
		Assert.True (second.activeSelf);
		// A single distinct speed means the second ball's kick did not change the first ball after
		// its hit.
		Assert.Single (speeds.Distinct ());
	}

	[Fact]
	public void ReadyToSwipe_ATargetTooCloseIsMovedInFrontOfTheBall ()
	{
		// A camera at z 1 puts the swipe zone at z 3, with a ground box added below.
		Rework (1, 1, () => {
			GameObject ground = Go ("ground", null, 0, -0.6f, 5).Box ();
			ground.transform.localScale = new Vector3 (20, 0.2f, 40);
		});
		EventManager.KickOffButton ();
		GameObject ball = PooledBall;
		Assert.Equal (5f, ball.transform.position.z, 3);
		Vector2 at = Host.ScreenPoint (ball);
		// A short upward drag that starts below the ball still launches it forward faster than 5.
		Host.Drag (at - new Vector2 (0, 120), at - new Vector2 (0, 20), 10);
		Assert.False (ball.GetComponent<Rigidbody> ().isKinematic);
		Assert.True (ball.GetComponent<Rigidbody> ().velocity.z > 5f);
	}

	[Fact]
	public void BallLaunched_APooledBallCurvesAgainWhenItComesBack ()
	{
		Host.RegisterScene ("boot", Scenes.Essentials);
		Load ("boot");
		Controller.stage = 7;
		Rework (1);
		EventManager.KickOffButton ();
		List<GameObject> kicked = new List<GameObject> ();
		// Eleven kicks go round a cycle of ten balls, so the eleventh kick reuses the first ball,
		// which must still curve.
		for (int kick = 1; kick <= 11; kick++) {
			GameObject ball = PooledBall;
			kicked.Add (ball);
			Vector2 at = Host.ScreenPoint (ball);
			// The path bends 40 pixels left on its way up before heading to the wall, which gives
			// the swipe its curve.
			DragPath (at, at + new Vector2 (-40, 60), Host.ScreenPoint (Find ("wall")) + new Vector2 (0, 100));
			Host.Step (3);
			float vx = ball.GetComponent<Rigidbody> ().velocity.x;
			Host.Run (0.3f);
			// The x velocity has to rise by more than 0.3 during the 0.3 s after three frames of
			// flight.
			Assert.True (ball.GetComponent<Rigidbody> ().velocity.x > vx + 0.3f, "kick " + kick + " did not curve");
			RunUntil (() => !ball.activeSelf, 5);
			Host.Step (3);
		}
		Assert.Same (kicked [0], kicked [10]);
	}
}
