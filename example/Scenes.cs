// The objects a scene of the game holds, built in code with the host's API (the scene files are not here).
// Used by the example and the tests.
using System;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	// ---------------------------------------------------------------- building blocks
	public static GameObject Go (string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = null)
	{
		// Position is local to the parent when one is given, world position otherwise. A null tag
		// leaves the object's default tag.
		GameObject go = new GameObject (name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3 (x, y, z);
		if (tag != null) go.tag = tag;
		return go;
	}

	/// <summary>
	/// Adds a cube collider with edge length size and returns the same object, so calls can be
	/// chained after Go.
	/// </summary>
	public static GameObject Box (this GameObject go, float size = 1f, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider> ();
		box.size = new Vector3 (size, size, size);
		box.isTrigger = trigger;
		return go;
	}

	public static tk2dSprite Sprite (string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = Go (name, parent, x, y);
		go.AddComponent<MeshRenderer> ();
		return go.AddComponent<tk2dSprite> ();
	}

	public static tk2dTextMesh Text (string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = Go (name, parent, x, y);
		go.AddComponent<MeshRenderer> ();
		return go.AddComponent<tk2dTextMesh> ();
	}

	static GameObject gui;
	static int guiCount;
	static int buttons;

	// A button in front of the last GUI camera, sending message [argument] to target when tapped. Each of
	// the next 42 buttons takes its own spot of a 6 x 7 grid, so that no two share a screen position.
	public static tk2dButton Button (string name, GameObject parent, GameObject target, string message, string argument = "")
	{
		GameObject go = Go (name, parent).Box ();
		// The counter runs across all buttons ever made, so the 43rd button wraps to spot 0 and
		// shares it with the first.
		int n = buttons++ % 42;
		// Sets world position from the last GuiCamera, so the parent's own offset is ignored.
		// GuiCamera must have run first, or gui is null. Example: n = 7 gives column 1, row 1: x =
		// 1.5 - 3.75 = -2.25, y = 3.9 - 1.3 = 2.6. The grid spans x -3.75..3.75 and y 3.9..-3.9,
		// at z 10 in front of the camera.
		go.transform.position = gui.transform.position + new Vector3 ((n % 6) * 1.5f - 3.75f, 3.9f - (n / 6) * 1.3f, 10);
		go.AddComponent<MeshRenderer> ();
		go.AddComponent<tk2dSprite> ();
		tk2dButton button = go.AddComponent<tk2dButton> ();
		button.targetObject = target;
		button.messageName = message;
		button.messageArgument = argument;
		return button;
	}

	public static Camera MainCamera (float x = 0, float y = 1.5f, float z = -4, float pitch = 10)
	{
		GameObject go = Go ("Main Camera", null, x, y, z, "MainCamera");
		go.transform.rotation = Quaternion.Euler (pitch, 0, 0);
		return go.AddComponent<Camera> ();
	}

	// The GUI layer: a second camera far from the game world, looking at its own buttons.
	public static GameObject GuiCamera (string name = "GUI Camera")
	{
		// Each new GUI camera sits 1000 units further along x (1000, 2000, ...), so the layers
		// stay apart. It also becomes the camera that later Button calls are placed against.
		GameObject go = gui = Go (name, null, 1000 * ++guiCount, 0, -10);
		go.AddComponent<Camera> ();
		go.AddComponent<tk2dCamera> ();
		return go;
	}

	// Children of a GUI camera are laid out on a plane in front of it.
	public static GameObject GuiLayer (GameObject camera, string name = "Anchor")
	{
		// The z of 10 matches the depth Button uses, so the layer's children share the button
		// plane.
		return Go (name, camera, 0, 0, 10);
	}

	public static void Gesture ()
	{
		GameObject go = Go ("Gesture");
		go.AddComponent<global::Gesture> ();
		go.AddComponent<DragDetector> ();
	}

	// A yes/no notification page of the given kind (NotificationController or one of its subclasses).
	public static GameObject Notification<T> () where T : NotificationController
	{
		// The notification gets its own camera before its buttons, so the buttons are placed in
		// front of it rather than an earlier GUI camera.
		GameObject page = GuiLayer (GuiCamera ("Notification Camera"), "Notification");
		page.AddComponent<T> ();
		Text ("notificationText", page);
		Text ("notificationTitleName", page);
		Sprite ("notificationImage", page);
		Button ("buttonNotificationYes", page, page, "OnButtonYes");
		Button ("buttonNotificationNo", page, page, "OnButtonNo");
		return page;
	}

	// ---------------------------------------------------------------- the managers
	static GameObject[] managers;

	// The prefabs a scene's Essentials object loads (made once after each Host.Reset).
	public static GameObject[] Managers ()
	{
		// Reuses the cached array only while every prefab still exists. A destroyed Unity object
		// compares equal to null, so losing any one rebuilds them all.
		if (managers != null && managers.All (m => m != null)) return managers;
		return managers = Host.Prefab (() => new[] {
			Go ("GameController").Tagged<GameController> (null),
			Go ("Game Data").Tagged<GameData> ("Game Data"),
			Go ("Level Data").Tagged<LevelData> ("Level Data"),
			Go ("AudioController").Tagged<AudioController> (null),
			Go ("Localization").Tagged<Localization> (null),
			Go ("InAppManager").Tagged<InAppManager> (null),
		});
	}

	static GameObject Tagged<T> (this GameObject go, string tag) where T : Component
	{
		go.AddComponent<T> ();
		if (tag != null) go.tag = tag;
		return go;
	}

	public static void Essentials ()
	{
		// Every Essentials object gets the same cached manager array.
		Go ("Essentials").AddComponent<Essentials> ().objectsToLoad = Managers ();
	}

	// ---------------------------------------------------------------- a kicking stage
	// The ball sits at the origin; six target spots stand in front of it and the spawner fills
	// as many as the level data asks with targets.
	public static void Stage ()
	{
		// Gui, Boosts and Notification each make a new GUI camera, and each one's buttons are
		// placed against the camera made just before them.
		Essentials ();
		MainCamera ();
		Gesture ();
		Go ("AudioManager").AddComponent<AudioManager> ();

		GameObject kick = Go ("Kicking Position");
		GameObject ball = Go ("Ball", kick, 0, 0.3f, 0, "ball").Box (0.4f);
		ball.AddComponent<MeshRenderer> ();
		ball.AddComponent<TrailRenderer> ();
		ball.AddComponent<Rigidbody> ().isKinematic = true;
		// Seven materials, named ball_0 to ball_6.
		ball.AddComponent<EventBallController> ().balls = Enumerable.Range (0, 7).Select (i => new Material { name = "ball_" + i }).ToArray ();

		GameObject wall = Go ("wall", null, 0, 5, 40, "wall").Box ();
		wall.transform.localScale = new Vector3 (80, 40, 1);

		GameObject level = Go ("Level");
		// Three near spots at z 6, two medium at z 9 and one far at z 12: six in all, sorted by
		// tag.
		Go ("spot_near_1", level, -1.5f, 0.5f, 6, "targetNEAR");
		Go ("spot_near_2", level, 0, 0.5f, 6, "targetNEAR");
		Go ("spot_near_3", level, 1.5f, 0.5f, 6, "targetNEAR");
		Go ("spot_med_1", level, -3.5f, 0.8f, 9, "targetMED");
		Go ("spot_med_2", level, 3.5f, 0.8f, 9, "targetMED");
		Go ("spot_far_1", level, 0, 1.1f, 12, "targetFAR");
		GameObject target = Host.Prefab (() => {
			GameObject can = Go ("can", null, 0, 0, 0, "target").Box ();
			Go ("can_mesh", can).AddComponent<MeshRenderer> ();
			can.AddComponent<TargetController> ();
			return can;
		});
		Go ("RandomSpawnController").AddComponent<TargetSpawner> ().targetPrefabs.Add (target);

		// The HUD hears of a hit before the controller marks the target as hit.
		Gui ();
		LevelController controller = Go ("LevelController").AddComponent<LevelController> ();
		// The coins start at z -10, behind the main camera at z -4. Their colliders are triggers.
		controller.coins = new[] { Go ("coin_1", null, 0, 0, -10, "coin").Box (0.5f, true), Go ("coin_2", null, 0, 0, -10, "coin").Box (0.5f, true) };
		controller.particles = Enumerable.Range (0, 5).Select (i => Go ("hit_particle_" + i)).ToArray ();
		controller.addTime = Go ("add_time");

		Boosts ();
		Notification<InGameNotificationController> ();
	}

	static void Gui ()
	{
		GameObject cam = GuiCamera ("GUI");
		GameObject layer = GuiLayer (cam);
		NewGUIController gui = cam.AddComponent<NewGUIController> ();
		gui.bar = Go ("bar", layer);
		gui.notif = Go ("notif", layer);
		gui.btnPlayPause = Button ("btnPlayPause", layer, cam, "OnPlayPausePressed").GetComponent<tk2dSprite> ();
		gui.btnSound = Button ("btnSound", layer, cam, "OnSoundPressed").GetComponent<tk2dSprite> ();
		gui.iconGameType = Sprite ("iconGameType", layer);
		gui.spriteGreat = Sprite ("spriteGreat", layer);
		gui.spriteTorrazo = Sprite ("spriteTorrazo", layer);
		gui.spriteMulti = Sprite ("spriteMulti", layer);
		gui.spriteNotif = Sprite ("spriteNotif", gui.notif);
		gui.countTarget = Text ("countTarget", gui.notif);
		gui.maxTarget = Text ("maxTarget", gui.notif);
		gui.spriteTimeAttack = Sprite ("spriteTimeAttack", layer);
		gui.kickAttempt = Text ("kickAttempt", layer);
		gui.textScore = Text ("textScore", layer);
		gui.textScore.gameObject.AddComponent<ScoreLevelController> ();
		gui.textGreat = Text ("textGreat", layer);
		gui.anchorGUI = new[] { Go ("anchorHud", layer) };
		gui.anchorObjective = Go ("anchorObjective", layer);
		gui.bgPlayPause = Go ("bgPlayPause", layer);
		gui.coin = Go ("coinPopup", layer);
		gui.coinText = Text ("coinText", gui.coin);
		gui.scoreMeter = Sprite ("scoreMeter", layer);
		gui.starMeters = new[] { Sprite ("star_1", layer).gameObject, Sprite ("star_2", layer).gameObject, Sprite ("star_3", layer).gameObject };
		gui.mark = Host.Prefab (() => Go ("mark", null, 0, 0, 0, "mark"));
		gui.anchorPoint = layer.transform;
		// Its buttons still take grid spots from the GUI camera's position, since Button sets
		// world position.
		GameObject summary = gui.anchorSummary = Go ("anchorSummary", cam, 0, -2, 10);
		Button ("btnMainMenu", summary, cam, "OnMainMenuPressed");
		Button ("btnReplay", summary, cam, "OnReplayPressed");
		Button ("btnNext", summary, cam, "OnNextLevelPressed");
		Button ("btnExtend", summary, cam, "ExtendGamePressed");
	}

	static void Boosts ()
	{
		GameObject cam = GuiCamera ("Boost Camera");
		GameObject layer = GuiLayer (cam);
		BoostController boost = layer.AddComponent<BoostController> ();
		boost.tmBoostInfo = Text ("tmBoostInfo", layer);
		boost.tmKickOff = Text ("tmKickOff", layer);
		boost.tmCoin = Text ("tmCoin", layer);
		boost.boosts = new[] { Button ("btnTap", layer, layer, "OnTapPressed").gameObject, Button ("btnCoin", layer, layer, "OnCoinPressed").gameObject };
		Button ("btnKickOff", layer, layer, "OnKickOffPressed");
		Button ("btnClose", layer, layer, "OnClosePressed");
	}
}
