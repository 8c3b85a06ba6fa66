// Stand-in for Unity's object model (UnityEngine.Object, Component, Behaviour, MonoBehaviour, GameObject,
// Transform): names, tags, layers, active state inherited from parents, components, finding, messages,
// coroutines, Instantiate and Destroy with Unity's null semantics. The player loop itself is in World.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public string name {
			get { Component c = this as Component; return c != null && c.go != null ? c.go.name : objName; }
			set { Component c = this as Component; if (c != null && c.go != null) c.go.name = value; else objName = value; }
		}

		static bool IsNull (Object o) { return (object)o == null || o.destroyed; }

		// As in Unity, a destroyed object can still be compared with null, but not used.
		internal T Live<T> (T self) where T : Object
		{
			if (destroyed) throw new MissingReferenceException ("The object of type '" + GetType ().Name + "' has been destroyed but you are still trying to access it.");
			return self;
		}
		public static implicit operator bool (Object exists) { return !IsNull (exists); }
		public static bool operator == (Object x, Object y)
		{
			bool xn = IsNull (x), yn = IsNull (y);
			return xn || yn ? xn && yn : ReferenceEquals (x, y);
		}
		public static bool operator != (Object x, Object y) { return !(x == y); }
		public override bool Equals (object o) { return o is Object ? this == (Object)o : o == null && IsNull (this); }
		public override int GetHashCode () { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this); }
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone (original, true, position, rotation);
		}
		public static Object Instantiate (Object original) { return Cloner.Clone (original, false, Vector3.zero, Quaternion.identity); }
		public static void Destroy (Object obj, float t) { World.QueueDestroy (obj, t); }
		public static void Destroy (Object obj) { World.QueueDestroy (obj, 0f); }
		public static void DestroyImmediate (Object obj) { World.DestroyNow (obj); }
		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).go : null);
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		public static Object FindObjectOfType (Type type) { return FindObjectsOfType (type).FirstOrDefault (); }
		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object> ();
			foreach (GameObject go in World.Live ()) {
				if (type.IsAssignableFrom (typeof (GameObject))) found.Add (go);
				else foreach (Component c in go.comps) if (type.IsInstanceOfType (c)) found.Add (c);
			}
			Array result = Array.CreateInstance (type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue (found [i], i);
			return (Object[])result;
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException (string message) : base (message) { }
	}

	public class Component : Object
	{
		internal GameObject go;
		/// <summary>
		/// The members below reach go without the Live check that transform and gameObject make, so
		/// a destroyed component still answers them here, while Unity throws
		/// MissingReferenceException.
		/// </summary>
		public Transform transform { get { return Live (this).go.transform; } }
		public GameObject gameObject { get { return Live (this).go; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody> (); } }
		public Renderer renderer { get { return go.GetComponent<Renderer> (); } }
		public T GetComponent<T> () where T : Component { return go.GetComponent<T> (); }
		public T GetComponentInChildren<T> () where T : Component { return go.GetComponentInChildren<T> (); }
		public T[] GetComponentsInChildren<T> () where T : Component { return go.GetComponentsInChildren<T> (); }
		public T[] GetComponents<T> () where T : Component { return go.GetComponents<T> (); }
		public bool CompareTag (string tag) { return go.tag == tag; }
		public void SendMessage (string methodName, object value) { go.SendMessage (methodName, value); }
		public void SendMessage (string methodName) { go.SendMessage (methodName); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null) World.Refresh (mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public void Invoke (string methodName, float time) { World.invokes.Add (new World.Pending (this, methodName, Time.time + time)); }
		public Coroutine StartCoroutine (IEnumerator routine) { return World.Start (this, routine, null); }
		public Coroutine StartCoroutine (string methodName, object value)
		{
			object r = Messages.Call (this, methodName, value);
			return r is IEnumerator ? World.Start (this, (IEnumerator)r, methodName) : null;
		}
		public Coroutine StartCoroutine (string methodName) { return StartCoroutine (methodName, null); }
		public void StopCoroutine (string methodName) { World.StopCoroutines (this, methodName); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component> ();
		internal bool selfActive = true, keep, prefab;
		internal int order;
		readonly Transform t;
		string objTag = "Untagged";

		public GameObject () : this ("New Game Object") { }
		public GameObject (string name)
		{
			this.name = name;
			t = new Transform ();
			t.go = this;
			comps.Add (t);
			World.Register (this);
		}

		public Transform transform { get { return Live (this).t; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and reports an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is kept as the tag here, while Unity throws a UnityException for a tag that
		/// is not defined in the project.
		/// </summary>
		public string tag { get { return objTag; } set { objTag = value; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && (t.parent == null || t.parent.go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive (value); } }
		internal bool IsPrefab { get { return t.root.go.prefab; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }

		public void SetActive (bool value)
		{
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			if (was != activeInHierarchy) World.ActiveChanged (this);
		}

		public void SetActiveRecursively (bool state)
		{
			foreach (GameObject g in World.Subtree (this).ToList ()) g.SetActive (state);
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent (typeof (T)); }
		public Component GetComponent (Type type)
		{
			foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType (c)) return c;
			return null;
		}
		public T[] GetComponents<T> () where T : Component { return comps.OfType<T> ().Where (c => !c.destroyed).ToArray (); }
		public T GetComponentInChildren<T> () where T : Component { return GetComponentsInChildren<T> ().FirstOrDefault (); }
		public T[] GetComponentsInChildren<T> () where T : Component
		{
			return World.Subtree (this).Where (g => g.activeInHierarchy).SelectMany (g => g.GetComponents<T> ()).ToArray ();
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
		public Component AddComponent (Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (GetComponent (rc.type) == null) AddComponent (rc.type);
			Component c = (Component)Activator.CreateInstance (type, true);
			c.go = this;
			Serializer.FillDefaults (c);
			comps.Add (c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) World.Added (mb);
			return c;
		}

		public void SendMessage (string methodName, object value)
		{
			if (!activeInHierarchy) return;
			foreach (MonoBehaviour mb in comps.OfType<MonoBehaviour> ().ToList ())
				if (!mb.destroyed) Messages.Send (mb, methodName, value);
		}
		public void SendMessage (string methodName) { SendMessage (methodName, null); }

		public bool CompareTag (string tag) { return objTag == tag; }

		public static GameObject Find (string name)
		{
			if (name.Contains ("/")) {
				string[] parts = name.Trim ('/').Split ('/');
				foreach (GameObject root in World.Live ().Where (g => g.t.parent == null && g.name == parts [0])) {
					Transform f = root.t.Find (string.Join ("/", parts.Skip (1)));
					if (parts.Length == 1) return root;
					if (f != null && f.go.activeInHierarchy) return f.go;
				}
				return null;
			}
			return World.Live ().FirstOrDefault (g => g.name == name);
		}
		public static GameObject FindWithTag (string tag) { return FindGameObjectWithTag (tag); }
		public static GameObject FindGameObjectWithTag (string tag) { return World.Live ().FirstOrDefault (g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag (string tag) { return World.Live ().Where (g => g.tag == tag).ToArray (); }
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Transform p;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler (value); } }
		public Vector3 position {
			get { return p == null ? lp : p.TransformPoint (lp); }
			set { lp = p == null ? value : p.InverseTransformPoint (value); }
		}
		public Quaternion rotation {
			get { return p == null ? lr : p.rotation * lr; }
			set { lr = p == null ? value : Quaternion.Inverse (p.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale (p.lossyScale, ls); } }
		public Transform root { get { return p == null ? this : p.root; } }

		public Transform parent {
			get { return p; }
			set {
				if (value == p) return;
				Vector3 wp = position, wscale = lossyScale;
				Quaternion wr = rotation;
				bool was = go.activeInHierarchy;
				if (p != null) p.children.Remove (this);
				p = value;
				if (p != null) p.children.Add (this);
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3 (Div (wscale.x, ps.x), Div (wscale.y, ps.y), Div (wscale.z, ps.z));
				if (was != go.activeInHierarchy) World.ActiveChanged (go);
			}
		}

		static float Div (float a, float b) { return Math.Abs (b) < 1e-12f ? a : a / b; }

		public int childCount { get { return children.Count; } }
		public int GetChildCount () { return children.Count; }
		public Transform GetChild (int index) { return children [index]; }
		public bool IsChildOf (Transform parent) { return this == parent || (p != null && p.IsChildOf (parent)); }
		public IEnumerator GetEnumerator () { return children.ToList ().GetEnumerator (); }

		public Transform Find (string name)
		{
			Transform cur = this;
			foreach (string part in name.Split ('/')) {
				cur = cur.children.FirstOrDefault (c => c.go.name == part);
				if (cur == null) return null;
			}
			return cur;
		}

		public void Translate (Vector3 translation) { position += rotation * translation; }
		public void Translate (float x, float y, float z) { Translate (new Vector3 (x, y, z)); }
		public void Rotate (float xAngle, float yAngle, float zAngle) { lr = lr * Quaternion.Euler (xAngle, yAngle, zAngle); }
		public void LookAt (Vector3 worldPosition) { rotation = Quaternion.LookRotation (worldPosition - position, Vector3.up); }
		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection (Vector3 direction) { return Quaternion.Inverse (rotation) * direction; }
		public Vector3 TransformPoint (Vector3 position)
		{
			Vector3 v = lp + lr * Vector3.Scale (ls, position);
			return p == null ? v : p.TransformPoint (v);
		}
		public Vector3 InverseTransformPoint (Vector3 position)
		{
			Vector3 v = Quaternion.Inverse (lr) * ((p == null ? position : p.InverseTransformPoint (position)) - lp);
			return new Vector3 (Div (v.x, ls.x), Div (v.y, ls.y), Div (v.z, ls.z));
		}
	}
}
