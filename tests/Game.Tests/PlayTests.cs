/*
 * Drives the kicking stage through simulated drags, taps and key presses. It checks scoring, kick
 * counts, timers, spawners, HUD and summary screens, star records and paid boosts. Most tests call
 * Play, optionally add objects in its setup callback, then call KickOff before kicking. After
 * KickOff they read results from on-screen text meshes and sprites, from Data, or from counters
 * subscribed to EventManager events. KickAndWait gives each kick five seconds so the ball has
 * returned before the next one; after the second kick in J15 the ball is back between 4.4 and 4.6
 * seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J15 to J18: kicking, targets, HUD and summary, boosts, on the kicking stage of example/Scenes.cs.
public class PlayTests : GameTest
{
	/// <summary>
	/// An empty score text reads as 0; any other text goes through int.Parse, so non-numeric text
	/// throws.
	/// </summary>
	static int Score { get { string s = Get<tk2dTextMesh> ("textScore").shownText; return s == "" ? 0 : int.Parse (s); } }
	/// <summary>
	/// Returned as raw text because on a timed stage the same field shows the remaining seconds.
	/// </summary>
	static string Kicks { get { return Get<tk2dTextMesh> ("kickAttempt").shownText; } }

	static void KickAndWait (GameObject target) { Kick (target); Host.Run (5f); }

	[Fact]
	public void J15_ADragFromTheBall_KicksItIntoATarget_ScoresAndCountsTheKick ()
	{
		Play (1, 1, 0);
		Assert.Equal ("10", Kicks);
		KickOff ();
		GameObject target = TargetAt (-1.5f, 6);
		Kick (target);
		Assert.Equal ("9", Kicks);
		Host.Run (1f);
		Assert.Equal (100, Score);
		// Tapping the screen after a hit puts the ball straight back at its start point.
		Host.Tap (new Vector2 (100, 700));
		Assert.Equal (new Vector3 (0, 0.3f, 0), Find ("Ball").transform.position);
		Host.Run (2f);
		Assert.False (target.activeSelf);

		Kick (TargetAt (1.5f, 6));
		Host.Run (4.4f);
		Assert.NotEqual (new Vector3 (0, 0.3f, 0), Find ("Ball").transform.position);
		Host.Run (0.2f);
		Assert.Equal (new Vector3 (0, 0.3f, 0), Find ("Ball").transform.position);
	}

	[Fact]
	public void LevelController_StreaksDoubleHitsAndCurvesAddBonuses ()
	{
		Play (1, 1, 0, () => {
			// The extra can sits under a Stacked object inside Level at z 12, next to the z 12
			// target hit by the last kick.
			GameObject extra = Scenes.Go ("can_extra", Scenes.Go ("Stacked", GameObject.Find ("Level")), 0, 1.1f, 12, "target").Box ();
			Scenes.Go ("can_extra_mesh", extra);
		});
		KickOff ();
		int streaks = 0, doubles = 0, curves = 0;
		// Counters are attached after KickOff, so only events raised by the kicks below are
		// counted.
		EventManager.onStreakShotE += (t, n) => streaks++; EventManager.onDoubleHitE += t => doubles++; EventManager.onCurveShotE += t => curves++;
		KickAndWait (TargetAt (-1.5f, 6));
		Assert.Equal (100, Score);
		KickAndWait (TargetAt (1.5f, 6));
		// The second hit adds 200 (100 to 300) and the curved shot adds 150 (to 450).
		Assert.Equal (300, Score);
		Vector2 ball = Host.ScreenPoint (Find ("Ball"));
		// The middle point bends the drag path off the straight line to the target, which is
		// expected to raise exactly one curve event.
		DragPath (ball, ball + new Vector2 (-40, 60), Host.ScreenPoint (TargetAt (-3.5f, 9)));
		Host.Run (5f);
		Assert.Equal (1, curves);
		Assert.Equal (450, Score);
		KickAndWait (TargetAt (0, 12));
		Assert.Equal (2, streaks);
		Assert.Equal (3, doubles);
		// The last kick adds 900 on top of 450, written as 400 plus 500.
		Assert.Equal (450 + 400 + 500, Score);
	}

	[Fact]
	public void LevelController_ScoresWhatTheBallTouchesByItsTag ()
	{
		Play (1, 1, 0, () => {
			Scenes.Go ("thief", null, -2.5f, 2.2f, 11, "maling").Box ();
			Scenes.Go ("waiter", null, 2.5f, 2.2f, 11, "waiter").Box ();
			Scenes.Go ("shirt", Scenes.Go ("jersey_1", GameObject.Find ("Level"), -2.5f, 3, 14), 0, 0, 0, "jersey").Box (1, true);
			Scenes.Go ("goal", null, 2.5f, 3, 14, "goal").Box (1, true);
			Scenes.Go ("bird_nest", null, 0, 4, 16, "hidden").Box (1, true);
		});
		KickOff ();
		KickAndWait (Find ("thief"));
		// Each tag changes the score by its own amount: the thief gives +150, the waiter -100 (to
		// 50), the shirt +100 (to 150) and the goal +10 (to 160).
		Assert.Equal (150, Score);
		KickAndWait (Find ("waiter"));
		Assert.Equal (50, Score);
		KickAndWait (Find ("shirt"));
		Assert.Equal (150, Score);
		KickAndWait (Find ("goal"));
		Assert.Equal (160, Score);
		KickAndWait (Find ("bird_nest"));
		// The bird nest pays 500 coins instead of points and clears Controller.nest.
		Assert.Equal (500, Data.playerCurrency);
		Assert.False (Controller.nest);
	}

	[Fact]
	public void LevelController_EndsTheGameFailedWhenTheKicksRunOut ()
	{
		bool? passed = null;
		Play (1, 1, 2);
		// With a third argument of 2 the stage gives 6 kicks, against 10 for 0 in J15.
		Assert.Equal ("6", Kicks);
		KickOff ();
		EventManager.onGameOverE += p => passed = p;
		// Every kick hits the wall, so all six are used with no points and the game ends failed
		// with zero stars.
		for (int i = 0; i < 6; i++) KickAndWait (Find ("wall"));
		Assert.False (passed);
		Assert.Equal ("0", Kicks);
		Assert.True (Find ("anchorSummary").activeSelf);
		Assert.Equal (0, Data.gameStars [0]);
	}

	[Fact]
	public void LevelController_TimedStage_CountsDownWithUnlimitedKicks_ThenExtendsOnlyWhenPaid ()
	{
		Play (1, 5, 0);
		// On this stage the kick field counts seconds: 60 at start, 57 after 3.1 seconds, 52 after
		// one five-second kick.
		Assert.Equal ("60", Kicks);
		KickOff ();
		Host.Run (3.1f);
		Assert.Equal ("57", Kicks);
		KickAndWait (Find ("wall"));
		Assert.Equal ("52", Kicks);
		int doubles = 0;
		EventManager.onDoubleHitE += t => doubles++;
		KickAndWait (TargetAt (-1.5f, 6));
		KickAndWait (TargetAt (1.5f, 6));
		// Two hits on a timed stage raise no double-hit event and score a plain 100 each.
		Assert.Equal (0, doubles);
		Assert.Equal (200, Score);
		Host.Run (53f);
		Assert.True (Find ("anchorSummary").activeSelf);

		Host.Tap (Find ("btnExtend"));
		Assert.StartsWith ("Keep playing", Get<tk2dTextMesh> ("notificationText").shownText);
		Host.Tap (Find ("buttonNotificationYes"));
		Host.Step (5);
		// The first confirm is not paid, so the stage stays over with "0" shown.
		Assert.Equal ("The purchase failed.\nNothing was charged.", Get<tk2dTextMesh> ("notificationText").shownText);
		Assert.Equal ("0", Kicks);

		Host.Tap (Find ("buttonNotificationNo"));
		Host.Tap (Find ("btnExtend"));
		// Only the purchase confirmed after this call is paid; it adds 30 seconds and closes the
		// summary, which Find then returns as null.
		GoogleIAB.PayNextPurchase ();
		Host.Tap (Find ("buttonNotificationYes"));
		Host.Step (5);
		Assert.Equal ("Thank you!\nYour purchase is done.", Get<tk2dTextMesh> ("notificationText").shownText);
		Assert.Equal ("30", Kicks);
		Assert.False (Find ("anchorSummary"));
		Host.Tap (Find ("buttonNotificationYes"));
		Host.Run (2.1f);
		// After the notice is confirmed, 2.1 seconds later the countdown has dropped from 30 to
		// 28.
		Assert.Equal ("28", Kicks);
	}

	[Fact]
	public void J16_TargetSpawner_FillsTheSpotsTheLevelDataAsks ()
	{
		Play (1, 1, 2);
		Assert.Equal (5, GameObject.FindGameObjectsWithTag ("target").Length);
		// Two of the five targets stand at z 6, and two separate objects carry the targetNEAR tag.
		Assert.Equal (2, GameObject.FindGameObjectsWithTag ("target").Count (t => t.transform.position.z == 6));
		Assert.Equal (2, GameObject.FindGameObjectsWithTag ("targetNEAR").Length);
	}

	[Fact]
	public void Spawners_AreaLimitsProgressiveRespawnsAndTheChallengeTypePicksTheSpawner ()
	{
		Play (1, 7, 0, () => {
			GameObject area = Scenes.Go ("AREA_near", GameObject.Find ("Level"), 0, 0.5f, 20).Box (6, true);
			area.AddComponent<Rigidbody> ().isKinematic = true;
			area.AddComponent<RandomSpawnArea> ();
			for (int i = 0; i < 5; i++) Scenes.Go ("pot_" + i, GameObject.Find ("Level"), i - 2, 0.5f, 20, "target").Box (0.5f);
			GameObject spawner = GameObject.Find ("RandomSpawnController");
			// The continuous spawner gets the same prefabs as the level's TargetSpawner, which the
			// first assertion expects to be disabled.
			spawner.AddComponent<ContinousRandomSpawn> ().targetPrefabs.AddRange (spawner.GetComponent<TargetSpawner> ().targetPrefabs);
			spawner.GetComponent<ContinousRandomSpawn> ().particle = Host.Prefab (() => Scenes.Go ("spark"));
			Scenes.Go ("SpawnController").AddComponent<SpawnController> ();
		});
		Assert.False (Get<TargetSpawner> ("RandomSpawnController").enabled);
		// Of the five pots placed at z 20 inside the area, three remain tagged as targets, and
		// three more targets stand nearer than z 20.
		Assert.Equal (3, GameObject.FindGameObjectsWithTag ("target").Count (t => t.transform.position.z == 20));
		Assert.Equal (3, GameObject.FindGameObjectsWithTag ("target").Count (t => t.transform.position.z < 20));
		// Retagging every target makes the field look empty, and three steps later four new
		// targets are expected.
		foreach (GameObject t in GameObject.FindGameObjectsWithTag ("target")) t.tag = "Untagged";
		Host.Step (3);
		Assert.Equal (4, GameObject.FindGameObjectsWithTag ("target").Length);
	}

	[Fact]
	public void Spawners_StacksLidsJerseysHiddenRewardsChallengeObjectsAndBullseyes ()
	{
		Play (1, 2, 1, () => {
			GameObject stack = Scenes.Go ("stack");
			// Only 2 of the 20 boxes are expected to stay tagged at start; a later jersey hit
			// raises that to 3.
			stack.AddComponent<StackRandomSpawn> ().initialSpawn = 2;
			for (int i = 0; i < 20; i++) Scenes.Go ("box_" + i, stack, i, 0, 30, "stack").Box (0.5f);
			SkeeballLidController lids = Scenes.Go ("lids").AddComponent<SkeeballLidController> ();
			lids.numberOfLids = 2;
			for (int i = 0; i < 4; i++) Scenes.Go ("lid_" + i, null, i, 5, 30, "lid");
			TargetJerseyController jerseys = Scenes.Go ("jerseys").AddComponent<TargetJerseyController> ();
			jerseys.shirts = Enumerable.Range (0, 4).Select (i => {
				GameObject j = Scenes.Go ("jersey_" + i, null, i * 2 - 3, 1.5f, 10);
				Scenes.Go ("shirt", j, 0, 0, 0, "jersey").Box (1, true);
				return j;
			}).ToArray ();
			GameController.Instance.kite = false;
			Scenes.Go ("kite").AddComponent<HiddenObjectSpawner> ();
			// With these Play arguments the object whose state is true at index 1 is kept, and the
			// one true only at index 2 is removed.
			Scenes.Go ("silverOnly").AddComponent<ObjectEnabler> ().state = new[] { false, true, false };
			Scenes.Go ("goldOnly").AddComponent<ObjectEnabler> ().state = new[] { false, false, true };
			BullseyeRespawnController bull = Scenes.Go ("bullseye", null, 0, 3, 14, "bullseye").Box (1, true).AddComponent<BullseyeRespawnController> ();
			bull.minX = -2; bull.maxX = 2; bull.minY = 2; bull.maxY = 4;
		});
		Assert.Equal (2, GameObject.FindGameObjectsWithTag ("stack").Length);
		Assert.Equal (2, GameObject.FindGameObjectsWithTag ("lid").Length);
		// Two of the four jersey holders are shown; after one shirt is hit and hidden, two are
		// still shown.
		Assert.Equal (2, Enumerable.Range (0, 4).Count (i => Find ("jersey_" + i)));
		Assert.NotNull (Find ("silverOnly"));
		Assert.Null (Find ("goldOnly"));
		Assert.Null (Find ("kite"));

		KickOff ();
		GameObject shirt = GameObject.FindGameObjectsWithTag ("jersey").First ();
		Kick (shirt);
		Host.Run (3f);
		Assert.False (shirt.transform.parent.gameObject.activeSelf);
		Assert.Equal (2, Enumerable.Range (0, 4).Count (i => Find ("jersey_" + i)));
		Assert.Equal (3, GameObject.FindGameObjectsWithTag ("stack").Length);
		Host.Run (2f);

		Vector3 before = Find ("bullseye").transform.position;
		KickAndWait (Find ("bullseye"));
		Assert.NotEqual (before.x, Find ("bullseye").transform.position.x);
		// After a hit the bullseye is expected at a new x, with y inside the minY to maxY range of
		// 2 to 4.
		Assert.InRange (Find ("bullseye").transform.position.y, 2f, 4f);
	}

	[Fact]
	public void TargetJersey_AHitWhileEveryShirtIsShownGoesOn ()
	{
		Host.RegisterScene ("jerseys", () => {
			TargetJerseyController jerseys = Scenes.Go ("jerseys").AddComponent<TargetJerseyController> ();
			jerseys.shirts = Enumerable.Range (0, 2).Select (i => {
				GameObject j = Scenes.Go ("jersey_" + i);
				Scenes.Go ("shirt", j, 0, 0, 0, "jersey").Box (1, true);
				return j;
			}).ToArray ();
		});
		Load ("jerseys");
		Collider shirt = GameObject.FindGameObjectsWithTag ("jersey").First ().GetComponent<Collider> ();
		// The coin event is raised directly with the shirt's collider instead of kicking, while
		// both shirts are shown; the hit shirt's holder is still expected to be hidden within 1.6
		// seconds.
		Ends (() => EventManager.BallCoin (shirt));
		Host.Run (1.6f);
		Assert.False (shirt.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void LevelController_StartsWithoutTheGameData ()
	{
		Host.RegisterScene ("boot", Scenes.Essentials);
		Host.RegisterScene ("stage", () => {
			Scenes.Stage ();
			// The stage's Essentials loads every manager except the one tagged Game Data. Together
			// with destroying the Game Data object after boot, this makes the stage start without
			// it, and no logged error may mention LevelController.
			GameObject.Find ("Essentials").GetComponent<Essentials> ().objectsToLoad = Scenes.Managers ().Where (m => m.tag != "Game Data").ToArray ();
		});
		Load ("boot");
		UnityEngine.Object.DestroyImmediate (GameObject.FindWithTag ("Game Data"));
		Load ("stage", 3);
		Assert.DoesNotContain (Host.Errors, e => e.Contains ("LevelController."));
	}

	[Fact]
	public void NewGuiController_AHitTargetShowsItsNotice ()
	{
		Play (1, 1, 0, () => {
			GameObject can = Scenes.Go ("can", GameObject.Find ("Level"), 2.5f, 2.2f, 11, "target").Box ();
			Scenes.Go ("can_mesh", can);
		});
		KickOff ();
		Kick (Find ("can"));
		Host.Run (1.5f);
		Assert.Equal ("icon_can", Get<tk2dSprite> ("spriteNotif").CurrentSpriteName);
	}

	[Fact]
	public void NewGuiController_TheLeaderboardPaysItsRewardOnce ()
	{
		// The leaderboard button is placed under the summary anchor and sends OnLeaderboardPressed
		// to the GUI object. Two taps are expected to pay 100 coins only once.
		Play (1, 1, 0, () => Scenes.Button ("btnLeaderboard", Find ("anchorSummary"), Find ("GUI"), "OnLeaderboardPressed"));
		EventManager.GameOverNotif (true);
		Host.Tap (Find ("btnLeaderboard"));
		Host.Tap (Find ("btnLeaderboard"));
		Assert.Equal (100, Data.playerCurrency);
	}

	[Fact]
	public void J17_Hud_ShowsKicksScoreStarsNoticesAndTheSummary ()
	{
		Play (1, 1, 0, () => Scenes.Go ("kite", null, 0, 0, 0).AddComponent<HiddenObjectSpawner> ());
		Assert.Equal ("bar_bronze", Get<tk2dSprite> ("scoreMeter").CurrentSpriteName);
		Assert.Equal ("icon_ball", Get<tk2dSprite> ("iconGameType").CurrentSpriteName);
		Assert.True (Find ("anchorObjective").activeSelf);
		KickOff ();
		Assert.Null (Find ("anchorObjective"));
		Kick (TargetAt (-1.5f, 6));
		// The "Great!" notice is shown 0.6 seconds after a hit and gone one second later; one hit
		// alone does not light the first star.
		Host.Run (0.6f);
		Assert.True (Get<MeshRenderer> ("spriteGreat").enabled);
		Assert.Equal ("Great!", Get<tk2dTextMesh> ("textGreat").shownText);
		Host.Run (1f);
		Assert.False (Get<MeshRenderer> ("spriteGreat").enabled);
		Assert.NotEqual ("star_on", Get<tk2dSprite> ("star_1").CurrentSpriteName);

		Host.Tap (Find ("btnPlayPause"));
		Assert.True (Find ("bgPlayPause").activeSelf);
		Assert.Equal ("button_play", Get<tk2dSprite> ("btnPlayPause").CurrentSpriteName);
		Host.Run (1f);
		// The kick is made while paused, so the count stays at 9 from the earlier kick until
		// Escape resumes play.
		Kick (TargetAt (1.5f, 6));
		Assert.Equal ("9", Kicks);
		Host.PressKey (KeyCode.Escape);
		Host.Run (1f);
		Assert.Equal ("button_pause", Get<tk2dSprite> ("btnPlayPause").CurrentSpriteName);
	}

	[Fact]
	public void NewGuiController_StarMeterAndSummaryButtons ()
	{
		SceneFlow.RegisterAll ();
		Play (1, 1, 0);
		KickOff ();
		EventManager.ScoreUpdate (250, 0, 0, 0, 0);
		Assert.Equal ("star_on", Get<tk2dSprite> ("star_1").CurrentSpriteName);
		Assert.NotEqual ("star_on", Get<tk2dSprite> ("star_2").CurrentSpriteName);
		// A score of 250 lights one star and 450 lights all three; ending at 350 records 2 stars.
		EventManager.ScoreUpdate (450, 0, 0, 0, 0);
		Assert.Equal ("star_on", Get<tk2dSprite> ("star_3").CurrentSpriteName);
		EventManager.ScoreUpdate (350, 0, 0, 0, 0);
		EventManager.GameOverNotif (true);
		Assert.Equal (2, Data.gameStars [0]);
		Assert.Null (Find ("anchorHud"));
		// A later pass at 200 leaves the record at 2, so a lower result does not replace a better
		// one.
		EventManager.ScoreUpdate (200, 0, 0, 0, 0);
		EventManager.GameOverNotif (true);
		Assert.Equal (2, Data.gameStars [0]);

		Host.Tap (Find ("btnReplay"));
		Host.Step ();
		Assert.Equal ("stage", Application.loadedLevelName);
		Host.Step (3);
		EventManager.GameOverNotif (true);
		Host.Tap (Find ("btnNext"));
		// Waits until neither the stage nor the loading scene is current; Next then leads to one
		// of three scenes.
		RunUntil (() => Application.loadedLevelName != "stage" && Application.loadedLevelName != "ZCGLoadingScene", 5);
		Assert.Contains (Application.loadedLevelName, new[] { "testMap", "TorrazoFacts", "TorrazoTrivia" });
	}

	[Fact]
	public void NewGuiController_SilverAndGoldRecordFourAndFiveStarsWhenPassed ()
	{
		Play (1, 1, 2);
		Assert.Equal ("bar_golden", Get<tk2dSprite> ("scoreMeter").CurrentSpriteName);
		EventManager.ScoreUpdate (700, 0, 0, 0, 0);
		Assert.Equal ("star_on", Get<tk2dSprite> ("star_3").CurrentSpriteName);
		EventManager.GameOverNotif (true);
		Assert.Equal (5, Data.gameStars [0]);
		// With the third Play argument at 2, a pass at 700 records 5 stars. Switching the
		// challenge to 1 and passing again leaves both the stored value and the ES2 save at 5.
		Controller.challenge = 1;
		EventManager.GameOverNotif (true);
		Assert.Equal (5, Data.gameStars [0]);
		Assert.Equal (5, ES2.LoadArray<int> ("gameStars") [0]);
	}

	[Fact]
	public void J18_Boosts_ArePaidInCoins_RefundedWhenUnset_AndTapShootStartsOnKickOff ()
	{
		Play (1, 1, 0);
		Host.Tap (Find ("btnTap"));
		// With no coins the tap boost shows its 2500 price and the notice that coins are short.
		Assert.Equal ("2500\nNot enough coins", Get<tk2dTextMesh> ("tmBoostInfo").shownText);
		Assert.Equal ("Go!", Get<tk2dTextMesh> ("tmKickOff").shownText);
		EventManager.OnChangeCurrency (3000);
		Host.Run (0.3f);
		Host.Tap (Find ("btnCoin"));
		// The coin boost costs 350 (3000 to 2650), and a second tap unsets it and refunds the full
		// 3000.
		Assert.Equal (2650, Data.playerCurrency);
		Assert.Equal ("Buy", Get<tk2dTextMesh> ("tmKickOff").shownText);
		Host.Run (0.3f);
		Host.Tap (Find ("btnCoin"));
		Assert.Equal (3000, Data.playerCurrency);
		Host.Run (0.3f);
		Host.Tap (Find ("btnTap"));
		// Buying the tap boost takes 2500, and the new balance of 500 is also saved through ES2.
		Assert.Equal (500, Data.playerCurrency);
		Assert.Equal (500, ES2.Load<int> ("playerCurrency"));

		KickOff ();
		// When the tap boost is active, kick-off disables drag detection; a tap on a target then
		// uses a kick and scores 150.
		Assert.False (Get<DragDetector> ("Gesture").enabled);
		Assert.True (Get<LevelController> ("LevelController").isTapShootActive);
		Host.Run (2f);
		Host.Tap (TargetAt (0, 6));
		Host.Run (1f);
		Assert.Equal ("9", Kicks);
		Assert.Equal (150, Score);
	}

	[Fact]
	public void Boosts_CloseStartsTheGameWithThePaidBoosts ()
	{
		Play (1, 1, 0);
		EventManager.OnChangeCurrency (3000);
		Host.Tap (Find ("btnTap"));
		Assert.Equal (500, Data.playerCurrency);
		// Closing the boost panel starts the game with the tap boost already paid.
		Host.Tap (Find ("btnClose"));
		Assert.True (Get<LevelController> ("LevelController").isTapShootActive);
	}
}
