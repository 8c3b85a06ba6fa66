// The host: stands in for the Unity player and its scene files (not part of Unity's API). Tests and the
// example use it, and nothing in the game does.
//   Host.Reset ()                      empty world, time 0, no input, Random seeded 0, no scenes, no
//                                      subscribers left on the scripts' static events (a new start)
//   Host.Resetting                     raised by Reset: the package stand-ins clear their own state
//   Host.RegisterScene (name, build)   what Application.LoadLevel (name) builds (a later one replaces it); index = registration order
//   Host.Build (build)                 build objects as one scene load (all exist before any Awake)
//   Host.Prefab (build)                objects made outside the scene (never found or updated)
//   Host.Resource (path, obj)          what Resources.Load (path) returns
//   Host.Step (frames), Host.Run (s)   frames of 1/60 s
//   Host.PointerDown/Move/Up (pos), Host.Tap (pos | gameObject), Host.Drag (from, to, frames)
//   Host.KeyDown/KeyUp (key), Host.PressKey (key), Host.ApplicationPause (paused)
//   Host.Seed (n), Host.SaveFolder, Host.Log, Host.Errors, Host.QuitRequested, Host.OpenedUrls
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static event Action Resetting;

		public static void Reset ()
		{
			if (Resetting != null) Resetting ();
			World.Reset ();
			ClearStaticEvents ();
			Time.Reset ();
			Input.Reset ();
			Random.Seed (0);
			Physics.gravity = new Vector3 (0, -9.81f, 0);
			Application.scenes.Clear ();
			Application.urls.Clear ();
			Application.quit = false;
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Resources.registered.Clear ();
			Debug.log.Clear ();
		}

		// A new start of the game: no script's static event keeps the subscribers of the last run.
		static void ClearStaticEvents ()
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies ()) {
				if (!a.GetReferencedAssemblies ().Any (r => r.Name == "UnityEngine")) continue;
				Type[] types;
				try { types = a.GetTypes (); } catch (ReflectionTypeLoadException e) { types = e.Types.Where (t => t != null).ToArray (); }
				foreach (Type t in types.Where (t => !t.ContainsGenericParameters))
					foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (typeof (Delegate).IsAssignableFrom (f.FieldType) && !f.IsInitOnly && !f.IsLiteral) f.SetValue (null, null);
			}
		}

		public static void RegisterScene (string name, Action build)
		{
			int index = Application.scenes.FindIndex (s => s.Key == name);
			KeyValuePair<string, Action> scene = new KeyValuePair<string, Action> (name, build);
			if (index < 0) Application.scenes.Add (scene);
			else Application.scenes [index] = scene;
		}

		public static void Build (Action build)
		{
			World.BeginBatch ();
			try { build (); } finally { World.EndBatch (); }
		}

		public static T Prefab<T> (Func<T> build)
		{
			bool was = World.prefabMode;
			World.prefabMode = true;
			try { return build (); } finally { World.prefabMode = was; }
		}

		public static void Resource (string path, Object obj) { Resources.registered [path] = obj; }

		public static void Step (int frames = 1) { for (int i = 0; i < frames; i++) World.Frame (); }
		public static void Run (float seconds) { Step ((int)Math.Ceiling (seconds / Time.FrameTime - 1e-3)); }

		public static void PointerDown (Vector2 pos) { Input.mousePosition = pos; Input.pointerDown = true; }
		public static void PointerMove (Vector2 pos) { Input.mousePosition = pos; }
		public static void PointerUp (Vector2 pos) { Input.mousePosition = pos; Input.pointerUp = true; }
		public static void Tap (Vector2 pos) { PointerDown (pos); Step (); PointerUp (pos); Step (); }
		public static void Tap (GameObject go) { Tap (ScreenPoint (go)); }
		public static void Drag (Vector2 from, Vector2 to, int frames)
		{
			PointerDown (from);
			Step ();
			for (int i = 1; i <= frames; i++) { PointerMove (from + (to - from) * ((float)i / frames)); Step (); }
			PointerUp (to);
			Step ();
		}

		// Where an object shows on the screen, through the first enabled camera that sees it (the main camera first).
		public static Vector2 ScreenPoint (GameObject go)
		{
			Camera[] cameras = new[] { Camera.main }.Concat (Object.FindObjectsOfType (typeof (Camera)) as Camera[]).Where (c => c != null && c.enabled).ToArray ();
			foreach (Camera cam in cameras) {
				Vector3 v = cam.WorldToViewportPoint (go.transform.position);
				if (v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1) return new Vector2 (v.x * Screen.width, v.y * Screen.height);
			}
			throw new InvalidOperationException ("No camera sees " + go.name);
		}

		public static void KeyDown (KeyCode key) { Input.held.Add (key); }
		public static void KeyUp (KeyCode key) { Input.held.Remove (key); Input.up.Add (key); }
		public static void PressKey (KeyCode key) { KeyDown (key); Step (); KeyUp (key); Step (); }

		// The player leaves (true) or comes back to (false) the app: OnApplicationPause to every live script.
		public static void ApplicationPause (bool paused)
		{
			foreach (MonoBehaviour mb in World.behaviours.Where (b => b.live).ToList ()) Messages.Send (mb, "OnApplicationPause", paused);
		}

		public static void Seed (int seed) { Random.Seed (seed); }
		public static string SaveFolder { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; } }
		public static IList<string> Log { get { return Debug.log; } }
		public static IList<string> Errors { get { return Debug.log.Where (l => l.StartsWith ("Error")).ToList (); } }
		public static bool QuitRequested { get { return Application.quit; } }
		public static IList<string> OpenedUrls { get { return Application.urls; } }
	}
}
