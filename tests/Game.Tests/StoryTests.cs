using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
	// Map → runner → briefing → Kick off → facts → loading scene → stage played with the pointer → stars
	// saved → back on the map, which reads them.
	[Fact]
	public void StoryPath_StagePlayedFromTheMap_SavesTheStarsTheMapShows ()
	{
		TestScenes.Story ();
		Host.Seed (2); // with this seed the facts page comes up, not the trivia
		Load ("testMap");
		Assert.Equal (0f, Get<TorrazoAnimationController> ("TorrazoAnimation").percentage);

		Host.Tap (Find ("stage_1_3"));
		RunUntil (() => Find ("Briefing").transform.localPosition == Vector3.zero);
		// Tapping stage 3 moves the runner to 0.22 of its path.
		Assert.Equal (0.22f, Get<TorrazoAnimationController> ("TorrazoAnimation").percentage, 2);
		Assert.Equal (3, GameController.Instance.stage);
		Assert.Equal ("Brazil\nStage 3", Get<tk2dTextMesh> ("stageTitle").shownText);

		Host.Tap (Find ("buttonKickOff"));
		RunUntil (() => Application.loadedLevelName == "TorrazoFacts");
		RunUntil (() => Application.loadedLevelName == "level_1_3", 10);
		Host.Step (5);
		Host.Tap (Find ("btnKickOff"));
		// At most ten kicks at the first target, stopping as soon as the summary shows.
		for (int turn = 0; turn < 10 && !Find ("anchorSummary"); turn++) {
			Kick (GameObject.FindGameObjectsWithTag ("target").First ());
			Host.Run (5f);
		}
		// Stars are indexed from zero, so stage 3 is entry 2.
		Assert.Equal (3, Data.gameStars [2]);

		Host.Tap (Find ("btnMainMenu"));
		RunUntil (() => Application.loadedLevelName == "testMap");
		Host.Step (2);
		LevelStatusController stage3 = Get<LevelStatusController> ("stage_1_3");
		Assert.True (stage3.bar.activeSelf);
		// All three stars of the played stage show white.
		Assert.All (stage3.stars, star => Assert.Equal (Color.white, star.GetComponent<tk2dSprite> ().color));
		Assert.Equal (3, Data.totalStars);
	}
}
