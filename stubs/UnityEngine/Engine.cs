// Stand-in for Unity's static services and built-in components (UnityEngine: Time, Input, Screen,
// Application, Debug, Physics, Resources, Gizmos, coroutine instructions, Rigidbody, colliders, renderers,
// Camera, GUITexture, assets, attributes, enums). Plain: nothing is drawn or heard, physics only moves
// bodies and reports contacts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed class Time
	{
		internal const float FrameTime = 1f / 60f;
		static float scale = 1f;
		internal static float fixedTime, realTime;
		internal static bool inFixed;
		static float frameDelta;
		public static float time { get; internal set; }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float realtimeSinceStartup { get { return realTime; } }
		public static float timeScale { get { return scale; } set { scale = Math.Max (0f, value); } }
		internal static void Advance ()
		{
			// Each Advance adds a fixed 1/60 s scaled by timeScale, whatever real time passed,
			// while Unity's deltaTime follows the measured frame length. For example, with
			// timeScale 0.5 a frame adds 1/120 s of game time.
			frameDelta = Math.Min (FrameTime, maximumDeltaTime) * scale;
			time += frameDelta;
			realTime += FrameTime;
		}
		internal static void Reset ()
		{
			time = fixedTime = realTime = frameDelta = 0f;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
		}
	}

	public sealed class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();
		internal static bool pointerDown, pointerUp;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKey (KeyCode key) { return held.Contains (key); }
		public static bool GetKeyUp (KeyCode key) { return up.Contains (key); }
		/// <summary>
		/// Only button 0 is ever reported here, and buttons 1 and 2 always give false, while Unity
		/// reports them as well.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return button == 0 && pointerDown; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && pointerUp; }
		internal static void EndFrame () { up.Clear (); pointerDown = pointerUp = false; }
		internal static void Reset () { EndFrame (); held.Clear (); mousePosition = Vector3.zero; }
	}

	public sealed class Screen
	{
		/// <summary>
		/// The screen is fixed at 1024 by 768 here, while Unity reports the real window or display
		/// size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public sealed class Application
	{
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>> ();
		internal static readonly List<string> urls = new List<string> ();
		internal static bool quit;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; }
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get; internal set; } = Path.Combine (Path.GetTempPath (), "torrazo-saves");

		public static void LoadLevel (int index)
		{
			if (index < 0 || index >= scenes.Count) Debug.LogError ("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			else World.levelToLoad = scenes [index].Key;
		}

		public static void LoadLevel (string name)
		{
			if (!scenes.Any (s => s.Key == name)) Debug.LogError ("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else World.levelToLoad = name;
		}

		public static void Quit () { quit = true; Debug.Log ("Application.Quit"); }
		/// <summary>
		/// Nothing is opened here: the address is only recorded and logged, while Unity hands it to
		/// the system to open.
		/// </summary>
		public static void OpenURL (string url) { urls.Add (url); Debug.Log ("Application.OpenURL " + url); }

		// End of frame: every object not kept is destroyed, the scene is built, the kept objects hear of it.
		internal static void Load (string name)
		{
			int index = scenes.FindIndex (s => s.Key == name);
			foreach (GameObject go in World.all.Where (g => g.transform.parent == null && !g.keep && !g.prefab).ToList ()) World.DestroyNow (go);
			List<GameObject> kept = World.all.Where (g => g.keep && !g.destroyed).ToList ();
			loadedLevel = index;
			loadedLevelName = name;
			Host.Build (scenes [index].Value);
			foreach (GameObject go in kept)
				foreach (GameObject g in World.Subtree (go).ToList ())
					foreach (MonoBehaviour mb in g.comps.OfType<MonoBehaviour> ().ToList ())
						if (mb.live) Messages.Send (mb, "OnLevelWasLoaded", index);
		}
	}

	public sealed class Debug
	{
		internal static readonly List<string> log = new List<string> ();
		static void Write (string level, object message)
		{
			string line = level + ": " + message;
			log.Add (line);
			Console.WriteLine (line);
		}
		public static void Log (object message) { Write ("Log", message); }
		public static void LogError (object message) { Write ("Error", message); }
		public static void LogWarning (object message) { Write ("Warning", message); }
	}

	public class Physics
	{
		internal static readonly HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>> ();
		public static Vector3 gravity { get; set; } = new Vector3 (0, -9.81f, 0);

		static IEnumerable<Collider> Colliders ()
		{
			return World.Live ().SelectMany (g => g.comps.OfType<Collider> ()).Where (c => c.enabled && !c.destroyed).ToList ();
		}

		/// <summary>
		/// Hits are tested against each collider's axis-aligned world box, not against its true
		/// shape as in Unity.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit ();
			float best = distance;
			bool found = false;
			foreach (Collider c in Colliders ()) {
				if (c.gameObject.layer == 2) continue;
				float d;
				// Because tmin starts at 0, a ray that begins inside a box hits it at distance 0,
				// whereas Unity does not report a collider that the ray starts inside.
				if (c.Bounds ().Intersect (ray, out d) && d <= best) {
					best = d;
					found = true;
					hitInfo = new RaycastHit { collider = c, point = ray.GetPoint (d) };
				}
			}
			return found;
		}
		public static bool Raycast (Ray ray, out RaycastHit hitInfo) { return Raycast (ray, out hitInfo, Mathf.Infinity); }

		// Moves the non-kinematic bodies (in sub-steps, so that a fast ball does not pass through a target), then
		// reports the contacts that began: triggers when a body is involved, collisions when a moving body is.
		internal static void Step (float dt)
		{
			// Bodies here are only moved, never pushed apart: overlapping colliders are reported
			// but not resolved, while Unity also stops or bounces bodies on contact.
			List<Rigidbody> bodies = World.Live ().SelectMany (g => g.comps.OfType<Rigidbody> ()).ToList ();
			foreach (Rigidbody rb in bodies) {
				Collider own = rb.GetComponent<Collider> ();
				if (rb.isKinematic || rb.destroyed) {
					if (own != null && !rb.destroyed) Touch (own, false);
					continue;
				}
				Vector3 v = rb.velocity + (rb.useGravity ? gravity : Vector3.zero) * dt + rb.acceleration * dt;
				rb.acceleration = Vector3.zero;
				rb.velocity = v * Mathf.Clamp01 (1f - rb.drag * dt);
				Transform t = rb.transform;
				Vector3 w = rb.angularVelocity;
				// maxAngularVelocity is ignored here, while Unity clamps the spin to it.
				if (w.sqrMagnitude > 1e-8f) t.rotation = Quaternion.AngleAxis (w.magnitude * Mathf.Rad2Deg * dt, w) * t.rotation;
				Vector3 delta = rb.velocity * dt;
				float extent = own == null ? 1f : Math.Max (0.05f, own.Bounds ().MinExtent ());
				int steps = Math.Min (50, Math.Max (1, (int)Math.Ceiling (delta.magnitude / extent)));
				for (int i = 0; i < steps && !rb.destroyed && !rb.isKinematic; i++) {
					t.position += delta / steps;
					if (own != null) Touch (own, true);
				}
			}
			// Pairs that stop touching are dropped silently, and nothing is sent while they keep
			// touching. Unity sends OnTriggerExit and OnCollisionExit when contact ends, and its
			// stay messages while it lasts.
			contacts.RemoveWhere (p => p.Item1.destroyed || p.Item2.destroyed || !p.Item1.enabled || !p.Item2.enabled
				|| !p.Item1.gameObject.activeInHierarchy || !p.Item2.gameObject.activeInHierarchy || !p.Item1.Bounds ().Overlaps (p.Item2.Bounds ()));
		}

		// The body a collider belongs to: a rigidbody on its object or on a parent (colliders of one body never touch).
		static Rigidbody Body (Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) {
				Rigidbody rb = t.GetComponent<Rigidbody> ();
				if (rb != null) return rb;
			}
			return null;
		}

		static void Touch (Collider own, bool moving)
		{
			Box mine = own.Bounds ();
			foreach (Collider other in Colliders ()) {
				if (other.gameObject == own.gameObject || own.destroyed || !own.enabled || !own.gameObject.activeInHierarchy || !other.Bounds ().Overlaps (mine)) continue;
				Rigidbody otherBody = Body (other);
				if (otherBody != null && otherBody == Body (own)) continue;
				bool trigger = own.isTrigger || other.isTrigger;
				if (!trigger && !moving && (otherBody == null || otherBody.isKinematic)) continue;
				Tuple<Collider, Collider> key = own.GetHashCode () < other.GetHashCode () ? Tuple.Create (own, other) : Tuple.Create (other, own);
				if (!contacts.Add (key)) continue;
				if (trigger) {
					own.gameObject.SendMessage ("OnTriggerEnter", other);
					other.gameObject.SendMessage ("OnTriggerEnter", own);
				} else {
					own.gameObject.SendMessage ("OnCollisionEnter", new Collision (other));
					other.gameObject.SendMessage ("OnCollisionEnter", new Collision (own));
				}
			}
		}
	}

	// World-space box of a collider.
	internal struct Box
	{
		public Vector3 min, max;
		public bool Overlaps (Box o)
		{
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		}
		public float MinExtent () { return Math.Min (max.x - min.x, Math.Min (max.y - min.y, max.z - min.z)) / 2f; }
		public bool Intersect (Ray r, out float dist)
		{
			float tmin = 0f, tmax = float.MaxValue;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			dist = 0f;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (d [i]) < 1e-9f) { if (o [i] < lo [i] || o [i] > hi [i]) return false; continue; }
				float a = (lo [i] - o [i]) / d [i], b = (hi [i] - o [i]) / d [i];
				if (a > b) { float s = a; a = b; b = s; }
				tmin = Math.Max (tmin, a);
				tmax = Math.Min (tmax, b);
				if (tmin > tmax) return false;
			}
			dist = tmin;
			return true;
		}
	}

	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object> ();
		public static Object Load (string path)
		{
			Object o;
			if (registered.TryGetValue (path, out o)) return o;
			string file = Path.Combine (AppContext.BaseDirectory, "Assets", "Resources", path + ".txt");
			return File.Exists (file) ? new TextAsset (File.ReadAllBytes (file)) { name = Path.GetFileName (path) } : null;
		}
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine (Vector3 from, Vector3 to) { }
	}

	// ---------------------------------------------------------------- coroutines
	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator> ();
		internal MonoBehaviour owner;
		internal string name;
		internal int startFrame;
		internal bool done;
		internal Coroutine waitFor;
		internal float waitUntil;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	// ---------------------------------------------------------------- physics components
	public class Rigidbody : Component
	{
		internal Vector3 acceleration;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;
		public void AddForce (Vector3 force, ForceMode mode)
		{
			switch (mode) {
			case ForceMode.Force: acceleration += force / mass; break;
			case ForceMode.Acceleration: acceleration += force; break;
			}
		}
		public void AddForce (Vector3 force) { AddForce (force, ForceMode.Force); }
		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			float d = away.magnitude;
			if (explosionRadius > 0 && d > explosionRadius) return;
			float falloff = explosionRadius > 0 ? 1f - d / explosionRadius : 1f;
			AddForce ((d > 1e-5f ? away / d : Vector3.up) * explosionForce * falloff);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		internal virtual Vector3 Size { get { return Vector3.one; } }
		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal Box Bounds ()
		{
			Vector3 h = Size / 2f;
			Box b = new Box { min = new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue), max = new Vector3 (float.MinValue, float.MinValue, float.MinValue) };
			for (int i = 0; i < 8; i++) {
				Vector3 c = transform.TransformPoint (Center + new Vector3 ((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				b.min = new Vector3 (Math.Min (b.min.x, c.x), Math.Min (b.min.y, c.y), Math.Min (b.min.z, c.z));
				b.max = new Vector3 (Math.Max (b.max.x, c.x), Math.Max (b.max.y, c.y), Math.Max (b.max.z, c.z));
			}
			return b;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
		internal override Vector3 Size { get { return size; } }
		internal override Vector3 Center { get { return center; } }
	}

	public class Collision
	{
		readonly Collider other;
		internal Collision (Collider other) { this.other = other; }
		/// <summary>
		/// Only the other collider's own object is searched here, while Unity gives the attached
		/// rigidbody, which may sit on a parent.
		/// </summary>
		public Rigidbody rigidbody { get { return other.GetComponent<Rigidbody> (); } }
		public Collider collider { get { return other; } }
		public Transform transform { get { return other.transform; } }
		public GameObject gameObject { get { return other.gameObject; } }
	}

	// ---------------------------------------------------------------- rendering (state only)
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		/// <summary>
		/// The getter returns the stored material itself, while Unity's Renderer.material makes a
		/// per-renderer copy on first use and returns that.
		/// </summary>
		public Material material { get { return mats.Length > 0 ? mats [0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats [0] = value; } }
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
	}
	public class MeshRenderer : Renderer { }
	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}
	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}
	public sealed class Mesh : Object { }
	public class Material : Object { }
	public class Texture : Object { }
	public sealed class Texture2D : Texture { }
	public sealed class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset (byte[] data) { this.data = data; }
		public TextAsset (string text) : this (System.Text.Encoding.UTF8.GetBytes (text)) { }
		public byte[] bytes { get { return data; } }
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main {
			get { return World.Live ().Where (g => g.tag == "MainCamera").SelectMany (g => g.comps.OfType<Camera> ()).FirstOrDefault (c => c.enabled); }
		}
		public static Camera mainCamera { get { return main; } }
		public float fieldOfView { get; set; } = 60f;
		float Tan { get { return (float)Math.Tan (fieldOfView * Mathf.Deg2Rad / 2f); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint (Vector3 position)
		{
			Vector3 l = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			float z = Math.Abs (l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3 ((l.x / (z * Tan * Aspect) + 1f) / 2f, (l.y / (z * Tan) + 1f) / 2f, l.z);
		}
		Vector3 Direction (Vector3 screen)
		{
			float x = (screen.x / Screen.width * 2f - 1f) * Tan * Aspect, y = (screen.y / Screen.height * 2f - 1f) * Tan;
			return transform.rotation * new Vector3 (x, y, 1f);
		}
		public Vector3 ScreenToWorldPoint (Vector3 position) { return transform.position + Direction (position) * position.z; }
		public Ray ScreenPointToRay (Vector3 position) { return new Ray (transform.position, Direction (position)); }
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest (Vector3 screenPosition)
		{
			GUITexture g = this as GUITexture;
			if (g == null) return false;
			Vector3 p = transform.position;
			Rect r = g.pixelInset;
			return new Rect (p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height).Contains (screenPosition);
		}
	}
	public sealed class GUITexture : GUIElement
	{
		public Rect pixelInset { get; set; }
	}

	// ---------------------------------------------------------------- attributes and enums
	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent (Type requiredComponent) { type = requiredComponent; }
	}
	public enum ForceMode { Force = 0, Acceleration = 5 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
	public enum KeyCode { Escape = 27, A = 97, D = 100, S = 115, W = 119 }
}
