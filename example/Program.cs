// The example: does the host's part for one stage. It loads the managers and the stage "level_1_3"
// (Brazil, stage 3, bronze) as Unity would, taps Kick off and kicks the ball with the pointer, dragging
// from the ball up towards a target, until the game is over; then prints what the game computed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main ()
	{
		Host.Reset ();
		Host.SaveFolder = Path.Combine (Path.GetTempPath (), "torrazo-example-" + Environment.ProcessId);
		int kicks = 0, hits = 0, score = 0;
		bool? passed = null;
		EventManager.onBallLaunchE += () => kicks++;
		EventManager.onBallCollisionE += (collision, name) => { if (collision.collider.tag == "target") hits++; };
		EventManager.onScoreUpdateE += (s, streak, curve, chain, bounce) => score = s;
		EventManager.onGameOverE += isPass => passed = isPass;

		Host.RegisterScene ("level_1_3", Scenes.Stage);
		Application.LoadLevel ("level_1_3");
		Host.Step ();
		GameController.Instance.stage = 3;
		Host.Step (10);
		Host.Tap (GameObject.Find ("btnKickOff"));

		for (int turn = 0; passed == null && turn < 20; turn++) {
			GameObject target = GameObject.FindGameObjectsWithTag ("target").FirstOrDefault ();
			Vector2 from = Host.ScreenPoint (GameObject.Find ("Ball"));
			Vector2 to = target != null ? Host.ScreenPoint (target) : from + new Vector2 (0, 200);
			Host.Drag (from, to, 20);
			Host.Run (5f);
		}

		GameData data = GameObject.FindWithTag ("Game Data").GetComponent<GameData> ();
		Console.WriteLine ();
		Console.WriteLine ("Stage 1-3 (bronze): " + kicks + " kicks, " + hits + " targets hit, score " + score);
		Console.WriteLine ("Result: " + (passed == true ? "passed" : passed == false ? "failed" : "not over"));
		Console.WriteLine ("Stars saved for the stage: " + data.gameStars [2] + " (total " + data.totalStars + ")");
		Console.WriteLine ("Saved to: " + Host.SaveFolder);
		return passed == null ? 1 : 0;
	}
}
