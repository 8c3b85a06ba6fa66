/*
 * Builds small stages in code, kicks the ball at named objects, advances the host's clock and
 * checks how effects, camera pieces, trigger zones and targets respond. Each test except the
 * target test builds its stage through a setup callback to Play, then calls KickOff once before
 * any Kick. Later kicks start only after earlier ones have been given time to settle, so each
 * phase starts from the state the previous one left. The checks read transforms, text, renderers,
 * colliders, Time.timeScale, Time.fixedDeltaTime and static event counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J17 (effects), J19 to J21: effects, camera and placement, zones and colliders, moving targets and obstacles.
public class StageObjectTests : GameTest
{
	[Fact]
	public void J17_Effects_AlleyPointsSlowMotionSwipeTrailAndHourglass ()
	{
		Play (1, 1, 0, () => {
			// The waiter sits at x 2.5, the x that minusText is expected to jump to once the
			// waiter is hit.
			Scenes.Go ("waiter", null, 2.5f, 2.2f, 11, "waiter").Box ();
			// The stack box is nested under stack_parent, which hangs off Level; kicking it later
			// is what is expected to start the slow motion.
			Scenes.Go ("box", Scenes.Go ("stack_parent", GameObject.Find ("Level"), -2.5f, 2.2f, 11), 0, 0, 0, "stack").Box ();
			AlleyEffectController alley = Scenes.Go ("alley").AddComponent<AlleyEffectController> ();
			// minusText is registered with the alley effect and placed at y -50, the height it
			// must be back at after the effect ends.
			alley.minusText.Add (Scenes.Text ("minusText", null, 0, -50).gameObject);
			SwipeTrail trail = Scenes.Go ("trail").AddComponent<SwipeTrail> ();
			trail.gameObject.AddComponent<TrailRenderer> ();
			trail.swipeCam = Camera.main;
			// The trail gets two named materials so the test can tell which one it picked; after a
			// kick the "slow" one is expected.
			trail.materials = new[] { new Material { name = "slow" }, new Material { name = "fast" } };
			Scenes.Sprite ("bgFade");
			Scenes.Sprite ("hourglass").gameObject.AddComponent<LoadingHourglassController> ();
		}, () => Scenes.Go ("slowmo").AddComponent<SlowMoController> ());
		KickOff ();
		Kick (Find ("waiter"));
		Host.Run (1f);
		// One second after the kick, the alley effect is expected to have shown -100 and moved the
		// text to the waiter's x.
		Assert.Equal ("-100", Get<tk2dTextMesh> ("minusText").shownText);
		Assert.Equal (2.5f, Find ("minusText").transform.position.x);
		Host.Run (1f);
		Assert.Equal (-50f, Find ("minusText").transform.position.y);
		Assert.Equal ("slow", Get<TrailRenderer> ("trail").material.name);
		Assert.NotEqual (Vector3.zero, Find ("trail").transform.position);
		// Gives the first kick time to finish before the box is kicked.
		Host.Run (3f);

		Kick (Find ("box"));
		RunUntil (() => Time.timeScale < 1f, 2);
		// While slow motion runs, the physics step is expected to shrink along with the time scale
		// (checked to 4 decimals), and to return to 0.02 once the time scale is back at 1.
		Assert.Equal (0.005f, Time.fixedDeltaTime, 4);
		RunUntil (() => Time.timeScale == 1f, 4);
		Assert.Equal (0.02f, Time.fixedDeltaTime, 4);

		// Turning off the fade background's renderer is expected to turn off the hourglass within
		// three frames.
		Get<MeshRenderer> ("bgFade").enabled = false;
		Host.Step (3);
		Assert.False (Get<MeshRenderer> ("hourglass").enabled);
	}

	[Fact]
	public void J19_Camera_KickingPositionsLevelPlacementAndBillboards ()
	{
		Play (1, 4, 1, () => {
			GameObject parent = Scenes.Go ("Camera Parent", null, 0, 0, 0);
			Scenes.Go ("kickPos_1", null, 5, 0, 0, "kickPos");
			Scenes.Go ("kickPos_2", null, -5, 0, 0, "kickPos").transform.rotation = Quaternion.Euler (0, 30, 0);
			Scenes.Go ("kickers").AddComponent<KickingPositionController> ();
			Scenes.Go ("silverSpot", null, 1, 2, 3).AddComponent<KickingPositionManager> ().challengeOption = KickingPositionManager.ChallengeOption.Silver;
			Scenes.Go ("levelTransform").AddComponent<LevelTransformController> ();
			// The adjuster's position must stay untouched at (9, 9, 9).
			Scenes.Go ("levelAdjuster", null, 9, 9, 9).AddComponent<LevelAdjuster> ();
			LookAtCamera look = Scenes.Go ("striker", null, 0, 0, 5).AddComponent<LookAtCamera> ();
			look.striker = Scenes.Sprite ("strikerSprite");
			GameObject shadow = Scenes.Go ("shadow", null, 0, 0.01f, 0);
			shadow.AddComponent<BlobShadowController> ().ball = GameObject.Find ("Ball");
			SwipeCam swipe = Scenes.Go ("swipeCam").AddComponent<SwipeCam> ();
			swipe.level = GameObject.Find ("Level");
			// Each arrow covers a 100-pixel square: the left one from the screen's bottom-left
			// corner, the right one ending at the right edge.
			swipe.leftArrow = Scenes.Go ("leftArrow", null, 0, 0).AddComponent<GUITexture> ();
			swipe.leftArrow.pixelInset = new Rect (0, 0, 100, 100);
			swipe.rightArrow = Scenes.Go ("rightArrow", null, 1, 0).AddComponent<GUITexture> ();
			swipe.rightArrow.pixelInset = new Rect (-100, 0, 100, 100);
		});
		Assert.Equal (new Vector3 (0.13f, 0.11f, -0.42f), Find ("levelTransform").transform.position);
		Assert.Equal (new Vector3 (9, 9, 9), Find ("levelAdjuster").transform.position);
		Assert.Equal (new Vector3 (1, 2, 3), Find ("Camera Parent").transform.position);
		// Before the kick the striker sprite is mirrored (x scale -1); after the kick it is
		// expected back at 1.
		Assert.Equal (-1f, Get<tk2dSprite> ("strikerSprite").scale.x);
		Assert.Equal (0f, Find ("striker").transform.eulerAngles.y, 1);

		KickOff ();
		// The tap at (50, 50) falls inside the left arrow, so the level is expected to turn by 0.2
		// degrees; the next tap is expected to turn it back to 0.
		Host.Tap (new Vector2 (50, 50));
		Assert.Equal (0.2f, Find ("Level").transform.eulerAngles.y, 2);
		Host.Tap (new Vector2 (1000, 50));
		Assert.Equal (0f, Find ("Level").transform.eulerAngles.y, 2);

		Kick (Find ("wall"));
		Host.Run (0.5f);
		// Half a second into flight, the blob shadow is expected to track the ball's z to 3
		// decimals.
		Assert.Equal (Find ("Ball").transform.position.z, Find ("shadow").transform.position.z, 3);
		Host.Run (4.5f);
		Assert.Equal (1f, Get<tk2dSprite> ("strikerSprite").scale.x);
		Vector3 cam = Find ("Camera Parent").transform.position;
		// The camera is expected to end on one of the two kick positions; either one passes.
		Assert.True (cam == new Vector3 (5, 0, 0) || cam == new Vector3 (-5, 0, 0));
	}

	[Fact]
	public void J20_Zones_CornerGoalSeaExtraCollidersAndTargetSounds ()
	{
		Play (1, 1, 0, () => {
			Scenes.Go ("corner", null, -2.5f, 2.2f, 11).Box (1, true).AddComponent<CornerTriggerController> ();
			Scenes.Go ("cornerFlag", null, -2.5f, 2.2f, 12).Box (0.5f);
			Scenes.Go ("goalMouth", null, 2.5f, 2.2f, 11).Box (1, true).AddComponent<GoalTriggerController> ();
			// The crate is a kinematic target under Level, with a larger extra collider hanging 2
			// units below it and the wide sea collider further down.
			GameObject crate = Scenes.Go ("crate", GameObject.Find ("Level"), 0, 5, 16, "target").Box (0.2f);
			crate.AddComponent<Rigidbody> ().isKinematic = true;
			Scenes.Go ("crate_mesh", crate);
			Scenes.Go ("extra", crate, 0, -2, 0).Box (2, true).AddComponent<ExtraColliderController> ();
			GameObject sea = Scenes.Go ("sea", null, 0, -3, 16).Box (1, true);
			sea.transform.localScale = new Vector3 (40, 1, 40);
			sea.AddComponent<SeaColliderController> ();
		});
		KickOff ();
		Kick (Find ("cornerFlag"));
		Host.Run (0.9f);
		// At 0.9 seconds the ball has not yet been reset; by 1.9 seconds it is expected back at
		// (0, 0.3, 0) and the corner trigger disabled.
		Assert.NotEqual (new Vector3 (0, 0.3f, 0), Find ("Ball").transform.position);
		Host.Run (1f);
		Assert.Equal (new Vector3 (0, 0.3f, 0), Find ("Ball").transform.position);
		Assert.False (Get<BoxCollider> ("corner").enabled);

		Kick (Find ("goalMouth"));
		Host.Run (1f);
		Assert.False (Get<BoxCollider> ("goalMouth").enabled);
		Host.Run (4f);
		// The goal-mouth collider is expected to switch off within a second of the hit and come
		// back on within a further four.
		Assert.True (Get<BoxCollider> ("goalMouth").enabled);

		int sea = 0;
		EventManager.onSeaTriggerE += () => sea++;
		Kick (Find ("extra"));
		// A destroyed object compares as false in Unity, so this waits until the crate is gone;
		// the sea event must have fired exactly once by then.
		RunUntil (() => !Find ("crate"), 5);
		Assert.Equal (1, sea);
	}

	[Fact]
	public void TargetController_TargetsHittingTargetsChainScoreAndSound ()
	{
		// The target test builds its own scene with no ball and no kick: the can starts 3 units
		// above the bottle and has a rigidbody, so it falls onto the bottle.
		Host.RegisterScene ("pair", () => {
			Scenes.Essentials ();
			Scenes.Go ("AudioManager").AddComponent<AudioManager> ();
			Scenes.Go ("bottle", null, 0, 0, 0, "target").Box ().AddComponent<TargetController> ();
			GameObject can = Scenes.Go ("can", null, 0, 3, 0, "target").Box ();
			can.AddComponent<TargetController> ();
			can.AddComponent<Rigidbody> ();
			Scenes.Go ("Score").AddComponent<ScoreController> ();
		});
		Load ("pair");
		int hits = 0;
		EventManager.onBallCollisionE += (c, name) => hits++;
		int score = 0;
		EventsManager.onUpdateScoreE += s => score = s;
		Host.Run (1f);
		// Two collision events, a score of 250 and both sounds are expected from that single fall.
		Assert.Equal (2, hits);
		Assert.Equal (250, score);
		Assert.True (AudioController.IsPlaying ("Sound_Can"));
		Assert.True (AudioController.IsPlaying ("Sound_Plastic"));
	}

	[Fact]
	public void CornerController_SendsTheBallSidewaysOffTheBullseye ()
	{
		Play (1, 1, 0, () => {
			Scenes.Go ("CornerController").AddComponent<CornerController> ();
			Scenes.Go ("bullseye", null, 0, 4, 16, "bullseye").Box ();
		});
		KickOff ();
		Kick (Find ("bullseye"));
		// The only check is this condition: the ball's sideways speed must exceed 14 within the
		// given limit.
		RunUntil (() => Find ("Ball").GetComponent<Rigidbody> ().velocity.x > 14f, 2);
	}
}
