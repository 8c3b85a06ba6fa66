// Stand-in for the InputTouches asset-store package (Song Tan), written from this game's calls: Gesture's
// static events, raised from the pointer that the host feeds to Unity's Input. Gesture (on the scene's
// "Gesture" object) raises press and release; DragDetector, beside it, raises drags and swipes while it is
// enabled. There is no touch device here, so the touch events are never raised.
using UnityEngine;

public class Gesture : MonoBehaviour
{
	public delegate void DraggingStartHandler (DragInfo dragInfo);
	public delegate void DraggingHandler (DragInfo dragInfo);
	public delegate void DraggingEndHandler (DragInfo dragInfo);
	public delegate void SwipeStartHandler (SwipeInfo sw);
	public delegate void SwipeEndHandler (SwipeInfo sw);
	public delegate void SwipeHandler (SwipeInfo sw);
	public delegate void TouchUpHandler (Vector2 pos);
	public delegate void TouchHandler (Vector2 pos);
	public delegate void Mouse1UpHandler (Vector2 pos);
	public delegate void Mouse1Handler (Vector2 pos);

	public static event DraggingStartHandler onDraggingStartE;
	public static event DraggingHandler onDraggingE;
	public static event DraggingEndHandler onDraggingEndE;
	public static event SwipeStartHandler onSwipeStartE;
	public static event SwipeEndHandler onSwipeEndE;
	public static event SwipeHandler onSwipeE;
	public static event TouchUpHandler onTouchUpE;
	public static event TouchHandler onTouchE;
	public static event Mouse1UpHandler onMouse1UpE;
	public static event Mouse1Handler onMouse1E;

	void Update ()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown (0) && onMouse1E != null) onMouse1E (pos);
		if (Input.GetMouseButtonUp (0) && onMouse1UpE != null) onMouse1UpE (pos);
	}

	internal static void Drag (int phase, DragInfo info)
	{
		if (phase == 0 && onDraggingStartE != null) onDraggingStartE (info);
		if (phase == 1 && onDraggingE != null) onDraggingE (info);
		if (phase == 2 && onDraggingEndE != null) onDraggingEndE (info);
	}

	internal static void Swipe (SwipeInfo info)
	{
		if (onSwipeStartE != null) onSwipeStartE (info);
		if (onSwipeE != null) onSwipeE (info);
		if (onSwipeEndE != null) onSwipeEndE (info);
	}
}

public class DragInfo
{
	public Vector2 pos;
	public Vector2 delta;
	public DragInfo (Vector2 pos, Vector2 delta) { this.pos = pos; this.delta = delta; }
}

public class SwipeInfo
{
	public Vector2 direction;
	public SwipeInfo (Vector2 direction) { this.direction = direction; }
}

// A drag starts when the held pointer moves past a few pixels; a quick, long enough drag is also a swipe.
public class DragDetector : MonoBehaviour
{
	const float DragThreshold = 5f, SwipeMaxTime = 0.5f, SwipeMinDistance = 30f;
	Vector2 start, last, moved;
	float startTime;
	bool held, dragging;

	void Update ()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown (0)) {
			held = true;
			dragging = false;
			start = last = pos;
			moved = Vector2.zero;
			startTime = Time.realtimeSinceStartup;
		}
		if (!held) return;
		Vector2 delta = pos - last;
		if (delta.sqrMagnitude > 0f) moved = delta;
		if (!dragging && (pos - start).magnitude > DragThreshold) {
			dragging = true;
			Gesture.Drag (0, new DragInfo (pos, delta));
		} else if (dragging && delta.sqrMagnitude > 0f) Gesture.Drag (1, new DragInfo (pos, delta));
		last = pos;
		if (!Input.GetMouseButtonUp (0)) return;
		held = false;
		if (!dragging) return;
		Gesture.Drag (2, new DragInfo (pos, moved));
		if (Time.realtimeSinceStartup - startTime <= SwipeMaxTime && (pos - start).magnitude >= SwipeMinDistance)
			Gesture.Swipe (new SwipeInfo (pos - start));
	}

	void OnDisable () { held = dragging = false; }
}
