// Stand-in for the iTween asset-store package (Bob Berkebile / pixelplacement), written from this game's
// calls: a tween component on the target, driven by the frame loop. Move/Scale/Rotate/Value/Punch tweens
// and the camera fade, with time or speed, delay, ease, loops, local or world space, paths, and the
// onupdate / oncomplete callbacks sent to their target.
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// This stub has only seven ease types, while iTween defines many more, such as easeInQuad and
	/// the bounce and elastic families.
	/// </summary>
	public enum EaseType { linear, spring, easeOutQuad, easeInOutCubic, easeInExpo, easeOutExpo, easeInCirc }
	public enum LoopType { none, loop, pingPong }

	static GameObject cameraFade;
	static float fadeAmount;

	string type;
	Hashtable args;
	bool running, reverse;
	float elapsed, delay, duration;
	EaseType ease;
	LoopType loop;
	Vector3 from, to;
	Vector3[] path;
	Func<float, Vector3> valueAt;
	Action<Vector3> apply;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable h = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) h [args [i]] = args [i + 1];
		return h;
	}

	public static void MoveTo (GameObject target, Hashtable args) { Launch (target, "MoveTo", args); }
	public static void MoveFrom (GameObject target, Hashtable args) { Launch (target, "MoveFrom", args); }
	public static void MoveBy (GameObject target, Hashtable args) { Launch (target, "MoveBy", args); }
	public static void ScaleTo (GameObject target, Hashtable args) { Launch (target, "ScaleTo", args); }
	public static void ScaleFrom (GameObject target, Hashtable args) { Launch (target, "ScaleFrom", args); }
	public static void RotateTo (GameObject target, Hashtable args) { Launch (target, "RotateTo", args); }
	public static void RotateTo (GameObject target, Vector3 rotation, float time) { RotateTo (target, Hash ("rotation", rotation, "time", time)); }
	public static void ValueTo (GameObject target, Hashtable args) { Launch (target, "ValueTo", args); }
	public static void PunchScale (GameObject target, Hashtable args) { Launch (target, "PunchScale", args); }

	/// <summary>
	/// Here the texture and depth are ignored and nothing is drawn, while iTween builds a
	/// full-screen GUITexture with that texture and depth.
	/// </summary>
	public static GameObject CameraFadeAdd (Texture2D texture, int depth)
	{
		if (!cameraFade) {
			cameraFade = new GameObject ("iTween Camera Fade");
			cameraFade.AddComponent<GUITexture> ();
			fadeAmount = 0f;
		}
		return cameraFade;
	}

	public static void CameraFadeFrom (float amount, float time)
	{
		Launch (cameraFade, "CameraFadeFrom", Hash ("amount", amount, "time", time));
	}

	public static void CameraFadeTo (Hashtable args)
	{
		Launch (cameraFade, "CameraFadeTo", args);
	}

	public static void Stop (GameObject target) { foreach (iTween t in target.GetComponents<iTween> ()) Destroy (t); }
	public static void Stop (GameObject target, string type)
	{
		foreach (iTween t in target.GetComponents<iTween> ()) if (string.Equals (t.type, type, StringComparison.OrdinalIgnoreCase)) Destroy (t);
	}
	public static void StopByName (GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween> ()) if ((t.args ["name"] as string) == name) Destroy (t);
	}

	public static Vector3 PointOnPath (Transform[] path, float percent) { return PointOn (path.Select (p => p.position).ToArray (), percent); }
	public static void PutOnPath (GameObject target, Transform[] path, float percent) { target.transform.position = PointOnPath (path, percent); }
	public static void PutOnPath (Transform target, Transform[] path, float percent) { target.position = PointOnPath (path, percent); }
	/// <summary>
	/// Draws nothing in this stub, while iTween draws the path as gizmo lines in the given color.
	/// </summary>
	public static void DrawPath (Transform[] path, Color color) { }

	// Point at a fraction of the path's length, along its points.
	static Vector3 PointOn (Vector3[] points, float percent)
	{
		if (points.Length == 1) return points [0];
		float total = 0f;
		for (int i = 1; i < points.Length; i++) total += Vector3.Distance (points [i - 1], points [i]);
		float left = Mathf.Clamp01 (percent) * total;
		for (int i = 1; i < points.Length; i++) {
			float d = Vector3.Distance (points [i - 1], points [i]);
			if (left <= d && d > 0) return Vector3.Lerp (points [i - 1], points [i], left / d);
			left -= d;
		}
		return points [points.Length - 1];
	}

	static void Launch (GameObject target, string type, Hashtable args)
	{
		iTween t = target.AddComponent<iTween> ();
		t.type = type;
		t.args = args;
		t.delay = F (args ["delay"], 0f);
		t.duration = F (args ["time"], 1f);
		t.ease = args.Contains ("easetype") ? Parse<EaseType> (args ["easetype"]) : EaseType.easeOutExpo;
		t.loop = args.Contains ("looptype") ? Parse<LoopType> (args ["looptype"]) : LoopType.none;
	}

	static float F (object o, float fallback) { return o == null ? fallback : Convert.ToSingle (o); }
	static T Parse<T> (object o) { return o is T ? (T)o : (T)Enum.Parse (typeof (T), o.ToString (), true); }
	bool Local { get { return args ["islocal"] is bool && (bool)args ["islocal"]; } }

	Vector3 Read (Vector3 current, string key)
	{
		object v = args [key];
		if (v is Vector3) return (Vector3)v;
		if (v is Transform) return key == "rotation" ? ((Transform)v).eulerAngles : key == "scale" ? ((Transform)v).localScale : ((Transform)v).position;
		return new Vector3 (F (args ["x"], current.x), F (args ["y"], current.y), F (args ["z"], current.z));
	}

	// The tween's start and end are taken when its delay has passed, as iTween does.
	void Begin ()
	{
		foreach (iTween other in GetComponents<iTween> ())
			if (other != this && other.running && other.type == type) Destroy (other);
		running = true;
		Transform tr = transform;
		bool local = Local;
		switch (type) {
		case "MoveTo":
		case "MoveFrom":
		case "MoveBy":
			from = local ? tr.localPosition : tr.position;
			if (args ["path"] != null) {
				object p = args ["path"];
				path = p is Transform[] ? ((Transform[])p).Select (x => x.position).ToArray () : (Vector3[])p;
				if (!(args ["movetopath"] is bool) || (bool)args ["movetopath"]) path = new[] { from }.Concat (path).ToArray ();
				valueAt = k => PointOn (path, k);
				to = path [path.Length - 1];
			} else {
				if (type == "MoveBy") to = from + (local ? tr.localRotation : tr.rotation) * (args ["amount"] is Vector3 ? (Vector3)args ["amount"] : new Vector3 (F (args ["x"], 0), F (args ["y"], 0), F (args ["z"], 0)));
				else to = Read (from, "position");
				if (type == "MoveFrom") { Vector3 s = from; from = to; to = s; }
			}
			apply = v => { if (local) tr.localPosition = v; else tr.position = v; };
			break;
		case "ScaleTo":
		case "ScaleFrom":
			from = tr.localScale;
			to = Read (from, "scale");
			if (type == "ScaleFrom") { Vector3 s = from; from = to; to = s; }
			apply = v => tr.localScale = v;
			break;
		case "RotateTo":
			from = local ? tr.localEulerAngles : tr.eulerAngles;
			to = Read (from, "rotation");
			to = new Vector3 (Near (from.x, to.x), Near (from.y, to.y), Near (from.z, to.z));
			apply = v => { if (local) tr.localEulerAngles = v; else tr.eulerAngles = v; };
			break;
		case "PunchScale":
			from = tr.localScale;
			Vector3 amount = args ["amount"] is Vector3 ? (Vector3)args ["amount"] : new Vector3 (F (args ["x"], 0), F (args ["y"], 0), F (args ["z"], 0));
			valueAt = k => from + amount * ((float)Math.Sin (k * Math.PI * 4) * (1f - k));
			ease = EaseType.linear;
			apply = v => tr.localScale = v;
			break;
		case "ValueTo":
			// Only numbers are tweened here, while iTween's ValueTo also handles Vector3, Color
			// and other types.
			from = new Vector3 (F (args ["from"], 0), 0, 0);
			to = new Vector3 (F (args ["to"], 0), 0, 0);
			apply = v => Callback ("onupdate", v.x);
			break;
		case "CameraFadeFrom":
		case "CameraFadeTo":
			from = new Vector3 (type == "CameraFadeFrom" ? F (args ["amount"], 1f) : fadeAmount, 0, 0);
			to = new Vector3 (type == "CameraFadeFrom" ? 0f : F (args ["amount"], 1f), 0, 0);
			apply = v => fadeAmount = v.x;
			break;
		}
		if (args ["speed"] != null) duration = Vector3.Distance (from, to) / F (args ["speed"], 1f);
		if (valueAt == null) valueAt = k => from + (to - from) * k;
	}

	static float Near (float a, float b)
	{
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return a + d;
	}

	void Update ()
	{
		// With ignoretimescale this stub advances a fixed 1/60 second per frame, while iTween
		// measures real elapsed time.
		float dt = args ["ignoretimescale"] is bool && (bool)args ["ignoretimescale"] ? 1f / 60f : Time.deltaTime;
		if (!running) {
			delay -= dt;
			if (delay > 0f) return;
			Begin ();
			dt = 0f;
		}
		elapsed += dt;
		float k = duration <= 0f ? 1f : Mathf.Clamp01 (elapsed / duration);
		apply (valueAt (Ease (reverse ? 1f - k : k)));
		if (k < 1f) return;
		if (loop == LoopType.none) Destroy (this);
		else {
			elapsed = 0f;
			if (loop == LoopType.pingPong) reverse = !reverse;
		}
		Callback ("oncomplete", args ["oncompleteparams"]);
	}

	void Callback (string key, object value)
	{
		string message = args [key] as string;
		if (string.IsNullOrEmpty (message)) return;
		GameObject target = args [key + "target"] as GameObject ?? gameObject;
		if (target) target.SendMessage (message, value);
	}

	float Ease (float k)
	{
		switch (ease) {
		case EaseType.linear: return k;
		case EaseType.spring: return 1f - (float)(Math.Cos (k * Math.PI * 4.5) * Math.Pow (1f - k, 2.2));
		case EaseType.easeOutQuad: return -k * (k - 2f);
		case EaseType.easeInOutCubic: return k < 0.5f ? 4f * k * k * k : 1f + 4f * (k - 1f) * (k - 1f) * (k - 1f);
		case EaseType.easeInExpo: return k <= 0f ? 0f : (float)Math.Pow (2, 10 * (k - 1));
		case EaseType.easeOutExpo: return k >= 1f ? 1f : 1f - (float)Math.Pow (2, -10 * k);
		case EaseType.easeInCirc: return 1f - (float)Math.Sqrt (1f - k * k);
		default: return k;
		}
	}
}
