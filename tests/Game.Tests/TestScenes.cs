// Scenes of the menus and the story, built in code as their scene files would hold them.
using System.Linq;
using UnityEngine;
using static Scenes;

/// <summary>
/// Builds scenes in code from the statically imported Scenes helpers; StoryTests relies on the
/// object names given here, such as stage_1_3, buttonKickOff and Briefing.
/// </summary>
public static class TestScenes
{
	// Registers the story's scenes: the map, facts, the loading scene and a kicking stage.
	public static void Story ()
	{
		// StoryTests expects to pass through TorrazoFacts and on to level_1_3 under exactly these
		// names.
		Host.RegisterScene ("testMap", Map);
		Host.RegisterScene ("TorrazoFacts", Facts);
		Host.RegisterScene ("ZCGLoadingScene", Loading);
		Host.RegisterScene ("level_1_3", Stage);
	}

	public static void Loading ()
	{
		Essentials ();
		MainCamera ();
		// The loading scene holds only the shared managers, a camera and the loading controller.
		Go ("Loading").AddComponent<LoadingSceneController> ();
	}

	public static void Facts ()
	{
		Essentials ();
		MainCamera ();
		Go ("FactsController").AddComponent<FactsController> ();
		Text ("Facts");
		// Both text objects are top-level, so they can be found by name.
		Text ("tmNowLoading");
	}

	// The Brazil map: stage buttons, the running Torrazo on his path and the briefing page.
	public static void Map ()
	{
		Essentials ();
		MainCamera (0, 0, -10, 0);
		Gesture ();
		GameObject cam = GuiCamera ("Map GUI");
		GameObject layer = GuiLayer (cam);
		// Stages 1 to 3 need 0 stars to unlock and stage 4 needs 4; for example, stage 3 gives the
		// button "stage_1_3" with starToUnlock 0.
		for (int stage = 1; stage <= 4; stage++) StageButton (layer, 1, stage, stage < 4 ? 0 : 4);

		GameObject runner = Go ("TorrazoRun", layer);
		runner.AddComponent<MeshRenderer> ();
		runner.AddComponent<tk2dSpriteAnimator> ();
		TorrazoAnimationController animation = Go ("TorrazoAnimation").AddComponent<TorrazoAnimationController> ();
		// The runner's path has two points, from x -5 to x 5; StoryTests reads the controller's
		// percentage along it before and after a stage is tapped.
		animation.pathBrazil = new[] { Go ("brazil_0", null, -5, 0, 0).transform, Go ("brazil_1", null, 5, 0, 0).transform };

		MapNotifController notice = Go ("MapNotif", layer).AddComponent<MapNotifController> ();
		notice.notif = Go ("mapNotif", notice.gameObject);
		notice.text_notif = Text ("text_notif", notice.notif);
		// The notification child is built first, then hidden until the controller shows it.
		notice.notif.SetActive (false);

		// The briefing page is added last, on the same GUI layer as the stage buttons.
		Briefing (layer);
	}

	static void StageButton (GameObject layer, int level, int stage, int starToUnlock)
	{
		tk2dButton button = Button ("stage_" + level + "_" + stage, layer, null, "OnLevelPressed");
		// The button is created without a target and then aimed at itself, so OnLevelPressed
		// reaches components on its own object, including the LevelStatusController added next.
		button.targetObject = button.gameObject;
		LevelStatusController status = button.gameObject.AddComponent<LevelStatusController> ();
		status.levelID = level;
		status.stageID = stage;
		status.starToUnlock = starToUnlock;
		status.sprite_stage = button.GetComponent<tk2dSprite> ();
		status.text_stage = Text ("text_stage", button.gameObject);
		status.bar = Go ("bar", button.gameObject);
		// Three star sprites, star_1 to star_3, are children of the button; StoryTests expects all
		// of them white once the stage is won with 3 stars.
		status.stars = Enumerable.Range (1, 3).Select (i => Sprite ("star_" + i, button.gameObject).gameObject).ToArray ();
	}

	public static BriefingController Briefing (GameObject layer)
	{
		GameObject page = Go ("Briefing", layer);
		BriefingController briefing = page.AddComponent<BriefingController> ();
		briefing.stars = Enumerable.Range (1, 5).Select (i => Sprite ("briefStar_" + i, page)).ToArray ();
		// The markers and the challenge groups are both listed in bronze, silver, gold order, so
		// index 0 means bronze in each array.
		briefing.selected = new[] { Go ("selectedBronze", page), Go ("selectedSilver", page), Go ("selectedGold", page) };
		briefing.challenges = new[] { "buttonBronze", "buttonSilver", "buttonGold" }.Select (name => {
			GameObject challenge = Go (name, page);
			Button ("button", challenge, null, "");
			Sprite ("lock_icon", challenge);
			return challenge;
		}).ToArray ();
		foreach (string name in new[] { "tutorialBalloon", "lockedBalloon" }) Go (name, page);
		// lockedBalloon is looked up by name right after it is created, so that name must stay
		// unique in the scene.
		Text ("lockedText", Find ("lockedBalloon"));
		foreach (string name in new[] { "stageTitle", "challengeTitle", "challengeInfo", "passingPoint", "challengeLimit" }) Text (name, page);
		Sprite ("limitSprite", page);
		Sprite ("screenShot", page);
		Button ("buttonTutorial", page, null, "");
		// Kick off and close send their messages to the page itself, where the BriefingController
		// sits.
		Button ("buttonKickOff", page, page, "OnKickOff");
		Button ("buttonClose", page, page, "OnCloseBriefing");
		// The page starts 1000 units to the side; StoryTests treats a local position of zero as
		// the briefing being shown.
		page.transform.localPosition = new Vector3 (1000, 0, 0);
		return briefing;
	}

	static GameObject Find (string name) { return GameObject.Find (name); }
}

public static class SceneFlow
{
	/// <summary>
	/// Each name here gets a bare placeholder scene; the list does not include ZCGLoadingScene,
	/// which is registered separately.
	/// </summary>
	public static readonly string[] Names = {
		"testMain", "testMap", "Shop", "LanguageSelector", "TorrazoCredits", "TorrazoLevelEnding", "testTuts",
		"TorrazoComic", "TorrazoComic 2", "TorrazoComic 3", "TorrazoFacts", "TorrazoTrivia", "qte", "level_1_1",
		"level_jersey_1", "level_1_3", "level_jersey_stadium", "level_penalty_smartKeeper", "level_Italy_10_coloseum",
		"level_3_1", "level_3_5"
	};

	// Every scene the game maps to, each with its managers and a camera only; the loading scene goes on.
	public static void RegisterAll ()
	{
		// Each name gets the same builder: the shared managers and a main camera.
		foreach (string name in Names) Host.RegisterScene (name, () => { Scenes.Essentials (); Scenes.MainCamera (); });
		Host.RegisterScene ("ZCGLoadingScene", TestScenes.Loading);
	}
}

public static class MenuScenes
{
	/// <summary>
	/// Adds the generic NotificationController version of the notification object.
	/// </summary>
	public static GameObject Notification () { return Notification<NotificationController> (); }

	// The title menu of testMain: splash, menu buttons, the chapter map and its level select.
	public static void Title ()
	{
		Essentials ();
		MainCamera (0, 0, -1.6f, 0);
		Gesture ();
		foreach (string name in new[] { "Logo", "Title", "Torrazo" }) Go (name, null, 0, 0, 5);
		Go ("splashCollider", null, 0, 0, 2).Box (1.5f);
		NewMainMenuCameraController menu = Go ("MenuController").AddComponent<NewMainMenuCameraController> ();
		string[] names = { "btnStory", "btnLegendary", "btnQuick", "btnShop", "iconInfo", "iconSound", "iconFacebook", "iconTwitter" };
		// Buttons sit in four columns at x = (i % 4) · 0.8 − 1.2, which gives −1.2, −0.4, 0.4 and
		// 1.2; the first four are at y −5.6 and the icons at −6.6. For example, iconSound (i = 5)
		// lands at (−0.4, −6.6).
		GameObject[] items = names.Select ((n, i) => Go (n, null, (i % 4) * 0.8f - 1.2f, i < 4 ? -5.6f : -6.6f, 3).Box (0.5f)).ToArray ();
		// These assignments follow the order of the names array; reordering either one swaps the
		// menu's references.
		menu.btnStory = items [0]; menu.btnLegendary = items [1]; menu.btnQuickplay = items [2]; menu.btnShop = items [3];
		menu.iconInfo = items [4]; menu.iconSound = items [5]; menu.iconFacebook = items [6]; menu.iconTwitter = items [7];
		menu.txt_zkick = Go ("txt_zkick");
		menu.map = Go ("map");
		menu.map.transform.rotation = Quaternion.Euler (0, 0, 30);
		menu.soundSprite = Sprite ("soundSprite");
		GameObject gui = GuiCamera ("tk2dCamera");
		menu.levelSelect = Go ("levelSelect", gui);
		Go ("Header_Brazil", menu.levelSelect);
		Button ("btnBack", menu.levelSelect, menu.gameObject, "OnBackButtonPressed");
		// The level select is hidden only after its header and back button have been added under
		// it.
		menu.levelSelect.SetActive (false);
	}

	// The country menu (MainMenuController) with its quit notification.
	public static void Countries ()
	{
		Essentials ();
		MainCamera ();
		Gesture ();
		Notification ();
		GameObject layer = GuiLayer (GuiCamera ("Menu Camera"));
		MainMenuController menu = layer.AddComponent<MainMenuController> ();
		foreach (string name in new[] { "iconQuit", "Torrazo", "NOTIF" }) Go (name, layer);
		Sprite ("sprtSound", layer);
		menu.startButton = Button ("btnStart", layer, layer, "OnStartPressed").gameObject;
		// Each country button sends "On" + country + "Pressed" to the layer, e.g. OnItalyPressed
		// for btnItaly.
		menu.buttons = new[] { "Brazil", "Italy", "Japan" }.Select (c => Button ("btn" + c, layer, layer, "On" + c + "Pressed").gameObject).ToArray ();
		Button ("btnSound", layer, layer, "OnSoundPressed");
		Button ("btnLanguage", layer, layer, "OnLanguageSelect");
		Button ("btnQuit", layer, layer, "OnQuitPressed");
		Button ("btnMulti", layer, layer, "OnMultiPlayerPressed");
	}

	/// <summary>
	/// A sprite is made for each flag, but only English and Portuguese get buttons.
	/// </summary>
	public static readonly string[] Flags = { "English", "Portuguese", "Japanese", "French", "German", "Italian", "Spanish", "Vietnamese", "Chinese", "Korean", "Thailand" };

	public static void Languages ()
	{
		Essentials ();
		MainCamera ();
		Gesture ();
		GameObject layer = GuiLayer (GuiCamera ("Language Camera"));
		layer.AddComponent<LanguageSelector> ();
		foreach (string flag in Flags) Sprite (flag, layer);
		Button ("btnEnglish", layer, layer, "OnEnglish");
		Button ("btnPortuguese", layer, layer, "OnPortuguese");
	}

	public static void FirstScene ()
	{
		Essentials ();
		MainCamera ();
		Gesture ();
		Notification ();
		GameObject layer = GuiLayer (GuiCamera ("First Camera"));
		// The first-scene controller goes on the GUI layer, which also receives both buttons'
		// messages.
		layer.AddComponent<FirstSceneController> ();
		Button ("btnEnglish", layer, layer, "OnEnglish");
		Button ("btnExit", layer, layer, "OnExitButtonPressed");
	}
}

public static class ShopScenes
{
	// The shop: its controller on the main camera, the 18 items on three pages of a scrolling group (a page
	// is 768 units of the group, six button columns on the screen), the selected item's panel and the
	// shop's notification.
	public static void Shop ()
	{
		Essentials ();
		Camera main = MainCamera ();
		Gesture ();
		// ShopController sits on the main camera, so every shop button below sends its message to
		// that object.
		ShopController shop = main.gameObject.AddComponent<ShopController> ();
		Notification<ShopNotificationController> ();
		GameObject cam = GuiCamera ("Shop Camera");
		GameObject layer = GuiLayer (cam);
		GameObject view = Go ("shopView", layer);
		// Scaling by 9/768 makes 768 units inside the view equal 9 world units, so one page of the
		// group spans 9 world units.
		view.transform.localScale = Vector3.one * (9f / 768f);
		shop.itemsGroup = Go ("Items", view);
		for (int n = 1; n <= 18; n++) {
			GameObject item = Button ("Item" + n, shop.itemsGroup, main.gameObject, "OnSelectItem", n.ToString ()).gameObject;
			// Integer division groups the items in sixes: items 1 to 6 shift by 0, items 7 to 12
			// by 9 and items 13 to 18 by 18, one page width each.
			item.transform.position += new Vector3 ((n - 1) / 6 * 9f, 0, 0);
			foreach (string part in new[] { "imgLight", "imgEquip", "imgOwned" }) Go (part, item);
			Sprite ("imgItem", item);
		}
		shop.pageIndicatorsGroup = Go ("Pages", layer);
		// Three page indicators match the three pages of items.
		for (int p = 1; p <= 3; p++) Sprite ("Page" + p, shop.pageIndicatorsGroup);
		shop.selectedItemName = Text ("selectedItemName", layer);
		shop.selectedItemDesc = Text ("selectedItemDesc", layer);
		shop.selectedItemPriceGroup = Go ("selectedItemPrice", layer);
		Text ("price", shop.selectedItemPriceGroup);
		shop.selectedItemButton = Button ("btnItemAction", layer, main.gameObject, "OnItemAction").gameObject;
		Text ("actionText", shop.selectedItemButton);
		shop.selectedItemBig = Sprite ("selectedItemBig", layer).gameObject;
		shop.selectedItemEquip = Go ("selectedItemEquip", layer);
		shop.selectedItemOwned = Go ("selectedItemOwned", layer);
		shop.currentCategory = Text ("currentCategory", layer);
		shop.playerGold = Text ("playerGold", layer);
		// Paging, back and money all go to the ShopController on the main camera.
		Button ("btnNext", layer, main.gameObject, "OnNextPage");
		Button ("btnPrev", layer, main.gameObject, "OnPrevPage");
		Button ("btnBack", layer, main.gameObject, "OnBackToMenu");
		Button ("btnMoney", layer, main.gameObject, "OnMoneyPressed");
	}
}
