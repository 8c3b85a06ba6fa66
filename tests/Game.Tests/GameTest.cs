using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts from an empty world with its own save folder.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A fresh folder for each test instance means that saves from one test are never read by
	/// another.
	/// </summary>
	protected readonly string saves = Path.Combine (Path.GetTempPath (), "torrazo-tests", Guid.NewGuid ().ToString ("N"));

	protected GameTest ()
	{
		Host.Reset ();
		Host.SaveFolder = saves;
		// English is fixed so that text assertions, such as "Brazil\nStage 5", match.
		Localization.instance.currentLanguage = "Torrazo_Edited_ENG";
	}

	public void Dispose ()
	{
		Host.Reset ();
		if (Directory.Exists (saves)) Directory.Delete (saves, true);
	}

	protected static GameObject Find (string name) { return GameObject.Find (name); }
	protected static T Get<T> (string name) where T : Component { return GameObject.Find (name).GetComponent<T> (); }
	protected static string Shown (string name) { return Get<tk2dTextMesh> (name).shownText; }
	/// <summary>
	/// This is looked up on each use, so it follows the copy that survives scene loads.
	/// </summary>
	protected static GameData Data { get { return GameObject.FindWithTag ("Game Data").GetComponent<GameData> (); } }

	// Loads a scene as Application.LoadLevel does, and runs its first frames.
	protected static void Load (string scene, int frames = 2)
	{
		Application.LoadLevel (scene);
		Host.Step (frames);
	}

	// Steps frames until the condition holds (at most the given seconds of game time).
	protected static void RunUntil (Func<bool> condition, float seconds = 30f)
	{
		// Sixty steps are taken per second of game time; for example, 5 s gives at most 300 steps.
		// The condition is checked once more after the loop so that a miss fails with the logged
		// errors.
		for (int i = 0; i < seconds * 60 && !condition (); i++) Host.Step ();
		Assert.True (condition (), "condition not reached in " + seconds + " s; errors: " + string.Join ("\n", Host.Errors));
	}

	// Runs a step that must end: one that spins on fails the test after ten seconds instead of hanging it.
	protected static void Ends (Action step)
	{
		Assert.True (System.Threading.Tasks.Task.Run (step).Wait (TimeSpan.FromSeconds (10)), "the step did not end");
	}

	// Loads the kicking stage as chapter-stage-challenge, with extra objects of its own (made after the
	// stage's, or before them).
	protected static void Play (int level, int stage, int challenge, Action extra = null, Action first = null)
	{
		Host.RegisterScene ("boot", Scenes.Essentials);
		// first runs before the stage's objects are made, and extra runs after them.
		Host.RegisterScene ("stage", () => { if (first != null) first (); Scenes.Stage (); if (extra != null) extra (); });
		Load ("boot");
		// The values are set between the two loads, once boot has made the controller, so the
		// stage reads them when it starts.
		Controller.level = level; Controller.stage = stage; Controller.challenge = challenge;
		Load ("stage", 3);
	}

	protected static void KickOff () { Host.Tap (Find ("btnKickOff")); }

	protected static GameObject TargetAt (float x, float z)
	{
		// Matching uses 0.1 on x and z. First throws if no target is that close.
		return GameObject.FindGameObjectsWithTag ("target").First (t => Mathf.Abs (t.transform.position.x - x) < 0.1f && Mathf.Abs (t.transform.position.z - z) < 0.1f);
	}

	protected static GameController Controller { get { return GameController.Instance; } }

	// A drag through the given screen points, ten frames a segment.
	protected static void DragPath (params Vector2[] points)
	{
		// At least one point is needed.
		Host.PointerDown (points [0]);
		Host.Step ();
		for (int i = 1; i < points.Length; i++)
			for (int f = 1; f <= 10; f++) { Host.PointerMove (points [i - 1] + (points [i] - points [i - 1]) * (f / 10f)); Host.Step (); }
		Host.PointerUp (points [points.Length - 1]);
		Host.Step ();
	}

	// Kicks the ball with the pointer: a drag from the ball up to the target, 20 frames long unless told.
	protected static void Kick (GameObject target, int frames = 20)
	{
		Host.Drag (Host.ScreenPoint (Find ("Ball")), Host.ScreenPoint (target), frames);
	}
}
