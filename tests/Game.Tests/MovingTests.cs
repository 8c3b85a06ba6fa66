/*
 * Checks that moving targets, obstacles and characters move on their own and react to kicks and
 * hits. Each test builds its objects inside a Play or RegisterScene setup callback and sets
 * component fields right after AddComponent. It then advances simulated time with Host.Run,
 * Host.Step or RunUntil. Assertions look objects up by name and read positions, child counts,
 * animation clips or materials, so the names given to Scenes.Go must match the names used in Find
 * and Get.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J21: moving targets and obstacles.
public class MovingTests : GameTest
{
	[Fact]
	public void J21_MovingTargetsAndObstacles_MoveAndReactToTheKick ()
	{
		Play (1, 1, 0, () => {
			Scenes.Go ("bullseye_objects", null, 3, 2, 20);
			Scenes.Go ("mover", null, 0, 6, 25).AddComponent<MovingBullseyeController> ().speed = 2;
			MovingCarController cars = Scenes.Go ("street", null, -10, 0, 30).AddComponent<MovingCarController> ();
			// The car list holds one lazily built prefab; the street is expected to have exactly
			// one child both before the kick and five seconds after it.
			cars.cars.Add (Host.Prefab (() => Scenes.Go ("car")));
			cars.x = 20; cars.animationTime = 1;
			MovingObjectController obj = Scenes.Go ("object", null, 0, 8, 30).AddComponent<MovingObjectController> ();
			obj.x = 5; obj.animationTime = 1; obj.delayTime = 0.2f;
			PlayerBoardController player = Scenes.Go ("player", null, 0, 10, 30).AddComponent<PlayerBoardController> ();
			// After the kick the assertion expects animationTime 1.5, which is 2 minus one
			// cummulativeVal of 0.5.
			player.x = 4; player.animationTime = 2; player.isCummulative = true; player.cummulativeVal = 0.5f;
			ByPassBoardController bypass = Scenes.Go ("bypass", null, 0, 12, 30).AddComponent<ByPassBoardController> ();
			// With isRandom off, the bypass board is expected to be mirrored (localScale.x of -1)
			// after three seconds.
			bypass.isRandom = false; bypass.animationTime = 2;
			Scenes.Go ("cardboard", null, 0, 14, 30).AddComponent<FlyingCardboardController> ();
			Scenes.Go ("floating", null, 0, 16, 30).AddComponent<TargetFloatingMovement> ();
			ObjectThrower thrower = Scenes.Go ("thrown", null, 0, 18, 30).AddComponent<ObjectThrower> ();
			// The body starts kinematic; after three seconds the assertion expects isKinematic to
			// be false.
			thrower.gameObject.AddComponent<Rigidbody> ().isKinematic = true;
			// Setting each minimum equal to its maximum makes the throw velocity the same every
			// time.
			thrower.minVeloX = thrower.maxVeloX = 2; thrower.minVeloY = thrower.maxVeloY = 5;
			Scenes.Go ("defender", null, 0, 1, 18).AddComponent<DefenderController> ();
			Scenes.Go ("header", null, 0, 1, 19).AddComponent<HeadingBoardController> ();
		});
		Host.Run (3f);
		Assert.NotEqual (new Vector3 (0, 6, 25), Find ("mover").transform.position);
		Assert.Equal (1, Find ("street").transform.childCount);
		Assert.NotEqual (0f, Find ("object").transform.position.x);
		Assert.Equal (-1f, Find ("bypass").transform.localScale.x);
		Assert.NotEqual (0f, Find ("cardboard").transform.position.x);
		// The last argument is xUnit's decimal precision, so any x that rounds to 3.1 at one
		// decimal passes.
		Assert.Equal (3.05f, Find ("floating").transform.position.x, 1);
		Assert.False (Get<Rigidbody> ("thrown").isKinematic);
		Assert.InRange (Find ("header").transform.position.x, 2.5f, 3.01f);
		// The defender's height is read before the kick so the next check can expect a rise of one
		// unit within 0.4 seconds.
		float defenderY = Find ("defender").transform.position.y;

		KickOff ();
		Kick (TargetAt (-1.5f, 6));
		Host.Run (0.4f);
		Assert.Equal (defenderY + 1, Find ("defender").transform.position.y, 1);
		Host.Run (5f);
		Assert.Equal (1.5f, Get<PlayerBoardController> ("player").animationTime);
		Assert.Equal (1, Find ("street").transform.childCount);
	}

	[Fact]
	public void ObjectThrower_ThrowsAgainOnlyOnceAfterItLands ()
	{
		Host.RegisterScene ("throw", () => {
			// The object starts high above a box at y 1 and a box at y -3, and is kinematic until
			// the thrower acts.
			GameObject thrown = Scenes.Go ("thrown", null, 0, 20, 0).Box (0.5f);
			thrown.AddComponent<Rigidbody> ().isKinematic = true;
			thrown.AddComponent<ObjectThrower> ();
			Scenes.Go ("ground", null, 0, 1, 0).Box (2);
			Scenes.Go ("floor", null, 0, -3, 0).Box (2);
		});
		Load ("throw");
		// Both trackers start at 20, so even the first rise must come after the object has dropped
		// below 2.
		float lowest = 20, last = 20;
		int throws = 0;
		for (int i = 0; i < 600; i++) {
			Host.Step ();
			float y = Find ("thrown").transform.position.y;
			// A jump of more than one unit between two steps counts as a throw; lowest must have
			// gone under 2 since the previous throw, and is then reset to the new height.
			if (y > last + 1) { Assert.True (lowest < 2, "thrown again before it landed"); throws++; lowest = y; }
			lowest = System.Math.Min (lowest, y);
			last = y;
		}
		// Over 600 steps at least two throws must be seen.
		Assert.True (throws >= 2);
	}

	[Fact]
	public void SmartTarget_StopsAndCallsTheSmartBoard_WhichRoamsOnAfterEachPass ()
	{
		Play (1, 1, 0, () => {
			GameObject smart = Scenes.Go ("smart", null, 4, 3, 14).Box ();
			smart.AddComponent<MeshRenderer> ();
			smart.AddComponent<SmartTargetController> ().targetSkins = new[] { new Material { name = "idle" }, new Material { name = "active" } };
			// MovingBullseyeController is not added here; the line relies on it being present once
			// SmartTargetController has been added.
			smart.GetComponent<MovingBullseyeController> ().speed = 0.5f;
			SmartBoardController board = Scenes.Go ("board", null, -4, 1, 13).AddComponent<SmartBoardController> ();
			board.roamingDistance = 2; board.roamingSpeed = 2;
		});
		// The board's x is sampled after 1.5 seconds and compared one second later to show that it
		// roams before any drag.
		Host.Run (1.5f);
		float x = Find ("board").transform.position.x;
		Host.Run (1f);
		Assert.NotEqual (x, Find ("board").transform.position.x);
		Assert.Equal ("idle", Get<MeshRenderer> ("smart").material.name);

		Vector2 smart = Host.ScreenPoint (Find ("smart"));
		// A drag from 40 pixels below the target that ends on it activates the target and switches
		// it to the second skin.
		Host.Drag (smart - new Vector2 (0, 40), smart, 10);
		Assert.Equal ("active", Get<MeshRenderer> ("smart").material.name);
		Vector3 stopped = Find ("smart").transform.position;
		// Waits up to 4 for the board to reach the x where the target stopped, then checks that
		// after two more seconds the target is idle again and both pieces have moved on.
		RunUntil (() => Mathf.Abs (stopped.x - Find ("board").transform.position.x) < 0.01f, 4);
		x = Find ("board").transform.position.x;
		Host.Run (2f);
		Assert.Equal ("idle", Get<MeshRenderer> ("smart").material.name);
		Assert.NotEqual (x, Find ("board").transform.position.x);
		Assert.NotEqual (stopped, Find ("smart").transform.position);
	}

	[Fact]
	public void Mafia_StepsOnKickOff_StepsBackWhenHit_AndEndsTheGameAtTheLastStep ()
	{
		Play (1, 1, 0, () => {
			MafiaController mafia = Scenes.Go ("mafia", null, 2.5f, 2.2f, 11).Box ().AddComponent<MafiaController> ();
			// Two steps over a distance of 2 give one unit per step: kick-off moves the mafia from
			// z 11 to 12, a hit moves it back to 11, and the game-finished event fires at 13, two
			// steps from 11.
			mafia.numberOfStep = 2; mafia.totalDistance = 2;
		});
		int finished = 0;
		EventManager.onGladiatorGameFinishedE += () => finished++;
		KickOff ();
		Host.Run (1.1f);
		Assert.Equal (12f, Find ("mafia").transform.position.z, 2);
		Kick (Find ("mafia"));
		Host.Run (2f);
		Assert.Equal (11f, Find ("mafia").transform.position.z, 2);
		RunUntil (() => finished == 1, 10);
		Assert.Equal (13f, Find ("mafia").transform.position.z, 2);
	}

	[Fact]
	public void Wong_FallsWhenHitAndRunsOnFaster_CrystalBreaksOnItsLastHit ()
	{
		Play (1, 1, 0, () => {
			GameObject parent = Scenes.Go ("wong_parent", null, -2.5f, 2.2f, 11);
			GameObject wong = Scenes.Go ("wong", parent, 0, 0, 0, "wong").Box ();
			wong.AddComponent<tk2dSpriteAnimator> ();
			// The two path points lie only 0.1 apart in x, and the parent's x is expected to
			// change within one second.
			wong.AddComponent<WongController> ().path = new[] { Scenes.Go ("w0", null, -2.5f, 2.2f, 11).transform, Scenes.Go ("w1", null, -2.4f, 2.2f, 11).transform };
			GameObject crystal = Scenes.Go ("crystal", null, 2.5f, 2.2f, 11).Box ();
			crystal.AddComponent<MeshRenderer> ();
			// One kick followed by five seconds is expected to remove every CrystalController and
			// play the coin sound.
			crystal.AddComponent<CrystalController> ().material = new[] { new Material { name = "three" }, new Material { name = "two" }, new Material { name = "one" } };
		});
		Assert.Equal ("mov", Get<tk2dSpriteAnimator> ("wong").CurrentClip.name);
		Host.Run (1f);
		Assert.NotEqual (-2.5f, Find ("wong_parent").transform.position.x);
		KickOff ();
		Kick (Find ("wong"));
		Host.Run (1f);
		Assert.Equal ("fall", Get<tk2dSpriteAnimator> ("wong").CurrentClip.name);
		Host.Run (1f);
		Assert.Equal ("mov", Get<tk2dSpriteAnimator> ("wong").CurrentClip.name);
		Host.Run (3f);

		Assert.Equal ("crystal", Find ("crystal").tag);
		Kick (Find ("crystal"));
		Host.Run (5f);
		Assert.Empty (GameObject.FindObjectsOfType (typeof (CrystalController)));
		Assert.True (AudioController.IsPlaying ("Sound_Coin"));
	}
}
