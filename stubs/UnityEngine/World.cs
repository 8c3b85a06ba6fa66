// Stand-in for Unity's player loop (not part of Unity's API): the one world of objects, the lifecycle
// messages in Unity's order, coroutines, Invoke, delayed Destroy, the serializer's defaults, Instantiate's
// cloning and scene loading. Driven by Host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> all = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static readonly List<Pending> invokes = new List<Pending> ();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>> ();
		static readonly List<GameObject> batch = new List<GameObject> ();
		internal static int batchDepth, frame, order;
		internal static bool prefabMode;
		internal static string levelToLoad;

		internal class Pending
		{
			public MonoBehaviour mb; public string name; public float time;
			public Pending (MonoBehaviour mb, string name, float time) { this.mb = mb; this.name = name; this.time = time; }
		}

		internal static void Register (GameObject go)
		{
			go.order = order++;
			go.prefab = prefabMode;
			all.Add (go);
			if (batchDepth > 0) batch.Add (go);
		}

		internal static IEnumerable<GameObject> Live ()
		{
			return all.Where (g => !g.destroyed && !g.IsPrefab && g.activeInHierarchy).ToList ();
		}

		internal static IEnumerable<GameObject> Subtree (GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToList ())
				foreach (GameObject g in Subtree (c.go)) yield return g;
		}

		// ---------------------------------------------------------------- lifecycle
		internal static void Added (MonoBehaviour mb)
		{
			behaviours.Add (mb);
			if (batchDepth == 0 || !batch.Contains (mb.go)) Refresh (mb);
		}

		internal static void BeginBatch () { batchDepth++; }
		internal static void EndBatch ()
		{
			if (--batchDepth > 0) return;
			List<GameObject> made = batch.ToList ();
			batch.Clear ();
			foreach (GameObject go in made) foreach (MonoBehaviour mb in go.comps.OfType<MonoBehaviour> ().ToList ()) Refresh (mb);
		}

		// Brings a behaviour's Awake / OnEnable / OnDisable in line with its object's state.
		internal static void Refresh (MonoBehaviour mb)
		{
			if (mb.destroyed || mb.go.IsPrefab) return;
			bool active = mb.go.activeInHierarchy;
			if (active && !mb.awoken) {
				if (batchDepth > 0 && batch.Contains (mb.go)) return;
				mb.awoken = true;
				Messages.Send (mb, "Awake", null);
				if (mb.destroyed) return;
			}
			bool shouldLive = active && mb.isEnabled && mb.awoken;
			if (shouldLive && !mb.live) {
				mb.live = true;
				Messages.Send (mb, "OnEnable", null);
			} else if (!shouldLive && mb.live) {
				mb.live = false;
				Messages.Send (mb, "OnDisable", null);
			}
		}

		internal static void ActiveChanged (GameObject go)
		{
			foreach (GameObject g in Subtree (go).ToList ()) {
				if (!g.activeInHierarchy) coroutines.RemoveAll (c => c.owner.go == g);
				foreach (MonoBehaviour mb in g.comps.OfType<MonoBehaviour> ().ToList ()) Refresh (mb);
			}
		}

		internal static void QueueDestroy (Object obj, float t)
		{
			if ((object)obj != null) doomed.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		internal static void DestroyNow (Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			List<GameObject> tree = go != null ? Subtree (go).ToList () : null;
			Transform parent = go != null ? go.transform.parent : null;
			List<Component> doomedComps = go != null ? tree.SelectMany (g => g.comps).ToList () : new List<Component> { (Component)obj };
			List<MonoBehaviour> mbs = doomedComps.OfType<MonoBehaviour> ().ToList ();
			foreach (MonoBehaviour mb in mbs) if (mb.live) { mb.live = false; Messages.Send (mb, "OnDisable", null); }
			foreach (MonoBehaviour mb in mbs) if (mb.awoken) Messages.Send (mb, "OnDestroy", null);
			foreach (MonoBehaviour mb in mbs) {
				behaviours.Remove (mb);
				coroutines.RemoveAll (co => co.owner == mb);
			}
			foreach (Component c in doomedComps) c.destroyed = true;
			if (go == null) {
				((Component)obj).go.comps.Remove ((Component)obj);
				return;
			}
			foreach (GameObject g in tree) {
				g.destroyed = true;
				all.Remove (g);
			}
			if (parent != null) parent.children.Remove (tree [0].comps [0] as Transform);
		}

		// ---------------------------------------------------------------- frames
		internal static void Frame ()
		{
			frame++;
			Time.Advance ();
			StartPending ();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixed = true;
				Each ("FixedUpdate");
				Physics.Step (Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			Each ("Update");
			foreach (Pending p in invokes.Where (p => p.time <= Time.time).ToList ()) {
				invokes.Remove (p);
				if (!p.mb.destroyed) Messages.Call (p.mb, p.name, null);
			}
			foreach (Coroutine c in coroutines.ToList ()) {
				if (c.done || c.startFrame == frame || !coroutines.Contains (c)) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (Time.time + 1e-5f < c.waitUntil) continue;
				Step (c);
			}
			Each ("LateUpdate");
			EndOfFrame ();
			Input.EndFrame ();
		}

		static void StartPending ()
		{
			foreach (MonoBehaviour mb in behaviours.ToList ())
				if (mb.live && !mb.started && !mb.destroyed) {
					mb.started = true;
					Messages.Send (mb, "Start", null);
				}
		}

		static void Each (string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToList ())
				if (mb.live && mb.started && !mb.destroyed) Messages.Send (mb, message, null);
		}

		static void EndOfFrame ()
		{
			foreach (var d in doomed.Where (d => d.Value <= Time.time + 1e-5f).ToList ()) {
				doomed.Remove (d);
				DestroyNow (d.Key);
			}
			if (levelToLoad != null) {
				string level = levelToLoad;
				levelToLoad = null;
				Application.Load (level);
			}
		}

		// ---------------------------------------------------------------- coroutines
		internal static Coroutine Start (MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = owner, name = name, startFrame = frame };
			c.stack.Push (routine);
			coroutines.Add (c);
			Step (c);
			return c;
		}

		static void Step (Coroutine c)
		{
			c.waitFor = null;
			c.waitUntil = 0;
			while (c.stack.Count > 0) {
				IEnumerator top = c.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					Debug.LogError (e.ToString ());
					more = false;
					c.stack.Clear ();
				}
				if (!coroutines.Contains (c)) return;
				if (!more) {
					if (c.stack.Count > 0) c.stack.Pop ();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push ((IEnumerator)y); continue; }
				if (y is Coroutine && ((Coroutine)y).done) continue;
				if (y is Coroutine) c.waitFor = (Coroutine)y;
				if (y is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				// Any other yielded value, null included, resumes the coroutine in the next
				// frame's pass after Update. Unity instead resumes WaitForEndOfFrame at the end of
				// the same frame and WaitForFixedUpdate after the next FixedUpdate.
				return;
			}
			c.done = true;
			coroutines.Remove (c);
		}

		internal static void StopCoroutines (MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines.Where (c => c.owner == owner && (name == null || c.name == name)).ToList ()) {
				c.done = true;
				coroutines.Remove (c);
			}
		}

		// ---------------------------------------------------------------- reset
		internal static void Reset ()
		{
			foreach (GameObject go in all.Where (g => g.transform.parent == null).ToList ()) DestroyNow (go);
			all.Clear ();
			behaviours.Clear ();
			coroutines.Clear ();
			invokes.Clear ();
			doomed.Clear ();
			batch.Clear ();
			batchDepth = 0;
			prefabMode = false;
			levelToLoad = null;
			Physics.contacts.Clear ();
		}
	}

	// Finds and calls messages by name on the class and its base classes, any visibility, most derived first.
	internal static class Messages
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo> ();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Find (Type type, string name, bool withArg)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + withArg;
			MethodInfo m;
			if (cache.TryGetValue (key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof (MonoBehaviour); t = t.BaseType) {
				MethodInfo[] ms = t.GetMethods (Flags).Where (x => x.Name == name && x.GetParameters ().Length <= 1 && !x.IsGenericMethod).ToArray ();
				m = ms.FirstOrDefault (x => x.GetParameters ().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault ();
			}
			return cache [key] = m;
		}

		// Calls the message if the behaviour has it; a handler that returns IEnumerator runs as a coroutine.
		internal static void Send (MonoBehaviour mb, string name, object arg)
		{
			object r = Call (mb, name, arg);
			if (r is IEnumerator) World.Start (mb, (IEnumerator)r, null);
		}

		internal static object Call (MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find (mb.GetType (), name, arg != null);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters ();
			object[] args = ps.Length == 0 ? new object[0] : new[] { Convert (arg, ps [0].ParameterType) };
			try {
				return m.Invoke (mb, args);
			} catch (TargetInvocationException e) {
				Debug.LogError (mb.GetType ().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		static object Convert (object arg, Type type)
		{
			if (arg == null) return type.IsValueType ? Activator.CreateInstance (type) : null;
			if (type.IsInstanceOfType (arg)) return arg;
			try { return System.Convert.ChangeType (arg, type, System.Globalization.CultureInfo.InvariantCulture); } catch { return arg; }
		}
	}

	// What Unity's serializer does to a script's fields: defaults on creation, copies on Instantiate.
	internal static class Serializer
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static bool IsSerialized (FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			// Only public fields count here. Unity also serializes non-public fields marked
			// SerializeField, so in this stub such fields get no defaults from FillDefaults and
			// are not copied by Instantiate.
			return f.IsPublic;
		}

		static bool IsUserClass (Type t)
		{
			// A nested class qualifies here only if it is declared in no namespace. Unity
			// serializes Serializable classes in any namespace.
			return t.IsClass && !t.IsAbstract && !typeof (Object).IsAssignableFrom (t) && !typeof (Delegate).IsAssignableFrom (t)
				&& t.IsDefined (typeof (SerializableAttribute), false) && t.Namespace == null && t.GetConstructor (Type.EmptyTypes) != null;
		}

		internal static IEnumerable<FieldInfo> Fields (Type type)
		{
			for (Type t = type; t != null && t != typeof (MonoBehaviour) && t != typeof (Component) && t != typeof (object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (Flags | BindingFlags.DeclaredOnly)) if (IsSerialized (f)) yield return f;
		}

		internal static void FillDefaults (object o) { FillDefaults (o, 0); }
		static void FillDefaults (object o, int depth)
		{
			// Objects nested deeper than five levels are left unfilled here. Unity's serializer
			// allows nesting up to ten levels.
			if (o == null || depth > 5 || o.GetType ().Namespace == "UnityEngine") return;
			foreach (FieldInfo f in Fields (o.GetType ())) {
				Type t = f.FieldType;
				object v = f.GetValue (o);
				if (v != null) { if (IsUserClass (t)) FillDefaults (v, depth + 1); continue; }
				if (t == typeof (string)) f.SetValue (o, "");
				else if (t.IsArray && t.GetArrayRank () == 1) f.SetValue (o, Array.CreateInstance (t.GetElementType (), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) f.SetValue (o, Activator.CreateInstance (t));
				else if (IsUserClass (t)) { object n = Activator.CreateInstance (t); FillDefaults (n, depth + 1); f.SetValue (o, n); }
			}
		}

		// Copies src's serialized state into dst; references inside the clone are mapped to the clones.
		internal static void Copy (object src, object dst, Dictionary<Object, Object> map)
		{
			bool engine = src.GetType ().Namespace == "UnityEngine";
			for (Type t = src.GetType (); t != null && t != typeof (Behaviour) && t != typeof (Component) && t != typeof (MonoBehaviour) && t != typeof (object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (Flags | BindingFlags.DeclaredOnly))
					if (!f.IsStatic && !f.IsInitOnly && (engine || IsSerialized (f))) f.SetValue (dst, Value (f.GetValue (src), f.FieldType, map));
		}

		static object Value (object v, Type type, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object uo = v as Object;
			if (uo != null) { Object m; return map.TryGetValue (uo, out m) ? m : v; }
			Array a = v as Array;
			if (a != null) {
				Array n = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue (Value (a.GetValue (i), null, map), i);
				return n;
			}
			Type t = v.GetType ();
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) {
				IList n = (IList)Activator.CreateInstance (t);
				foreach (object e in (IList)v) n.Add (Value (e, null, map));
				return n;
			}
			if (IsUserClass (t)) {
				object n = Activator.CreateInstance (t);
				Copy (v, n, map);
				return n;
			}
			// Any other reference type is shared with the clone by reference, for example a
			// Dictionary or a class without Serializable held in a public field. Unity does not
			// serialize such fields, so an instantiated copy keeps whatever its own field
			// initializer gave it.
			return v;
		}
	}

	internal static class Cloner
	{
		internal static Object Clone (Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			bool wasPrefab = World.prefabMode;
			World.prefabMode = false;
			World.BeginBatch ();
			GameObject root = Make (src, null, map);
			root.name = src.name + "(Clone)";
			if (place) { root.transform.position = position; root.transform.rotation = rotation; }
			foreach (var pair in map.ToList ())
				if (pair.Key is Component && !(pair.Key is Transform)) Serializer.Copy (pair.Key, pair.Value, map);
			World.prefabMode = wasPrefab;
			World.EndBatch ();
			Object result;
			return map.TryGetValue (original, out result) ? result : root;
		}

		static GameObject Make (GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject (src.name) { tag = src.tag, layer = src.layer };
			go.selfActive = src.selfActive;
			map [src] = go;
			map [src.transform] = go.transform;
			Transform t = go.transform;
			if (parent != null) t.parent = parent;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			foreach (Component c in src.comps)
				if (!(c is Transform) && !c.destroyed) {
					Component n = (Component)Activator.CreateInstance (c.GetType (), true);
					n.go = go;
					if (c is Behaviour) ((Behaviour)n).isEnabled = ((Behaviour)c).isEnabled;
					go.comps.Add (n);
					map [c] = n;
					if (n is MonoBehaviour) World.behaviours.Add ((MonoBehaviour)n);
				}
			foreach (Transform child in src.transform.children.ToList ()) Make (child.go, t, map);
			return go;
		}
	}
}
