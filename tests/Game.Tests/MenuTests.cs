/*
 * Exercises the menu scenes through pointer and key input on the test host: the title menu, the
 * country and language pickers, the stage map, chapter browsing, the stage briefing and
 * notifications. Most tests register the flow's scenes and one menu scene built by MenuScenes or
 * TestScenes, load it, then tap named objects, swipe or press Escape and step frames. They then
 * check which objects exist, sprite names, shown texts, camera placement and GameController
 * fields. The Host.Run and RunUntil waits let slides and scene loads finish, so leaving them out
 * changes what the checks find.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J8 to J14: title menu, country menu, languages, stage map, chapter browsing, briefing, notifications.
public class MenuTests : GameTest
{
	/// <summary>
	/// A horizontal ten-frame drag centred on x 512 at y 300; dx -400 runs from x 712 to 312, right
	/// to left, and a positive dx runs left to right.
	/// </summary>
	static void Swipe (float dx) { Host.Drag (new Vector2 (512 - dx / 2, 300), new Vector2 (512 + dx / 2, 300), 10); }

	[Fact]
	public void J8_TitleMenu_SplashStoryMapSwipeAndBack ()
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("testMain", MenuScenes.Title);
		Load ("testMain");
		// Two seconds let the splash come up before the tap that closes it.
		Host.Run (2f);
		Host.Tap (Find ("splashCollider"));
		Assert.True (Controller.splashClosed);
		// Four seconds later the camera has moved down to y -6.1 and the story button is showing.
		Host.Run (4f);
		Assert.Equal (-6.1f, Camera.main.transform.position.y, 2);
		Assert.True (Find ("btnStory").activeSelf);

		Host.Tap (Find ("btnStory"));
		// The map is known to be open once the Brazil header appears; the extra second lets the
		// view settle at a field of view of 42.
		RunUntil (() => Find ("Header_Brazil") != null, 5);
		Host.Run (1f);
		Assert.Null (Find ("btnStory"));
		Assert.Equal (42f, Camera.main.fieldOfView, 1);
		Assert.Equal (0f, Find ("map").transform.eulerAngles.z, 1);

		// A left swipe moves the camera to x 2.2, and a right swipe of the same length brings it
		// back to 0.
		Swipe (-400);
		Host.Run (1f);
		Assert.Equal (2.2f, Camera.main.transform.position.x, 2);
		Swipe (400);
		Host.Run (1f);
		Assert.Equal (0f, Camera.main.transform.position.x, 2);

		// Back removes the level select and restores a field of view of 60.
		Host.Tap (Find ("btnBack"));
		RunUntil (() => Find ("btnStory") != null, 5);
		Assert.Null (Find ("levelSelect"));
		Assert.Equal (60f, Camera.main.fieldOfView, 1);
	}

	[Fact]
	public void TitleMenu_ShopKeepsTheStage_InfoShowsCredits_SoundToggles_PauseReloads ()
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("testMain", MenuScenes.Title);
		Load ("testMain");
		// The splash is marked closed, and level, stage and challenge are set so that the shop
		// check later can see they are kept.
		Controller.splashClosed = true;
		Controller.level = 1; Controller.stage = 4; Controller.challenge = 1;
		NewMainMenuCameraController before = Get<NewMainMenuCameraController> ("MenuController");
		// Pausing reopens the splash; once splashClosed is set again, two steps bring up a new
		// menu camera controller in place of the old one.
		Host.ApplicationPause (true);
		Assert.False (Controller.splashClosed);
		Controller.splashClosed = true;
		Host.Step (2);
		Assert.NotSame (before, Get<NewMainMenuCameraController> ("MenuController"));
		Host.Run (4f);

		// The sound icon flips isSoundOn at once, but its sprite changes only after frames have
		// run.
		Host.Tap (Find ("iconSound"));
		Assert.False (Controller.isSoundOn);
		Host.Step (2);
		Assert.Equal ("sound_off", Get<tk2dSprite> ("soundSprite").CurrentSpriteName);

		Host.Tap (Find ("btnShop"));
		RunUntil (() => Application.loadedLevelName == "Shop", 5);
		Assert.Equal (new[] { 1, 4, 1 }, new[] { Controller.level, Controller.stage, Controller.challenge });

		// The title menu is loaded again under a new name for the info button check.
		Host.RegisterScene ("menu", MenuScenes.Title);
		Load ("menu");
		Host.Run (4f);
		Host.Tap (Find ("iconInfo"));
		RunUntil (() => Application.loadedLevelName == "TorrazoCredits", 5);
	}

	[Fact]
	public void J9_CountryMenu_StartBrazilJapanSoundLanguageQuitAndMultiplayer ()
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("countries", MenuScenes.Countries);
		Load ("countries");
		// The country buttons do not exist until Start is tapped.
		Assert.True (Find ("btnStart").activeSelf);
		Assert.Null (Find ("btnBrazil"));
		Host.Tap (Find ("btnStart"));
		Host.Run (1f);
		Assert.NotNull (Find ("btnBrazil"));

		// Japan opens a notification instead of starting a stage.
		Host.Tap (Find ("btnJapan"));
		Assert.NotNull (Find ("NOTIF"));
		Host.Tap (Find ("btnSound"));
		Assert.False (Controller.isSoundOn);
		Host.Tap (Find ("btnMulti"));
		Assert.Contains (Host.Log, l => l.Contains ("Matchmaking: show dashboard"));

		// Escape asks whether to quit, and while that question is open a tap on Italy does not
		// leave the scene.
		Host.PressKey (KeyCode.Escape);
		Assert.Equal ("Quit game?", Get<tk2dTextMesh> ("notificationText").shownText);
		Host.Tap (Find ("btnItaly"));
		Assert.Equal ("countries", Application.loadedLevelName);
		Host.Tap (Find ("buttonNotificationNo"));
		Assert.False (Host.QuitRequested);

		// With country 2 selected, tapping Italy sets it to 1 and loads a scene with level 2.
		Controller.selectedCountry = 2;
		Host.Tap (Find ("btnItaly"));
		Assert.Equal (1, Controller.selectedCountry);
		RunUntil (() => Application.loadedLevelName != "countries", 5);
		Assert.Equal (2, Controller.level);
	}

	[Fact]
	public void J10_LanguageSelector_PickSwitchesTextsAndGoesBack ()
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("LanguageSelector", MenuScenes.Languages);
		Host.RegisterScene ("testMap", TestScenes.Map);
		Load ("testMap");
		// Facts are off, so the change lands straight on the language selector.
		Controller.factsEnable = false;
		Controller.stage = 2;
		EventManager.ChangeLevel ("languageSelector", 1, 2, 0);
		RunUntil (() => Application.loadedLevelName == "LanguageSelector", 5);
		Host.Step ();
		// The current language, English, is dimmed to half alpha, and the other is shown at full
		// alpha.
		Assert.Equal (0.5f, Get<tk2dSprite> ("English").color.a);
		Assert.Equal (1f, Get<tk2dSprite> ("Portuguese").color.a);

		// Picking Portuguese returns to the map, now with Portuguese texts.
		Host.Tap (Find ("btnPortuguese"));
		RunUntil (() => Application.loadedLevelName == "testMap", 5);
		Host.Step ();
		Assert.Equal ("Brasil\nFase 2", Get<tk2dTextMesh> ("stageTitle").shownText);
		EventManager.ChangeLevel ("languageSelector", 1, 2, 0);
		RunUntil (() => Application.loadedLevelName == "LanguageSelector", 5);
		Host.Step ();
		// Reopening the selector now dims Portuguese instead.
		Assert.Equal (0.5f, Get<tk2dSprite> ("Portuguese").color.a);
		Assert.Equal (1f, Get<tk2dSprite> ("English").color.a);
	}

	[Fact]
	public void LanguageSelector_EscapeGoesBack ()
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("LanguageSelector", MenuScenes.Languages);
		Load ("testMain");
		EventManager.ChangeLevel ("languageSelector", 1, 1, 0);
		RunUntil (() => Application.loadedLevelName == "LanguageSelector", 5);
		// Escape returns to the scene the selector was opened from.
		Host.PressKey (KeyCode.Escape);
		RunUntil (() => Application.loadedLevelName == "testMain", 5);
	}

	[Fact]
	public void J10_FirstScene_PickLoadsTheMainScene_ExitAsksFirst ()
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("first", MenuScenes.FirstScene);
		Load ("first");
		// Exit opens the yes/no notification, and a language tap is ignored while it is up.
		Host.Tap (Find ("btnExit"));
		Assert.True (Find ("buttonNotificationYes").activeSelf);
		Host.Tap (Find ("btnEnglish"));
		Assert.Equal ("first", Application.loadedLevelName);
		Host.Tap (Find ("buttonNotificationNo"));
		Assert.False (Host.QuitRequested);
		// Once the notification is dismissed, the same language tap loads testMain.
		Host.Tap (Find ("btnEnglish"));
		Assert.Equal ("testMain", Application.loadedLevelName);
	}

	[Fact]
	public void J11_StageMap_LockedTapNotifies_UnlockedTapRunsAndOpensTheBriefing ()
	{
		TestScenes.Story ();
		Load ("testMap");
		// Stage 1-4 is locked, and tapping it tells how many stars unlock it.
		Host.Tap (Find ("stage_1_4"));
		Assert.Equal ("Get 4 stars\nto unlock", Get<tk2dTextMesh> ("text_notif").shownText);
		// An unlocked stage shows no notification and sets the runner playing its run clip.
		Host.Tap (Find ("stage_1_2"));
		Assert.Null (Find ("mapNotif"));
		Assert.Equal ("run", Get<tk2dSpriteAnimator> ("TorrazoRun").CurrentClip.name);
		RunUntil (() => Find ("Briefing").transform.localPosition == Vector3.zero);
		// The runner ends at x -5 plus 10 times 0.11, which is -3.9.
		Assert.Equal (-5f + 10f * 0.11f, Find ("TorrazoRun").transform.position.x, 2);
		Assert.Equal (2, Controller.stage);
	}

	[Fact]
	public void LevelStatus_ShowsStarsAndBadgesAndLocksChapterThree ()
	{
		TestScenes.Story ();
		Load ("testMap", 1);
		// Star entries of 1, 4 and 5 for the first three stages are saved, and a step lets the map
		// redraw from them.
		Data.gameStars [0] = 1;
		Data.gameStars [1] = 4;
		Data.gameStars [2] = 5;
		EventManager.OnSaveProgress ();
		Host.Step ();
		LevelStatusController one = Get<LevelStatusController> ("stage_1_1");
		Assert.True (one.bar.activeSelf);
		// With one star, stage 1 shows its bar and greys its third star to 0.2.
		Assert.Equal (new Color (0.2f, 0.2f, 0.2f), one.stars [2].GetComponent<tk2dSprite> ().color);
		// Four stars give the silver badge, and five give the gold.
		Assert.Equal ("chapter_silver", Get<tk2dSprite> ("stage_1_2").CurrentSpriteName);
		Assert.Equal ("chapter_gold", Get<tk2dSprite> ("stage_1_3").CurrentSpriteName);
		// Stage 4 keeps a white sprite and shows no bar.
		Assert.Equal (Color.white, Get<tk2dSprite> ("stage_1_4").color);
		Assert.False (Get<LevelStatusController> ("stage_1_4").bar.activeSelf);

		// While the briefing is open the map's stage buttons are disabled, and closing it enables
		// them again.
		EventManager.BriefingLoad ();
		Assert.False (Get<tk2dButton> ("stage_1_2").enabled);
		EventManager.BriefingClose ();
		Assert.True (Get<tk2dButton> ("stage_1_2").enabled);
	}

	[Fact]
	public void J12_ChapterBrowsing_FreePlayPagesWorldMapAndQuickPlay ()
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("Chapter Select", Scenes.Essentials);
		// A hand-built browsing scene: a free play pager with three slider dots, a globe with a
		// WorldMapController, a target named rio above it, and a quick play button with a text and
		// a gear.
		Host.RegisterScene ("browse", () => {
			Scenes.Essentials ();
			Scenes.MainCamera (0, 0, -10, 0);
			Scenes.Gesture ();
			FreePlayController free = Scenes.Go ("FreePlay").AddComponent<FreePlayController> ();
			free.HUDcam = Scenes.Go ("HUDcam");
			free.slider = new[] { Scenes.Sprite ("slider_1"), Scenes.Sprite ("slider_2"), Scenes.Sprite ("slider_3") };
			GameObject globe = Scenes.Go ("globe", null, 0, -3, 0, "ball").Box (2);
			globe.AddComponent<WorldMapController> ();
			Scenes.Go ("rio", null, 0, 2, 0, "target").Box (1);
			GameObject quick = Scenes.Go ("btnQuick");
			quick.AddComponent<BtnQuickController> ();
			Scenes.Sprite ("bg_ring", quick);
			Scenes.Sprite ("sprite", quick);
			Scenes.Text ("txt_quick", quick);
			Scenes.Go ("gear", quick).AddComponent<RotateGear> ();
		});
		Load ("browse");
		// The quick play text starts dimmed at red 0.5 and reaches 1 once unlockedLevelCount is
		// raised to 3 and ten steps have run.
		Assert.Equal (0.5f, Get<tk2dTextMesh> ("txt_quick").color.r);
		Controller.unlockedLevelCount = 3;
		Host.Step (10);
		Assert.Equal (1f, Get<tk2dTextMesh> ("txt_quick").color.r);
		Assert.Equal (10f, Find ("gear").transform.eulerAngles.z, 0);

		Host.Run (1f);
		Swipe (-400);
		Host.Run (1f);
		// A left swipe pages the HUD camera to x 800 and moves the lit dot to the second slider.
		Assert.Equal (800f, Find ("HUDcam").transform.position.x, 1);
		Assert.Equal ("slider_on", Get<tk2dSprite> ("slider_2").CurrentSpriteName);
		Assert.Equal ("slider_off", Get<tk2dSprite> ("slider_1").CurrentSpriteName);

		Vector2 globe = Host.ScreenPoint (Find ("globe"));
		// A right-to-left drag across the globe spins it to 101 degrees.
		Host.Drag (globe + new Vector2 (40, 0), globe - new Vector2 (40, 0), 10);
		Host.Run (1f);
		Assert.Equal (101f, Find ("globe").transform.eulerAngles.z, 0);
		// Tapping the rio target loads Chapter Select at once.
		Host.Tap (Find ("rio"));
		Assert.Equal ("Chapter Select", Application.loadedLevelName);
	}

	[Fact]
	public void J13_Briefing_ShowsTheStageAndStartsTheChosenChallenge ()
	{
		TestScenes.Story ();
		Load ("testMap", 1);
		// Stage 5 with three stars, stepped once so the briefing reads them.
		Controller.stage = 5;
		Data.gameStars [4] = 3;
		Host.Step ();
		EventManager.BriefingLoad ();
		Assert.Equal ("Brazil\nStage 5", Get<tk2dTextMesh> ("stageTitle").shownText);
		Assert.Equal ("60 secs", Get<tk2dTextMesh> ("challengeLimit").shownText);
		Assert.Equal ("600 pts", Get<tk2dTextMesh> ("passingPoint").shownText);
		// With three stars, star 3 is on and star 4 is off.
		Assert.Equal ("star_on", Get<tk2dSprite> ("briefStar_3").CurrentSpriteName);
		Assert.Equal ("star_off", Get<tk2dSprite> ("briefStar_4").CurrentSpriteName);

		GameObject tutorial = Find ("buttonTutorial");
		// Holding the pointer on the tutorial button shows its balloon, and releasing it hides the
		// balloon.
		Host.PointerDown (Host.ScreenPoint (tutorial));
		Host.Step ();
		Assert.NotNull (Find ("tutorialBalloon"));
		Host.PointerUp (Host.ScreenPoint (tutorial));
		Host.Step ();
		Assert.Null (Find ("tutorialBalloon"));

		// Gold stays locked below four stars; the tap lands on the button's first child.
		Host.Tap (Find ("buttonGold").transform.GetChild (0).gameObject);
		Assert.Equal ("Get 4 stars\nto unlock gold", Get<tk2dTextMesh> ("lockedText").shownText);
		// With three stars silver is open: the tap selects it and lowers the limit from 60 to 50
		// seconds.
		Host.Tap (Find ("buttonSilver").transform.GetChild (0).gameObject);
		Assert.Null (Find ("lockedBalloon"));
		Assert.NotNull (Find ("selectedSilver"));
		Assert.Equal ("50 secs", Get<tk2dTextMesh> ("challengeLimit").shownText);
		// Kick-off with silver sets challenge 1 and sets nextScene to level_1_5 within half a
		// second.
		Host.Tap (Find ("buttonKickOff"));
		Host.Run (0.5f);
		Assert.Equal (1, Controller.challenge);
		Assert.Equal ("level_1_5", Controller.nextScene);
	}

	[Fact]
	public void Briefing_LocksSilverBelowThreeStars_ShowsBallLimits_AndClosesOnEscape ()
	{
		TestScenes.Story ();
		Load ("testMap", 1);
		// Two stars on stage 1 keep silver locked.
		Data.gameStars [0] = 2;
		Host.Step ();
		EventManager.BriefingLoad ();
		// Stage 1 is limited by balls rather than by time.
		Assert.Equal ("10 balls", Get<tk2dTextMesh> ("challengeLimit").shownText);
		Host.Tap (Find ("buttonSilver").transform.GetChild (0).gameObject);
		Assert.Equal ("Get 3 stars\nto unlock silver", Get<tk2dTextMesh> ("lockedText").shownText);
		// Kick-off while the locked choice is picked sets no next scene.
		Host.Tap (Find ("buttonKickOff"));
		Host.Run (0.5f);
		Assert.True (string.IsNullOrEmpty (Controller.nextScene));
		// Escape closes the briefing by moving it out to x 1000.
		Host.PressKey (KeyCode.Escape);
		Assert.Equal (1000f, Find ("Briefing").transform.localPosition.x);
	}

	[Fact]
	public void Briefing_KickOffWorksInTheNextBriefingAfterALockedChallenge ()
	{
		TestScenes.Story ();
		Load ("testMap");
		// Trying the locked silver and then leaving with Escape must not stop the kick-off in a
		// later briefing.
		EventManager.BriefingLoad ();
		Host.Tap (Find ("buttonSilver").transform.GetChild (0).gameObject);
		Host.PressKey (KeyCode.Escape);
		Controller.stage = 2;
		EventManager.BriefingLoad ();
		Host.Tap (Find ("buttonKickOff"));
		Host.Run (0.5f);
		Assert.Equal ("level_1_2", Controller.nextScene);
	}

	[Fact]
	public void J14_Notifications_OpenPauseAndCloseOrQuit ()
	{
		// A page and a main menu notification controller make up the whole scene.
		Host.RegisterScene ("notif", () => {
			Scenes.Essentials ();
			MenuScenes.Notification ();
			Scenes.Go ("NotificationPage");
			Scenes.Go ("post").AddComponent<MainMenuNotificationController> ();
		});
		Load ("notif");
		Assert.Null (Find ("notificationText"));
		bool paused = false;
		// Opening a notification raises the page open event, which is caught here.
		EventManager.onParamPageOpenE += () => paused = true;
		// A close notification shows its text and image and a yes button, with no no button.
		EventManager.OpenNotification ("close", "Hello", true, false, "item_like");
		Assert.True (paused);
		Assert.Equal ("Hello", Get<tk2dTextMesh> ("notificationText").shownText);
		Assert.Equal ("item_like", Get<tk2dSprite> ("notificationImage").CurrentSpriteName);
		Assert.Null (Find ("buttonNotificationNo"));
		Host.Tap (Find ("buttonNotificationYes"));
		Assert.Null (Find ("notificationText"));

		// A quit notification has both buttons: no keeps the game running, and yes asks the host
		// to quit.
		EventManager.OpenNotification ("quit", "Quit game?", true, true);
		Host.Tap (Find ("buttonNotificationNo"));
		Assert.False (Host.QuitRequested);
		EventManager.OpenNotification ("quit", "Quit game?", true, true);
		Host.Tap (Find ("buttonNotificationYes"));
		Assert.True (Host.QuitRequested);
	}

	[Fact]
	public void J14_PostingFromTheSummary_ShowsProgressThenTheFailure ()
	{
		// The post button sits in the summary anchor, and the notification objects are made before
		// the stage's own objects.
		Play (1, 1, 0, () => Scenes.Button ("btnPost", Find ("anchorSummary"), Find ("GUI"), "PostToSocialMedia"), () => {
			GameObject page = Scenes.Go ("NotificationPage");
			foreach (string name in new[] { "notificationTitleName", "notificationText" }) Scenes.Text (name, page);
			Scenes.Sprite ("notificationImage", page);
			Scenes.Go ("buttonNotificationYes", page);
			Scenes.Go ("buttonNotificationNo", page);
			Scenes.Go ("menuNotif").AddComponent<MainMenuNotificationController> ();
			Scenes.Go ("abstractNotif").AddComponent<NotificationAbstract> ();
		});
		// The page waits off screen at x 2000.
		Assert.Equal (2000f, Find ("NotificationPage").transform.localPosition.x);
		EventManager.GameOverNotif (true);
		Host.Tap (Find ("btnPost"));
		// Posting slides the page to x 387 with a progress text and no yes button.
		Assert.Equal (387f, Find ("NotificationPage").transform.localPosition.x);
		Assert.Equal ("Posting to\nFacebook ...", Get<tk2dTextMesh> ("notificationText").shownText);
		Assert.Equal ("item_like", Get<tk2dSprite> ("notificationImage").CurrentSpriteName);
		Assert.Null (Find ("buttonNotificationYes"));
		// One frame later the post has failed, and a yes button is back to close the page.
		Host.Step ();
		Assert.Equal ("Sorry", Get<tk2dTextMesh> ("notificationTitleName").shownText);
		Assert.Equal ("Post\nFailed", Get<tk2dTextMesh> ("notificationText").shownText);
		Assert.NotNull (Find ("buttonNotificationYes"));
	}
}
