/*
 * Drives the game's scene flow end to end through the test host: each test registers or builds
 * scenes, loads one, fires EventManager calls or taps, steps frames and then checks the loaded
 * scene name, GameController fields and GameData. Start registers every SceneFlow scene before the
 * first load. ChangeTo wraps a level change request and waits through the loading scene for the
 * target. GameController and GameData are read through the Controller and Data properties of
 * GameTest. Each test has its own save folder, and J4 reuses that folder across a host reset to
 * check that saved data is read back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J1 to J7: managers across scenes, scene changes, progress, saved data, sound, music, splash.
public class FlowTests : GameTest
{
	/// <summary>
	/// Registers all the flow's scenes before loading, so that the scenes reached later through
	/// level changes are known to the host; testMain is the default start.
	/// </summary>
	void Start (string scene = "testMain")
	{
		SceneFlow.RegisterAll ();
		Load (scene);
	}

	// Asks GameController for a scene change and runs until a scene other than the loading scene is up.
	static string ChangeTo (string scene, int level, int stage, int challenge)
	{
		// Remembers the current scene so that the wait below can tell a real change from the
		// frames where the old scene is still up.
		string from = Application.loadedLevelName;
		EventManager.ChangeLevel (scene, level, stage, challenge);
		// The loading scene sits between the two scenes, so stopping at the first name change
		// would return ZCGLoadingScene; five seconds is 300 steps, because RunUntil counts 60
		// steps a second.
		RunUntil (() => Application.loadedLevelName != from && Application.loadedLevelName != "ZCGLoadingScene", 5);
		return Application.loadedLevelName;
	}

	[Fact]
	public void J1_Essentials_KeepOneOfEachManagerAcrossSceneLoads ()
	{
		// Scene a holds only the essentials, while scene b also places its own Game Data, so
		// loading a, b, a, b checks that extra copies from later loads do not pile up.
		Host.RegisterScene ("a", Scenes.Essentials);
		Host.RegisterScene ("b", () => { Scenes.Essentials (); Scenes.Go ("Game Data", null, 0, 0, 0, "Game Data").AddComponent<GameData> (); });
		foreach (string scene in new[] { "a", "b", "a", "b" }) Load (scene);
		Assert.Single (Object.FindObjectsOfType (typeof (GameController)));
		// The one that remains is the clone named Game Data(Clone), not the plain Game Data placed
		// by scene b.
		Assert.Equal ("Game Data(Clone)", Assert.Single (GameObject.FindGameObjectsWithTag ("Game Data")).name);
		// No object still carries the name Essentials once loading is done.
		Assert.Null (GameObject.Find ("Essentials"));
	}

	[Fact]
	public void J2_ChangeLevel_FadesAndGoesThroughTheLoadingSceneToTheMap ()
	{
		Start ();
		// The first main request shows facts or trivia, and which one is not fixed, so both names
		// are accepted.
		string first = ChangeTo ("main", 1, 1, 0);
		Assert.Contains (first, new[] { "TorrazoFacts", "TorrazoTrivia" });
		// The same request again goes on to the map, and lastScene holds the facts or trivia scene
		// that came before it.
		Assert.Equal ("testMap", ChangeTo ("main", 1, 1, 0));
		Assert.Equal (first, Controller.lastScene);
		// ResetLevel must not change the scene: after one frame the map is still loaded.
		EventManager.ResetLevel ();
		Host.Step ();
		Assert.Equal ("testMap", Application.loadedLevelName);
	}

	[Fact]
	public void ChangeLevel_MapsEachRequestToItsScene ()
	{
		Start ("level_1_3");
		// Facts are off, so each request below lands on its own scene instead of on facts or
		// trivia.
		Controller.factsEnable = false;
		Assert.Equal ("testMain", ChangeTo ("splash", 1, 1, 0));
		Assert.Equal ("Shop", ChangeTo ("shop", 1, 1, 0));
		Assert.Equal ("LanguageSelector", ChangeTo ("languageSelector", 1, 1, 0));
		Assert.Equal ("TorrazoCredits", ChangeTo ("credits", 1, 1, 0));
		Assert.Equal ("TorrazoLevelEnding", ChangeTo ("ending", 1, 1, 0));
		Assert.Equal ("testTuts", ChangeTo ("tutorial", 1, 1, 0));
		// For stage 1-1 the first request shows a comic and the second the tutorial, and with
		// challenge 2 the stage itself loads, so the same request gives different scenes depending
		// on what was already shown.
		Assert.Equal ("TorrazoComic", ChangeTo ("level_1_1", 1, 1, 0));
		Assert.Equal ("testTuts", ChangeTo ("level_1_1", 1, 1, 0));
		Assert.Equal ("level_1_1", ChangeTo ("level_1_1", 1, 1, 2));
		// Stage 1-2 shows its comic once and then loads level_jersey_1 rather than a scene named
		// after the request.
		Assert.Equal ("TorrazoComic 3", ChangeTo ("level_1_2", 1, 2, 0));
		Assert.Equal ("level_jersey_1", ChangeTo ("level_1_2", 1, 2, 0));
		Assert.Equal ("level_1_3", ChangeTo ("level_1_3", 1, 3, 1));
		Assert.Equal ("level_penalty_smartKeeper", ChangeTo ("level_2_7", 2, 7, 0));
		Assert.Equal ("TorrazoComic 2", ChangeTo ("level_3_1", 3, 1, 0));
		Assert.Equal ("level_3_1", ChangeTo ("level_3_1", 3, 1, 0));
		// Stage 3-12 maps to qte, yet the checks below show that the request's level and stage
		// numbers are stored anyway, with lastScene left at the scene before.
		Assert.Equal ("qte", ChangeTo ("level_3_12", 3, 12, 0));
		Assert.Equal (3, Controller.level);
		Assert.Equal (12, Controller.stage);
		Assert.Equal ("level_3_1", Controller.lastScene);
	}

	[Fact]
	public void ChangeLevel_ShowsFactsOrTriviaOnlyOnce ()
	{
		Start ("level_1_3");
		// Log lines written before this point are skipped, so only ads shown during these three
		// changes are counted.
		int log = Host.Log.Count;
		Assert.Contains (ChangeTo ("level_1_3", 1, 3, 0), new[] { "TorrazoFacts", "TorrazoTrivia" });
		Assert.Equal ("level_1_3", ChangeTo ("level_1_3", 1, 3, 0));
		Assert.Equal ("testMap", ChangeTo ("main", 1, 3, 0));
		Assert.Single (Host.Log.Skip (log), l => l.Contains ("AdsManager: display ads"));
	}

	[Fact]
	public void J3_PassingAStage_UnlocksTheNext_AndTheNextChapterAfterStageTen ()
	{
		Start ();
		Controller.level = 1; Controller.stage = 4;
		// A failed stage leaves the unlocked count at one.
		EventManager.GameOverNotif (false);
		Assert.Equal (1, Controller.unlockedLevelCount);
		// Passing stage 4 sets the count to 5, the stage number plus one, not the old count of 1
		// plus one.
		EventManager.GameOverNotif (true);
		Assert.Equal (5, Controller.unlockedLevelCount);
		// Passing stage 10 gives 11, with entry 10 unlocked and entry 11 still locked.
		Controller.stage = 10;
		EventManager.GameOverNotif (true);
		Assert.Equal (11, Controller.unlockedLevelCount);
		Assert.True (Controller.unlockedLevels [10]);
		Assert.False (Controller.unlockedLevels [11]);
	}

	[Fact]
	public void UnlockAllLevel_AndResetLevel_ChangeProgressAndStars ()
	{
		Start ();
		// UnlockAllLevel takes effect after a frame step: 30 entries and 150 stars, which is 5 for
		// each of the 30.
		Controller.UnlockAllLevel ();
		Host.Step ();
		Assert.Equal (30, Controller.unlockedLevelCount);
		Assert.Equal (150, Data.totalStars);
		// ResetLevel also needs a step, and it sets every star entry back to -1.
		Controller.ResetLevel ();
		Host.Step ();
		Assert.Equal (1, Controller.unlockedLevelCount);
		Assert.All (Data.gameStars, s => Assert.Equal (-1, s));
	}

	[Fact]
	public void J4_GameData_SurvivesANewStartOfTheGame ()
	{
		Start ();
		// Each kind of data is changed and then saved through its own event: inventory, progress
		// and options.
		EventManager.OnChangeCurrency (1200);
		EventManager.OnEquipItem ("3");
		Data.itemsOwned ["3"] = true;
		Data.gameStars [0] = 3;
		Data.gameHighScores [0, 2] = 900;
		Controller.unlockedLevelCount = 4;
		Controller.nest = false;
		Controller.isSoundOn = false;
		EventManager.OnSaveInventory ();
		EventManager.OnSaveProgress ();
		EventManager.OnSaveOptions ();

		// The world is reset and the same folder is set again, so the fresh start can only get
		// these values from the files just written.
		Host.Reset ();
		Host.SaveFolder = saves;
		Start ();
		Assert.Equal (1200, Data.playerCurrency);
		Assert.True (Data.itemsEquipped ["3"] && Data.itemsOwned ["3"]);
		// A total of 3 matches the single star entry saved above.
		Assert.Equal (3, Data.totalStars);
		Assert.Equal (900, Data.gameHighScores [0, 2]);
		Assert.Equal (4, Controller.unlockedLevelCount);
		Assert.False (Controller.nest);
		Assert.False (Controller.isSoundOn);
	}

	[Fact]
	public void GameData_MovesWebPlayerSavesToFiles_AndResavesAnOlderVersion ()
	{
		// Progress and coins go to the web player location and an older version string goes to
		// files, which is the state the start below has to migrate.
		ES2GlobalSettings.defaultSaveLocation = ES2.SaveLocation.WebPlayer;
		ES2.Save (7, "gameProgress");
		ES2.Save (300, "playerCurrency");
		ES2GlobalSettings.defaultSaveLocation = ES2.SaveLocation.File;
		ES2.Save ("1.0.2", "lastVersion");
		// Starting is expected to move the web player values into files, switch the default
		// location back to files and store the current version.
		Start ();
		Assert.Equal (7, Controller.unlockedLevelCount);
		Assert.Equal (300, Data.playerCurrency);
		Assert.True (Data.unlockedChapters [0]);
		Assert.Equal (ES2.SaveLocation.File, ES2GlobalSettings.defaultSaveLocation);
		Assert.Equal (7, ES2.Load<int> ("gameProgress"));
		Assert.Equal ("1.0.18", ES2.Load<string> ("lastVersion"));
		// The web player folder is left empty once its values are moved.
		Assert.Empty (Directory.GetFiles (Path.Combine (saves, "webplayer")));
	}

	[Fact]
	public void GameData_ResetProfile_ClearsCoinsItemsAndStars ()
	{
		Start ();
		EventManager.OnChangeCurrency (500);
		Data.gameStars [1] = 2;
		// introEnable is cleared first, so that the reset can be seen turning it back on.
		Controller.introEnable = false;
		EventManager.OnResetProfile ();
		// The profile reset shows only after a frame step.
		Host.Step ();
		Assert.Equal (0, Data.playerCurrency);
		Assert.Equal (-1, Data.gameStars [1]);
		Assert.True (Controller.introEnable);
		// The zeroed currency is written to the save too, not only held in memory.
		Assert.Equal (0, ES2.Load<int> ("playerCurrency"));
	}

	[Fact]
	public void J5_Sound_SetsTheGlobalVolumeAndIsSavedWithTheOptions ()
	{
		Start ();
		// Setting isSoundOn alone mutes the global volume, with no save or event call needed for
		// the volume to follow.
		Controller.isSoundOn = false;
		Assert.Equal (0f, AudioController.GlobalVolume);
		EventManager.OnSaveOptions ();
		Assert.False (ES2.Load<bool> ("soundIsOn"));
		Controller.isSoundOn = true;
		Assert.Equal (100f, AudioController.GlobalVolume);
	}

	[Fact]
	public void J6_AudioManager_PlaysTheStageMusicAndTheBallSounds ()
	{
		// The stage numbers are set after a one-frame load, and the further step lets the
		// AudioManager start the music for chapter 2 stage 4.
		Host.RegisterScene ("level_2_4", () => { Scenes.Essentials (); Scenes.Go ("AudioManager").AddComponent<AudioManager> (); });
		Load ("level_2_4", 1);
		Controller.level = 2; Controller.stage = 4;
		Host.Step ();
		Assert.True (AudioController.IsPlaying ("Music_Mafia"));
		int log = Host.Log.Count;
		EventManager.BallLaunch ();
		EventManager.BallCoin (Scenes.Go ("coin", null, 0, 0, 0, "coin").Box ().GetComponent<Collider> ());
		// After the recorded point, exactly the kick sound and then the coin sound are logged.
		Assert.Equal (new[] { "Log: Audio: play Sound_Ball_Kick", "Log: Audio: play Sound_Coin" }, Host.Log.Skip (log));
	}

	[Fact]
	public void J7_Splash_LoadsTheMainSceneAndTheCameraSlidesToTheMenu ()
	{
		// The splash scene holds only the loader, which has to load testMain on its own.
		Host.RegisterScene ("splash", () => Scenes.Go ("loader").AddComponent<SplashLoaderController> ());
		Host.RegisterScene ("testMain", () => {
			Scenes.Essentials ();
			SplashCameraController cam = Scenes.MainCamera ().gameObject.AddComponent<SplashCameraController> ();
			// The camera moves from m0 to m1, from z 0 to z 10, while it looks along l0 to l1.
			cam.movePath = new[] { Scenes.Go ("m0").transform, Scenes.Go ("m1", null, 0, 0, 10).transform };
			cam.lookPath = new[] { Scenes.Go ("l0", null, 0, 0, 20).transform, Scenes.Go ("l1", null, 10, 0, 20).transform };
			cam.lookTarget = Scenes.Go ("target").transform;
		});
		Host.RegisterScene ("TorrazoSplashMainMenu", Scenes.Essentials);
		Load ("splash");
		Assert.Equal ("testMain", Application.loadedLevelName);
		Host.Run (6f);
		// After six seconds the camera is part way along its path, between z 0.5 and z 7 of the 10
		// units.
		Assert.InRange (Camera.main.transform.position.z, 0.5f, 7f);
		// The main menu scene follows with no further input.
		RunUntil (() => Application.loadedLevelName == "TorrazoSplashMainMenu", 10);
	}
}
