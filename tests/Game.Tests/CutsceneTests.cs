using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

// J29 to J34: tutorial, gladiator, comics, credits and ending, facts and trivia, small components.
public class CutsceneTests : GameTest
{
	[Fact]
	public void J29_Tutorial_TeachesTheKickThenTheCurveThenTheBriefing ()
	{
		bool? passed = null;
		TutorialController tutorial = null;
		// The first callback dereferences tutorial, which only the second callback sets, so Play
		// must run the second before the first or this throws NullReferenceException.
		Play (1, 1, 0, () => {
			tutorial.targets.Add (Go ("tutSpot1", GameObject.Find ("Level"), -2.5f, 2.2f, 11));
			tutorial.targets.Add (Go ("tutSpot2", GameObject.Find ("Level"), 2.5f, 2.2f, 11));
			tutorial.handPath_1 = new[] { Go ("hand0").transform, Go ("hand1", null, 0, 1, 0).transform };
			// Built through Host.Prefab, the bottle is never found or updated itself, so the test
			// looks up "bottle(Clone)", the copy the tutorial makes from it.
			tutorial.prefab = Host.Prefab (() => { GameObject b = Go ("bottle", null, 0, 0, 0, "target").Box (); Go ("bottle_mesh", b); return b; });
			tutorial.tutTextBox = Go ("tutTextBox").AddComponent<tk2dSlicedSprite> ();
			tutorial.briefChallengeSprite = Go ("briefChallenge");
			Text ("tutorialText");
			Go ("Hand").AddComponent<MeshRenderer> ();
			Go ("bgTuts");
			Go ("textBox");
		}, () => tutorial = Go ("Tutorial").AddComponent<TutorialController> ());
		// passed stays null until game over fires, and then holds the flag that the end of the
		// test checks.
		EventManager.onGameOverE += p => passed = p;
		Host.Step (3);
		Assert.Equal ("Drag the ball\nto shoot", Shown ("tutorialText"));
		Kick (GameObject.Find ("bottle(Clone)"));
		Assert.Equal ("", Shown ("tutorialText"));
		RunUntil (() => Find ("tutorialText") && Shown ("tutorialText") == "Good job!\nKeep kicking", 6);
		RunUntil (() => Shown ("tutorialText") == "Swipe in a curve\nto bend the ball", 2);
		GameObject bottle = GameObject.Find ("bottle(Clone)");
		// The bottle now stands at x 2.5, the place of tutSpot2, so the curve lesson uses the
		// second target.
		Assert.Equal (2.5f, bottle.transform.position.x);
		Vector2 ball = Host.ScreenPoint (Find ("Ball"));
		// The drag leaves the ball toward a point 40 px left and 60 px up before ending on the
		// bottle, which makes the swipe curve rather than run straight.
		DragPath (ball, ball + new Vector2 (-40, 60), Host.ScreenPoint (bottle));
		RunUntil (() => Shown ("tutorialText") == "Great!", 6);
		RunUntil (() => Shown ("tutorialText") == "Hold to see\nhow to play", 2);
		Assert.NotNull (Find ("briefChallenge"));
		Assert.Equal (750f, Get<tk2dSlicedSprite> ("tutTextBox").dimensions.y);
		Host.Tap (new Vector2 (50, 700));
		RunUntil (() => passed != null, 1);
		Assert.True (passed);
		Assert.Null (Find ("briefChallenge"));
	}

	/// <summary>
	/// Each line stands at x -2, 0 or 2 and z 10 and is stretched 6 along z. The assertions below
	/// place the rows between z 13 and 7, so 4 rows are 2 apart (13, 11, 9, 7) and 3 rows are 3
	/// apart (13, 10, 7).
	/// </summary>
	void Arena (int rows)
	{
		Host.RegisterScene ("arena", () => {
			Essentials ();
			MainCamera ();
			GladiatorGameController game = Go ("GladiatorGame").AddComponent<GladiatorGameController> ();
			game.rowCount = rows;
			game.lines = Enumerable.Range (0, 3).Select (i => {
				GameObject line = Go ("line" + i, null, i * 2 - 2, 0, 10);
				line.transform.localScale = new Vector3 (1, 1, 6);
				return line;
			}).ToArray ();
			game.waypointPrefab = Host.Prefab (() => { GameObject w = Go ("waypoint"); w.AddComponent<Gizmo> (); return w; });
			GameObject gladiator = Go ("Gladiator", null, 0, 0.5f, 20).Box ();
			gladiator.AddComponent<tk2dSpriteAnimator> ();
			gladiator.AddComponent<Gladiator> ().hitParticle = Host.Prefab (() => Go ("spark"));
			GladiatorController fsm = Go ("GladiatorFsm").AddComponent<GladiatorController> ();
			Go ("Ship").AddComponent<Ship> ().projectilePrefab = Host.Prefab (() => Go ("projectile"));
			Go ("TestGladiator").AddComponent<TestGladiator> ();
			Go ("projectileInScene").AddComponent<Projectile> ();
		});
		Load ("arena");
	}

	[Fact]
	public void J30_Gladiator_StepsForwardRowByRowAndFinishesTheGameAtTheLastRow ()
	{
		int finished = 0;
		Arena (3);
		// 3 lines times 3 rows gives 9 waypoints.
		Assert.Equal (9, GladiatorGameController.waypoints.Count);
		Assert.Equal (13f, Find ("Gladiator").transform.position.z, 2);
		EventManager.onGladiatorGameFinishedE += () => finished++;
		EventManager.ParamPageClose ();
		Host.Run (1.1f);
		Assert.Equal ("walking", Get<tk2dSpriteAnimator> ("Gladiator").CurrentClip.name);
		Assert.Contains (GladiatorGameController.waypoints, w => w.IsActive);
		Host.Step (2);
		Assert.Contains (Find ("line0").GetComponentsInChildren<Gizmo> ().Concat (Find ("line2").GetComponentsInChildren<Gizmo> ()), g => g.color == Color.blue);
		RunUntil (() => finished == 1, 8);
		// The gladiator finishes on the last row at z 7, three steps of 3 from its start at 13.
		Assert.Equal (7f, Find ("Gladiator").transform.position.z, 2);
	}

	[Fact]
	public void Gladiator_HoldsTheWaypointItStandsOnOrWalksTo ()
	{
		Arena (4);
		Waypoint start = GladiatorGameController.waypoints.Single (w => w.IsActive);
		Assert.Equal (0, start.Row);
		Assert.Equal (1, start.Column);
		// With a second row-0 waypoint also active, the run checks that the gladiator releases
		// only the waypoint it left: start goes inactive, other stays active, and exactly one
		// row-1 waypoint is taken.
		Waypoint other = GladiatorGameController.waypoints.Single (w => w.Row == 0 && w.Column == 0);
		other.IsActive = true;
		EventManager.ParamPageClose ();
		Host.Run (2.2f);
		Assert.Single (GladiatorGameController.waypoints, w => w.IsActive && w.Row == 1);
		Assert.False (start.IsActive);
		Assert.True (other.IsActive);
	}

	[Fact]
	public void Gladiator_APauseWithinAStepDelayLeavesOneStepLoop ()
	{
		int finished = 0;
		Arena (4);
		EventManager.onGladiatorGameFinishedE += () => finished++;
		EventManager.ParamPageClose ();
		Host.Run (0.5f);
		EventManager.ParamPageOpen ();
		EventManager.ParamPageClose ();
		Host.Run (6.3f);
		Assert.Equal (0, finished);
		RunUntil (() => finished == 1, 1);
	}

	[Fact]
	public void Gladiator_StepsBackWhenTheBallHitsIt_AndTheShipMovesWithTheKeys ()
	{
		Arena (4);
		EventManager.ParamPageClose ();
		Host.Run (2.6f);
		// 2.6 s is enough for one step of 2 forward, from z 13 to 11.
		Assert.Equal (11f, Find ("Gladiator").transform.position.z, 2);
		// The ball starts at z 5 moving +z at 20 units per second without gravity, so in 0.35 s it
		// covers 7 units to z 12, past the gladiator at z 11.
		GameObject ball = Go ("Ball", null, Find ("Gladiator").transform.position.x, 0.5f, 5).Box (0.4f);
		Rigidbody body = ball.AddComponent<Rigidbody> ();
		body.useGravity = false;
		body.velocity = new Vector3 (0, 0, 20);
		Host.Run (0.35f);
		Assert.Equal ("hit", Get<tk2dSpriteAnimator> ("Gladiator").CurrentClip.name);
		// The hit pushes the gladiator back one row, from z 11 to 13.
		RunUntil (() => Mathf.Abs (Find ("Gladiator").transform.position.z - 13f) < 0.01f, 1);
		Assert.NotNull (Find ("spark(Clone)"));

		Host.KeyDown (KeyCode.D);
		Host.Run (0.5f);
		Host.KeyUp (KeyCode.D);
		Assert.InRange (Find ("Ship").transform.position.x, 2.4f, 2.6f);
	}

	/// <summary>
	/// Every comic controller gets the same scene: the basic objects, a main camera, gesture input,
	/// the controller and the same seven panel objects.
	/// </summary>
	static void ComicScene<T> () where T : MonoBehaviour
	{
		Essentials ();
		MainCamera ();
		Gesture ();
		Go ("Comic").AddComponent<T> ();
		foreach (string panel in new[] { "panel12", "panel13", "panel15", "panel16", "panel21", "panel24", "panel25" }) Go (panel);
	}

	[Fact]
	public void J31_Comics_PlayAndFadeToTheirStage_OrAreSkippedWithATap ()
	{
		// A later RegisterScene replaces an earlier one of the same name, so these comics and a
		// bare level_corner_stadium take the place of what SceneFlow.RegisterAll registered.
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("TorrazoComic", ComicScene<ComicController>);
		Host.RegisterScene ("TorrazoComic 2", ComicScene<Comic2Controller>);
		Host.RegisterScene ("TorrazoComic 3", ComicScene<Comic3Controller>);
		Host.RegisterScene ("TorrazoComic 1", ComicScene<Comic1Controller>);
		Host.RegisterScene ("level_corner_stadium", Scenes.Essentials);
		Load ("testMap");
		Controller.factsEnable = false;

		// Each ChangeLevel goes through its own comic: level 3 stage 1 through TorrazoComic 2 back
		// to level_3_1, level 1 stage 2 through TorrazoComic 3 to level_jersey_1, level 2 stage 1
		// through TorrazoComic 1 to level_corner_stadium, and level 1 stage 1 through TorrazoComic
		// to testTuts.
		EventManager.ChangeLevel ("level_3_1", 3, 1, 0);
		RunUntil (() => Application.loadedLevelName == "TorrazoComic 2", 2);
		Host.Step (2);
		Assert.Equal (194f, Camera.main.transform.position.x);
		// A tap two frames into the comic does not leave it, but a tap about two seconds in skips
		// on to the level.
		Host.Tap (new Vector2 (500, 300));
		Host.Run (1f);
		Assert.Equal ("TorrazoComic 2", Application.loadedLevelName);
		Host.Run (1f);
		Host.Tap (new Vector2 (500, 300));
		RunUntil (() => Application.loadedLevelName == "level_3_1", 3);

		EventManager.ChangeLevel ("level_1_2", 1, 2, 0);
		RunUntil (() => Application.loadedLevelName == "TorrazoComic 3", 2);
		// No tap here: the 25 s bound leaves room for the comic to play to its end by itself.
		RunUntil (() => Application.loadedLevelName == "level_jersey_1", 25);

		EventManager.ChangeLevel ("level_2_1", 2, 1, 0);
		RunUntil (() => Application.loadedLevelName == "TorrazoComic 1", 2);
		RunUntil (() => Application.loadedLevelName == "level_corner_stadium", 25);
		// Going through the comic to level_corner_stadium leaves Controller.level at 2, the level
		// asked for.
		Assert.Equal (2, Controller.level);

		EventManager.ChangeLevel ("level_1_1", 1, 1, 0);
		RunUntil (() => Application.loadedLevelName == "TorrazoComic", 2);
		RunUntil (() => Application.loadedLevelName == "testTuts", 25);
	}

	[Fact]
	public void J32_Credits_FadeInAndOutThenGoBack_TheEndingFiresFireworksThenReturnsToTheMap ()
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("TorrazoCredits", () => { Essentials (); MainCamera (); Sprite ("credits").gameObject.AddComponent<CreditsController> (); });
		Host.RegisterScene ("TorrazoLevelEnding", () => {
			Essentials ();
			MainCamera ();
			EndingController ending = Go ("Ending").AddComponent<EndingController> ();
			ending.particleTop = Enumerable.Range (0, 2).Select (i => { GameObject p = Go ("top" + i); p.AddComponent<tk2dSpriteAnimator> (); return p; }).ToArray ();
			ending.particleBottom = Enumerable.Range (0, 2).Select (i => { GameObject p = Go ("bottom" + i); p.AddComponent<tk2dSpriteAnimator> (); return p; }).ToArray ();
			ending.torrazo = Sprite ("torrazo");
			ending.endingMaterial = new[] { new Material { name = "brazil" }, new Material { name = "italy" } };
			ending.endingBackground = Go ("background").AddComponent<MeshRenderer> ();
			ending.torrazoItaly = Go ("torrazoItaly").AddComponent<MeshRenderer> ();
			Go ("text");
		});
		Load ("testMap");
		Controller.factsEnable = false;
		EventManager.ChangeLevel ("credits", 1, 10, 2);
		RunUntil (() => Application.loadedLevelName == "TorrazoCredits", 2);
		// After 1.1 s the credits sprite is fully shown, then it fades to alpha 0 and the map
		// loads again. The second visit checks that Escape skips the same way.
		Host.Run (1.1f);
		Assert.Equal (1f, Get<tk2dSprite> ("credits").color.a, 2);
		RunUntil (() => Get<tk2dSprite> ("credits").color.a == 0f, 6);
		RunUntil (() => Application.loadedLevelName == "testMap", 3);

		EventManager.ChangeLevel ("credits", 1, 10, 2);
		RunUntil (() => Application.loadedLevelName == "TorrazoCredits", 2);
		Host.PressKey (KeyCode.Escape);
		RunUntil (() => Application.loadedLevelName == "testMap", 3);

		EventManager.ChangeLevel ("ending", 1, 10, 2);
		RunUntil (() => Application.loadedLevelName == "TorrazoLevelEnding", 2);
		Host.Step ();
		// One frame after loading, the background shows the first ending material, brazil.
		Assert.Equal ("brazil", Get<MeshRenderer> ("background").material.name);
		Host.Run (0.6f);
		Assert.Equal ("torrazo_on", Get<tk2dSprite> ("torrazo").CurrentSpriteName);
		RunUntil (() => Find ("text") != null, 10);
		RunUntil (() => Application.loadedLevelName == "testMap", 3);
	}

	/// <summary>
	/// nextScene, level and stage are set before the trivia loads, so Next leads to level_1_3.
	/// </summary>
	void Trivia ()
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("TorrazoTrivia", () => {
			Essentials ();
			MainCamera ();
			GameObject layer = GuiLayer (GuiCamera ("Trivia Camera"));
			foreach (string name in new[] { "Question", "Answer1", "Answer2", "Answer3" }) Text (name, layer);
			Sprite ("timeSprite", layer);
			Sprite ("hourglass", layer);
			Go ("Coin", layer);
			TriviaController trivia = layer.AddComponent<TriviaController> ();
			trivia.answerButtons = new[] { "ans1", "ans2", "ans3" }.Select (n => Button (n, layer, null, "")).ToArray ();
		});
		Load ("testMap");
		Controller.nextScene = "level_1_3";
		Controller.factsEnable = false;
		Controller.level = 1; Controller.stage = 3;
		Load ("TorrazoTrivia");
	}

	// The button showing the right answer of the question on screen.
	static string RightAnswer ()
	{
		// Tries question1 to question25 for the text shown as the question; First throws
		// InvalidOperationException if none matches. It then finds which of Answer1 to Answer3
		// shows answer_n_yes and names its button, e.g. Answer2 gives "ans2".
		int n = Enumerable.Range (1, 25).First (i => Localization.instance.Get ("question" + i) == Shown ("Question"));
		string yes = Localization.instance.Get ("answer_" + n + "_yes");
		return "ans" + Enumerable.Range (1, 3).First (i => Shown ("Answer" + i) == yes);
	}

	[Fact]
	public void J33_Trivia_ARightAnswerPaysACoin_NextGoesOnToTheStage ()
	{
		Trivia ();
		Host.Tap (Find (RightAnswer ()));
		Assert.Equal ("Correct!\nWell done", Shown ("Question"));
		// One right answer takes playerCurrency to 5, the coin object is found, and the first
		// button changes to Next, which ans1 then taps.
		Assert.Equal (5, Data.playerCurrency);
		Assert.NotNull (Find ("Coin"));
		Assert.Equal ("Next", Shown ("Answer1"));
		Host.Tap (Find ("ans1"));
		RunUntil (() => Application.loadedLevelName == "level_1_3", 3);
	}

	[Fact]
	public void Trivia_AWrongAnswerOrTheTimeOutPaysNothing ()
	{
		Trivia ();
		string right = RightAnswer ();
		Host.Tap (Find (new[] { "ans1", "ans2", "ans3" }.First (a => a != right)));
		Assert.Equal ("Wrong answer!\nBetter luck next time", Shown ("Question"));
		// A wrong answer removes the answer texts and pays nothing.
		Assert.Null (Find ("Answer2"));
		Assert.Equal (0, Data.playerCurrency);

		// Loading the trivia again gives a fresh round; 5.2 s with no tap runs out its timer,
		// which removes timeSprite and still pays nothing.
		Load ("TorrazoTrivia");
		Host.Run (5.2f);
		Assert.Equal ("Time's up!", Shown ("Question"));
		Assert.Null (Find ("timeSprite"));
		Assert.Equal (0, Data.playerCurrency);
	}

	[Fact]
	public void J34_SmallComponents_RunAndShowTheInfoWhileTheTutorialButtonIsHeld ()
	{
		Host.RegisterScene ("small", () => {
			Essentials ();
			MainCamera ();
			GameObject layer = GuiLayer (GuiCamera ());
			Sprite ("info", layer);
			Button ("buttonTutorial", layer, null, "");
			layer.AddComponent<TestMultipleButton> ().buttons = new[] { Button ("other", layer, null, "") };
			Go ("extractor", null, 1, 2, 3).AddComponent<TransformExtractor> ();
			Go ("wardrobe").AddComponent<WardrobeManager> ();
			Go ("shopData").AddComponent<ShopData> ();
			Go ("prefabs").AddComponent<PrefabLoader> ();
			Go ("audio").AddComponent<ObjectAudioController> ();
		});
		Load ("small");
		// The info renderer is on only while the pointer is held on buttonTutorial: it turns on in
		// the frame after the press and off in the frame after the release.
		Assert.False (Get<MeshRenderer> ("info").enabled);
		Host.PointerDown (Host.ScreenPoint (Find ("buttonTutorial")));
		Host.Step ();
		Assert.True (Get<MeshRenderer> ("info").enabled);
		Host.PointerUp (Host.ScreenPoint (Find ("buttonTutorial")));
		Host.Step ();
		Assert.False (Get<MeshRenderer> ("info").enabled);
		Host.Tap (Find ("other"));
		Assert.Contains ("Log: other", Host.Log);
		// TransformExtractor logs its object's position, set to (1, 2, 3), and its identity
		// rotation, (0, 0, 0, 1).
		Assert.Contains ("Log: (1.0, 2.0, 3.0) (0.0, 0.0, 0.0, 1.0)", Host.Log);
		// Host.Errors keeps the log lines that start with "Error", so this checks that none of
		// these components logged an error.
		Assert.Empty (Host.Errors);
	}
}
